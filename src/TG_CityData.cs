/*
 * Static description of one city: its map dot, names, population, map, main mission, humans to
 * spawn and an optional boss type.
 */
using UnityEngine;
using System;

[Serializable]
public class TG_CityData
{
    [HideInInspector]
    public TG_CityDot targetDot;

    [HideInInspector]
    public string cityName;

    [HideInInspector]
    public string continentName;

    [HideInInspector]
    public int population;
    
    [HideInInspector]
    public TG_MapData mapData;
    
    [HideInInspector]
    public TG_MissionData mainMission;

    public TG_CharacterHumanType[]		humansToSpawn;
    [HideInInspector]
    public TG_CharacterHumanType?		bossToSpawn;
}
