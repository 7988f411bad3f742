/*
 * Lab panel for special zombies: it lists the zombies shown in the lab, crafts them from
 * ingredient counts, equips them into four slots and levels them up. All persistent state is the
 * per-type TG_ZombieSaveData in TG_Static.gameData (counter, lock, equip slot). The panel itself
 * tracks only the selected zombie in currentUI and the free-slot count in availableSlot. Awake
 * builds the list and holders once and then restores saved equips. Equipping happens either
 * through the info panel's equip button or by dragging: a click spawns a copy of the icon, a
 * coroutine moves it with the mouse, and on release the zombie goes into the hovered slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TG_SpecialZombiePanel : TG_LabPanel
{
    public delegate void OnDragDropZombie();
    public delegate void OnEquipZombie(TG_SpecialZombieUI zombieUI, int slot);

    /// <summary>
    /// Cap passed to the holders for their counter text.
    /// </summary>
    private const int MAX_ZOMBIE_PER_SLOT = 3;

    public GameObject specialZombiePrefab;
    public GameObject equipZombieHolderPrefab;

    private int maxEquipSlot;
    /// <summary>
    /// Free equip slots out of four. It is decremented in EquipZombie and incremented on every
    /// unequip or eviction.
    /// </summary>
    public int availableSlot;

    public List<TG_SpecialZombieUI> spawnedSpecialZombieUiList = new List<TG_SpecialZombieUI>();
    public List<TG_ItemHolderUI> equipedZombieHolderUiList = new List<TG_ItemHolderUI>();

    /// <summary>
    /// The zombie shown in the info panel. Buying, equipping and levelling up all act on it.
    /// </summary>
    [SerializeField] private TG_SpecialZombieUI currentUI;

    [Header("UI Reference")]
    public RectTransform zombieListPanel;
    public RectTransform equipedZombiePanel;

    public GameObject dragObject;

    [HideInInspector] public OnDragDropZombie onDragDropZombie;
    [HideInInspector] public OnEquipZombie onEquip;

    void Awake()
    {
        availableSlot = maxEquipSlot = 4;
        int n = 0;

        // The lists are built only when empty, so entries already assigned in the inspector are
        // kept.
        if (spawnedSpecialZombieUiList.Count <= 0)
        {
            spawnedSpecialZombieUiList = new List<TG_SpecialZombieUI>();

            for (n = 0; n < TG_Static.zombieTypeOrder.Count; n++)
            {
                TG_SO_ZombieData zombieSO = TG_Static.GetZombieByType(TG_Static.zombieTypeOrder[n]);
                // Zombies not shown in the lab are skipped, so list positions do not line up with
                // zombieTypeOrder.
                if (!zombieSO.isShowInLab)
                {
                    continue;
                }

                GameObject temp = Instantiate(specialZombiePrefab, zombieListPanel, false);
                TG_SpecialZombieUI zombieUI = temp.GetComponent<TG_SpecialZombieUI>();
                zombieUI.zombieSO = zombieSO;
                // The object name is the zombie type string. Holders store it as itemName, and
                // GetZombieUiByName searches by it.
                temp.name = zombieSO.zombieType.ToString();
                temp.SetActive(true);

                spawnedSpecialZombieUiList.Add(zombieUI);

                zombieUI.UpdateZombieIcon();
                UpdateZombieUI(zombieUI);
                zombieUI.DOFloatingSpecialZombie();

                // zombieUI is declared inside the loop, so each handler captures its own entry.
                zombieUI.onMouseDown += delegate () { ClickZombieUI(zombieUI, false); };
            }
        }

        if (equipedZombieHolderUiList.Count <= 0)
        {
            // Pre-sized with nulls so the holders can be assigned by index below.
            equipedZombieHolderUiList = new List<TG_ItemHolderUI>(new TG_ItemHolderUI[maxEquipSlot]);

            for (n = 0; n < maxEquipSlot; n++)
            {
                GameObject temp = Instantiate(equipZombieHolderPrefab, equipedZombiePanel, false);
                temp.name = string.Empty + n;
                equipedZombieHolderUiList[n] = temp.GetComponent<TG_ItemHolderUI>();
            }
        }

        for (n = 0; n < spawnedSpecialZombieUiList.Count; n++)
        {
            TG_ZombieSaveData saveData = TG_Static.gameData.GetZombieSaveData(spawnedSpecialZombieUiList[n].zombieSO.zombieType);

            // Restores saved equips, ignoring slot indices beyond the four holders.
            if (saveData.isEquiped && saveData.equipSlot < maxEquipSlot && availableSlot > 0)
            {
                EquipZombie(spawnedSpecialZombieUiList[n], saveData.equipSlot);
            }
        }

        labManager.infoPanel.zombieLevelupUI.AssignLevelUpButtonFuction(LevelUpCurrentZombie);
    }

    public override void Open(bool isUnlocked)
    {
        base.Open(isUnlocked);

        if (isUnlocked && spawnedSpecialZombieUiList.Count > 0)
        {
            // Falls back to the first listed zombie when none has been selected yet.
            UpdateInfoPanel(currentUI != null ? currentUI : spawnedSpecialZombieUiList[0]);
        }
        else
        {
            labManager.infoPanel.UpdateInfo(string.Empty, string.Empty, (Sprite)null, (RuntimeAnimatorController)null);
        }
    }

    public override void InfoBuyButtonDownFunction()
    {
        base.InfoBuyButtonDownFunction();
        InfoBuyButtonDownFunction(currentUI.zombieSO);
    }

    public void InfoBuyButtonDownFunction(TG_SO_ZombieData zombie)
    {
        // On success, each ingredient's counter drops by its amount and the crafted zombie's
        // counter rises by one. For example, needing 2 of A and 1 of B with counters 3 and 1
        // leaves 1 and 0.
        if (CheckZombieIngredients(zombie))
        {
            for (int i = 0; i < zombie.ingredients.Count; i++)
            {
                TG_Static.gameData.GetZombieSaveData(zombie.ingredients[i].type).counter -= zombie.ingredients[i].num;
            }

            TG_Static.gameData.GetZombieSaveData(zombie.zombieType).counter++;

            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.CRAFT_ZOMBIE, zombie.zombieType.ToString()), 1);
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.CRAFT_ZOMBIE), 1);
            TG_AnalyticsManager.Instance.RegisterZombieCrafted(zombie.zombieType.ToString());

            UpdateAllZombieUI();
            UpdateInfoPanel(currentUI);
        }

        // The buy notification is refreshed even when crafting fails.
        labManager.CheckBuyableNotification();
    }

    public bool CheckZombieIngredients(TG_SO_ZombieData zombie)
    {
        // Locked zombies and zombies with no ingredient list can never be crafted here.
        if (TG_Static.gameData.GetZombieSaveData(zombie.zombieType).isLocked || zombie.ingredients.Count <= 0)
        {
            return false;
        }

        for (int i = 0; i < zombie.ingredients.Count; i++)
        {
            if (TG_Static.gameData.GetZombieSaveData(zombie.ingredients[i].type).counter < zombie.ingredients[i].num)
            {
                return false;
            }
        }

        return true;
    }

    public override void InfoEquipButtonDownFunction()
    {
        base.InfoEquipButtonDownFunction();

        TG_ZombieSaveData saveData = TG_Static.gameData.GetZombieSaveData(currentUI.zombieSO.zombieType);

        if (!saveData.isEquiped)
        {
            if (availableSlot > 0)
            {
                // Equips into the first empty holder from the left.
                for (int n = 0; n < equipedZombieHolderUiList.Count; n++)
                {
                    if (equipedZombieHolderUiList[n].IsEmpty)
                    {
                        EquipZombie(currentUI, n);
                        break;
                    }
                }
            }
        }
        else
        {
            // Unequipping clears the holder and the save data, frees a slot and switches the
            // button label back to "equip".
            equipedZombieHolderUiList[saveData.equipSlot].UnEquip();

            saveData.Unequip();

            availableSlot++;

            labManager.infoPanel.equipText.text = TG_Static.localizer.DirectLocalization("labUI/equip");
        }
    }

    public override void UpdateOnMoneyChange()
    {
        UpdateAllZombieUI();
    }

    public void UpdateZombieUI(TG_SpecialZombieUI ui)
    {
        TG_ZombieSaveData saveData = TG_Static.gameData.GetZombieSaveData(ui.zombieSO.zombieType);

        // There are three visual states: locked, enabled (a non-unique zombie with no stock) and
        // unlocked.
        if (saveData.isLocked)
        {
            ui.LockZombie();
        }
        else if (saveData.counter <= 0 && !ui.zombieSO.isUnique)
        {
            ui.EnableZombie();
        }
        else
        {
            ui.UnlockZombie();
        }

        ui.UpdateZombieCounter(saveData.counter);

        // The holder counter is refreshed only if the holder at the saved slot still shows this
        // zombie, matched by name.
        if (saveData.isEquiped && saveData.equipSlot < equipedZombieHolderUiList.Count && equipedZombieHolderUiList[saveData.equipSlot].itemName == ui.name)
        {
            UpdateHolderCounter(ui, saveData);
        }
    }

    public void ClickZombieUI(TG_CharacterZombieType type, bool fromEquipSlot)
    {
        for (int n = 0; n < spawnedSpecialZombieUiList.Count; n++)
        {
            if (spawnedSpecialZombieUiList[n].zombieSO.zombieType == type)
            {
                ClickZombieUI(spawnedSpecialZombieUiList[n], fromEquipSlot);
                return;
            }
        }
    }

    /// <summary>
    /// A click that starts from an equip slot first unequips the zombie so the drag can place it
    /// again. Releasing outside every slot leaves it unequipped.
    /// </summary>
    private void ClickZombieUI(TG_SpecialZombieUI zombieUI, bool fromEquipSlot)
    {
        if (currentUI != zombieUI)
        {
            TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
            UpdateInfoPanel(zombieUI);
        }

        TG_ZombieSaveData saveData = TG_Static.gameData.GetZombieSaveData(zombieUI.zombieSO.zombieType);

        if (fromEquipSlot && saveData.isEquiped)
        {
            equipedZombieHolderUiList[saveData.equipSlot].UnEquip();

            saveData.Unequip();

            availableSlot++;
        }

        // Locked zombies can be selected but not dragged.
        if (!saveData.isLocked)
        {
            dragObject = Instantiate(zombieUI.iconImage.gameObject, transform);
            // Turning off raycastTarget keeps the dragged copy from catching pointer raycasts
            // meant for the slot holders underneath it.
            dragObject.GetComponent<Image>().raycastTarget = false;

            StartCoroutine(UpdateDragObject());
        }
    }

    private IEnumerator UpdateDragObject()
    {
        Camera mainCamera = Camera.main;

        while (Input.GetMouseButton(0))
        {
            Vector3 mousePos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
            // Keeps the icon's own z so only x and y follow the cursor.
            mousePos.z = dragObject.transform.position.z;
            dragObject.transform.position = mousePos;
            yield return null;
        }

        // Once the button is released, the slots are scanned from last to first and the first
        // hovered one receives the zombie. If none is hovered, slot ends at -1 and the info panel
        // is redrawn.
        int slot = equipedZombieHolderUiList.Count - 1;
        while (slot >= 0)
        {
            if (equipedZombieHolderUiList[slot].mouseOver)
            {
                EquipZombie(currentUI, slot);

                if (onDragDropZombie != null)
                {
                    onDragDropZombie();
                }

                break;
            }
            else
            {
                slot--;
            }
        }

        if (slot < 0)
        {
            UpdateInfoPanel(currentUI);
        }

        Destroy(dragObject);
        dragObject = null;
    }

    private void EquipZombie(TG_SpecialZombieUI zombieUI, int slot)
    {
        labManager.infoPanel.equipText.text = TG_Static.localizer.DirectLocalization("labUI/unequip");

        TG_ZombieSaveData saveData = TG_Static.gameData.GetZombieSaveData(zombieUI.zombieSO.zombieType);

        // A zombie already in the target slot is evicted: its save data is unequipped and its slot
        // is counted free again before the new one takes its place.
        if (!equipedZombieHolderUiList[slot].IsEmpty)
        {
            TG_ZombieSaveData tempSaveData = TG_Static.gameData.GetZombieSaveData(GetZombieUiByName(equipedZombieHolderUiList[slot].itemName).zombieSO.zombieType);
            tempSaveData.Unequip();

            availableSlot++;
        }

        // If this zombie sat in another holder, that holder is cleared. Moving a zombie from slot
        // 0 to an empty slot 2 gives +1 here and -1 below, so availableSlot is unchanged.
        if (saveData.isEquiped && !equipedZombieHolderUiList[saveData.equipSlot].IsEmpty)
        {
            equipedZombieHolderUiList[saveData.equipSlot].UnEquip();

            availableSlot++;
        }

        equipedZombieHolderUiList[slot].EquipItem(zombieUI.name, zombieUI.iconImage.sprite, saveData.counter, MAX_ZOMBIE_PER_SLOT);
        // Assigned rather than added, so the holder only ever responds for its current occupant.
        equipedZombieHolderUiList[slot].onMouseDown = delegate () { ClickZombieUI(zombieUI, true); };

        saveData.equipSlot = slot;
        UpdateHolderCounter(zombieUI, saveData);

        availableSlot--;

        if (onEquip != null)
        {
            onEquip(zombieUI, slot);
        }
    }

    private void UpdateHolderCounter(TG_SpecialZombieUI zombieUI, TG_ZombieSaveData saveData)
    {
        // Unique zombies show no counter on their holder.
        if (zombieUI.zombieSO.isUnique)
        {
            equipedZombieHolderUiList[saveData.equipSlot].HideCounterText();
        }
        else
        {
            equipedZombieHolderUiList[saveData.equipSlot].UpdateCounterText(saveData.counter, MAX_ZOMBIE_PER_SLOT);
        }
    }

    private TG_SpecialZombieUI GetZombieUiByName(string name)
    {
        for (int n = 0; n < spawnedSpecialZombieUiList.Count; n++)
        {
            if (spawnedSpecialZombieUiList[n].name == name)
            {
                return spawnedSpecialZombieUiList[n];
            }
        }

        return null;
    }

    private void UpdateAllZombieUI()
    {
        for (int n = 0; n < spawnedSpecialZombieUiList.Count; n++)
        {
            UpdateZombieUI(spawnedSpecialZombieUiList[n]);
        }
    }

    private void LevelUpCurrentZombie()
    {
        TG_SO_ZombieData zombieSO = currentUI.zombieSO;

        if (TG_ZombieLevelUpManager.CheckIfZombieCanLevelUp(zombieSO))
        {
            // The level-up and all refreshes run inside the callback handed to the popup
            // animation, not straight away.
            labManager.infoPanel.levelUpPopup.AnimateLevelUp(zombieSO, delegate
            {
                TG_ZombieLevelUpManager.LevelUpZombie(zombieSO);

                UpdateAllZombieUI();
                UpdateInfoPanel(currentUI);
                labManager.CheckBuyableNotification();
            });
        }
    }

    /// <summary>
    /// Every change of selection goes through here, which keeps currentUI and the info panel in
    /// step.
    /// </summary>
    private void UpdateInfoPanel(TG_SpecialZombieUI zombieUI)
    {
        currentUI = zombieUI;
        labManager.infoPanel.UpdateInfo(zombieUI.zombieSO, this);
    }
}
