/*
 * Zombie slot button that takes its icon from the first front head sprite, caps the count display
 * at 3 and greys out at zero. For unique zombies the count label is hidden. The disable, enable
 * and count-update overrides reapply that rule after the base turns the label on or rewrites it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TG_InGameZombieButton : TG_InGameSupportButton<TG_SO_ZombieData> {
    public override void SetupButton(TG_SO_ZombieData dataSource, int itemCount) {
        base.SetupButton(dataSource, itemCount);

        Sprite itemSprite = dataSource.headFrontNormalSprites[0];
        ChangeItemIcon(itemSprite);

#region FOR UNIQUE ZOMBIES
        if (dataSource.isUnique) {
            //Kalo Unique hilangin counter/jumlah items
            itemCountText.gameObject.SetActive(false);
        } else {
            UpdateItemCount(itemCount, 3);
        }

#endregion
        if (itemCount <= 0) {
            DisableButton(3);
        }
    }

    public override void DisableButton(int maxCount) {
        base.DisableButton(maxCount);
        // dataSource is checked because these can run before SetupButton assigns it.
        if (dataSource) {
            itemCountText.gameObject.SetActive(!dataSource.isUnique);
        }
    }

    public override void EnableButton() {
        base.EnableButton();
        if (dataSource) {
            itemCountText.gameObject.SetActive(!dataSource.isUnique);
        }
    }

    public override void UpdateItemCount(int itemCount, int maxCount) {
        base.UpdateItemCount(itemCount, maxCount);
        if (dataSource) {
            itemCountText.gameObject.SetActive(!dataSource.isUnique);
        }
    }
}
