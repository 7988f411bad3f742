/*
 * Asset that gathers mission data: localized descriptions keyed by statistic type, per-level
 * global mission rewards, global mission containers, and missions tied to unique zombie types.
 * Init must run before GetRawDesc, because it builds the description dictionary from
 * missionDescList through the localizer. When no translation comes back, it falls back to the
 * asset's own text. The index lookups read the arrays directly, so a bad index throws, while the
 * zombie-type lookup returns null when nothing matches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AdvancedInspector;

[System.Serializable]
[CreateAssetMenu(fileName = "TG_MissionLibrary", menuName = "TG_MissionLibrary", order = 1)]
public class TG_MissionLibrary : ScriptableObject
{
	public const int MISSION_VARIABLE_MULTIPLIER = 100;
	public const int MISSION_REWARD_MULTIPLIER = 25;

	[SerializeField]private TG_GameStatisticDescData[] missionDescList;
	private Dictionary<TG_GameStatisticType, string> missionDescDictionary;

	[SerializeField]private int[] globalMissionRewards;
	[SerializeField]private TG_MissionContainer[] globalMissionContainerList;
	[Collection("GetUniqueZombbiMissionNames")][SerializeField] public TG_UniqueZombieMissionData[] uniqueZombieMissionContainerList;
	[SerializeField]private int indexCheckPoint = 18;

	/// <summary>
	/// Feeds the inspector Collection attribute one label per unique zombie mission, named after
	/// its target zombie.
	/// </summary>
	private string[] GetUniqueZombbiMissionNames()
	{
		int count = uniqueZombieMissionContainerList.Length;
		string[] result = new string[count];
		for(int i = 0; i < count; i++)
		{
			result[i] = uniqueZombieMissionContainerList[i].targetZombie.ToString();
		}
		return result;
	}

	public void Init()
	{
		missionDescDictionary = new Dictionary<TG_GameStatisticType, string> ();
		// The loop runs from the end, so if two entries share a type, the earlier one in the list
		// is written last and wins.
		for (int i = missionDescList.Length - 1; i >= 0; i--)
		{
			string locDesc = TG_Static.localizer.ChallengeLocalization(missionDescList[i].locTextTag);

			if (locDesc == string.Empty) {
				locDesc = missionDescList [i].desc;
			}

			missionDescDictionary[missionDescList[i].type] = locDesc;
		}
	}

	public string GetRawDesc(TG_GameStatisticType gameStatisticType)
	{
		if (missionDescDictionary.ContainsKey (gameStatisticType))
		{
			return missionDescDictionary [gameStatisticType];
		}
		else
		{
			// An unknown type yields a readable placeholder instead of throwing a
			// KeyNotFoundException.
			return "missing mission " + gameStatisticType + " desc on mission library";
		}
	}

	public int NumGlobalMissionContainer
	{
		get {return globalMissionContainerList.Length;}
	}

	public int NumUniqueZombieMission
	{
		get {return uniqueZombieMissionContainerList.Length;}
	}

	public TG_MissionData GetGlobalMission(int missionContainerIndex, int missionLevel)
	{
		return globalMissionContainerList [missionContainerIndex].GetMissionAt (missionLevel);
	}

	public TG_UniqueZombieMissionData GetUniqueZombieMission(int index)
	{
		return uniqueZombieMissionContainerList [index];
	}

	public TG_UniqueZombieMissionData GetUniqueZombieMissionByType(TG_CharacterZombieType zombieType)
	{
		for (int i=0; i < uniqueZombieMissionContainerList.Length; i++) {
			if (uniqueZombieMissionContainerList [i].targetZombie == zombieType) {
				return uniqueZombieMissionContainerList [i];
			}
		}
		return null;
	}

	public int GetGlobalMissionReward(int missionLevel)
	{
		return globalMissionRewards [missionLevel];
	}

	public int GetNumGlobalMissionAt(int containerIndex)
	{
		return globalMissionContainerList [containerIndex].missionList.Length;
	}

	public int IndexCheckPoint
	{
		get{return indexCheckPoint;}
	}
}
