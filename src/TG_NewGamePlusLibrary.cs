/*
 * Defines New Game Plus feature entries and the asset that lists them, with lookups by feature
 * type. Each getter goes through a linear search for the first entry of that type. When none
 * matches, it falls back to "???", null or 0.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TG_NewGamePlusData
{
    public TG_NewGamePlusType type;
    public string name;
    public Sprite iconSprite;

    public int price;
    public int unlockAtLevel;

    [TextArea]
    public string description;
}

[CreateAssetMenu(fileName = "TG_NewGamePlusLibrary", menuName = "TG_NewGamePlusLibrary", order = 1)]
public class TG_NewGamePlusLibrary : ScriptableObject
{
    [SerializeField]
    public List<TG_NewGamePlusData> newGamePlusFeatureList;

    public int bonusTutorialMoney = 500;
    public int bonusTutorialCommonZombie = 10;

    public string GetFeatureName(TG_NewGamePlusType type)
    {
        TG_NewGamePlusData data = GetDataByType(type);
        if (data != null)
        {
            return data.name;
        }
        return "???";
    }

    public Sprite GetFeatureIcon(TG_NewGamePlusType type)
    {
        TG_NewGamePlusData data = GetDataByType(type);
        if(data != null)
        {
            return data.iconSprite;
        }
        return null;
    }

    public string GetFeatureDescription(TG_NewGamePlusType type)
    {
        TG_NewGamePlusData data = GetDataByType(type);
        if (data != null)
        {
            return data.description;
        }
        return "???";
    }

    public int GetFeaturePrice(TG_NewGamePlusType type)
    {
        TG_NewGamePlusData data = GetDataByType(type);
        if (data != null)
        {
            return data.price;
        }
        // A missing feature reads as price 0, which TG_NewGamePlusManager treats as free and marks
        // as purchased.
        return 0;
    }

    public int GetUnlockLevel(TG_NewGamePlusType type)
    {
        TG_NewGamePlusData data = GetDataByType(type);
        if (data != null)
        {
            return data.unlockAtLevel;
        }
        // A missing entry unlocks at level 0, so GetFeatureUnlockStatus reports it unlocked at any
        // player level.
        return 0;
    }

    private TG_NewGamePlusData GetDataByType(TG_NewGamePlusType type)
    {
        int i = 0;
        int down = newGamePlusFeatureList.Count;
        // Duplicate types can sit in the list, but only the first match is ever returned.
        for (i = 0; i < down; i++)
        {
            TG_NewGamePlusData data = newGamePlusFeatureList[i];
            if (data.type == type)
            {
                return data;
            }
        }
        return null;
    }
}
