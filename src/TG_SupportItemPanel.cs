/*
 * Builds and runs the lab's support-item shop. Awake spawns one tile per entry in
 * TG_Static.supportItemList, skipping the Flashbang, Steroid and Airstrike tiles whose
 * TG_NewGamePlusManager feature is off, then creates maxEquipSlot holder tiles and re-equips the
 * items the save data marks as equipped. Clicking a tile highlights it with a spotlight fade and
 * fills the shared info panel through UpdateInfoPanel, which also records it as currentUI. If the
 * item is unlocked, the click also starts a drag copy of its icon that equips the item into
 * whichever holder the pointer is over on release. The buy and equip buttons act on currentUI, so
 * they need a click or Open first, and availableSlot is raised or lowered by each equip and
 * unequip path in step with the save data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class TG_SupportItemPanel : TG_LabPanel
{
    /// <summary>
    /// Invoked after a drag-and-drop has equipped an item into a holder.
    /// </summary>
    [HideInInspector] public delegate void OnDragDropItem();
    /// <summary>
    /// Invoked at the end of each EquipSupportItem call with the equipped tile and its holder
    /// index.
    /// </summary>
    [HideInInspector] public delegate void OnEquipItem(TG_SupportItemUI supportItemUI, int slot);

    public GameObject supportItemPrefab;
    public GameObject equipItemHolderPrefab;

    /// <summary>
    /// Set to 4 in Awake; it fixes how many holder tiles are created.
    /// </summary>
    private int maxEquipSlot;
    /// <summary>
    /// Number of empty holders; starts at 4, drops by one per equip and rises by one per unequip or
    /// displaced occupant.
    /// </summary>
    public int availableSlot;

    /// <summary>
    /// Awake builds tiles only when this list is empty, so a list already filled in the Inspector
    /// is kept as is.
    /// </summary>
    public List<TG_SupportItemUI> spawnedSupportItemUiList = new List<TG_SupportItemUI>();

    /// <summary>
    /// Tile shown in the info panel; written only by UpdateInfoPanel and read by the buy, equip and
    /// drag code, so it stays null until the first UpdateInfoPanel.
    /// </summary>
    [SerializeField] private TG_SupportItemUI currentUI;
    [SerializeField] public List<TG_ItemHolderUI> supportItemHolderUiList = new List<TG_ItemHolderUI>();

    [Header("UI Reference")]
    public RectTransform itemListPanel;
    public RectTransform equipedItemPanel;

    [SerializeField] private ScrollRect supportItemScrollRect;

    /// <summary>
    /// Clone of the clicked tile's icon that follows the pointer; UpdateDragObject destroys it on
    /// release.
    /// </summary>
    public GameObject dragObject;

    [Space(5)]
    [Header("SpotLight Animation")]
    [SerializeField] private float timeFadeOut = 0.2f;
    [SerializeField] private float timeFadeIn = 0.75f;

    [Space(5)]
    [Header("Unlock Animation")]
    [SerializeField] private float jumpTime = 0.25f;
    [SerializeField] private float offSetScaleX = 5;
    [SerializeField] private float offSetScaleY = 5;
    [SerializeField] private float timeScale = 0.07f;

    [Space(5)]
    [Header("Buy Animation")]
    [SerializeField] private float leftShake = 5;
    [SerializeField] private float leftShakeTime = 0.03f;
    [SerializeField] private float rightShake = 5;
    [SerializeField] private float rightShakeTime = 0.06f;
    [SerializeField] private int shakeLoop = 3;
    [SerializeField] private float timeToZeroAngle = 0.05f;

    [HideInInspector] public OnDragDropItem onDragDropItem;
    [HideInInspector] public OnEquipItem onEquipItem;

    void Awake()
    {
        // The chained assignment gives both fields 4, so all holders start empty.
        availableSlot = maxEquipSlot = 4;
        int n = 0;

        int itemCount = TG_Static.supportItemList.Count;

        //setup item holder
        if (spawnedSupportItemUiList.Count <= 0)
        {
            spawnedSupportItemUiList = new List<TG_SupportItemUI>();

            for (n = 0; n < itemCount; n++)
            {
                // Gated item types are skipped entirely, so they get no tile and are never
                // restored as equipped below.
                if (TG_Static.supportItemList[n].type == TG_SupportItemType.Flashbang)
                {
                    if (!TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.ITEM_FLASHBANG))
                    {
                        continue;
                    }
                }
                else if (TG_Static.supportItemList[n].type == TG_SupportItemType.Steroid)
                {
                    if (!TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.ITEM_STEROID))
                    {
                        continue;
                    }
                }
                else if (TG_Static.supportItemList[n].type == TG_SupportItemType.Airstrike)
                {
                    if (!TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.ITEM_AIRSTRIKE))
                    {
                        continue;
                    }
                }

                GameObject temp = Instantiate(supportItemPrefab, itemListPanel, false);
                TG_SupportItemUI itemUi = temp.GetComponent<TG_SupportItemUI>();
                itemUi.supportItem = TG_Static.supportItemList[n];
                itemUi.supportItem.discount = 0f;
                // GetSupportItemUiByName matches on supportItem.itemName, while EquipSupportItem
                // passes the tile's GameObject name, so these two must stay equal.
                temp.name = itemUi.supportItem.itemName;
                temp.SetActive(true);

                spawnedSupportItemUiList.Add(itemUi);

                AssignItemDataToUi(itemUi);

                // itemUi is declared inside the loop body, so each closure captures its own tile
                // rather than the last one spawned.
                itemUi.onMouseDown += delegate () { ClickSupportItemUI(itemUi, false); };
            }

            // Runs once, after every tile exists, so each event hook can see the complete
            // spawnedSupportItemUiList.
            for (int i = TG_Static.temp.listEvent.Count - 1; i >= 0; i--)
            {
                TG_Static.temp.listEvent[i].LabSupportItemStartFunction(this);
            }
        }


        if (supportItemHolderUiList.Count <= 0)
        {
            // The list is pre-filled with maxEquipSlot null entries so the loop can assign by
            // index; the holders are named "0" to "3".
            supportItemHolderUiList = new List<TG_ItemHolderUI>(new TG_ItemHolderUI[maxEquipSlot]);

            for (n = 0; n < (maxEquipSlot); n++)
            {
                GameObject temp = Instantiate(equipItemHolderPrefab, equipedItemPanel, false);
                temp.name = string.Empty + n;
                supportItemHolderUiList[n] = temp.GetComponent<TG_ItemHolderUI>();
            }
        }

        // Restores saved equips into their saved slots; the availableSlot check caps the restore
        // at four items.
        for (n = 0; n < spawnedSupportItemUiList.Count; n++)
        {
            TG_SupportItemSaveData saveData = TG_Static.gameData.supportItemSaveDataList[spawnedSupportItemUiList[n].supportItem.type];

            if (saveData.isEquiped && availableSlot > 0)
            {
                EquipSupportItem(spawnedSupportItemUiList[n], saveData.equipSlot);
            }
        }
    }


    public override void Open(bool isUnlocked)
    {
        base.Open(isUnlocked);

        if (isUnlocked)
        {
            // Invokes the first tile's click handler, which is ClickSupportItemUI for spawned
            // tiles; this needs at least one tile. For an unlocked item it also starts a drag that
            // ends at once when no button is held.
            spawnedSupportItemUiList[0].onMouseDown();

            UpdateInfoPanel(spawnedSupportItemUiList[0]);

            supportItemScrollRect.horizontalScrollbar.value = 0;
        }

        RunShinyAnimation();
        StartCoroutine(ResetScrollBarAfterEndOfFrame());
    }

    /// <summary>
    /// A second scrollbar reset after the frame has finished, in addition to the one done in Open.
    /// </summary>
    private IEnumerator ResetScrollBarAfterEndOfFrame()
    {
        //reset scroll bar, dirty trick to prevent showing other items that can't be displayed
        yield return new WaitForEndOfFrame(); ;
        supportItemScrollRect.horizontalScrollbar.value = 0;
    }

    /// <summary>
    /// Null on the very first click, since currentUI has not been set yet.
    /// </summary>
    private void TurnOffSpotLight(TG_SupportItemUI supportItemUI)
    {
        if (supportItemUI == null)
        {
            return;
        }

        // Kills any fade-in still running so it cannot fight the fade-out; the image is
        // deactivated only once the fade to alpha 0 completes.
        supportItemUI.spotLightImage.DOKill();
        supportItemUI.spotLightImage.DOFade(0, timeFadeOut).OnComplete(() => SetSpotLightActive(supportItemUI, false));
    }

    private void SetSpotLightActive(TG_SupportItemUI supportItemUI, bool isActive)
    {
        supportItemUI.spotLightImage.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Unlocking charges unlockPrice, marks the item unlocked, grants one unit, and auto-equips it
    /// if it is not already equipped and a holder is free. Buying charges currentPrice and adds one
    /// unit. Both paths record spending under the item's type key and under "Support Item" and
    /// report to analytics. With 100 money and an unlock price of 150, nothing changes apart from
    /// the base call and the notification check.
    /// </summary>
    public override void InfoBuyButtonDownFunction()
    {
        base.InfoBuyButtonDownFunction();

        TG_SupportItemSaveData saveData = TG_Static.gameData.supportItemSaveDataList[currentUI.supportItem.type];

        int remainingMoney = TG_Static.gameData.GetRemainingMoney();
        int unlockPrice = currentUI.supportItem.unlockPrice;
        int currentPrice = currentUI.supportItem.currentPrice;

        //unlocking
        if (!saveData.isUnlocked)
        {
            if (remainingMoney >= unlockPrice)
            {
                TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.SPEND_COIN_ON, currentUI.supportItem.type.ToString()), unlockPrice);
                TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.SPEND_COIN_ON, "Support Item"), unlockPrice);

                labManager.BuySomething(unlockPrice);

                saveData.isUnlocked = true;
                currentUI.UnlockItem();

                saveData.counter++;
                currentUI.UpdateCounterText(saveData.counter);

                if (saveData.isEquiped)
                {
                    supportItemHolderUiList[saveData.equipSlot].UpdateCounterText(saveData.counter, 5); 
                }
                else
                {
                    // Uses the lowest-index empty holder.
                    if (availableSlot > 0)
                    {
                        for (int n = 0; n < supportItemHolderUiList.Count; n++)
                        {
                            if (supportItemHolderUiList[n].IsEmpty)
                            {
                                EquipSupportItem(currentUI, n);
                                break;
                            }
                        }
                    }
                }

                UpdateInfoPanel(currentUI);

                StartCoroutine(UnlockAnimation());

                string supportType = currentUI.supportItem.type.ToString();
                TG_AnalyticsManager.Instance.RegisterSupportItemBought(supportType);
            }
        }
        //buying
        else
        {
            if (remainingMoney >= currentPrice)
            {
                TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.SPEND_COIN_ON, currentUI.supportItem.type.ToString()), currentPrice);
                TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.SPEND_COIN_ON, "Support Item"), currentPrice);

                labManager.BuySomething(currentPrice);

                saveData.counter++;
                currentUI.UpdateCounterText(saveData.counter);

                if (saveData.isEquiped)
                {
                    supportItemHolderUiList[saveData.equipSlot].UpdateCounterText(saveData.counter, 5);    
                }

                UpdateInfoPanel(currentUI);

                BuyAnimation();

                string supportType = currentUI.supportItem.type.ToString();
                TG_AnalyticsManager.Instance.RegisterSupportItemBought(supportType);
            }
        }

        // Runs on every path, including a purchase refused for lack of money.
        labManager.CheckBuyableNotification();
    }

    /// <summary>
    /// With the defaults, the box tilts to 5 degrees in 0.03s, then swings toward -5 in three yoyo
    /// loops of 0.06s each, ending at -5 because the loop count is odd, and finally returns to 0 in
    /// 0.05s.
    /// </summary>
    private void BuyAnimation()
    {
        Sequence mysequence = DOTween.Sequence();

        mysequence.Append(currentUI.boxImage.transform.DORotate(new Vector3(0, 0, leftShake), leftShakeTime));
        mysequence.Append(currentUI.boxImage.transform.DORotate(new Vector3(0, 0, -rightShake), rightShakeTime).SetLoops(shakeLoop, LoopType.Yoyo));
        mysequence.Append(currentUI.boxImage.transform.DORotate(new Vector3(0, 0, 0), timeToZeroAngle));
    }

    /// <summary>
    /// The icon hops 50 units once and lands at its start position. The box then squashes and
    /// returns: with a 100x100 box it goes to 105x95 and back over two 0.07s yoyo loops. Finally
    /// the shine is switched on for the newly unlocked item.
    /// </summary>
    private IEnumerator UnlockAnimation()
    {
        Vector2 pos = new Vector2(currentUI.iconImage.transform.localPosition.x, currentUI.iconImage.transform.localPosition.y);
        yield return currentUI.iconImage.transform.DOLocalJump(pos, 50, 1, jumpTime).WaitForCompletion();

        Vector2 sz = currentUI.boxImage.rectTransform.sizeDelta;
        yield return currentUI.boxImage.rectTransform.DOSizeDelta(new Vector2(
                sz.x + offSetScaleX,
                sz.y - offSetScaleY
            ), timeScale).SetLoops(2, LoopType.Yoyo).WaitForCompletion();

        RunShinyAnimation();
    }

    /// <summary>
    /// Toggles the equip state. Equipping fills the first empty holder and does nothing when all
    /// holders are full. Unequipping clears the holder and the save data, frees a slot and resets
    /// the button label.
    /// </summary>
    public override void InfoEquipButtonDownFunction()
    {
        base.InfoEquipButtonDownFunction();

        TG_SupportItemSaveData saveData = TG_Static.gameData.supportItemSaveDataList[currentUI.supportItem.type];

        if (!saveData.isEquiped)
        {
            if (availableSlot > 0)
            {
                for (int n = 0; n < supportItemHolderUiList.Count; n++)
                {
                    if (supportItemHolderUiList[n].IsEmpty)
                    {
                        EquipSupportItem(currentUI, n);
                        break;
                    }
                }
            }
        }
        else
        {
            supportItemHolderUiList[saveData.equipSlot].UnEquip();

            saveData.Unequip();

            availableSlot++;

            labManager.infoPanel.equipText.text = TG_Static.localizer.DirectLocalization("labUI/equip");
        }
    }

    /// <summary>
    /// Linear search by supportItem.itemName that skips null entries and returns null when nothing
    /// matches; EquipSupportItem dereferences the result without a check.
    /// </summary>
    private TG_SupportItemUI GetSupportItemUiByName(List<TG_SupportItemUI> supportUtemUiList, string name)
    {
        for (int n = 0; n < supportUtemUiList.Count; n++)
        {
            if (supportUtemUiList[n] != null)
            {
                if (supportUtemUiList[n].supportItem.itemName == name)
                {
                    return supportUtemUiList[n];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Sets the tile's icon, unit count and lock look from the saved state for its item type.
    /// </summary>
    private void AssignItemDataToUi(TG_SupportItemUI ui)
    {
        TG_SupportItemSaveData saveData = TG_Static.gameData.supportItemSaveDataList[ui.supportItem.type];

        ui.SetItemIcon();
        ui.UpdateCounterText(saveData.counter);

        if (!saveData.isUnlocked)
        {
            ui.LockItem();
        }
        else
        {
            ui.UnlockItem();
        }
    }

    /// <summary>
    /// Unlocked items show currentPrice with a "buy" label and an equip or unequip label that
    /// follows the equipped state. Locked items show unlockPrice with an "unlock" label and an
    /// "equip" label. The tile is recorded as currentUI last, so every later button press acts on
    /// it.
    /// </summary>
    private void UpdateInfoPanel(TG_SupportItemUI supportItemUI)
    {
        string buyButtonText;
        string equipButtonText = string.Empty;

        int infoPrice;


        TG_SupportItemSaveData saveData = TG_Static.gameData.supportItemSaveDataList[supportItemUI.supportItem.type];

        if (saveData.isUnlocked)
        {
            infoPrice = supportItemUI.supportItem.currentPrice;

            buyButtonText = TG_Static.localizer.DirectLocalization("labUI/buy");

            if (saveData.isEquiped)
            {
                equipButtonText = TG_Static.localizer.DirectLocalization("labUI/unequip");
            }
            else
            {
                equipButtonText = TG_Static.localizer.DirectLocalization("labUI/equip");
            }
        }
        else
        {
            infoPrice = supportItemUI.supportItem.unlockPrice;

            buyButtonText = TG_Static.localizer.DirectLocalization("labUI/unlock");
            equipButtonText = TG_Static.localizer.DirectLocalization("labUI/equip");
        }

        TG_SupportItemSaveData supportItemSaveData = TG_Static.gameData.supportItemSaveDataList[supportItemUI.supportItem.type];
        labManager.infoPanel.UpdateInfo(supportItemUI.supportItem.itemName, supportItemUI.supportItem.description, supportItemUI.supportItem.iconSprite, infoPrice, TG_Static.PriceType.MONEY, buyButtonText, equipButtonText, supportItemSaveData.isUnlocked, null);

        currentUI = supportItemUI;
    }

    private void ClickSupportItemUI(TG_SupportItemUI supportItemUI, bool fromEquipSlot)
    {
        // Highlight, sound and info refresh happen only when the selection changes; the unequip
        // and drag below still run when the current tile is clicked again.
        if (currentUI != supportItemUI)
        {
            //audio
            TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();

            TurnOffSpotLight(currentUI);

            supportItemUI.spotLightImage.gameObject.SetActive(true);
            supportItemUI.spotLightImage.DOKill();
            Color tempColor = supportItemUI.spotLightImage.color;
            // Alpha is forced to 0 before fading in, so the fade always starts from invisible even
            // if the spotlight was mid-fade.
            supportItemUI.spotLightImage.color = new Color(tempColor.r, tempColor.g, tempColor.b, 0);
            supportItemUI.spotLightImage.DOFade(1, timeFadeIn);


            UpdateInfoPanel(supportItemUI);
        }

        TG_SupportItemSaveData saveData = TG_Static.gameData.supportItemSaveDataList[supportItemUI.supportItem.type];

        // A press on a holder first unequips its item, so the drag that follows either moves it to
        // another holder or leaves it unequipped when dropped elsewhere.
        if (fromEquipSlot && saveData.isEquiped)
        {
            supportItemHolderUiList[saveData.equipSlot].UnEquip();

            saveData.Unequip();

            availableSlot++;
        }

        if (saveData.isUnlocked)
        {
            Vector3 pos = supportItemUI.iconImage.rectTransform.localPosition;

            // The icon is briefly centred and given a centre pivot so the clone copies that
            // layout; the original pivot (0.5, 0) and position are put back right after.
            supportItemUI.iconImage.rectTransform.anchoredPosition = Vector2.zero;
            supportItemUI.iconImage.rectTransform.pivot = new Vector2(0.5f, 0.5f);

            dragObject = Instantiate(supportItemUI.iconImage.gameObject, transform);
            // Without this, the copy under the pointer would block raycasts to the holders beneath
            // it.
            dragObject.GetComponent<Image>().raycastTarget = false;


            dragObject.GetComponentInChildren<Animator>().gameObject.SetActive(false);


            supportItemUI.iconImage.rectTransform.pivot = new Vector2(0.5f, 0);
            supportItemUI.iconImage.rectTransform.localPosition = pos;


            StartCoroutine(UpdateDragObject());
        }
    }

    /// <summary>
    /// Moves the clone to the pointer's world position each frame while the left button is held,
    /// keeping the clone's own z. On release it equips into the highest-index holder reporting
    /// mouseOver and fires onDragDropItem.
    /// </summary>
    private IEnumerator UpdateDragObject()
    {
        Camera mainCamera = Camera.main;
        TG_SupportItemSaveData supportItemSaveData = TG_Static.gameData.supportItemSaveDataList[currentUI.supportItem.type];

        while (Input.GetMouseButton(0))
        {
            Vector3 mousePos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = dragObject.transform.position.z;
            dragObject.transform.position = mousePos;
            yield return null;
        }


        int slot = supportItemHolderUiList.Count - 1;
        while (slot >= 0)
        {
            if (supportItemHolderUiList[slot].mouseOver)
            {
                EquipSupportItem(currentUI, slot);


                if (onDragDropItem != null)
                {
                    onDragDropItem();
                }

                break;
            }
            else
            {
                slot--;
            }
        }

        // No holder was under the pointer (slot ended at -1), so the info panel labels are
        // refreshed from the save state, for example after a holder press has unequipped the item.
        if (slot < 0)
        {
            UpdateInfoPanel(currentUI);
        }

        Destroy(dragObject);
        dragObject = null;
    }

    /// <summary>
    /// Moving an item from slot 0 into an occupied slot 2 while availableSlot is 2: the displaced
    /// occupant adds 1, clearing slot 0 adds 1, and the equip takes 1, leaving 3 with one item
    /// equipped.
    /// </summary>
    private void EquipSupportItem(TG_SupportItemUI supportItemUI, int slot)
    {
        labManager.infoPanel.equipText.text = TG_Static.localizer.DirectLocalization("labUI/unequip");

        TG_SupportItemSaveData saveData = TG_Static.gameData.supportItemSaveDataList[supportItemUI.supportItem.type];

        if (!supportItemHolderUiList[slot].IsEmpty)
        {
            // The holder is identified by the item name it stores, which is mapped back to a tile
            // and then to that tile's save data; only the save data is unequipped here, because
            // EquipItem below overwrites the holder itself.
            TG_SupportItemSaveData tempSaveData = TG_Static.gameData.supportItemSaveDataList[GetSupportItemUiByName(spawnedSupportItemUiList, supportItemHolderUiList[slot].itemName).supportItem.type];
            tempSaveData.Unequip();

            availableSlot++;
        }

        if (saveData.isEquiped && !supportItemHolderUiList[saveData.equipSlot].IsEmpty)
        {
            supportItemHolderUiList[saveData.equipSlot].UnEquip();

            availableSlot++;
        }

        supportItemHolderUiList[slot].EquipItem(supportItemUI.name, supportItemUI.iconImage.sprite, saveData.counter, 5);
        // Replaces any previous tap handler on the holder; the handler resolves the tile by name
        // each time it is called.
        supportItemHolderUiList[slot].onMouseDown = delegate () { ClickSupportItemUI(GetSupportItemUiByName(spawnedSupportItemUiList, supportItemUI.gameObject.name), true); };

        saveData.equipSlot = slot;

        availableSlot--;

        if (onEquipItem != null)
        {
            onEquipItem(supportItemUI, slot);
        }
    }

    /// <summary>
    /// Every tile's shine is first switched off, then switched on only for unlocked items.
    /// </summary>
    private void RunShinyAnimation()
    {
        for (int n = 0; n < spawnedSupportItemUiList.Count; n++)
        {
            spawnedSupportItemUiList[n].SetActiveShinyAnimation(false);

            TG_SupportItemSaveData saveData = TG_Static.gameData.supportItemSaveDataList[spawnedSupportItemUiList[n].supportItem.type];
            spawnedSupportItemUiList[n].SetActiveShinyAnimation(saveData.isUnlocked);
        }
    }
}
