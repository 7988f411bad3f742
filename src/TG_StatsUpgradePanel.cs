/*
 * Lab panel for buying stat upgrades with money. Each bar index maps to the same index in
 * TG_Static.statsUpgradeList, while the levels live in gameData.statsUpgradeDataList keyed by stat
 * type. Awake wires the buttons, resets discounts, lets each active event adjust the panel, then
 * draws the bars. Every purchase goes through BuyUpgrade, which checks the level cap and money,
 * records statistics, charges through labManager and refreshes the bars, info panel and
 * notification.
 */
using System.Collections.Generic;
using UnityEngine;

public class TG_StatsUpgradePanel : TG_LabPanel
{
    /// <summary>
    /// Refers to the shared static list, so changes such as discounts here are seen wherever that
    /// list is used.
    /// </summary>
    [System.NonSerialized] public List<TG_StatsUpgrade> statsUpgradeList;
    public TG_StatsUpgradeBar[] upgradeBars;

    private int currentIndex = 0;

    void Awake()
    {
        statsUpgradeList = TG_Static.statsUpgradeList;

        for (int n = 0; n < upgradeBars.Length; n++)
        {
            // The loop variable is copied so each listener captures its own row index.
            int index = n;
            // Discounts are zeroed before the event hooks below run, so whatever those hooks set
            // is what stays in effect.
            statsUpgradeList[n].discount = 0f;

            upgradeBars[n].SetStat(statsUpgradeList[n]);
            upgradeBars[n].selectButton.onClick.AddListener(delegate
            {
                TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
                UpdateInfoPanel(index);
            });
            upgradeBars[n].upgradeButton.onClick.AddListener(delegate
            {
                // The upgrade button also selects its row before buying.
                TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioBuy();
                UpdateInfoPanel(index);
                BuyUpgrade(index);
            });
        }

        for (int i = TG_Static.temp.listEvent.Count - 1; i >= 0; i--)
        {
            TG_Static.temp.listEvent[i].LabUpgradeStatsStartFunction(this);
        }

        UpdateBars();
    }

    void Start()
    {
        UpdateInfoPanel(currentIndex);
    }

    public override void Open(bool isUnlocked)
    {
        base.Open(isUnlocked);

        if (isUnlocked)
        {
            UpdateInfoPanel(currentIndex);
        }
        else
        {
            labManager.infoPanel.UpdateInfo(string.Empty, string.Empty, (Sprite)null, (RuntimeAnimatorController)null);
        }
    }

    public override void InfoBuyButtonDownFunction()
    {
        base.InfoBuyButtonDownFunction();
        BuyUpgrade(currentIndex);
    }

    public override void UpdateOnMoneyChange()
    {
        UpdateBars();
    }

    public void SetInteractableUpgradeButton()
    {
        for (int n = 0; n < upgradeBars.Length; n++)
        {
            TG_StatsUpgrade statsUpgrade = statsUpgradeList[n];
            // The button is enabled only below the maximum level and when the remaining money
            // covers the current price.
            bool isMax = TG_Static.gameData.statsUpgradeDataList[statsUpgrade.type] >= statsUpgrade.maxLevel;
            upgradeBars[n].upgradeButton.interactable = !isMax && TG_Static.gameData.GetRemainingMoney() >= statsUpgrade.currentPrice;
        }
    }

    private void BuyUpgrade(int index)
    {
        TG_StatsUpgrade statsUpgrade = statsUpgradeList[index];
        int level = TG_Static.gameData.statsUpgradeDataList[statsUpgrade.type];
        // The price is read before the level goes up, so the charge is the price of the level
        // being bought.
        int price = statsUpgrade.currentPrice;

        if (level < statsUpgrade.maxLevel && TG_Static.gameData.GetRemainingMoney() >= price)
        {
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.SPEND_COIN_ON, statsUpgrade.type.ToString()), price);
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.BUY_UPGRADE_STATS, statsUpgrade.type.ToString()), 1);
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.BUY_UPGRADE_STATS), 1);

            TG_Static.gameData.statsUpgradeDataList[statsUpgrade.type] = level + 1;
            labManager.BuySomething(price);

            TG_AnalyticsManager.Instance.RegisterUpgradePurchased(statsUpgrade.type.ToString(), level + 1);

            UpdateBars();
            UpdateInfoPanel(index);
        }

        labManager.CheckBuyableNotification();
    }

    private void UpdateBars()
    {
        // Guards calls that arrive before Awake has assigned the list, such as a money-change
        // update.
        if (statsUpgradeList == null)
        {
            return;
        }

        for (int n = 0; n < upgradeBars.Length; n++)
        {
            TG_StatsUpgrade statsUpgrade = statsUpgradeList[n];
            upgradeBars[n].UpdateLevel(TG_Static.gameData.statsUpgradeDataList[statsUpgrade.type], statsUpgrade.maxLevel, statsUpgrade.currentPrice);
        }

        SetInteractableUpgradeButton();
    }

    private void UpdateInfoPanel(int index)
    {
        TG_StatsUpgrade statsUpgrade = statsUpgradeList[index];
        bool isMax = TG_Static.gameData.statsUpgradeDataList[statsUpgrade.type] >= statsUpgrade.maxLevel;
        // No buy label is shown once the stat is maxed.
        string buyText = isMax ? string.Empty : TG_Static.localizer.DirectLocalization("labUI/upgrade");

        labManager.infoPanel.UpdateInfo(statsUpgrade.name, statsUpgrade.desc, statsUpgrade.icon, statsUpgrade.currentPrice, TG_Static.PriceType.MONEY, buyText, string.Empty, true, null);
        labManager.infoPanel.UpdateStatUpgradeInfo(statsUpgrade, isMax);

        // Remembered so that reopening the panel and the info buy button act on the same stat.
        currentIndex = index;
    }
}
