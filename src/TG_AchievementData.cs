/*
 * Defines one achievement as an editor asset: the reward type it unlocks, the missions to meet, a
 * one-run flag and a stats key. A context-menu command rebuilds the missions.
 */
using System;
using UnityEngine;


[Serializable]
[CreateAssetMenu(fileName = "TG_AchievementData",
    menuName = "TG_AchievementData", order = 1)]
public class TG_AchievementData : ScriptableObject
{
    public TG_ReporterType reporterToUnlock; // what item will be unlocked     
    public TG_MissionData[] missionDataList;
    public bool isOnOneRun;
    public string steamStats;

    [ContextMenu("InitAchievementUnlockAllZombies")]
    void InitAchievementUnlockAllZombies()
    {
        var zombieTypeNames = System.Enum.GetNames(typeof(TG_CharacterZombieType));
        var zombieCount = zombieTypeNames.Length;
        // Replaces any existing missions with one per zombie type. Each requires the UNLOCK_ZOMBIE
        // statistic for that type's name to reach at least 1.
        missionDataList = new TG_MissionData[zombieCount];
        for (int i = 0; i < zombieCount; i++)
        {
            // Casts the index back to the enum, so the values are taken as 0 through count-1.
            var castedType = ((TG_CharacterZombieType)i);
            var missionData = new TG_MissionData(TG_GameStatisticType.UNLOCK_ZOMBIE, castedType.ToString(), false, "1", TG_MissionData.ActivationType.MORE_EQUAL);
            missionDataList[i] = missionData;
        }
    }
}
