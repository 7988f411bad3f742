/*
 * Builds city data for a continent's boss fight from its inspector fields. The city is named after
 * the continent with "-Boss" appended. Its main mission is to defeat this boss type once, a value
 * of at least 1, within one level. Init must run before InitBossCityData and GetCityData, which
 * otherwise see null.
 */
using System;
using UnityEngine;

[Serializable]
public class TG_ContinentBossSetting
{
    public TG_CharacterHumanType bossType;
    public int infectionPointToUnlock;
    public string continentName;
    public TG_MapData bossMap;
    public int population;
    public TG_CharacterHumanType[] humansToSpawn;

    private TG_CityData cityData;

    public void Init()
    {
        cityData = new TG_CityData();
        cityData.cityName = continentName + "-Boss";
        cityData.continentName = continentName;
        cityData.targetDot = new TG_CityDot();
        cityData.targetDot.name = cityData.cityName;
        cityData.population = population;
        cityData.mapData = bossMap;
        cityData.humansToSpawn = humansToSpawn;
        cityData.bossToSpawn = bossType;
        cityData.mainMission = new TG_MissionData(TG_GameStatisticType.DEFEAT_BOSS, bossType.ToString(), true, "1", TG_MissionData.ActivationType.MORE_EQUAL);
    }

    public void InitBossCityData()
    {
        // Overwrites any earlier save entry for this city with a new one and a fresh random seed.
        TG_Static.gameData.citySaveDataDictionary[cityData.cityName] = new TG_CitySaveData(cityData.cityName, UnityEngine.Random.Range(int.MinValue, int.MaxValue), true);
    }

    public TG_CityData GetCityData()
    {
        return cityData;
    }
}
