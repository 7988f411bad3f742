/*
 * Builds the usable mission for one global mission slot by combining its save entry with the
 * template from the mission library at the saved container index and level. The target value and
 * target key come from the template, with two adjustments: random-spawn missions pick or restore a
 * zombie type, and repeated iterations raise the target.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * this class is the complement of TG_GlobalMissionSaveData, it has all the info and the logic
 * needed for each mission target
*/
public class TG_GlobalMissionProgressData
{
    public TG_GlobalMissionSaveData globalMissionSaveData;
    public TG_MissionData missionData;
    public bool isComplete;

    public TG_GlobalMissionProgressData(TG_GlobalMissionSaveData globalMissionSaveData, bool initNewMission)
    {
        this.globalMissionSaveData = globalMissionSaveData;

        int missionContainerIndex = globalMissionSaveData.missionContainerIndex;
        int missionContainerLevel = globalMissionSaveData.missionLevel;

        var missionDataTemplate = TG_Static.missionLibrary.GetGlobalMission(missionContainerIndex, missionContainerLevel);

        string targetAdditionalVarKey = missionDataTemplate.gameStatisticData.TargetAdditionalVarKey;
        // int.Parse throws if the template target is not a whole number.
        int targetVarValue = int.Parse(missionDataTemplate.TargetVarValue);

        if (initNewMission == true)
        {
            if (missionDataTemplate.gameStatisticData.GameStatisticType == TG_GameStatisticType.SPAWN_RANDOM_TARGETED_NORMAL_ZOMBIE)
            {
                List<TG_CharacterZombieType> unlockedZombies = TG_Static.gameData.GetUnlockedZombieList(false);
                globalMissionSaveData.useSavedTargetAdditionalVarKey = true;
                // A new random-spawn mission picks one unlocked zombie type (the upper bound of
                // Random.Range is exclusive, and the list must hold at least one entry) and stores
                // its name, so loading the same save later rebuilds the same target.
                targetAdditionalVarKey = globalMissionSaveData.savedTargetAdditionalVarKey = unlockedZombies[UnityEngine.Random.Range(0, unlockedZombies.Count)].ToString();
            }
            else if (missionDataTemplate.gameStatisticData.GameStatisticType == TG_GameStatisticType.SPAWN_RANDOM_TARGETED_SPECIAL_ZOMBIE)
            {
                List<TG_CharacterZombieType> unlockedZombies = TG_Static.gameData.GetUnlockedZombieList(true);
                globalMissionSaveData.useSavedTargetAdditionalVarKey = true;
                targetAdditionalVarKey = globalMissionSaveData.savedTargetAdditionalVarKey = unlockedZombies[UnityEngine.Random.Range(0, unlockedZombies.Count)].ToString();
            }
        }
        else
        {
            if (globalMissionSaveData.useSavedTargetAdditionalVarKey == true)
            {
                targetAdditionalVarKey = globalMissionSaveData.savedTargetAdditionalVarKey;
            }
        }


        // Example: a template target of 5 stays 5 at iteration 0, becomes 500 at iteration 1 and
        // 1000 at iteration 2.
        if (globalMissionSaveData.currentIteration > 0)
        {
            targetVarValue = targetVarValue * globalMissionSaveData.currentIteration * TG_MissionLibrary.MISSION_VARIABLE_MULTIPLIER;
        }

        missionData = new TG_MissionData(missionDataTemplate.gameStatisticData.GameStatisticType, targetAdditionalVarKey, missionDataTemplate.IsOnOneLevel, targetVarValue.ToString(), missionDataTemplate.MissionActivationType);

        // The statistic key is refreshed once the mission is built, since AddProgress matches
        // incoming keys against GameStatisticKey.
        missionData.gameStatisticData.UpdateGameStatisticKey();

        isComplete = false;
    }
}
