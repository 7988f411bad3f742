/// <summary>
/// Map theme tags, numbered from CITY (0) to LAB (10).
/// </summary>
public enum TG_MapTypeTag
{
    CITY,
    HOSPITAL,
    BOSS,
    CHINA,
    SNOW,
    JUNGLE,
    MIDEAST,
    SAVANNAH,
    BEACH,
    MILITARY,
    LAB
}
