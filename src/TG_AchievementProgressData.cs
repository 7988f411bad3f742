/*
 * Pairs an achievement's definition asset with its saved progress. The constructor stores both
 * references as given, without checks.
 */
using UnityEngine;

public class TG_AchievementProgressData
{

    public TG_AchievementData achievementData;
    public TG_AchievementSaveData achievementSaveData;

    public TG_AchievementProgressData(TG_AchievementData achievementData, TG_AchievementSaveData achievementSaveData)
    {
        this.achievementData = achievementData;
        this.achievementSaveData = achievementSaveData;
    }
}
