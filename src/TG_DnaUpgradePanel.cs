/*
 * Runs the lab panel where the player gets a hand of drawn DNA cards and a row of equipped DNA
 * slots, spending DNA currency to equip a drawn card or to raise an equipped card's level. Awake
 * rebuilds both rows from the per-type save flags in TG_Static.gameData.dnaSaveDataList, which
 * every method here reads and writes. Clicking a card goes through one of the _UpdateInfoPanel
 * overloads, which records the selection. InfoBuyButtonDownFunction then acts on that selection.
 * Buying starts DoEquipDna, which animates the card into a slot, draws a replacement, queues
 * zombie-unlock and stat popups, scrolls the equipped list, and then removes the blocking canvas
 * and plays the popups in a chain.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Relies on labManager for the info panel, the DNA counter text, mission progress and buyable
/// notifications.
/// </summary>
public class TG_DnaUpgradePanel : TG_LabPanel
{
    #region DNA Holders
    [SerializeField]public Transform drawnDnaHolderTrans;
    [SerializeField]Transform equipedDnaHolderTrans;
    [SerializeField]Scrollbar equipedDnaScrollbar;
    [SerializeField]GameObject dnaPrefab;
    [SerializeField]GameObject equipedDnaPrefab;
    [SerializeField]GameObject emptyDnaPrefab;
    [SerializeField]GameObject dnaImagePrefab;
    [SerializeField]Sprite upgradableDnaFrame;
    [SerializeField]Sprite normalDnaFrame;

    /// <summary>
    /// Created by DoEquipDna on the first purchase and reused afterwards. It is hidden between
    /// flights.
    /// </summary>
    private GameObject spawnedDnaImage;
    /// <summary>
    /// Instantiated when a purchase starts and destroyed by whichever DoChangeScrollbarValue
    /// overload runs, just before the queued popups are shown.
    /// </summary>
    [SerializeField]private GameObject blockingCanvasPrefab;
    #endregion

    #region Shuffle
    [SerializeField]public Button shuffleDnaButton;
    [SerializeField]private Text shufflePriceText;
    [SerializeField]public Image shuffleDnaIcon;
    public GameObject allDnaPurchasedText;
    /// <summary>
    /// Number of DrawDnaCard calls made by one shuffle.
    /// </summary>
    [SerializeField]int maxDrawnCard;
    #endregion
    /// <summary>
    /// Cards currently in the hand. DrawDnaCard destroys and clears all of them once the list holds
    /// three or more.
    /// </summary>
    [SerializeField]public List<TG_DnaUI> drawnDnaUIList;
    /// <summary>
    /// Its count is compared with maxEquipedDna to allow a purchase, and it sets the sibling index
    /// of a new card. A new card is appended only at the end of DoEquipDna.
    /// </summary>
    [SerializeField]List<TG_EquipedDnaUI> equipedDnaUIList;
    /// <summary>
    /// Placeholder slots that follow the equipped cards in the holder. DoEquipDna flies toward the
    /// first placeholder and destroys the last one.
    /// </summary>
    [SerializeField]List<GameObject> emptyDnaList;
    /// <summary>
    /// DNA required by locked special zombies that was neither drawn nor equipped when Awake ran.
    /// An entry is removed when that DNA is bought.
    /// </summary>
    List<TG_Dna.DNA> zombieUnlockDnaList = new List<TG_Dna.DNA>();

    /// <summary>
    /// Set by the _UpdateInfoPanel overloads. The hand overload nulls currentEquipedDnaUI and the
    /// equipped overload nulls currentDnaUI, so only one of the two UI references is set after a
    /// selection.
    /// </summary>
    TG_Dna.DNA currentDna;
    TG_DnaUI currentDnaUI;
    TG_EquipedDnaUI currentEquipedDnaUI;

    [SerializeField] Sprite unSelectedDNAButton;
    [SerializeField] Sprite selectedDNAButton;

    /// <summary>
    /// Popup queue filled by CheckUnlockZombie and CheckStatUpgradePopUp. ShowPopUp empties it once
    /// the last entry is shown.
    /// </summary>
    List<TG_PopUpManager.PopupData> listPopUpData = new List<TG_PopUpManager.PopupData>();
    [HideInInspector] public delegate void OnFinishedZombiePopups();
    /// <summary>
    /// Invoked from the last popup's completion callback. Awake subscribes the mission progress
    /// check.
    /// </summary>
    [HideInInspector] public OnFinishedZombiePopups onFinishedZombiePopups;
    GameObject blockingCanvas;

    void Awake()
    {
        // The buy sound plays on every click, even when the paid shuffle cannot be afforded.
        shuffleDnaButton.onClick.AddListener(delegate
        {
            ShuffleDrawnDnaCard(false);
            TG_AudioManager.Instance.PlayAudioBuy();
        });

        shufflePriceText.text = TG_Static.dnaUpgradeList.shufflePrice.ToString();


        int i = 0;
        List<TG_Dna.DNA> equipedDnaList = new List<TG_Dna.DNA>();
        List<TG_Dna.DNA> drawnDnaList = new List<TG_Dna.DNA>();

        // Must run before the hand is built, because a free shuffle below draws through
        // DrawDnaCard, and DrawDnaCard reads zombieUnlockDnaList.
        CreateUnlockZombieDNAList();

        equipedDnaUIList = new List<TG_EquipedDnaUI>();

        #region equiped dna
        // Splits the catalogue by saved state. The else-if means a type flagged both equipped and
        // drawn is treated as equipped.
        for (i = 0; i < TG_Static.dnaUpgradeList.dnaList.Count; i++)
        {
            TG_Dna.DNA dna = TG_Static.dnaUpgradeList.dnaList[i];
            if (TG_Static.gameData.dnaSaveDataList[dna.dnaType].isEquiped)
            {
                equipedDnaList.Add(dna);
            }
            else if (TG_Static.gameData.dnaSaveDataList[dna.dnaType].isDrawn)
            {
                drawnDnaList.Add(dna);
            }
        }
        // Restores slot order by saved equipIndex, so cards reappear in the order they were
        // bought.
        DnaEquipSlotShorter shorter = new DnaEquipSlotShorter();
        equipedDnaList.Sort(shorter);

        // Example: with maxEquipedDna 10 and 3 equipped, 3 cards and 7 placeholders are created.
        // If the equipped count reaches or exceeds the maximum, no placeholders are made.
        int emptyEquipedSlot = TG_Static.dnaUpgradeList.maxEquipedDna;
        if (equipedDnaList.Count > 0)
        {
            for (i = 0; i < equipedDnaList.Count; i++)
            {
                GameObject equipedDnaCard = Instantiate(equipedDnaPrefab, equipedDnaHolderTrans, false);
                TG_EquipedDnaUI equipedDnaUI = equipedDnaCard.GetComponent<TG_EquipedDnaUI>();
                equipedDnaUIList.Add(equipedDnaUI);

                TG_Dna.DNA dna = equipedDnaList[i];

                equipedDnaCard.name = dna.dnaName;
                TG_DnaData dnaData = TG_Static.gameData.dnaSaveDataList[dna.dnaType];
                // An upgradable DNA shows its level after the name, for example "Name 2".
                if (dna.isUpgradable)
                {
                    equipedDnaUI.SetName(dna.dnaName + " " + dnaData.dnaLevel);
                }
                else
                {
                    equipedDnaUI.SetName(dna.dnaName);
                }
                equipedDnaUI.SetIcon(dna.dnaIcon);
                equipedDnaUI.SetIconAnimation(dna.dnaAnim);

                // dna and equipedDnaUI are declared inside the loop, so each listener captures its
                // own card.
                equipedDnaUI.equipedDnaButton.onClick.AddListener(delegate
                {
                    _UpdateInfoPanel(dna, equipedDnaUI);
                    TG_AudioManager.Instance.PlayAudioButton();
                });

                // The upgradable frame marks cards that still have levels to buy. A card at
                // maxLevel gets the normal frame.
                if (dna.isUpgradable && dnaData.dnaLevel < dna.maxLevel)
                {
                    equipedDnaUI.GetComponent<Image>().sprite = upgradableDnaFrame;
                }
                else
                {
                    equipedDnaUI.GetComponent<Image>().sprite = normalDnaFrame;
                }
            }
            emptyEquipedSlot -= equipedDnaList.Count;
        }

        for (i = 0; i < emptyEquipedSlot; i++)
        {
            GameObject emptyEquipedCard = Instantiate(emptyDnaPrefab, equipedDnaHolderTrans, false);
            emptyDnaList.Add(emptyEquipedCard);
        }

        #endregion

        #region drawn dna
        // Restores the saved hand. If no DNA was flagged as drawn, a free shuffle deals a new
        // hand.
        if (drawnDnaList.Count > 0)
        {
            for (i = 0; i < drawnDnaList.Count; i++)
            {
                InitDnaCard(drawnDnaList[i]);
            }
        }
        else
        {
            ShuffleDrawnDnaCard(true);
        }
        #endregion

        // Used by the visibility test in the ScrollOnlyWhenBarelyVisible scroll.
        cam = Camera.main;

        onFinishedZombiePopups += () => { labManager.CheckMissionProgress(false); };
    }

    /// <summary>
    /// Gives every hand card the unselected background.
    /// </summary>
    void UnselectedButtonDNA()
    {
        for (int i = 0; i < drawnDnaUIList.Count; i++)
        {
            drawnDnaUIList[i].GetComponent<Image>().sprite = unSelectedDNAButton;
        }
    }

    /// <summary>
    /// Clears all highlights first so only the given button stays highlighted.
    /// </summary>
    void SelectedButtonDNA(GameObject button)
    {
        UnselectedButtonDNA();

        button.GetComponent<Image>().sprite = selectedDNAButton;
    }

    /// <summary>
    /// For an unlocked panel with cards in hand, selects the first card and sets the shuffle button
    /// from the current balance. With an empty hand, or a locked panel, the info panel is cleared.
    /// </summary>
    public override void Open(bool isUnlocked)
    {
        base.Open(isUnlocked);
        allDnaPurchasedText.SetActive(false);

        if (isUnlocked)
        {
            if (drawnDnaUIList.Count > 0)
            {
                // Invoking the click runs the card's listener, which fills the info panel and
                // highlights the card, just as a real tap would.
                drawnDnaUIList[0].dnaButton.onClick.Invoke();
                if (TG_Static.gameData.GetRemainingDNA() >= TG_Static.dnaUpgradeList.shufflePrice)
                {
                    EnableShuffleButton();
                }
                else
                {
                    DisableShuffleButton();
                }
            }
            else
            {
                labManager.infoPanel.UpdateInfo(string.Empty, string.Empty, (Sprite)null, (RuntimeAnimatorController)null);
                allDnaPurchasedText.SetActive(true);
            }
        }
        else
        {
            labManager.infoPanel.UpdateInfo(string.Empty, string.Empty, (Sprite)null, (RuntimeAnimatorController)null);
        }

    }

    /// <summary>
    /// Does one of two things for currentDna. It buys a drawn card when a slot is free, or it
    /// raises the level of an equipped upgradable card below maxLevel. Both cost
    /// dnaUpgradeList.currentPrice and need enough remaining DNA; otherwise nothing changes.
    /// </summary>
    public override void InfoBuyButtonDownFunction()
    {
        base.InfoBuyButtonDownFunction();


        TG_DnaData dnaData = TG_Static.gameData.dnaSaveDataList[currentDna.dnaType];

        // Buy branch: the selected card is in the hand and there is room among the equipped slots.
        if (dnaData.isDrawn && equipedDnaUIList.Count < TG_Static.dnaUpgradeList.maxEquipedDna)//buy dna
        {
            if (TG_Static.gameData.GetRemainingDNA() >= TG_Static.dnaUpgradeList.currentPrice)
            {
                TG_Static.gameData.UseDNA(TG_Static.dnaUpgradeList.currentPrice);
                labManager.UpdateDnaText(TG_Static.dnaUpgradeList.currentPrice, false);
                TG_Static.gameData.purchasedDnaCounter++;

                dnaData.isEquiped = true;
                dnaData.isDrawn = false;
                // Written before DoEquipDna appends the new card. With three cards equipped the
                // value is 2, and DoChangeScrollbarValue uses that same value for its scroll
                // target.
                dnaData.equipIndex = equipedDnaUIList.Count - 1;
                dnaData.drawIndex = 0;
                // Buying counts as one level increase, like an upgrade.
                dnaData.dnaLevel++;

                // Removed so later draws stop steering toward this DNA.
                zombieUnlockDnaList.Remove(currentDna);

                // Kept alive for the whole equip animation and scroll, and destroyed at the end of
                // the scroll coroutine.
                blockingCanvas = Instantiate(blockingCanvasPrefab);

                // The coroutine copies currentDna at its start but reads currentDnaUI after later
                // yields.
                StartCoroutine(DoEquipDna(dnaData));

                string dnaName = currentDna.dnaType.ToString();
                TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.BUY_DNA, dnaName), 1f);
                TG_AnalyticsManager.Instance.RegisterDnaChoosen(dnaName);

                // Refreshed because the purchase may leave too little DNA to shuffle.
                if (TG_Static.gameData.GetRemainingDNA() >= TG_Static.dnaUpgradeList.shufflePrice)
                {
                    EnableShuffleButton();
                }
                else
                {
                    DisableShuffleButton();
                }
            }
        }
        else if (dnaData.isEquiped && currentDna.isUpgradable && dnaData.dnaLevel < currentDna.maxLevel)
        {
            if (TG_Static.gameData.GetRemainingDNA() >= TG_Static.dnaUpgradeList.currentPrice)
            {
                TG_Static.gameData.UseDNA(TG_Static.dnaUpgradeList.currentPrice);
                labManager.UpdateDnaText(TG_Static.dnaUpgradeList.currentPrice, false);
                TG_Static.gameData.purchasedDnaCounter++;

                dnaData.dnaLevel++;
                // Refreshes the panel with the new level. This also resets currentEquipedDnaUI to
                // the same card.
                _UpdateInfoPanel(currentDna, currentEquipedDnaUI);

                string dnaName = currentDna.dnaName + " " + dnaData.dnaLevel;
                currentEquipedDnaUI.SetName(dnaName);

                // At maxLevel there is nothing more to buy for this card, so the buy button is
                // hidden.
                if (dnaData.dnaLevel == currentDna.maxLevel)
                {
                    labManager.infoPanel.buyButton.gameObject.SetActive(false);
                }

                if (TG_Static.gameData.GetRemainingDNA() >= TG_Static.dnaUpgradeList.shufflePrice)
                {
                    EnableShuffleButton();
                }
                else
                {
                    DisableShuffleButton();
                }

                if (currentDna.isUpgradable && dnaData.dnaLevel < currentDna.maxLevel)
                {
                    currentEquipedDnaUI.GetComponent<Image>().sprite = upgradableDnaFrame;
                }
                else
                {
                    currentEquipedDnaUI.GetComponent<Image>().sprite = normalDnaFrame;
                }
            }
        }
        // Runs whether or not anything was bought.
        labManager.CheckBuyableNotification();
    }

    /// <summary>
    /// For each locked special zombie, collects the required DNA types that are neither drawn nor
    /// equipped. A zombie with no save entry is logged and skipped.
    /// </summary>
    void CreateUnlockZombieDNAList()
    {
        foreach (var item in TG_Static.specialZombieDict)
        {
            if (!TG_Static.gameData.zombieSaveDataList.ContainsKey(item.Value.zombieType))
            {
                Debug.Log("KEY not found " + item.Value.zombieType);
                continue;
            }

            TG_ZombieSaveData zombieData = TG_Static.gameData.zombieSaveDataList[item.Value.zombieType];

            if (zombieData.isLocked)
            {
                if (item.Value.dnaRequirement.Length > 0)
                {
                    for (int i = item.Value.dnaRequirement.Length - 1; i >= 0; i--)
                    {
                        TG_DnaData dnaUnlockerData = TG_Static.gameData.dnaSaveDataList[item.Value.dnaRequirement[i]];

                        if (!dnaUnlockerData.isDrawn && !dnaUnlockerData.isEquiped)
                        {
                            // Guards against adding the same type twice when several zombies need
                            // the same DNA. The later Contains check guards the resolved object as
                            // well.
                            bool isDuplicate = false;
                            foreach (var dnaReq in zombieUnlockDnaList)
                            {
                                if (dnaReq.dnaType == item.Value.dnaRequirement[i])
                                {
                                    isDuplicate = true;
                                }
                            }
                            if (!isDuplicate)
                            {
                                TG_Dna.DNA dna = TG_Static.dnaUpgradeList.GetDNAFromDNAType(item.Value.dnaRequirement[i]);

                                if (!zombieUnlockDnaList.Contains(dna))
                                {
                                    zombieUnlockDnaList.Add(dna);
                                }                                
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Queues a "stat upgraded" popup for any DNA with a positive maxLevel.
    /// </summary>
    void CheckStatUpgradePopUp(TG_Dna.DNA dna)
    {
        if (dna.maxLevel > 0)
        {
            string headerText = TG_Static.localizer.DirectLocalization("generalUI/statUpgraded");

            TG_PopUpManager.PopupData newPopUpData = new TG_PopUpManager.PopupData(headerText, dna.popUpIcon, dna.dnaName, dna.popUpDescription);
            listPopUpData.Add(newPopUpData);
        }
    }

    /// <summary>
    /// Unlocks every locked special zombie whose required DNA all passes
    /// TG_DnaManager.CheckActivation, and queues a popup for each.
    /// </summary>
    void CheckUnlockZombie()
    {
        foreach (var item in TG_Static.specialZombieDict)
        {
            TG_ZombieSaveData zombieData = TG_Static.gameData.zombieSaveDataList[item.Value.zombieType];

            if (zombieData.isLocked)
            {
                if (item.Value.dnaRequirement.Length > 0)
                {

                    int i;
                    // Scans from the last requirement backwards. A failure breaks with i at or
                    // above 0, and a full pass leaves i at -1. Example: with requirements [A, B],
                    // if B fails the loop breaks at i = 1 and no unlock happens.
                    for (i = item.Value.dnaRequirement.Length - 1; i >= 0; i--)
                    {
                        if (!TG_DnaManager.CheckActivation(item.Value.dnaRequirement[i]))
                        {
                            break;
                        }
                    }
                    if (i < 0)
                    {
                        TG_Static.gameData.UnlockZombie(item.Value.zombieType);
                        zombieData.counter++;

                        string headerText = TG_Static.localizer.DirectLocalization("generalUI/newZombieUnlocked");

                        TG_PopUpManager.PopupData newPopUpData = new TG_PopUpManager.PopupData(headerText, item.Value.headFrontNormalSprites[0], item.Value.zombieName, item.Value.description);

                        // An unlock needing a single DNA goes to the front of the queue. One
                        // needing several goes to the back, after any stat popup queued earlier.
                        if (item.Value.dnaRequirement.Length > 1)
                        {
                            listPopUpData.Add(newPopUpData);
                        }
                        else
                        {
                            listPopUpData.Insert(0, newPopUpData);
                        }

                        // Records the unlocked type in TG_Static.lastUnlockedZombieType.
                        TG_Static.lastUnlockedZombieType.Add(item.Value.zombieType);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows popUpList[currentIndex]. Its completion callback shows the next entry, or for the last
    /// entry hides the popup and fires onFinishedZombiePopups. An empty list shows nothing and
    /// fires nothing.
    /// </summary>
    void ShowPopUp(List<TG_PopUpManager.PopupData> popUpList, int currentIndex = 0)
    {
        if (currentIndex < popUpList.Count)
        {
            Action onCompleteAction;
            if (currentIndex + 1 >= popUpList.Count)
            {
                onCompleteAction = () =>
                {
                    TG_PopUpManager.Instance.Hide();
                };

                // The delegate is checked when the chain is built, not when the last popup closes.
                if (onFinishedZombiePopups != null)
                {
                    onCompleteAction += () => { onFinishedZombiePopups(); };
                }
            }
            else
            {
                onCompleteAction = () =>
                {
                    ShowPopUp(popUpList, currentIndex + 1);
                };
            }

            TG_PopUpManager.Instance.ShowPopUpZombie(popUpList[currentIndex], () =>
            {
                onCompleteAction();
            });

            // The list is cleared only at the final index because popUpList is listPopUpData
            // itself, and earlier completion callbacks still index into it.
            if (currentIndex + 1 >= popUpList.Count)
            {
                listPopUpData.Clear();
            }
        }
    }

    #region coroutine
    IEnumerator DoEquipDna(TG_DnaData dnaData)
    {
        // Copied now because the player may select another card while the coroutine runs.
        TG_Dna.DNA dna = currentDna;

        // Waits one frame before reading layout positions.
        yield return null;

        if (!spawnedDnaImage)
        {
            spawnedDnaImage = Instantiate(dnaImagePrefab, transform, false);
            spawnedDnaImage.SetActive(false);
        }

        // The flying image takes the card's place and sprite while the card's own icon is hidden,
        // so the icon appears to leave the card.
        spawnedDnaImage.GetComponent<RectTransform>().position = currentDnaUI.GetComponent<RectTransform>().position;
        spawnedDnaImage.GetComponent<Image>().sprite = currentDnaUI.GetIcon().sprite;
        spawnedDnaImage.SetActive(true);
        currentDnaUI.GetIcon().enabled = false;

        RectTransform dnaImageRect = spawnedDnaImage.GetComponent<RectTransform>();

        Vector3 upPos = dnaImageRect.position;
        // Multiplies y rather than adding an offset. Example: a card at y 400 rises to y 600.
        upPos.y = upPos.y * 1.5f;

        // Equipped cards sit before the placeholders in the holder, so the first placeholder is
        // the next free slot.
        Vector3 equipedPos = emptyDnaList[0].GetComponent<RectTransform>().position;

        // Two 0.25 s moves, up and then into the slot, each awaited in turn.
        yield return dnaImageRect.DOMove(upPos, 0.25f).WaitForCompletion();

        yield return dnaImageRect.DOMove(equipedPos, 0.25f).WaitForCompletion();

        spawnedDnaImage.gameObject.SetActive(false);

        GameObject go = Instantiate(equipedDnaPrefab, equipedDnaHolderTrans, false);
        TG_EquipedDnaUI equipedDnaUI = go.GetComponent<TG_EquipedDnaUI>();
        // Equal to the number of cards already equipped, which places the new card after them and
        // before the placeholders.
        go.transform.SetSiblingIndex(equipedDnaUIList.Count);

        go.name = dna.dnaName;

        if (dna.isUpgradable && dnaData.dnaLevel < dna.maxLevel)
        {
            equipedDnaUI.GetComponent<Image>().sprite = upgradableDnaFrame;
        }
        else
        {
            equipedDnaUI.GetComponent<Image>().sprite = normalDnaFrame;
        }

        if (dna.isUpgradable)
        {
            equipedDnaUI.SetName(dna.dnaName + " " + dnaData.dnaLevel);
        }
        else
        {
            equipedDnaUI.SetName(dna.dnaName);
        }
        equipedDnaUI.SetIcon(dna.dnaIcon);
        equipedDnaUI.SetIconAnimation(dna.dnaAnim);


        equipedDnaUI.equipedDnaButton.onClick.AddListener(delegate
        {
            _UpdateInfoPanel(dna, equipedDnaUI);
        });

        // A pop effect: scales the icon to 1.5 and back to 1, over 0.125 s each.
        yield return equipedDnaUI.GetIcon().GetComponent<RectTransform>().DOScale(1.5f, 0.125f).WaitForCompletion();

        yield return equipedDnaUI.GetIcon().GetComponent<RectTransform>().DOScale(1f, 0.125f).WaitForCompletion();

        // Appended only after the animation. Until then, equipedDnaUIList.Count still excludes the
        // new card.
        equipedDnaUIList.Add(equipedDnaUI);

        // One placeholder is destroyed per purchase, so equipped cards plus placeholders still add
        // up to maxEquipedDna.
        Destroy(emptyDnaList[emptyDnaList.Count - 1]);
        emptyDnaList.RemoveAt(emptyDnaList.Count - 1);



        // Removed before DrawDnaCard, so a hand of three becomes two and the draw adds one card
        // instead of clearing the hand.
        drawnDnaUIList.Remove(currentDnaUI);
        Destroy(currentDnaUI.gameObject);
        currentDnaUI = null;

        DrawDnaCard();

        // Moves the selection to the new equipped card, so the next buy press goes to the upgrade
        // branch.
        _UpdateInfoPanel(dna, equipedDnaUI);

        CheckUnlockZombie();

        CheckStatUpgradePopUp(dna);

        // Both scroll coroutines end by destroying the blocking canvas and showing the queued
        // popups, so those steps happen only through one of these cases.
        switch (scrollAnimType)
        {
            case ScrollAnimType.ScrollWhenNewEquiped:
                StartCoroutine(DoChangeScrollbarValue(dnaData.equipIndex));
                break;
            case ScrollAnimType.ScrollOnlyWhenBarelyVisible:
                Vector2 equipPos = go.transform.position;
                Vector2 equipScreenPos = cam.WorldToScreenPoint(go.transform.position);
                StartCoroutine(DoChangeScrollbarValue(equipScreenPos, dnaData.equipIndex));
                break;
            default:
                break;
        }
        // Runs at once, while the scroll coroutine is still running.
        ResetEquipDnaAnimation();
    }

    /// <summary>
    /// Example target: equipIndex 4 with maxEquipedDna 10 gives (4 + 1) / 10 = 0.5. The value rises
    /// by Time.deltaTime each frame, about one full bar per second, and the bar never scrolls
    /// backwards.
    /// </summary>
    IEnumerator DoChangeScrollbarValue(int equipIndex)
    {
        yield return new WaitForSeconds(0.05f);

        float maxEquipedDna = TG_Static.dnaUpgradeList.maxEquipedDna;
        float dnaCardPos = (equipIndex + 1) / maxEquipedDna;

        while (equipedDnaScrollbar.value < dnaCardPos)
        {
            equipedDnaScrollbar.value += Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(0.1f);
        Destroy(blockingCanvas);
        ShowPopUp(listPopUpData);
    }



    /// <summary>
    /// Visible area that the card's screen point is tested against.
    /// </summary>
    public RectTransform viewPortRect;
    Camera cam;

    /// <summary>
    /// Chooses which scroll coroutine DoEquipDna starts after an equip.
    /// </summary>
    public enum ScrollAnimType
    {
        ScrollWhenNewEquiped,
        ScrollOnlyWhenBarelyVisible
    }

    [Header("Scroll Setting")]
    public ScrollAnimType scrollAnimType;

    /// <summary>
    /// Scrolls only when the new card's screen point is outside viewPortRect, aiming two slots
    /// further than the other overload. Example: equipIndex 8 with max 10 gives 1.1. A Scrollbar
    /// value cannot exceed 1, so the break at 1 is what ends the loop in such cases.
    /// </summary>
    IEnumerator DoChangeScrollbarValue(Vector2 cardPosition,int equipIndex)
    {
        yield return new WaitForSeconds(0.05f);
        bool isCardVIsible = RectTransformUtility.RectangleContainsScreenPoint(viewPortRect, cardPosition, cam);

        if (!isCardVIsible)
        {

            float maxEquipedDna = TG_Static.dnaUpgradeList.maxEquipedDna;
            float dnaCardPos = (equipIndex + 3) / maxEquipedDna;

            while (equipedDnaScrollbar.value < dnaCardPos)
            {
                equipedDnaScrollbar.value += Time.deltaTime;
                if (equipedDnaScrollbar.value >= 1)
                {
                    break;
                }
                yield return null;
            }
        }

        yield return new WaitForSeconds(0.1f);
        Destroy(blockingCanvas);
        ShowPopUp(listPopUpData);
    }
    #endregion coroutine

    #region Draw
    /// <summary>
    /// Returns every drawn type to undrawn. If the shuffle is free or paid for, it then draws
    /// maxDrawnCard new cards; either way it clears the highlight and the info panel.
    /// </summary>
    void ShuffleDrawnDnaCard(bool isFree)
    {
        for (int i = 0; i < TG_Static.dnaUpgradeList.dnaList.Count; i++)
        {
            TG_DnaData dnaData = TG_Static.gameData.dnaSaveDataList[TG_Static.dnaUpgradeList.dnaList[i].dnaType];

            if (dnaData.isDrawn)
            {
                dnaData.isDrawn = false;
                dnaData.isEquiped = false;
                dnaData.drawIndex = 0;
            }
        }


        bool canUse = false;

        if (isFree)
        {
            canUse = true;
        }
        else
        {
            if (TG_Static.gameData.GetRemainingDNA() >= TG_Static.dnaUpgradeList.shufflePrice)
            {
                TG_Static.gameData.UseDNA(TG_Static.dnaUpgradeList.shufflePrice);
                labManager.UpdateDnaText(TG_Static.dnaUpgradeList.shufflePrice, false);
                // Greys the button at once if the balance left cannot pay for another shuffle.
                if (TG_Static.gameData.GetRemainingDNA() < TG_Static.dnaUpgradeList.shufflePrice)
                {
                    DisableShuffleButton();
                }
                canUse = true;
            }
            else
            {
                DisableShuffleButton();
                canUse = false;
            }
        }

        if (canUse)
        {
            // The first draw destroys the old hand if it holds three or more cards. For example,
            // with three cards and maxDrawnCard 3, that draw clears the hand and the next two add
            // to it.
            for (int i = 0; i < maxDrawnCard; i++)
            {
                DrawDnaCard();
            }
        }

        UnselectedButtonDNA();

        labManager.infoPanel.Reset(true);
    }

    /// <summary>
    /// Draws one card into the hand, or none when no DNA is available.
    /// </summary>
    void DrawDnaCard()
    {
        if (drawnDnaUIList.Count >= 3)
        {
            for (int i = 0; i < drawnDnaUIList.Count; i++)
            {
                Destroy(drawnDnaUIList[i].gameObject);
            }
            drawnDnaUIList.Clear();
        }

        TG_Dna.DNA dna;

        // When no zombie-unlocking DNA is in the hand, the next card is taken from
        // zombieUnlockDnaList. So at least one unlocker is steered into each hand while such DNA
        // remains, and more can still arrive by chance.
        bool hasZombieUnlockerDrawn = false;
        foreach (var item in zombieUnlockDnaList)
        {
            TG_DnaData dnaData = TG_Static.gameData.dnaSaveDataList[item.dnaType];
            if (dnaData.isDrawn)
            {
                hasZombieUnlockerDrawn = true;
                break;
            }
        }

        if (hasZombieUnlockerDrawn)
        {
            dna = GetRandomAvailableDna();
        }
        else
        {
            dna = GetRandomZombieUnlockerDna();
        }

        if (dna != null)
        {
            TG_DnaData dnaData = TG_Static.gameData.dnaSaveDataList[dna.dnaType];
            dnaData.isDrawn = true;
            // Computed before InitDnaCard appends the card.
            dnaData.drawIndex = drawnDnaUIList.Count - 1;
            InitDnaCard(dna);
        }
    }

    /// <summary>
    /// Builds a hand card. Its click listener captures this dna and card, fills the info panel and
    /// highlights the card.
    /// </summary>
    void InitDnaCard(TG_Dna.DNA dna)
    {
        GameObject go = Instantiate(dnaPrefab, drawnDnaHolderTrans, false);
        TG_DnaUI dnaUI = go.GetComponent<TG_DnaUI>();

        go.name = dna.dnaName;

        dnaUI.SetName(dna.dnaName);
        dnaUI.SetIcon(dna.dnaIcon);
        dnaUI.SetIconAnimation(dna.dnaAnim,false);

        dnaUI.dnaButton.onClick.AddListener(delegate
        {
            _UpdateInfoPanel(dna, dnaUI);
            SelectedButtonDNA(dnaUI.gameObject);
        });

        drawnDnaUIList.Add(dnaUI);

    }

    /// <summary>
    /// Picks uniformly among types that are neither drawn nor equipped, or returns null if there
    /// are none. Example: with 12 types and 9 equipped, dnaLeftCounter is 3 (it includes drawn
    /// types), so the shuffle button is hidden.
    /// </summary>
    TG_Dna.DNA GetRandomAvailableDna()
    {
        List<TG_Dna.DNA> availableDnaList = new List<TG_Dna.DNA>();

        int dnaLeftCounter = 0;

        for (int i = 0; i < TG_Static.dnaUpgradeList.dnaList.Count; i++)
        {
            TG_Dna.DNA dna = TG_Static.dnaUpgradeList.dnaList[i];
            TG_DnaData dnaData = TG_Static.gameData.dnaSaveDataList[dna.dnaType];

            if (!dnaData.isDrawn && !dnaData.isEquiped)
            {
                availableDnaList.Add(dna);
            }

            if (!dnaData.isEquiped)
            {
                dnaLeftCounter++;
            }
        }

        if (dnaLeftCounter <= 3)
        {
            shuffleDnaButton.gameObject.SetActive(false);
        }

        // Shown only when every type is equipped.
        if (dnaLeftCounter <= 0)
        {
            allDnaPurchasedText.SetActive(true);
        }

        if (availableDnaList.Count > 0)
        {
            int rnd = UnityEngine.Random.Range(0, availableDnaList.Count);
            TG_Dna.DNA dna = availableDnaList[rnd];
            return dna;
        }
        else
        {
            return null;
        }

    }

    /// <summary>
    /// Applies the same shuffle-button and all-purchased checks as GetRandomAvailableDna, then
    /// picks uniformly from zombieUnlockDnaList. With that list empty, it returns
    /// GetRandomAvailableDna instead.
    /// </summary>
    TG_Dna.DNA GetRandomZombieUnlockerDna()
    {
        if (zombieUnlockDnaList.Count > 0)
        {
            int dnaLeftCounter = 0;
            for (int i = 0; i < TG_Static.dnaUpgradeList.dnaList.Count; i++)
            {
                TG_Dna.DNA dna = TG_Static.dnaUpgradeList.dnaList[i];
                TG_DnaData dnaData = TG_Static.gameData.dnaSaveDataList[dna.dnaType];


                if (!dnaData.isEquiped)
                {
                    dnaLeftCounter++;
                }
            }

            if (dnaLeftCounter <= 3)
            {
                shuffleDnaButton.gameObject.SetActive(false);
            }

            if (dnaLeftCounter <= 0)
            {
                allDnaPurchasedText.SetActive(true);
            }

            int rnd = UnityEngine.Random.Range(0, zombieUnlockDnaList.Count);
            TG_Dna.DNA unlockerDna = zombieUnlockDnaList[rnd];
            return unlockerDna;
        }
        else
        {
            return GetRandomAvailableDna();
        }

    }
    #endregion

    /// <summary>
    /// Shows a hand card with the buy label and currentPrice. Upgrade details are added only for
    /// upgradable DNA, flagged as maxed once the level reaches maxLevel.
    /// </summary>
    void _UpdateInfoPanel(TG_Dna.DNA dna, TG_DnaUI dnaUi)
    {
        TG_AudioManager.Instance.PlayAudioButton();

        TG_DnaData dnaData = TG_Static.gameData.dnaSaveDataList[dna.dnaType];

        TG_InfoPanelController info = labManager.infoPanel;

        string name = dna.dnaName;
        string description = dna.description;
        Sprite icon = dna.dnaIcon;
        int price = TG_Static.dnaUpgradeList.currentPrice;
        TG_Static.PriceType priceType = TG_Static.PriceType.DNA;

        string buyText = TG_Static.localizer.DirectLocalization("labUI/buy");
        labManager.infoPanel.equipText.text = buyText;

        info.UpdateInfo(name, description, icon, price, priceType, buyText,string.Empty,true,dna.dnaAnim);

        if (dna.isUpgradable)
        {
            labManager.infoPanel.UpdateDNAUpgradeInfo(dna, dnaData.dnaLevel >= dna.maxLevel);
        }

        currentDna = dna;
        currentDnaUI = dnaUi;
        currentEquipedDnaUI = null;
    }

    /// <summary>
    /// Shows an equipped card. If levels remain, the button is labelled as an upgrade; otherwise
    /// the button text is empty. An upgradable name carries the current level. Upgrade details are
    /// always passed to the info panel.
    /// </summary>
    void _UpdateInfoPanel(TG_Dna.DNA dna, TG_EquipedDnaUI equipedDnaUi)
    {
        TG_AudioManager.Instance.PlayAudioButton();

        TG_DnaData dnaData = TG_Static.gameData.dnaSaveDataList[dna.dnaType];

        if (dna.isUpgradable && dnaData.dnaLevel < dna.maxLevel)
        {
            string name = dna.dnaName;

            if (dna.isUpgradable)
            {
                name = name + " " + dnaData.dnaLevel;
            }

            TG_InfoPanelController info = labManager.infoPanel;

            string description = dna.description;
            Sprite icon = dna.dnaIcon;
            int price = TG_Static.dnaUpgradeList.currentPrice;
            TG_Static.PriceType priceType = TG_Static.PriceType.DNA;

            string upgradeText = TG_Static.localizer.DirectLocalization("labUI/upgrade");
            labManager.infoPanel.equipText.text = upgradeText;

            info.UpdateInfo(name, description, icon, price, priceType, upgradeText, string.Empty,true,dna.dnaAnim);
        }
        else
        {
            string name = dna.dnaName;

            if (dna.isUpgradable)
            {
                name = name + " " + dnaData.dnaLevel;
            }

            labManager.infoPanel.UpdateInfo(name, dna.description, dna.dnaIcon, TG_Static.dnaUpgradeList.currentPrice, TG_Static.PriceType.DNA, string.Empty,string.Empty,true,dna.dnaAnim);
        }

        labManager.infoPanel.UpdateDNAUpgradeInfo(dna, dnaData.dnaLevel >= dna.maxLevel);

        currentDna = dna;
        currentDnaUI = null;
        currentEquipedDnaUI = equipedDnaUi;
    }

    /// <summary>
    /// Makes the shuffle button clickable and restores the price outline and a white icon tint.
    /// </summary>
    void EnableShuffleButton()
    {
        shuffleDnaButton.interactable = true;
        shufflePriceText.color = new Color(224f / 255, 0, 138f / 255, 255f / 255);
        shufflePriceText.GetComponent<Outline>().enabled = true;
        shuffleDnaIcon.color = new Color(255f / 255, 255f / 255, 255f / 255, 255f / 255);
    }

    /// <summary>
    /// Makes the shuffle button unclickable, drops the price outline and greys the icon.
    /// </summary>
    void DisableShuffleButton()
    {
        shuffleDnaButton.interactable = false;
        shufflePriceText.color = new Color(52f / 255, 16f / 255, 89f / 255, 255f / 255);
        shufflePriceText.GetComponent<Outline>().enabled = false;
        shuffleDnaIcon.color = Color.grey;
    }

    /// <summary>
    /// Restarts the animation on each equipped card, including one that was just added.
    /// </summary>
    void ResetEquipDnaAnimation()
    {
        for (int i = 0; i < equipedDnaUIList.Count; i++)
        {
            TG_EquipedDnaUI equipedCard = equipedDnaUIList[i];
            equipedCard.RestartAnimation();
        }
    }

    /// <summary>
    /// Orders DNA by saved equipIndex, ascending. Awake uses it to lay out equipped cards in slot
    /// order.
    /// </summary>
    public class DnaEquipSlotShorter : IComparer<TG_Dna.DNA>
    {
        public int Compare(TG_Dna.DNA x, TG_Dna.DNA y)
        {
            int firstCardequipIndex = TG_Static.gameData.dnaSaveDataList[x.dnaType].equipIndex;
            int secondCardequipIndex = TG_Static.gameData.dnaSaveDataList[y.dnaType].equipIndex;

            int result = firstCardequipIndex.CompareTo(secondCardequipIndex);

            return result;
        }
    }


}
