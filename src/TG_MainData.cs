/*
 * Serializable player profile: achievements, new-game-plus purchases, experience, coins and
 * reporter states, plus a bounded record of game-data IDs already used.
 */
using System.Collections.Generic;
using UnityEngine;

#region PlayerSaveData
[System.Serializable]
public class TG_MainData
{
    [SerializeField]
    public TG_Dictionary_string_TG_AchievementSaveData achievementSaveDataDictionary;
    
    [SerializeField]
    public TG_Dictionary_TG_NewGamePlusType_bool newGamePlusPurchaseSaveData;
    
    [SerializeField]
    public int playerExp;
    
    [SerializeField]
    public int biohazardCoin;
    
    [SerializeField]
    public bool isNewGamePlusAvaiable;
    
    [SerializeField]
    public TG_Dictionary_TG_ReporterType_TG_ReporterSaveData reporterSaveDataList;
    
    [SerializeField]
    public int lastReporterIndex;

    public string mainDataVersionNumber;
    
    public List<string> usedGamedDataID = new List<string>();
    
    public int lastGameDataIdIndex;
    public const int maxGameDataID = 100;
    
    public int saveDataCounter;

    public TG_MainData() {}
    
    public bool IsGameDataIdUsed (string id)
    {
	    if (usedGamedDataID.Count > 0)
	    {
		    for (int i = 0; i < usedGamedDataID.Count; i++)
		    {
			    if (id == usedGamedDataID[i])
			    {
				    return true;
			    }
		    }
	    }

	    return false;
    }

    /// <summary>
    /// Keeps at most maxGameDataID entries: the list grows to 100, then each new ID overwrites slot
    /// lastGameDataIdIndex, which advances and wraps to 0, so the oldest entry goes first. Example:
    /// at index 99 the ID lands in slot 99 and the index returns to 0. Duplicates are not checked
    /// here.
    /// </summary>
    public void SaveGameDataID (string id)
    {
	    if (usedGamedDataID.Count < maxGameDataID)
	    {
		    usedGamedDataID.Add(id);
	    }
	    else
	    {
		    usedGamedDataID[lastGameDataIdIndex] = id;
		    lastGameDataIdIndex = lastGameDataIdIndex + 1;

		    if (lastGameDataIdIndex >= maxGameDataID)
		    {
			    lastGameDataIdIndex = 0;
		    }
	    }
    }
}
#endregion PlayerSaveData
