/*
 * Decides whether a buy notification should show by checking four shop areas against the player's
 * remaining money or DNA in TG_Static.gameData. Each check returns true as soon as one item is
 * affordable or craftable, and the lab-based checks first require the matching lab slot to be
 * unlocked. CheckAllBuyableNotification combines them with a short-circuit OR, so later checks are
 * skipped once one is true.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TG_BuyNotificationManager
{
    public static bool CheckAllBuyableNotification()
    {
        bool showNotification = false;

        if (CheckStatsUpgradeNotification() || CheckSupportItemNotification() || CheckZombieCraftNotification() || CheckDNAUpradeNotification())
        {
            showNotification = true;
        }

        return showNotification;
    }

    public static bool CheckStatsUpgradeNotification()
    {
        bool showNotification = false;

        var statsUpgradeList = TG_Static.statsUpgradeList;

        for (int i = 0; i < statsUpgradeList.Count; i++)
        {
            int curLevel = TG_Static.gameData.statsUpgradeDataList[statsUpgradeList[i].type];
            int maxLevel = statsUpgradeList[i].maxLevel;

            // Only an exact match with maxLevel counts as maxed; otherwise the current price is
            // compared against remaining money.
            bool isMax = curLevel == maxLevel;
            if (TG_Static.gameData.GetRemainingMoney() >= statsUpgradeList[i].currentPrice && !isMax)
            {
                showNotification = true;
                break;
            }
        }

        return showNotification;
    }

    public static bool CheckSupportItemNotification()
    {
        bool showNotification = false;

        // Support items are only checked once lab slot 3 is unlocked.
        if (TG_Static.gameData.labUnlockList != null && TG_Static.gameData.labUnlockList.Length > 0 && TG_Static.gameData.labUnlockList[3])
        {
            // An unlocked item notifies when its upgrade is affordable, a locked one when its
            // unlock price is; the first hit ends the search.
            for (int i = 0, len = TG_Static.supportItemList.Count; i < len; i++)
            {
                var item = TG_Static.supportItemList[i];
                var saveData = TG_Static.gameData.supportItemSaveDataList[item.type];

                // cek other support items upgrade
                if (saveData.isUnlocked && TG_Static.gameData.GetRemainingMoney() >= item.currentPrice)
                {
                    showNotification = true;
                    break;
                }

                // cek other support items unlock
                if (!saveData.isUnlocked && TG_Static.gameData.GetRemainingMoney() >= item.unlockPrice)
                {
                    showNotification = true;
                    break;
                }
            }
        }

        return showNotification;
    }

    public static bool CheckZombieCraftNotification()
    {
        bool showNotification = false;
        // Crafting is only checked once lab slot 2 is unlocked; null entries in specialZombieDict
        // are skipped.
        if (TG_Static.gameData.labUnlockList != null && TG_Static.gameData.labUnlockList.Length > 0 && TG_Static.gameData.labUnlockList[2])
        {
            int i = 0;
            int len = TG_Static.specialZombieDict.Count;

            // check buy notification
            foreach (KeyValuePair<TG_CharacterZombieType, TG_SO_ZombieData> kvp in TG_Static.specialZombieDict)
            {
                if(kvp.Value != null)
                {
                    // notifikasi craft
                    TG_SO_ZombieData zombieData = kvp.Value;
                    TG_ZombieSaveData zombieSaveData = TG_Static.gameData.GetZombieSaveData(zombieData.zombieType);

                    // check if zombie is already locked or not
                    if (!zombieSaveData.isLocked && zombieData.ingredients.Count > 0)
                    {
                        // A zombie is craftable when the saved counter of every ingredient type is
                        // at least the required number; for example, needing 3 of a type with only
                        // 2 saved blocks it. Zombies with no ingredients never notify.
                        bool isReadyToCraft = true;
                        TG_ZombieIngredient ingredient;

                        for (i = 0; i < zombieData.ingredients.Count; i++)
                        {
                            ingredient = zombieData.ingredients[i];
                            TG_ZombieSaveData ingredientSaveData = TG_Static.gameData.GetZombieSaveData(ingredient.type);
                            if (ingredientSaveData.counter < ingredient.num)
                            {
                                isReadyToCraft = false;
                            }
                        }

                        if (isReadyToCraft)
                        {
                            showNotification = true;
                            return showNotification;
                        }
                    }
                }
            }
        }


        return showNotification;
    }

    public static bool CheckDNAUpradeNotification()
    {
        // DNA upgrades need lab slot 1 unlocked and enough remaining DNA for the current upgrade
        // price.
        bool showNotification = false;

        // DNA Upgrade
        if (TG_Static.gameData.labUnlockList != null && TG_Static.gameData.labUnlockList.Length > 0 && TG_Static.gameData.labUnlockList[1] && TG_Static.gameData.GetRemainingDNA() >= TG_Static.dnaUpgradeList.currentPrice)
        {
            showNotification = true;
        }

        return showNotification;
    }
}
