/*
 * Fills a list of mission rows from a single prefab row. The prefab object itself becomes the
 * first row, and later rows are clones placed under the same parent. Overloads add a reward icon
 * and a fill bar, or a fill bar with "current/target" text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is a generic mission UI, it purpose is to create mutiple mission UI typies.
/// NOTE: This waits for the ProgressBar AND/OR Checked images transformation.
/// </summary>
public class TG_MissionPanel : MonoBehaviour
{
    public GameObject missionUIPrefab;

    public List<TG_MissionUI> missionUIList = new List<TG_MissionUI>();

    public TG_MissionUI AddNewMission(string desc, bool isComplete)
    {
        TG_MissionUI ui;
        // The first row reuses the prefab object rather than cloning it.
        if (missionUIList.Count == 0)
            ui = missionUIPrefab.GetComponent<TG_MissionUI>();
        else ui = GameObject.Instantiate(missionUIPrefab, missionUIPrefab.transform.parent).GetComponent<TG_MissionUI>();
        ui.SetCheck(isComplete);
        ui.SetDesc(desc);

        missionUIList.Add(ui);
        return ui;
    }

	public TG_MissionUI AddNewMission(string desc, bool isComplete, TG_ResourceType reward)
	{
        TG_MissionUI ui = AddNewMission(desc, isComplete);
        ui.SetReward(reward);
        // A row with no progress data gets an empty bar, since 0 skips the division.
        ui.SetFillBar(0f, 1);
        return ui;
    }

    public TG_MissionUI AddNewMission(string desc, float currentValue, float targetValue, TG_ResourceType reward)
    {
        TG_MissionUI ui = AddNewMission(desc, false);
        ui.SetReward(reward);
        ui.SetFillBar(currentValue, targetValue);
        ui.SetProgressValue(currentValue, targetValue);
        return ui;
    }

    /// <summary>
    /// Destroys every row except index 0, which is the prefab object, then starts a new list. The
    /// next AddNewMission therefore reuses the prefab again.
    /// </summary>
    public void Reset()
    {
        for (int i = missionUIList.Count - 1; i > 0; i--) {
            GameObject.Destroy(missionUIList[i].gameObject);
        }        
        missionUIList = new List<TG_MissionUI>();
    }
}
