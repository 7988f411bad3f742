/*
 * Saved state of one city: level 0 to 4, with 4 meaning destroyed and 3 near death. It also holds
 * progress within the current level and per-city infection thresholds. The threshold fields are
 * instance values that SetInfectionValues overwrites from the continent unlock order; the defaults
 * are 3, 5 and 7.
 */
using UnityEngine;
using System;

[Serializable]
public class TG_CitySaveData
{
	public const int MAX_CITY_LEVEL = 4;
	public const int BOSS_CITY_POINT = 3;

	public string cityName;
	public bool unlocked;
	public int cityLevel;
	public int lastCityLevel;//last unleveld up habited level for this city
	public int infectionProgress;//points that used to level up the city
	public int panicLevel;
	public bool isBossCity;
	public bool destroyedByNuclear;

	/// <summary>
	/// Public instance fields, so they are serialized with the save and survive reloads after
	/// SetInfectionValues.
	/// </summary>
	public int LOW_INFECTION_PROGRESS = 3;
	public int MED_INFECTION_PROGRESS = 5;
	public int HIGH_INFECTION_PROGRESS = 7;

	public int randomSeed;

	public TG_CitySaveData(string cityName, int randomSeed, bool isBossCity = false)
	{
		this.cityName = cityName;
		this.randomSeed = randomSeed;
		this.isBossCity = isBossCity;
	}

	/// <summary>
	/// With the defaults, levels 0 to 4 give 3, 5, 7, 7 and 99, and any other level gives 0. Level
	/// 3 reuses the high threshold.
	/// </summary>
	public int GetCityInfectionMaxAtLevel(int cityLevel)
	{
		if(cityLevel == 0)
		{
			return LOW_INFECTION_PROGRESS;
		}
		else if(cityLevel == 1)
		{
			return MED_INFECTION_PROGRESS;
		}
		else if(cityLevel == 2)
		{
			return HIGH_INFECTION_PROGRESS;
		}	
		else if(cityLevel == 3)
		{
			return HIGH_INFECTION_PROGRESS;
		}
		else if(cityLevel == 4)
		{
			return 99;
		}

		return 0;
	}

	public int GetCurrentTotalInfectionProgress() 
	{
		// Example with the defaults: level 1 with progress 2 gives 3 + 2 = 5.
		return GetTotalInfectionAtLevel(cityLevel) + infectionProgress;
	}

	/// <summary>
	/// Cumulative threshold of all levels already passed: level 1 gives 3, level 2 gives 3 + 5 = 8,
	/// and level 3 or higher gives 15.
	/// </summary>
	public int GetTotalInfectionAtLevel(int targetLevel)
	{
		int currentTotalProgress = 0;

		if (targetLevel >= 1)
		{
			currentTotalProgress += LOW_INFECTION_PROGRESS;
		}

		if (targetLevel >= 2)
		{
			currentTotalProgress += MED_INFECTION_PROGRESS;
		}

		if (targetLevel >= 3)
		{
			currentTotalProgress += HIGH_INFECTION_PROGRESS;
		}

		return currentTotalProgress;
	}

    public int GetTotalInfection()
    {
        int maxTotalProgress = LOW_INFECTION_PROGRESS + MED_INFECTION_PROGRESS + HIGH_INFECTION_PROGRESS;
        return maxTotalProgress;
    }

	/// <summary>
	/// Must run before the threshold methods for them to reflect the continent; otherwise they use
	/// the defaults.
	/// </summary>
	public void SetInfectionValues(int continentUnlockOrder)
	{
        LOW_INFECTION_PROGRESS = TG_InfectionProgressModifier.GetInfectionMaxForLevel(0, continentUnlockOrder);
        MED_INFECTION_PROGRESS = TG_InfectionProgressModifier.GetInfectionMaxForLevel(1, continentUnlockOrder);
        HIGH_INFECTION_PROGRESS = TG_InfectionProgressModifier.GetInfectionMaxForLevel(2, continentUnlockOrder);

    }

	public bool GetDestroyedStatus()
	{
		if (cityLevel >= 4) 
		{
			return true;
		}

		return false;
	}

	public bool GetNearDeathStatus()
	{
		if (cityLevel == 3) 
		{
			return true;
		}

		return false;
	}
}
