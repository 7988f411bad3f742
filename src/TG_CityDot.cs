/*
 * Serializable record of city dot's language, name, position, maps.
 */
using UnityEngine;

[System.Serializable]
public class TG_CityDot
{
    public TG_CityLanguageEnum language;
    public string name;
    public Vector2 pos;
    public TG_MapData[] maps;
}
