/*
 * Editor-editable definitions for lab stat upgrades and support items, plus small records for
 * zombie ingredients and upgrade costs. Prices come from the saved level or purchase count. Each
 * step of the price calculation adds priceIncrement plus basePrice times that step. Stat upgrades
 * then double the total, and both kinds take discount as a fraction off.
 */
using System;
using UnityEngine;

[Serializable]
public class TG_StatsUpgrade
{
    public string name;
    public string locTextTag;
    public TG_StatsUpgradeType type;
    public int maxLevel;
    public int basePrice;
    public int priceIncrement = 150;
    public string statPreviewText;
    [TextArea]
    public string desc;
    public float discount;
    public Sprite icon;

    public int currentPrice
    {
        get
        {
            // Rounds only after doubling and discounting. With a base of 100 and level 2, the raw
            // cost is 700, doubled to 1400, and a 0.25 discount gives 1050.
            return Mathf.RoundToInt(CalculateUpgradeCost(basePrice, TG_Static.gameData.statsUpgradeDataList[type], priceIncrement) * 2 * (1 - discount));
        }
    }

    public int originalPrice
    {
        get
        {
            return Mathf.RoundToInt(CalculateUpgradeCost(basePrice, TG_Static.gameData.statsUpgradeDataList[type], priceIncrement) * 2);
        }
    }

    /// <summary>
    /// A recursive sum whose depth equals the level. With a base of 100 and an increment of 150:
    /// level 0 gives 100, level 1 gives 100+150+100=350, and level 2 gives 350+150+200=700.
    /// </summary>
    private int CalculateUpgradeCost(int basePrice, int currentLevel, int priceIncrement)
    {
        if (currentLevel > 0)
        {
            return CalculateUpgradeCost(basePrice, currentLevel - 1, priceIncrement) + priceIncrement + basePrice * currentLevel;
        }
        return basePrice;
    }
}

[Serializable]
public class TG_SupportItem
{
    public const int MAX_ITEM = 5;
    public string itemName;
    public string locTextTag;
    public Sprite iconSprite;
    public TG_SupportItemType type;
    public TG_Static.PriceType priceType;
    public int basePrice;
    public int priceIncrement = 150;
    public int unlockPrice;
    public float discount;

    [TextArea]
    public string description;

    [HideInInspector]
    public GameObject itemUi;

    public int currentPrice
    {
        get
        {
            // Uses the saved purchase counter. Any counter of 0 or less returns basePrice
            // unchanged, because the recursion runs only for positive counts.
            return Mathf.RoundToInt(CalculateCurrentPrice(basePrice, TG_Static.gameData.supportItemSaveDataList[type].counter, priceIncrement) * (1 - discount));
        }
    }

    public int originalPrice
    {
        get
        {
            return Mathf.RoundToInt(CalculateCurrentPrice(basePrice, TG_Static.gameData.supportItemSaveDataList[type].counter, priceIncrement));
        }
    }

    /// <summary>
    /// The same growth rule as the stat upgrade cost, but without the doubling applied by the
    /// callers.
    /// </summary>
    private int CalculateCurrentPrice(int basePrice, int itemCount, int priceIncrement)
    {
        if (itemCount > 0)
        {
            return CalculateCurrentPrice(basePrice, itemCount - 1, priceIncrement) + priceIncrement + basePrice * itemCount;
        }
        return basePrice;
    }
}

[Serializable]
public class TG_ZombieIngredient
{
    public TG_CharacterZombieType type;
    public int num;
}

[Serializable]
public class TG_ZombieUpgradeCost
{
    public int[] upgradeCost;
}
