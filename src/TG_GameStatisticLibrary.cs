/*
 * Holds statistic descriptions and statistic entries as a ScriptableObject. Init must run before
 * GetRawDesc: it turns the serialized description array into a lookup keyed by statistic type,
 * preferring localized text, and refreshes every statistic's key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TG_CharStateMachine;

[Serializable]
public class TG_GameStatisticDescData
{
	[SerializeField]
	public TG_GameStatisticType	type;
	public string	desc;
	public string	locTextTag;
}

[Serializable]
[CreateAssetMenu(fileName = "TG_GameStatusLibrary", menuName = "TG_GameStatusLibrary", order = 1)]
public class TG_GameStatisticLibrary : ScriptableObject 
{
	[SerializeField]
	private TG_GameStatisticDescData[]	gameStatisticDescList;

	private Dictionary<TG_GameStatisticType,string> gameStatisticDescDictionary;

	public TG_GameStatisticData[]	gameStatisticList;

	public void Init() 
	{
		gameStatisticDescDictionary = new Dictionary<TG_GameStatisticType, string>();
		// The array is filled from the end, so for duplicate types the entry with the lowest index
		// is written last and wins.
		for(int i=gameStatisticDescList.Length-1;i>=0;--i)
		{
			string locText = TG_Static.localizer.ChallengeLocalization(gameStatisticDescList[i].locTextTag);
			// An empty localization result falls back to the description typed in the asset.
			if(locText == string.Empty)
			{
				locText = gameStatisticDescList[i].desc;
			}
			gameStatisticDescDictionary[gameStatisticDescList[i].type] = locText;
		}

		for(int i=gameStatisticList.Length-1;i>=0;--i)
		{
			gameStatisticList[i].UpdateGameStatisticKey();
		}
	}

	/// <summary>
	/// Throws if Init has not run or if the type has no description entry.
	/// </summary>
	public string GetRawDesc(TG_GameStatisticType gameStatisticType) 
	{
		return gameStatisticDescDictionary[gameStatisticType];
	}


	#region  EVDEFEN Editor Menu Function

	[ContextMenu("ResetMissionDesc")]
	public void ResetMissionDesc() 
	{
		// Editor reset that creates one entry per enum name. Entry i gets enum value i, so the
		// entries match the enum only when its values run from 0 to count-1.
		gameStatisticDescList = new TG_GameStatisticDescData[Enum.GetNames(typeof(TG_GameStatisticType)).Length];

		for(int i = 0; i < gameStatisticDescList.Length; i++) 
		{
			gameStatisticDescList[i] = new TG_GameStatisticDescData();

			gameStatisticDescList[i].type = (TG_GameStatisticType)i;
			gameStatisticDescList[i].desc = ((TG_GameStatisticType)i).ToString();
		}
	}
	#endregion
}
