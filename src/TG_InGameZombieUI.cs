/*
 * Fills four zombie buttons from saved equip data and deploys a zombie when one is used. EquipItem
 * places up to four equipped zombies into their saved slots, capping counts at 3, and adds click
 * handlers. Picking clears the item panel, so only one support is armed at a time. UseCurrentItem
 * spawns the chosen zombie at the given position and spends one from both the button and the save.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TG_InGameZombieUI : TG_InGameSupportUI<TG_InGameZombieButton> {
    protected override void EquipItem() {
        int equipCount = 0;
        if (TG_Static.gameData.zombieSaveDataList != null) {
            foreach (KeyValuePair<TG_CharacterZombieType, TG_ZombieSaveData> savedZombieEquip in TG_Static.gameData.zombieSaveDataList) {
                if (savedZombieEquip.Value.isEquiped) {
                    equipCount++;

                    // Only the first four equipped entries in dictionary order are placed, and a
                    // fifth stops the loop.
                    if (equipCount <= 4) {
                        // equipSlot indexes the four spawned buttons, so it must be between 0 and
                        // 3.
                        var zombieButton = buttonScripts[savedZombieEquip.Value.equipSlot];

                        //prevent count exceed cooloff
                        int zombieCounter = Mathf.Min(savedZombieEquip.Value.counter, 3);

                        zombieButton.SetupButton(TG_Static.GetZombieByType(savedZombieEquip.Key), zombieCounter);

                        // Listeners build up with each call, so this runs once, after
                        // SpawnButtons, inside Init.
                        zombieButton.button.onClick.AddListener(() => {
                            PickButton(zombieButton);
                        });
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
            // Hotkey names come from itemZombieHotkeys by button index, so that list needs at
            // least four entries.
            string hotkeyName = TG_HotkeyNameLibrary.keyNames[TG_GenericSingleton<TG_GameManager>.Instance.itemZombieHotkeys[index]];
            buttonScripts[index].SetShortcutText(hotkeyName);
        }

    }

    public override void UseCurrentItem(Vector3 spawnPos) {

        // The save entry must exist for this zombie type even at zero count, because the indexer
        // runs before the check.
        TG_ZombieSaveData dataTemp = TG_Static.gameData.zombieSaveDataList[currentButton.dataSource.zombieType];

        if (currentButton.itemCount > 0) {
            currentButton.itemCount--;
            dataTemp.counter--;

            TG_CharacterZombieType selectedZombie = currentButton.dataSource.zombieType;

            TG_GenericSingleton<TG_GameManager>.Instance.charaManager.SpawnZombieByType(selectedZombie,spawnPos, true,true);

            currentButton.UpdateItemCount(currentButton.itemCount, 3);

            //buat cursor
            currentButton.UnpickItem();
            if (currentButton.itemCount == 0) {
                currentButton.DisableButton(3);
                // When a unique zombie's last use greys the button, its saved counter goes from 0
                // back to 1. The save then holds one, while this round's button stays disabled.
                if (TG_Static.GetZombieByType(selectedZombie).isUnique) {
                    dataTemp.counter = 1;
                }
            }

            // The name is read before currentButton is cleared below.
            string usedZombieName = currentButton.dataSource.zombieType.ToString();
            TG_GenericSingleton<TG_AnalyticsManager>.Instance.RegisterZombieDeployed(usedZombieName);

            currentButton = null;
            TG_GenericSingleton<TG_GameManager>.Instance.isSupportReady = false;
            TG_GenericSingleton<TG_GameManager>.Instance.ui.UpdateCloseButtonVisibility(false);
        }
    }

    public override void PickButton(TG_InGameZombieButton button, bool isClicked = true) {
        base.PickButton(button, isClicked);
        TG_GenericSingleton<TG_GameManager>.Instance.ui.supportItemUI.UnpickAllButton();

        currentButton.PickItem();

        TG_GenericSingleton<TG_GameManager>.Instance.ui.UpdateCloseButtonVisibility(true);
    }

    public override void UnpickAllButton() {
        currentButton = null;
        for (int index = 0; index < buttonScripts.Count; index++) {
            if (buttonScripts[index].isPicked) {
                buttonScripts[index].UnpickItem();
            }
        }
        TG_GenericSingleton<TG_GameManager>.Instance.ui.UpdateCloseButtonVisibility(false);
    }

    /// <summary>
    /// Ticks each button's cooldown with a display cap of 3.
    /// </summary>
    public override void SetAllItemToDelay(float cooldown) {
        base.SetAllItemToDelay(cooldown);

        for (int index = 0; index < buttonScripts.Count; index++) {
            buttonScripts[index].SetAndUpdateCooldown(cooldown, 3);
        }
    }
}
