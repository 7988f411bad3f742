/*
 * Holds the whole saved run: money, DNA, cure, days, per-city and per-continent data, upgrades,
 * zombies, support items, tutorials, events, missions and statistics. The constructor builds
 * defaults from the static libraries in TG_Static, so those must be loaded first. Daily systems
 * coordinate through the public needTo flags; for example, the nuclear strike sets
 * needToCheckCityLevelUp and adds names to lastLeveledUpCityNameList. Currency totals only grow,
 * while the remaining balances are spent. Several zombie helpers read TG_Static.gameData rather
 * than this instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class TG_GameData
{
    public string saveName;     //file name to save or load
	public string gameDataID;	//id to identify

    public string date;		//just for viewing  
	public int day;			//new feature to store day

	/// <summary>
	/// Private but serialized, so these are saved while other code reaches them only through the
	/// methods below.
	/// </summary>
	[SerializeField]
	private int remainingMoney;
	[SerializeField]
	private int totalMoney;
	[SerializeField]
	private int remainingDNA;
	[SerializeField]
	private int totalDNA;
	[SerializeField]
	private int cure;
	[SerializeField]
	private int lastCureWarning;
	public int worldPanicLevel;

    [SerializeField]
    public TG_Dictionary_string_TG_ContinentSaveData continentSaveDataDictionary;
    [SerializeField]
    public TG_Dictionary_string_TG_CitySaveData citySaveDataDictionary;

	public bool		isNewGame = true;
	public bool		hasPickStartingContinent;
	public bool		hasInfectCity;//after a continent selected, player must infect a city
	public bool		startTrackingGameStatistic;

	//flag for other system to know that new day is occur;
	public bool		needToIncreaseDay;
	public bool		needToCheckCityLevelUp;
	public bool		needToCheckDailyResource;
	public bool		needToCheckPanicIncrease;
	public bool		needToCheckCureIncrease;
	public bool		needToCheckRandomEvent;

	public string	lastLeveledUpCityName;
	/// <summary>
	/// Also written by the nuclear strike, which adds destroyed city names and skips already listed
	/// cities when choosing an infected target.
	/// </summary>
	public List<string> lastLeveledUpCityNameList = new List<string>();
	public TG_Dictionary_TG_StatsUpgradeType_int	statsUpgradeDataList;
	public TG_Dictionary_TG_DnaType_TG_DnaData		dnaSaveDataList;
	public int										purchasedDnaCounter;
	public List<TG_DnaType> 						dnaDrawnCard;
	public TG_Dictionary_TG_CharacterZombieType_TG_SpecialZombieSaveData	zombieSaveDataList; //other zombie saving data
	public TG_Dictionary_TG_SupportItemType_TG_SupportItemSaveData			supportItemSaveDataList;

	public bool[]	labUnlockList;
	public bool		isAutoShowLab = true;

	[SerializeField]
	private bool	tutorialStatUpgradeDone;
	[SerializeField]
	private bool	tutorialZombieEquipDone;
	[SerializeField]
	private bool	tutorialDNADone;
	[SerializeField]
	private bool	tutorialSupportDone;
	[SerializeField]
	private bool	tutorialResearchLabDone;

	public List<TG_EventSaveData>	eventSaveDataList = new List<TG_EventSaveData>();
	public int eventCounter;

	public TG_Dictionary_string_TG_GameStatisticSaveData	gameStatisticSaveDataDictionary;

	public List<TG_GlobalMissionSaveData>	globalMissionSaveDataList = new List<TG_GlobalMissionSaveData>();

	public List<TG_UniqueZombieMissionSaveData>	uniqueZombieMissionSaveDataList = new List<TG_UniqueZombieMissionSaveData>();

	public string	saveDataVersionNumber;
	public int nextContinentUnlockOrder;

	public TG_Dictionary_string_TG_ResearchLabData researchLabCityList;
	public int researchLabLevel;

	public int randomEventDayCounter;
	public string currentEventContainerDataName;
	public int currentEventID;

	public TG_Dictionary_TG_NewGamePlusType_bool newGamePlusActivationSaveData;

	[SerializeField]
	public TG_Dictionary_string_TG_AchievementSaveData achievementOnOneRunSaveDataDictionary;

    public TG_GameData(string saveName = "tempSave") 
	{

        this.saveName = saveName;
		gameDataID = CreateIdFromName(saveName);

        SetDate(DateTime.Today);
		day = 0;
        remainingMoney = 0;
		remainingDNA = totalDNA = 0;

        //stats
        int maxStatsUpgrade = 0;

        //create default stat data
        int statsUpgradeDataCount = TG_Static.statsUpgradeList.Count;

		statsUpgradeDataList = new TG_Dictionary_TG_StatsUpgradeType_int();

        for(int i = 0; i < statsUpgradeDataCount; i++)
        {
            // Each stat starts at level 0, or at its maxLevel when maxAllStats is set.
            if (TG_Static.maxAllStats)
                maxStatsUpgrade = TG_Static.statsUpgradeList[i].maxLevel;

            statsUpgradeDataList.Add(TG_Static.statsUpgradeList[i].type, maxStatsUpgrade);
        }

        //create default dna data
        int activeDnaCount = TG_Static.dnaUpgradeList.dnaList.Count;

		dnaSaveDataList = new TG_Dictionary_TG_DnaType_TG_DnaData();

        TG_Dna.DNA tempDna;

        TG_DnaType dnaType;

        TG_DnaData dnaData;

        int equipedIndex = 0;

        for(int i = 0; i < activeDnaCount; i++)
        {
            tempDna = TG_Static.dnaUpgradeList.dnaList[i];

            dnaType = tempDna.dnaType;
            dnaData = new TG_DnaData();

            // Equip indices follow list order among equipped entries; for example, if the first
            // and third DNA are equipped, they get indices 0 and 1.
            if(tempDna.isEquiped)
            {
                dnaData.isEquiped = true;
                dnaData.equipIndex = equipedIndex;
                equipedIndex++;
            }

            dnaSaveDataList.Add(dnaType, dnaData);
        }


        //create default zombie data
        int zombieTypeCount = Enum.GetNames(typeof(TG_CharacterZombieType)).Length;
		zombieSaveDataList = new TG_Dictionary_TG_CharacterZombieType_TG_SpecialZombieSaveData();
		// One entry per enum name, with the loop index cast to the enum, so keys match the enum
		// only when its values run from 0 to count-1.
		for(int i=0;i<zombieTypeCount;i++)
		{
			zombieSaveDataList.Add((TG_CharacterZombieType)i, new TG_ZombieSaveData());
		}

        //create default support item data
        int supportItemCount = TG_Static.supportItemList.Count;

		supportItemSaveDataList = new TG_Dictionary_TG_SupportItemType_TG_SupportItemSaveData();
		for(int i=0;i<supportItemCount;i++)
		{
			// Every support item starts with TG_SupportItemSaveData(0, -1).
			supportItemSaveDataList.Add(TG_Static.supportItemList[i].type, new TG_SupportItemSaveData(0, -1));
		}

		researchLabCityList = new TG_Dictionary_string_TG_ResearchLabData();
		researchLabLevel = 1;

		uniqueZombieMissionSaveDataList = new List<TG_UniqueZombieMissionSaveData>();
		int uniqueZombieMissionCount = TG_Static.missionLibrary.NumUniqueZombieMission;
		for(int i=0;i<uniqueZombieMissionCount;i++)
		{
			TG_UniqueZombieMissionData zombieMission = TG_Static.missionLibrary.GetUniqueZombieMission(i);
			// The progress array is sized to the mission's requirement list, one slot per
			// requirement.
			float[] progressList = new float[zombieMission.requirementMissionList.Length];
			uniqueZombieMissionSaveDataList.Add(new TG_UniqueZombieMissionSaveData(i, progressList));
		}


		newGamePlusActivationSaveData = TG_NewGamePlusManager.tempActivationData;
	}

	

    private string CreateIdFromName(string saveName)
    {
		// The id is the save counter, the name and a random 0 to 999, for example
		// "3_tempSave_417". It recurses with a fresh random number until mainData reports the id
		// as unused.
		string id = TG_Static.mainData.saveDataCounter + "_" + saveName+ "_"+UnityEngine.Random.Range(0,1000);

		if(TG_Static.mainData.IsGameDataIdUsed(id))
		{
			return CreateIdFromName(saveName);
		}

		return id;
    }

    public TG_ZombieSaveData GetZombieSaveData(TG_CharacterZombieType type)
    {
        // Reads from TG_Static.gameData, not from this instance.
        return TG_Static.gameData.zombieSaveDataList[type];
    }

    public void SetDate(System.DateTime newDate)
    {
		// Day and month with two digits and the year with four, separated by slashes.
		date = newDate.ToString("dd/MM/yyyy");
    }

    public string GetDate()
    {
        return date;
    }

    /// <summary>
    /// Adds to both the lifetime total and the spendable balance; UseMoney lowers only the balance.
    /// </summary>
    public void AddMoney(int val)
    {
        totalMoney += val;
        remainingMoney += val;
    }
  
    public void UseMoney(int val)
    {
        remainingMoney -= val;
    }

    public int GetRemainingMoney()
    {
        return remainingMoney;
    }

    public int GetTotalMoney()
    {
        return totalMoney;
    }

	public void SetLastCureWarningSeen(int cureWarning)
	{
		lastCureWarning = cureWarning;
	}

	public int GetLastCureWarningSeen()
	{
		return lastCureWarning;
	}

    /// <summary>
    /// Same scheme as money: the total keeps everything ever earned, and UseDNA lowers only the
    /// remaining amount.
    /// </summary>
    public void AddDNA(int val)
    {
        totalDNA += val;
        remainingDNA += val;
    }

    public void UseDNA(int val)
    {
        remainingDNA -= val;
    }

    public int GetRemainingDNA()
    {
        return remainingDNA;
    }

    public int GetTotalDNA()
    {
        return totalDNA;
    }

    // Default cure progress is 0
    public int GetCure()
    {
        return cure;
    }

    public void AddCure(int val)
    {
        // Capped at 1000; for example, 990 plus 25 stores 1000, which is also the level
        // IsCureMaxed checks.
        cure= Mathf.Min(cure + val, TG_Static.MAX_CURE);
    }

    public bool IsCureMaxed()
    {
        if (GetCure() >= TG_Static.MAX_CURE)
            return true;

        return false;
    }

    /// <summary>
    /// Percentage of the summed city levels against the summed maximums, where boss cities count
    /// BOSS_CITY_POINT and others MAX_CITY_LEVEL. For example, two normal cities at levels 2 and 4
    /// give 6 / 8 × 100 = 75. With no cities both sums are 0, and the float division yields NaN.
    /// </summary>
    public float CalculateProgressInfection()
    {
        float totalProgress = 0;
        float levelProgress = 0;
       
        foreach (KeyValuePair<string, TG_CitySaveData> pair in citySaveDataDictionary)
        {
            if (pair.Value.isBossCity)
            {
                totalProgress += TG_CitySaveData.BOSS_CITY_POINT;
            }
            else
            {
                totalProgress += TG_CitySaveData.MAX_CITY_LEVEL;
            }

            levelProgress += pair.Value.cityLevel;
        }
        
        float currentLevelProgress = 100 * (levelProgress / totalProgress);

        return currentLevelProgress;
	}

	/// <summary>
	/// Does nothing until startTrackingGameStatistic is set. A key missing from the dictionary is
	/// not stored, but it is still passed on to mission progress and achievements.
	/// </summary>
	public void AddGameStatisticProgress(string key, float val)
	{
		if (startTrackingGameStatistic)
		{
			if(gameStatisticSaveDataDictionary.ContainsKey(key))
			{
				gameStatisticSaveDataDictionary[key].value += val;
			}

			TG_Static.temp.missionProgress.AddProgress(key, val);

			TG_AchievementManager.AddProgress(key, val);
		}
	}

	public float GetGameStatisticProgress(string key)
	{
		// Returns -1 for an unknown key, so callers can tell it apart from a tracked value of 0.
		if(gameStatisticSaveDataDictionary.ContainsKey(key))
		{
			return gameStatisticSaveDataDictionary[key].value;
		}
		return -1;
	}

	public void SetAllTutorialSeen()
	{
		// Marks every tutorial value; values with no matching flag in SetSeenTutorial are ignored.
		var tutorialStates = Enum.GetValues(typeof(TG_Static.TutorialState)) as TG_Static.TutorialState[];
		for(int i=0;i<tutorialStates.Length;++i)
		{
			SetSeenTutorial(tutorialStates[i]);
		}
	}

    public void SetSeenTutorial(TG_Static.TutorialState tutorial)
    {
        if(tutorial == TG_Static.TutorialState.TUTORIAL_STATS_UPGRADE)
		{
			tutorialStatUpgradeDone = true;
		}
		else if(tutorial == TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP)
		{
			tutorialZombieEquipDone = true;
		}
		else if(tutorial == TG_Static.TutorialState.TUTORIAL_DNA)
		{
			tutorialDNADone = true;
		}
		else if(tutorial == TG_Static.TutorialState.TUTORIAL_SUPPORT)
		{
			tutorialSupportDone = true;
		}
		else if(tutorial == TG_Static.TutorialState.TUTORIAL_RESEARCHLAB)
		{
			tutorialResearchLabDone = true;
		}
    }

    public bool GetSeenTutorial(TG_Static.TutorialState tutorial)
    {
		if(tutorial == TG_Static.TutorialState.TUTORIAL_STATS_UPGRADE)
		{
			return tutorialStatUpgradeDone;
		}
		else if(tutorial == TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP)
		{
			return tutorialZombieEquipDone;
		}
		else if(tutorial == TG_Static.TutorialState.TUTORIAL_DNA)
		{
			return tutorialDNADone;
		}
		else if(tutorial == TG_Static.TutorialState.TUTORIAL_SUPPORT)
		{
			return tutorialSupportDone;
		}
		else if(tutorial == TG_Static.TutorialState.TUTORIAL_RESEARCHLAB)
		{
			return tutorialResearchLabDone;
		}

		// Values without a stored flag always read as not seen.
		return false;
    }

    public void UnlockZombie(TG_CharacterZombieType zombieType)
    {
        TG_ZombieSaveData specialZombieData = TG_Static.gameData.zombieSaveDataList[zombieType];

        // Statistics are added only on the locked-to-unlocked change, so unlocking twice counts
        // once. One key is for this type and one, with an empty extra key, is for any zombie.
        if (specialZombieData.isLocked)
        {
            specialZombieData.isLocked = false;
			TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.UNLOCK_ZOMBIE, zombieType.ToString()), 1);
			TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.UNLOCK_ZOMBIE, string.Empty), 1);
        }
    }

    public List<TG_CharacterZombieType> GetUnlockedZombieList(bool isUnique)
    {
        List<TG_CharacterZombieType> unlockedZombies = new List<TG_CharacterZombieType>();
        TG_ZombieSaveData specialZombieData;
		// The result lists unlocked zombies whose isUnique matches the
		// argument, in the dictionary's enumeration order.
		foreach(KeyValuePair<TG_CharacterZombieType,TG_SO_ZombieData> pair in TG_Static.specialZombieDict)
		{
			{
                specialZombieData = TG_Static.gameData.zombieSaveDataList[pair.Value.zombieType];
                if(pair.Value.isUnique == isUnique && !specialZombieData.isLocked)
				{
 					unlockedZombies.Add(pair.Value.zombieType);
				}
			}
		}
		return unlockedZombies;
	}

	public bool CheckIfAllBossesHasDefeated()
	{
		int bossCount = 0;

		bool isAllBossesHasDestroy = true;
		
		// True only if every continent has its boss map destroyed; an empty dictionary also
		// returns true.
		foreach(KeyValuePair<string,TG_ContinentSaveData> pair in continentSaveDataDictionary)
		{
			if(!pair.Value.isBossMapDestroyed)
			{
				isAllBossesHasDestroy = false;
			}
			else
			{
				bossCount++;
			}
		}

		return isAllBossesHasDestroy;
	}
}
