/*
 * Holds a static flag that the victory screen reads and clears.
 */
using UnityEngine;

public static class TG_CheatStaticData
{
    public static bool isntantWinWithSuperEXP;
}
