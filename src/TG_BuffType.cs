/// <summary>
/// Numbers six buff kinds explicitly, from Stun (0) to Heal (5).
/// </summary>
public enum TG_BuffType
{
    Stun = 0,
    AttackUp = 1,
    SpeedUp = 2,
    SpeedDown = 3,
    Poison = 4,
    Heal = 5
}
