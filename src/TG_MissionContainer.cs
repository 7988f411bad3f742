/*
 * Asset holding an ordered mission array; GetMissionAt indexes it directly, so an out-of-range
 * index throws.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "TG_MissionContainer", menuName = "TG_MissionContainer", order = 1)]
public class TG_MissionContainer : ScriptableObject
{
	[SerializeField] public TG_MissionData[] missionList;

	public TG_MissionData GetMissionAt(int index)
	{
		return missionList [index];
	}
}
