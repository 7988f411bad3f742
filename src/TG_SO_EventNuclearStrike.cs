/*
 * Runs a one-off nuclear strike event that sets random cities to the destroyed level. It first
 * picks candidate continents, from every unlocked continent when global or from its own continent
 * otherwise. It then repeats a random continent pick cityDestroyedAmount times, destroying one
 * city per pass and dropping a continent once TG_Static reports it finished. Destroyed cities are
 * recorded in the shared game data so the level-up check can react to them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "TG_SO_EventNuclearStrike", menuName = "Event/TG_SO_EventNuclearStrike", order = 1)]
public class TG_SO_EventNuclearStrike : TG_SO_Event
{
    /// <summary>
    /// Number of destruction passes per strike; fewer cities fall if the candidate continents run
    /// out first.
    /// </summary>
    public int cityDestroyedAmount = 5;

    public override TG_EventType GetEventType
    {
        get
        {
            return TG_EventType.TG_SO_EventNuclearStrike;
        }
    }

    public override bool IsIngameUpdateEvent
    {
        get
        {
            return false;
        }
    }

    protected override void StartEventFunctionOverride()
    {
        // Remove from list
        TG_Static.temp.listEvent.Remove(this);

        // Candidate continents; a continent is removed as soon as the check after a destruction
        // reports it finished, so later passes never pick it.
        List<string> continentNamesList = new List<string>();

        // Check if global or continent only
        if(isGlobal)
        {
            foreach (KeyValuePair<string, List<TG_CitySaveData>> pair in TG_Static.temp.listContinent)
            {
                // Check if continent have been unlocked before
                // If the last city is still locked, then skip the continent too
                if (TG_Static.CheckIfContinentUnlocked(pair.Key) && !TG_Static.CheckIfContinentRegionDestroyedAndRestLocked(pair.Key))
                {
                    continentNamesList.Add(pair.Key);
                }
            }
        }
        else
        {
            // Check if continent is already destroyed
            // If the last city is still locked, then skip the continent too
            if (!TG_Static.CheckIfContinentRegionDestroyedAndRestLocked(continentName))
            {
                continentNamesList.Add(continentName);
            }
        }

        // Each pass destroys at most one city, and the same continent may be picked on several
        // passes.
        for(int i=0;i< cityDestroyedAmount; i++)
        {
            // Don't execute to loop to endless if there is no city to destroy
            if (continentNamesList.Count <= 0)
                break;

            // Pick random continent
            int randomContinentIndex = UnityEngine.Random.Range(0, continentNamesList.Count);
            string continent = continentNamesList[randomContinentIndex];

            // Destroy random city on the continent
            DestroyCityOnContinent(continent);
            // Re-checked after every destruction because the city just destroyed may have been the
            // last one that counted for this continent.
            if (TG_Static.CheckIfContinentRegionDestroyedAndRestLocked(continent))
            {
                continentNamesList.RemoveAt(randomContinentIndex);
            }
        }

        // Set so the city level-up check runs on the cities just raised to max level; leaving the
        // loop early still reaches this line.
        TG_Static.gameData.needToCheckCityLevelUp = true;
    }

    private void DestroyCityOnContinent(string continentName)
    {
        // The indexer throws KeyNotFoundException if the continent name is not in listContinent.
        List<TG_CitySaveData> citySaveDataList = TG_Static.temp.listContinent[continentName];
        List<TG_CitySaveData> tempCitySaveDataList = new List<TG_CitySaveData>();

        TG_CitySaveData citySaveData;
        
        // get unlocked cities that are not destroyed yet
        for(int i= citySaveDataList.Count-1;i>=0;i--)
        {
            citySaveData = citySaveDataList[i];
            // Candidates are unlocked cities below MAX_CITY_LEVEL. Because the loop runs
            // backwards, they are in reverse continent order, which decides which infected city
            // the first pass below picks.
            if(citySaveData.cityLevel < TG_CitySaveData.MAX_CITY_LEVEL && citySaveData.unlocked)
            {
                tempCitySaveDataList.Add(citySaveData);
            }
        }

        // With no candidate the method changes nothing, and the caller's pass is spent without a
        // destruction.
        if (tempCitySaveDataList.Count > 0)
        {
            // Try to first pick city that already has infection
            foreach(TG_CitySaveData temp in tempCitySaveDataList)
            {
                // Total infection is above zero for any city at level 1 or higher, or with any
                // progress. Cities already named in lastLeveledUpCityNameList are passed over
                // here.
                if (temp.GetCurrentTotalInfectionProgress() > 0 && !TG_Static.gameData.lastLeveledUpCityNameList.Contains(temp.cityName))
                {
                    // Setting MAX_CITY_LEVEL makes GetDestroyedStatus true and keeps the city out
                    // of every later candidate list; progress is reset to zero.
                    temp.cityLevel = TG_CitySaveData.MAX_CITY_LEVEL;
                    temp.infectionProgress = 0;
                    temp.destroyedByNuclear = true;

                    TG_Static.gameData.lastLeveledUpCityNameList.Add(temp.cityName);
                    return;
                }
            }

            // otherwise just picked random
            int index = UnityEngine.Random.Range(0, tempCitySaveDataList.Count);
            citySaveData = tempCitySaveDataList[index];
            citySaveData.cityLevel = TG_CitySaveData.MAX_CITY_LEVEL;
            citySaveData.infectionProgress = 0;
            citySaveData.destroyedByNuclear = true;

            if (!TG_Static.gameData.lastLeveledUpCityNameList.Contains(citySaveData.cityName))
            {
                TG_Static.gameData.lastLeveledUpCityNameList.Add(citySaveData.cityName);
            }
        }
    }
}
