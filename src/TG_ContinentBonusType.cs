/// Just an enum that list all the different type of bonus that the continent offer
public enum TG_ContinentBonusType
{
    COIN,
    DNA,
    ZOMBIE
}
