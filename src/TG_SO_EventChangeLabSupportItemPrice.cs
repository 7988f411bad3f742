/*
 * An event that lasts for days and sets a discount on one support item type when the lab's support
 * item panel is set up. It marks each matching item and refreshes its UI entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TG_SO_EventChangeLabSupportItemPrice", menuName = "Event/TG_SO_EventChangeLabSupportItemPrice", order = 1)]
public class TG_SO_EventChangeLabSupportItemPrice : TG_SO_EventDuration
{
    public TG_SupportItemType supportItemType;
    public float discount;

    public override TG_EventType GetEventType => TG_EventType.TG_SO_EventChangeLabStatsPrice;

    public override bool IsIngameUpdateEvent => false;

    public override void LabSupportItemStartFunction(TG_SupportItemPanel labSupportItem)
    {
        foreach (var supportItemUi in labSupportItem.spawnedSupportItemUiList)
        {
            if (supportItemUi.supportItem.type == supportItemType)
            {
                // TG_SupportItem.currentPrice applies this as price × (1 − discount), so 0.25
                // turns 400 into 300. The value is assigned, not added, so it replaces any earlier
                // discount.
                supportItemUi.supportItem.discount = this.discount;
                supportItemUi.UpdateDiscount(discount, 0, 0, TG_Static.PriceType.MONEY);
            }
        }
    }
}
