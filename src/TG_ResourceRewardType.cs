/// <summary>
/// Five resource kinds with implicit values from Money = 0 to InfectionPoint = 4.
/// </summary>
public enum TG_ResourceRewardType
{
    Money,
    DNA,
    WorldPoint,
    NeutralZombie,
    InfectionPoint
}
