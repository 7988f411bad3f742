/*
 * Sets up an item button from support item data, using the item sprite as its icon, showing the
 * count out of 5 and greying the button when none remain.
 */
using UnityEngine;
using UnityEngine.UI;

public class TG_InGameItemButton : TG_InGameSupportButton<TG_InGameSupportItem> {
    public override void SetupButton(TG_InGameSupportItem dataSource, int itemCount) {
        base.SetupButton(dataSource, itemCount);

        Sprite itemSprite = dataSource.itemSprite;
        ChangeItemIcon(itemSprite);

        UpdateItemCount(itemCount, 5);

        if (itemCount <= 0) {
            DisableButton(5);
        }
    }
}
