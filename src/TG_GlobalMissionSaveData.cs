/*
 * Serializable record of one global mission slot, holding what is needed to rebuild it: container
 * index, level, completion count, running progress and any randomly chosen target key.
 */
using System;

/*
 * this is the class for the info of the mission that is supposed to be saved
*/
[Serializable]
public class TG_GlobalMissionSaveData
{
    // index of the mission container that templates this mission
    public int missionContainerIndex;

    //number of times that the player has completed this specific mission
    public int currentIteration;

    //current level of this specific mission
    public int missionLevel;

    //current progress of this mission container
    public float missionProgress;

    public bool useSavedTargetAdditionalVarKey;

    public String savedTargetAdditionalVarKey = string.Empty;

    public TG_GlobalMissionSaveData(int containerIndex)
    {
        missionContainerIndex = containerIndex;
    }

    /// <summary>
    /// Leaves container index, iteration and level alone, so the slot keeps its place in the
    /// progression.
    /// </summary>
    public void ResetProgress()
    {
        missionProgress = 0;
        useSavedTargetAdditionalVarKey = false;
        savedTargetAdditionalVarKey = string.Empty;
    }
}
