/*
 * Fills four item buttons from saved equip data and spends an item when one is used. EquipItem
 * places each equipped entry into the button at its saved slot, capping the count at 5, and adds a
 * click handler that picks it. Picking clears the zombie panel's selection, so only one support is
 * armed at a time. UseCurrentItem spends one charge from both the button and the save, runs the
 * item, then clears the selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TG_InGameItemUI : TG_InGameSupportUI<TG_InGameItemButton> {
    protected override void EquipItem() {
        int equipCount = 0;
        if (TG_Static.gameData.supportItemSaveDataList != null) {
            foreach (KeyValuePair<TG_SupportItemType, TG_SupportItemSaveData> savedItemEquip in TG_Static.gameData.supportItemSaveDataList) {
                if (savedItemEquip.Value.isEquiped) {
                    equipCount++;

                    // Only the first four equipped entries in dictionary order are placed, and a
                    // fifth ends the loop.
                    if (equipCount <= 4) {
                        var itemData = TG_GenericSingleton<TG_GameManager>.Instance.supportItemManager.GetItemByType(savedItemEquip.Key);

                        if (itemData) {
                            // equipSlot indexes the four spawned buttons directly, so it must lie
                            // between 0 and 3.
                            var itemButton = buttonScripts[savedItemEquip.Value.equipSlot];

                            //prevent count exceed cooloff
                            int itemCounter = Mathf.Min(savedItemEquip.Value.counter, 5);

                            itemButton.SetupButton(itemData, itemCounter);

                            // Each call adds another listener, so EquipItem runs once, after
                            // SpawnButtons, inside Init.
                            itemButton.button.onClick.AddListener(() => {
                                PickButton(itemButton);
                            });
                        }
                    } else {
                        break;
                    }

                }
            }
        }
    }

    public override void SpawnButtons() {
        base.SpawnButtons();
        for (int index = 0; index < buttonScripts.Count; index++) {
            // Hotkey names come from itemSupportHotkeys by button index, so that list needs at
            // least four entries.
            string hotkeyName = TG_HotkeyNameLibrary.keyNames[TG_GenericSingleton<TG_GameManager>.Instance.itemSupportHotkeys[index]];
            buttonScripts[index].SetShortcutText(hotkeyName);
        }
    }

    public override void UseCurrentItem(Vector3 mousePosition) {

        // The dictionary lookup runs before the count check, so the item type must be a saved key
        // even when the count is zero, and currentButton must be set.
        TG_SupportItemSaveData dataTemp = TG_Static.gameData.supportItemSaveDataList[currentButton.dataSource.itemType];

        if (currentButton.itemCount > 0) {
            // The button count and the saved counter drop together. For example, 3 becomes 2 and
            // the label reads 2/5.
            currentButton.itemCount--;
            dataTemp.counter--;

            TG_SupportItemType selectedItem = currentButton.dataSource.itemType;

            TG_GenericSingleton<TG_GameManager>.Instance.supportItemManager.GetItemByType(selectedItem).UseItem();

            currentButton.UpdateItemCount(currentButton.itemCount, 5);

            //buat cursor
            currentButton.UnpickItem();
            // At zero the button greys out, and the saved counter stays at zero.
            if (currentButton.itemCount == 0) {
                currentButton.DisableButton(5);
            }

            // The name is read before currentButton is cleared, since dataSource can't be reached
            // afterwards.
            string usedItemName = currentButton.dataSource.itemType.ToString();
            currentButton = null;
            TG_GenericSingleton<TG_GameManager>.Instance.isSupportReady = false;
            TG_GenericSingleton<TG_GameManager>.Instance.ui.UpdateCloseButtonVisibility(false);
            TG_GenericSingleton<TG_AnalyticsManager>.Instance.RegisterSupportItemUsed(usedItemName);
        }
    }

    public override void PickButton(TG_InGameItemButton button, bool isClicked = true) {
        base.PickButton(button, isClicked);
        TG_GenericSingleton<TG_GameManager>.Instance.ui.supportZombieUI.UnpickAllButton();

        currentButton.PickItem();

        TG_GenericSingleton<TG_GameManager>.Instance.ui.UpdateCloseButtonVisibility(true);
    }

    /// <summary>
    /// Restores the unselected sprite and cursor on each picked button, then hides the close
    /// button.
    /// </summary>
    public override void UnpickAllButton() {
        currentButton = null;
        for (int index = 0; index < buttonScripts.Count ; index++) {
            if (buttonScripts[index].isPicked) {
                buttonScripts[index].UnpickItem();
            }
        }
        TG_GenericSingleton<TG_GameManager>.Instance.ui.UpdateCloseButtonVisibility(false);
    }

    /// <summary>
    /// Passes the shared remaining cooldown to every button, with a display cap of 5.
    /// </summary>
    public override void SetAllItemToDelay(float cooldown) {
        base.SetAllItemToDelay(cooldown);

        for (int index = 0; index < buttonScripts.Count; index++) {
            buttonScripts[index].SetAndUpdateCooldown(cooldown, 5);
        }
    }
}
