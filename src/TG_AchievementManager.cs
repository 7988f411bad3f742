/*
 * Keeps achievement progress in memory, one entry per achievement found in every
 * TG_AchievementLibrary under the achievement resource path. Persistent achievements hold their
 * save data in the main data dictionary, fixed at Init. One-run achievements are looked up in the
 * current game data each time they are touched. Init must run first, and
 * CheckAchievementOnOneRunSaveData must run for a game before its one-run achievements count.
 * AddProgress adds to matching missions, marks finished achievements, unlocks their reporter and
 * saves main data.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TG_AchievementManager
{
    private static List<TG_AchievementProgressData> achievementProgressList = new List<TG_AchievementProgressData>();

    /// <summary>
    /// Rebuilds the list from scratch, so a second call does not add duplicates. The other methods
    /// all walk this list, so it must run before them.
    /// </summary>
    public static void Init()
    {
        achievementProgressList = new List<TG_AchievementProgressData>();
        if (TG_Static.mainData.achievementSaveDataDictionary == null)
        {
            TG_Static.mainData.achievementSaveDataDictionary = new TG_Dictionary_string_TG_AchievementSaveData();
        }

        TG_AchievementLibrary[] libraries = Resources.LoadAll<TG_AchievementLibrary>(TG_Static.PATH_RESOURCE_ACHIEVEMENT);
        for (int i = 0; i < libraries.Length; i++)
        {
            foreach (TG_AchievementData achievementData in libraries[i].achievementList)
            {
                for (int j = 0; j < achievementData.missionDataList.Length; j++)
                {
                    // The key is held in a field that Unity does not serialize, so it is rebuilt
                    // here before AddProgress compares keys.
                    achievementData.missionDataList[j].gameStatisticData.UpdateGameStatisticKey();
                }

                TG_AchievementSaveData saveData = null;
                // One-run achievements keep no save data in their entry; GetSaveData finds it in
                // the current game data each time.
                if (!achievementData.isOnOneRun)
                {
                    saveData = GetOrCreateSaveData(TG_Static.mainData.achievementSaveDataDictionary, achievementData);
                }
                achievementProgressList.Add(new TG_AchievementProgressData(achievementData, saveData));
            }
        }
    }

    /// <summary>
    /// Adds value to every mission whose key equals statisticKey, in every achievement that is
    /// still open, so two missions sharing a key both grow. Main data is saved only when some
    /// achievement completes. Example: target "10" with MORE_EQUAL; progress 7 plus 3 gives 10 and
    /// the achievement completes.
    /// </summary>
    public static void AddProgress(string statisticKey, float value)
    {
        bool isChanged = false;
        for (int i = 0; i < achievementProgressList.Count; i++)
        {
            TG_AchievementData achievementData = achievementProgressList[i].achievementData;
            TG_AchievementSaveData saveData = GetSaveData(achievementProgressList[i]);
            // Null here means a one-run achievement with no running game, or one whose entry
            // CheckAchievementOnOneRunSaveData has not created.
            if (saveData == null || saveData.completed)
            {
                continue;
            }

            bool isMatched = false;
            for (int j = 0; j < achievementData.missionDataList.Length; j++)
            {
                if (achievementData.missionDataList[j].MissionKey == statisticKey)
                {
                    saveData.progressList[j] += value;
                    isMatched = true;
                }
            }

            if (isMatched && IsCompleted(achievementData, saveData))
            {
                saveData.completed = true;
                UnlockReporter(achievementData);
                isChanged = true;
            }
        }

        if (isChanged)
        {
            TG_SaveLoadManager.SaveMainData();
        }
    }

    /// <summary>
    /// Zeroes only missions flagged as one-level, and only in achievements not yet completed; all
    /// other progress carries on.
    /// </summary>
    public static void ResetAchievementDataForOneLevel()
    {
        for (int i = 0; i < achievementProgressList.Count; i++)
        {
            TG_AchievementData achievementData = achievementProgressList[i].achievementData;
            TG_AchievementSaveData saveData = GetSaveData(achievementProgressList[i]);
            if (saveData == null || saveData.completed)
            {
                continue;
            }

            for (int j = 0; j < achievementData.missionDataList.Length; j++)
            {
                if (achievementData.missionDataList[j].IsOnOneLevel)
                {
                    saveData.progressList[j] = 0;
                }
            }
        }
    }

    /// <summary>
    /// Gives each one-run achievement an entry in this game's data so that AddProgress can count
    /// it; entries that are already valid are kept.
    /// </summary>
    public static void CheckAchievementOnOneRunSaveData(TG_GameData gameData)
    {
        if (gameData.achievementOnOneRunSaveDataDictionary == null)
        {
            gameData.achievementOnOneRunSaveDataDictionary = new TG_Dictionary_string_TG_AchievementSaveData();
        }

        for (int i = 0; i < achievementProgressList.Count; i++)
        {
            if (achievementProgressList[i].achievementData.isOnOneRun)
            {
                GetOrCreateSaveData(gameData.achievementOnOneRunSaveDataDictionary, achievementProgressList[i].achievementData);
            }
        }
    }

    /// <summary>
    /// Unlocks the reporter of each persistent achievement already completed in main data; one-run
    /// completions are not checked here.
    /// </summary>
    public static void UnlockReporterByAchievement()
    {
        for (int i = 0; i < achievementProgressList.Count; i++)
        {
            TG_AchievementData achievementData = achievementProgressList[i].achievementData;
            TG_AchievementSaveData saveData;
            if (TG_Static.mainData.achievementSaveDataDictionary.TryGetValue(achievementData.name, out saveData) && saveData.completed)
            {
                UnlockReporter(achievementData);
            }
        }
    }

    private static TG_AchievementSaveData GetSaveData(TG_AchievementProgressData progressData)
    {
        if (!progressData.achievementData.isOnOneRun)
        {
            return progressData.achievementSaveData;
        }

        TG_AchievementSaveData saveData = null;
        if (TG_Static.gameData != null && TG_Static.gameData.achievementOnOneRunSaveDataDictionary != null)
        {
            TG_Static.gameData.achievementOnOneRunSaveDataDictionary.TryGetValue(progressData.achievementData.name, out saveData);
        }
        return saveData;
    }

    /// <summary>
    /// Replaces the stored entry when it is missing, has no progress list, or has a list length
    /// different from the mission count. Example: two saved values against three missions starts a
    /// fresh entry, and the old progress is lost.
    /// </summary>
    private static TG_AchievementSaveData GetOrCreateSaveData(TG_Dictionary_string_TG_AchievementSaveData dictionary, TG_AchievementData achievementData)
    {
        TG_AchievementSaveData saveData;
        if (!dictionary.TryGetValue(achievementData.name, out saveData) || saveData.progressList == null || saveData.progressList.Length != achievementData.missionDataList.Length)
        {
            saveData = new TG_AchievementSaveData(achievementData);
            dictionary[achievementData.name] = saveData;
        }
        return saveData;
    }

    /// <summary>
    /// Every mission must pass. Progress is turned into text because CheckActivation takes a string
    /// and parses it back.
    /// </summary>
    private static bool IsCompleted(TG_AchievementData achievementData, TG_AchievementSaveData saveData)
    {
        for (int j = 0; j < achievementData.missionDataList.Length; j++)
        {
            if (!achievementData.missionDataList[j].CheckActivation(saveData.progressList[j].ToString()))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Does nothing while main data has no reporter dictionary; otherwise it creates the reporter's
    /// entry if needed and marks it unlocked.
    /// </summary>
    private static void UnlockReporter(TG_AchievementData achievementData)
    {
        TG_Dictionary_TG_ReporterType_TG_ReporterSaveData reporterSaveDataList = TG_Static.mainData.reporterSaveDataList;
        if (reporterSaveDataList == null)
        {
            return;
        }

        TG_ReporterSaveData reporterSaveData;
        if (!reporterSaveDataList.TryGetValue(achievementData.reporterToUnlock, out reporterSaveData))
        {
            reporterSaveData = new TG_ReporterSaveData();
            reporterSaveDataList.Add(achievementData.reporterToUnlock, reporterSaveData);
        }
        reporterSaveData.isUnlocked = true;
    }
}
