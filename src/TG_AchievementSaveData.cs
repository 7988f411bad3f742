/*
 * Saved progress for one achievement, keyed by the asset name, with one float per mission. The
 * total is the plain sum of all mission progress.
 */
using UnityEngine;
using System;

[Serializable]
public class TG_AchievementSaveData
{
    public string id;
    public float[] progressList;
    public bool completed;

    public TG_AchievementSaveData(TG_AchievementData achievementData)
    {
        id = achievementData.name;
        progressList = new float[achievementData.missionDataList.Length];
    }

    public float CalculateTotalProgress()
    {
        float total = 0;
        for(int i = progressList.Length-1; i >= 0; --i)
        {
            total += progressList[i];
        }
        return total;
    }
}
