/*
 * An event that lasts for days and, when the lab stats panel is set up, gives every upgrade of the
 * chosen type the same price discount.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TG_SO_EventChangeLabUpgradeStatsPrice", menuName = "Event/TG_SO_EventChangeLabUpgradeStatsPrice", order = 1)]
public class TG_SO_EventChangeLabUpgradeStatsPrice : TG_SO_EventDuration
{
    public TG_StatsUpgradeType upgradeType;
    public float discount;

    public override TG_EventType GetEventType => TG_EventType.TG_SO_EventChangeLabStatsPrice;

    public override bool IsIngameUpdateEvent => false;

    public override void LabUpgradeStatsStartFunction(TG_StatsUpgradePanel labStats)
    {
        foreach (var statsUpgrade in labStats.statsUpgradeList)
        {
            if (statsUpgrade.type == upgradeType)
            {
                // TG_StatsUpgrade.currentPrice multiplies by (1 − discount). The value is
                // assigned, so the last event applied wins.
                statsUpgrade.discount = discount;
            }
        }
    }
}
