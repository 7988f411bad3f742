/*
 * Drives the lab screen from start to finish through the engine host, clicking UI paths, dragging
 * with the simulated mouse and pressing keys as a player would. Each test boots a fresh engine
 * with its own temporary data folder, starts a new game through the init scene and waits for the
 * lab. Setup actions given to EnterLab run after the new save exists but before the lab opens, so
 * the panels read that state on entry. Most tests then leave by the back button and reload the
 * save by name, checking that each purchase, unlock or equip was stored as well as applied.
 * AssertNoExceptions ends most tests by failing on any exception the engine recorded.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

public class LabTests
{
    private readonly ITestOutputHelper output;

    public LabTests(ITestOutputHelper output)
    {
        this.output = output;
    }

    // Boots as the host does, starts a new game as TG_MenuScreen._Play does and changes screen to the lab.
    private TG_LabUIManager EnterLab(Action setUp = null)
    {
        // Sends engine log lines to xUnit's per-test output, so they appear beside the test that
        // produced them.
        EngineHost.Log = line => output.WriteLine(line);
        // A new Guid-named folder under the temp path gives every boot its own data directory, so
        // save files from one test are not read by another.
        EngineHost.Boot(null, Path.Combine(Path.GetTempPath(), "lab-tests-" + Guid.NewGuid().ToString("N")), 1);
        // lastSceneName is set before the init scene loads, and the wait further down expects the
        // game to end up in the lab scene.
        TG_SaveLoadManager.SetFirstPlay(false);
        TG_Static.lastSceneName = "TG_LabScene";
        EngineHost.LoadScene("TG_InitScene");
        // Waits up to 10 seconds, which is 600 frames at GameRun's 60 per second, for the init
        // scene to set haveBeenInitialized; StartGame and Init below use the global data it
        // prepares.
        Assert.True(GameRun.Until(() => TG_Static.haveBeenInitialized, 10f));
        TG_Static.StartGame();
        // createNewSaveData: true gives each test a new save, so the optional setUp edits the game
        // data of that new save.
        TG_Static.initiateGameDataManager.Init(createNewSaveData: true);
        // setUp runs before the wait for the lab scene, so state it changes (open tabs, less
        // money, a tutorial state) is already in place when the lab builds its panels.
        setUp?.Invoke();
        Assert.True(GameRun.Until(() => SceneManager.GetActiveScene().name == "TG_LabScene", 20f));
        // One more second of frames after the scene switch, before the lab manager is looked up
        // and returned.
        EngineHost.Run(1f);
        TG_LabUIManager lab = UnityEngine.Object.FindObjectOfType<TG_LabUIManager>();
        Assert.NotNull(lab);
        return lab;
    }

    private static void Click(string path)
    {
        // A failed click reports the path together with every exception the engine has recorded,
        // joined by newlines.
        Assert.True(EngineHost.Click(path), path + " " + string.Join("\n", EngineHost.Exceptions));
        // One frame after the click lets the handler's effects appear before the caller asserts.
        EngineHost.Frame();
    }

    // Moves the mouse onto the object and holds the left button down (the start of a drag).
    private static void PointerDown(Component target)
    {
        MoveTo(target);
        EngineHost.MouseDown();
        EngineHost.Frame();
    }

    private static void ClickOn(Component target)
    {
        Click(EngineHost.PathOf(target.transform));
    }

    private static void MoveTo(Component target)
    {
        // Gets the object's screen position from the host, then runs 0.1 seconds so the pointer
        // move is processed before the next mouse action.
        Vector2 p = EngineHost.ScreenPoint(target.gameObject);
        EngineHost.SetMouse(p.x, p.y);
        EngineHost.Run(0.1f);
    }

    private static void MouseUp()
    {
        EngineHost.MouseUp();
        // Runs 0.2 seconds after the release so the drop is handled before the caller checks slots
        // or drag state.
        EngineHost.Run(0.2f);
    }

    /// <summary>
    /// Leaves through the back button, waits up to 20 seconds for the world map, then reads the
    /// current save back by its saveName; callers assert on the returned data to check what was
    /// stored.
    /// </summary>
    private static TG_GameData LeaveAndLoadSave()
    {
        Click("LabCanvas/BackButton");
        Assert.True(GameRun.Until(() => SceneManager.GetActiveScene().name == "TG_WorldMapScene", 20f));
        return TG_SaveLoadManager.LoadGameData(TG_Static.gameData.saveName, false, string.Empty);
    }

    private static void NoTutorial()
    {
        // Without this the stats tutorial starts when the lab opens, which
        // TheStatsTutorialLeadsThroughBothUpgrades depends on.
        TG_Static.gameData.SetAllTutorialSeen();
    }

    private void AssertNoExceptions()
    {
        // Writes each exception's full text to the test output before the assertion, so a failure
        // shows the traces and not only the count.
        foreach (var e in EngineHost.Exceptions)
        {
            output.WriteLine(e.ToString());
        }
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TabsSwitchAndALockedTabIsBought()
    {
        TG_LabUIManager lab = EnterLab(NoTutorial);
        int money = TG_Static.gameData.GetRemainingMoney();
        // Lab tab 1 begins locked in a new game, which is the tab this test buys.
        Assert.False(TG_Static.gameData.labUnlockList[1]);

        // The support item button selects panel index 3, and only that panel stays active; panel
        // 0, shown on entry, is hidden.
        Click("LabCanvas/Navigation/NavSupportItemButton");
        Assert.Equal(3, lab.currentLabPanelIndex);
        Assert.True(lab.labPanels[3].gameObject.activeSelf);
        Assert.False(lab.labPanels[0].gameObject.activeSelf);

        // Tab 1 is the DNA upgrade panel; because it is locked the lock layer covers it, and the
        // unlock button hides the layer and charges LAB_UNLOCK_PRICE[1], for example 1000 money
        // minus a price of 300 leaves 700.
        Click("LabCanvas/Navigation/NavDnaUpgradeButton");
        Assert.Equal(1, lab.currentLabPanelIndex);
        Assert.True(lab.lockLayer.gameObject.activeSelf);
        Click("LabCanvas/LockLayer/UnlockButton");
        Assert.False(lab.lockLayer.gameObject.activeSelf);
        Assert.Equal(money - TG_Static.LAB_UNLOCK_PRICE[1], TG_Static.gameData.GetRemainingMoney());

        // The reloaded save must hold both the unlock flag and the lowered money.
        TG_GameData save = LeaveAndLoadSave();
        Assert.True(save.labUnlockList[1]);
        Assert.Equal(money - TG_Static.LAB_UNLOCK_PRICE[1], save.GetRemainingMoney());
    }

    [Fact]
    public void StatUpgradesAreBoughtFromTheInfoPanelAndThePlusButton()
    {
        EnterLab(NoTutorial);
        int money = TG_Static.gameData.GetRemainingMoney();
        // Each price is read just before its purchase, so the expected money is the starting
        // amount minus the two prices at the moment of buying.
        int lifespanPrice = TG_Static.statsUpgradeList[0].currentPrice;

        // With nothing selected by the test, the info panel's buy button upgrades LIFESPAN, entry
        // 0 of statsUpgradeList; the Bar1 plus button below upgrades SPEED, entry 1.
        Click("LabCanvas/InfoPanel/BuyButton");
        Assert.Equal(1, TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.LIFESPAN]);
        int speedPrice = TG_Static.statsUpgradeList[1].currentPrice;
        Click("LabCanvas/Panels/StatsUpgradePanel/Bar1/UpgradeButton");
        Assert.Equal(1, TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.SPEED]);
        Assert.Equal(money - lifespanPrice - speedPrice, TG_Static.gameData.GetRemainingMoney());
        // After one SPEED level the bar's level text reads current over maximum, "1/10".
        Assert.Equal("1/10", GameObject.Find("LabCanvas/Panels/StatsUpgradePanel/Bar1/SelectButton/LevelText").GetComponent<UnityEngine.UI.Text>().text);

        TG_GameData save = LeaveAndLoadSave();
        Assert.Equal(1, save.statsUpgradeDataList[TG_StatsUpgradeType.SPEED]);
        Assert.Equal(1, save.statsUpgradeDataList[TG_StatsUpgradeType.LIFESPAN]);
        AssertNoExceptions();
    }

    [Fact]
    public void AStatUpgradeIsNotBoughtWithoutMoney()
    {
        EnterLab(() =>
        {
            NoTutorial();
            // UseMoney of the remaining amount minus 10 leaves exactly 10; for example 500 spends
            // 490.
            TG_Static.gameData.UseMoney(TG_Static.gameData.GetRemainingMoney() - 10);
        });
        // With only 10 money the SPEED bar's plus button is shown as not interactable.
        Assert.False(GameObject.Find("LabCanvas/Panels/StatsUpgradePanel/Bar1/UpgradeButton").GetComponent<UnityEngine.UI.Button>().interactable);

        // Invoking onClick directly runs the listeners whether or not the button is interactable,
        // so the purchase handler itself must refuse: SPEED stays at 0 and money at 10.
        UnityEngine.Object.FindObjectOfType<TG_StatsUpgradePanel>().upgradeBars[1].upgradeButton.onClick.Invoke();
        EngineHost.Frame();

        Assert.Equal(0, TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.SPEED]);
        Assert.Equal(10, TG_Static.gameData.GetRemainingMoney());
        AssertNoExceptions();
    }

    private static void AllTabsOpen()
    {
        NoTutorial();
        // Setting all four tab flags opens every lab panel without paying for them.
        TG_Static.gameData.labUnlockList = new bool[] { true, true, true, true };
    }

    [Fact]
    public void DnaCardsAreShuffledAndBought()
    {
        EnterLab(() =>
        {
            AllTabsOpen();
            // AddDNA(20) gives enough DNA for the shuffle and the card bought afterwards.
            TG_Static.gameData.AddDNA(20);
        });
        Click("LabCanvas/Navigation/NavDnaUpgradeButton");
        int dna = TG_Static.gameData.GetRemainingDNA();
        TG_DnaUpgradePanel panel = UnityEngine.Object.FindObjectOfType<TG_DnaUpgradePanel>();
        // Opening the DNA tab shows three drawn cards.
        Assert.Equal(3, panel.drawnDnaUIList.Count);

        // A shuffle costs shufflePrice DNA and still leaves three cards; the extra frame lets the
        // redraw happen before the checks.
        Click("LabCanvas/Panels/DnaUpgradePanel/ShuffleButton");
        EngineHost.Frame();
        Assert.Equal(dna - TG_Static.dnaUpgradeList.shufflePrice, TG_Static.gameData.GetRemainingDNA());
        Assert.Equal(3, panel.drawnDnaUIList.Count);

        // Card 1 is selected; its GameObject name equals a dnaName, which locates the DNA record
        // and its dnaType.
        ClickOn(panel.drawnDnaUIList[1]);
        string chosen = panel.drawnDnaUIList[1].name;
        TG_Dna.DNA dnaData = TG_Static.dnaUpgradeList.dnaList.Find(d => d.dnaName == chosen);
        // Price and DNA are read after the selection, right before buying, so the expected DNA is
        // this amount minus this price.
        int price = TG_Static.dnaUpgradeList.currentPrice;
        dna = TG_Static.gameData.GetRemainingDNA();
        Click("LabCanvas/InfoPanel/BuyButton");
        // Three seconds of frames pass before the checks, after which a pop-up is expected to be
        // open.
        EngineHost.Run(3f);
        Assert.True(TG_Static.gameData.dnaSaveDataList[dnaData.dnaType].isEquiped);
        Assert.Equal(1, TG_Static.gameData.purchasedDnaCounter);
        Assert.Equal(dna - price, TG_Static.gameData.GetRemainingDNA());
        Assert.Equal(3, panel.drawnDnaUIList.Count);
        Assert.True(TG_PopUpManager.Instance.gameObject.activeSelf);
        // Each click on the cloned pop-up button is followed by half a second; the loop repeats
        // until the pop-up manager's object is inactive, however many pop-ups were queued.
        while (TG_PopUpManager.Instance.gameObject.activeSelf)
        {
            Click("PopUpManager/Panel/ButtonContainer/PopUpButton(Clone)");
            EngineHost.Run(0.5f);
        }

        TG_GameData save = LeaveAndLoadSave();
        Assert.True(save.dnaSaveDataList[dnaData.dnaType].isEquiped);
        // The bought card is stored equipped at DNA level 1.
        Assert.Equal(1, save.dnaSaveDataList[dnaData.dnaType].dnaLevel);
        AssertNoExceptions();
    }

    [Fact]
    public void BuyingTheLastDnaAZombieNeedsUnlocksIt()
    {
        EnterLab(() =>
        {
            AllTabsOpen();
            // With THICK_SKINNED already equipped and UNSTABLE_BELLY drawn, the drawn card is
            // drawnDnaUIList[0]; Blobber is locked before the purchase and expected to be unlocked
            // three seconds after it.
            TG_Static.gameData.dnaSaveDataList[TG_DnaType.THICK_SKINNED].isEquiped = true;
            TG_Static.gameData.dnaSaveDataList[TG_DnaType.UNSTABLE_BELLY].isDrawn = true;
        });
        Click("LabCanvas/Navigation/NavDnaUpgradeButton");
        ClickOn(UnityEngine.Object.FindObjectOfType<TG_DnaUpgradePanel>().drawnDnaUIList[0]);
        Assert.True(TG_Static.gameData.GetZombieSaveData(TG_CharacterZombieType.Blobber).isLocked);

        Click("LabCanvas/InfoPanel/BuyButton");
        EngineHost.Run(3f);
        Assert.False(TG_Static.gameData.GetZombieSaveData(TG_CharacterZombieType.Blobber).isLocked);
    }

    [Fact]
    public void ZombiesAreCraftedAndLevelledUp()
    {
        EnterLab(AllTabsOpen);
        Click("LabCanvas/Navigation/NavSpecialZombieButton");
        TG_SpecialZombiePanel panel = UnityEngine.Object.FindObjectOfType<TG_SpecialZombiePanel>();
        TG_SpecialZombieUI chubby = panel.spawnedSpecialZombieUiList.Find(z => z.zombieSO.zombieType == TG_CharacterZombieType.Chubby);
        TG_ZombieSaveData common = TG_Static.gameData.GetZombieSaveData(TG_CharacterZombieType.Common);
        TG_ZombieSaveData chubbyData = TG_Static.gameData.GetZombieSaveData(TG_CharacterZombieType.Chubby);
        // Counters are captured before crafting so the changes can be checked as differences.
        int commons = common.counter;
        int chubbies = chubbyData.counter;

        ClickOn(chubby);
        // Crafting Chubby adds one Chubby and removes ingredients[0].num Commons; for example 10
        // Commons and an ingredient count of 3 leave 7.
        Click("LabCanvas/InfoPanel/BuyButton");
        Assert.Equal(chubbies + 1, chubbyData.counter);
        Assert.Equal(commons - chubby.zombieSO.ingredients[0].num, common.counter);

        ClickOn(panel.spawnedSpecialZombieUiList.Find(z => z.zombieSO.zombieType == TG_CharacterZombieType.Common));
        commons = common.counter;
        // Commons are read again after crafting, and the level-up cost is computed for level 0,
        // the level before this level-up.
        int cost = TG_ZombieLevelUpManager.GetZombieCostToLevelup(TG_Static.GetZombieByType(TG_CharacterZombieType.Common), 0);
        Click("LabCanvas/InfoPanel/Scroll/Container/ZombieLevelup/LevelUpButton");
        // Four seconds let the level-up popup appear before its continue button is clicked; Common
        // is then level 1 and has lost exactly that cost.
        EngineHost.Run(4f);
        Click("ZombieLevelupPopup/Panel/ContinueButton");
        Assert.Equal(1, common.level);
        Assert.Equal(commons - cost, common.counter);

        TG_GameData save = LeaveAndLoadSave();
        Assert.Equal(1, save.zombieSaveDataList[TG_CharacterZombieType.Common].level);
        Assert.Equal(chubbies + 1, save.zombieSaveDataList[TG_CharacterZombieType.Chubby].counter);
        AssertNoExceptions();
    }

    [Fact]
    public void ZombiesAreEquippedByClickAndDrag()
    {
        EnterLab(() =>
        {
            AllTabsOpen();
            TG_Static.gameData.UnlockZombie(TG_CharacterZombieType.Brute);
        });
        Click("LabCanvas/Navigation/NavSpecialZombieButton");
        TG_SpecialZombiePanel panel = UnityEngine.Object.FindObjectOfType<TG_SpecialZombiePanel>();
        TG_SpecialZombieUI brute = panel.spawnedSpecialZombieUiList.Find(z => z.zombieSO.zombieType == TG_CharacterZombieType.Brute);
        TG_SpecialZombieUI chubby = panel.spawnedSpecialZombieUiList.Find(z => z.zombieSO.zombieType == TG_CharacterZombieType.Chubby);
        // Chubby starts in equip slot 1 of a new game.
        Assert.Equal(1, TG_Static.gameData.GetZombieSaveData(TG_CharacterZombieType.Chubby).equipSlot);

        ClickOn(brute);
        // Equipping Brute from the info panel puts it in slot 2, and holder 2 shows its name.
        Click("LabCanvas/InfoPanel/EquipButton");
        Assert.Equal(2, TG_Static.gameData.GetZombieSaveData(TG_CharacterZombieType.Brute).equipSlot);
        Assert.Equal(brute.name, panel.equipedZombieHolderUiList[2].itemName);

        // Dragging Chubby onto holder 3 moves it to slot 3, empties holder 1 and clears the
        // panel's dragObject.
        PointerDown(chubby);
        MoveTo(panel.equipedZombieHolderUiList[3]);
        MouseUp();
        Assert.Equal(3, TG_Static.gameData.GetZombieSaveData(TG_CharacterZombieType.Chubby).equipSlot);
        Assert.True(panel.equipedZombieHolderUiList[1].IsEmpty);
        Assert.Null(panel.dragObject);

        TG_GameData save = LeaveAndLoadSave();
        Assert.Equal(2, save.zombieSaveDataList[TG_CharacterZombieType.Brute].equipSlot);
        Assert.Equal(3, save.zombieSaveDataList[TG_CharacterZombieType.Chubby].equipSlot);
        AssertNoExceptions();
    }

    [Fact]
    public void AZombieIsNotEquippedWhenEverySlotIsFull()
    {
        // Four zombies placed in slots 0 to 3 fill every holder; Bomber is unlocked but left
        // unequipped.
        TG_CharacterZombieType[] equipped = { TG_CharacterZombieType.Common, TG_CharacterZombieType.Chubby, TG_CharacterZombieType.Jason, TG_CharacterZombieType.Brute };
        EnterLab(() =>
        {
            AllTabsOpen();
            for (int i = 0; i < equipped.Length; i++)
            {
                TG_Static.gameData.UnlockZombie(equipped[i]);
                TG_Static.gameData.GetZombieSaveData(equipped[i]).equipSlot = i;
            }
            TG_Static.gameData.UnlockZombie(TG_CharacterZombieType.Bomber);
        });
        Click("LabCanvas/Navigation/NavSpecialZombieButton");
        TG_SpecialZombiePanel panel = UnityEngine.Object.FindObjectOfType<TG_SpecialZombiePanel>();
        Assert.True(panel.equipedZombieHolderUiList.TrueForAll(h => !h.IsEmpty));

        ClickOn(panel.spawnedSpecialZombieUiList.Find(z => z.zombieSO.zombieType == TG_CharacterZombieType.Bomber));
        // With every holder full the equip button leaves Bomber unequipped, and none of the four
        // moves from its slot.
        Click("LabCanvas/InfoPanel/EquipButton");

        Assert.False(TG_Static.gameData.GetZombieSaveData(TG_CharacterZombieType.Bomber).isEquiped);
        for (int i = 0; i < equipped.Length; i++)
        {
            Assert.Equal(i, TG_Static.gameData.GetZombieSaveData(equipped[i]).equipSlot);
        }
        AssertNoExceptions();
    }

    [Fact]
    public void SupportItemsAreUnlockedBoughtAndEquipped()
    {
        EnterLab(AllTabsOpen);
        Click("LabCanvas/Navigation/NavSupportItemButton");
        TG_SupportItemPanel panel = UnityEngine.Object.FindObjectOfType<TG_SupportItemPanel>();
        // Goo starts locked, so its first purchase is an unlock.
        TG_SupportItemUI first = panel.spawnedSupportItemUiList.Find(ui => ui.supportItem.type == TG_SupportItemType.Goo);
        TG_SupportItemSaveData saveData = TG_Static.gameData.supportItemSaveDataList[first.supportItem.type];
        Assert.False(saveData.isUnlocked);
        ClickOn(first);

        // The first buy unlocks Goo and puts it in slot 0; the second buy adds one to the counter
        // and charges the currentPrice read after unlocking.
        Click("LabCanvas/InfoPanel/BuyButton");
        Assert.True(saveData.isUnlocked);
        Assert.Equal(0, saveData.equipSlot);
        int money = TG_Static.gameData.GetRemainingMoney();
        int price = first.supportItem.currentPrice;
        int counter = saveData.counter;
        Click("LabCanvas/InfoPanel/BuyButton");
        Assert.Equal(counter + 1, saveData.counter);
        Assert.Equal(money - price, TG_Static.gameData.GetRemainingMoney());

        // Clicking the equip button on Goo, which sits in slot 0, leaves it unequipped; dragging
        // it onto holder 3 then equips it in slot 3.
        Click("LabCanvas/InfoPanel/EquipButton");
        Assert.False(saveData.isEquiped);
        PointerDown(first);
        MoveTo(panel.supportItemHolderUiList[3]);
        MouseUp();
        Assert.Equal(3, saveData.equipSlot);

        TG_GameData save = LeaveAndLoadSave();
        Assert.Equal(3, save.supportItemSaveDataList[first.supportItem.type].equipSlot);
        Assert.Equal(counter + 1, save.supportItemSaveDataList[first.supportItem.type].counter);
        AssertNoExceptions();
    }

    [Fact]
    public void LeavingWithEscapeKeepsTheAutoShowChoice()
    {
        EnterLab(NoTutorial);
        // Auto-show starts on, and the button switches it off.
        Assert.True(TG_Static.gameData.isAutoShowLab);
        Click("LabCanvas/AutoShowLabButton");
        Assert.False(TG_Static.gameData.isAutoShowLab);

        // Escape leaves for the world map without the back button, and the reloaded save keeps
        // auto-show off.
        EngineHost.Key(KeyCode.Escape);
        EngineHost.Run(0.1f);
        Assert.True(GameRun.Until(() => SceneManager.GetActiveScene().name == "TG_WorldMapScene", 20f));
        Assert.False(TG_SaveLoadManager.LoadGameData(TG_Static.gameData.saveName, false, string.Empty).isAutoShowLab);
    }

    [Fact]
    public void TheStatsTutorialLeadsThroughBothUpgrades()
    {
        // No setUp, so the stats tutorial runs; each step takes two clicks on the big box, and the
        // first pair gives 400 money before LIFESPAN is bought.
        EnterLab();
        Assert.False(TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_STATS_UPGRADE));
        string box = "LabCanvas/TutorialLab(Clone)/TutorialBigBox";
        int money = TG_Static.gameData.GetRemainingMoney();
        Click(box);
        Click(box);
        Assert.Equal(money + 400, TG_Static.gameData.GetRemainingMoney());
        EngineHost.Run(0.2f);
        Click("LabCanvas/InfoPanel/BuyButton");
        Assert.Equal(1, TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.LIFESPAN]);
        // The next pair leads to the SPEED bar, and the last pair ends the tutorial: it is marked
        // seen and tutorialState returns to NONE.
        Click(box);
        Click(box);
        EngineHost.Run(0.2f);
        Click("LabCanvas/Panels/StatsUpgradePanel/Bar1/UpgradeButton");
        Assert.Equal(1, TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.SPEED]);
        Click(box);
        Click(box);
        EngineHost.Run(0.2f);
        Assert.True(TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_STATS_UPGRADE));
        Assert.Equal(TG_Static.TutorialState.NONE, TG_Static.tutorialState);
        AssertNoExceptions();
    }

    [Fact]
    public void TheZombieTutorialCraftsEquipsAndLevelsUp()
    {
        EnterLab(() =>
        {
            // Marking the stats tutorial seen and setting the state to TUTORIAL_ZOMBIE_EQUIP makes
            // the lab run the zombie tutorial instead.
            TG_Static.gameData.SetSeenTutorial(TG_Static.TutorialState.TUTORIAL_STATS_UPGRADE);
            TG_Static.tutorialState = TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP;
        });
        string box = "LabCanvas/TutorialLab(Clone)/TutorialBigBox";
        TG_ZombieSaveData chubbyData = TG_Static.gameData.GetZombieSaveData(TG_CharacterZombieType.Chubby);
        int chubbies = chubbyData.counter;
        Click(box);
        EngineHost.Run(0.2f);
        Click("LabCanvas/Navigation/NavSpecialZombieButton");
        TG_SpecialZombiePanel panel = UnityEngine.Object.FindObjectOfType<TG_SpecialZombiePanel>();
        Assert.True(panel.gameObject.activeInHierarchy);
        Click(box);
        EngineHost.Run(0.2f);
        TG_SpecialZombieUI chubby = panel.spawnedSpecialZombieUiList.Find(z => z.zombieSO.zombieType == TG_CharacterZombieType.Chubby);
        ClickOn(chubby);
        EngineHost.Run(0.2f);
        Click("LabCanvas/InfoPanel/BuyButton");
        Assert.Equal(chubbies + 1, chubbyData.counter);
        EngineHost.Run(0.2f);
        // The tutorial's equip button is clicked until Chubby is equipped and the panel's onEquip
        // is cleared; the number of clicks is not fixed.
        while (!chubbyData.isEquiped || panel.onEquip != null)
        {
            Click("LabCanvas/TutorialLab(Clone)/EquipButton");
        }
        Click(box);
        EngineHost.Run(0.2f);
        TG_SpecialZombieUI common = panel.spawnedSpecialZombieUiList.Find(z => z.zombieSO.zombieType == TG_CharacterZombieType.Common);
        ClickOn(common);
        EngineHost.Run(0.2f);
        Click("LabCanvas/InfoPanel/Scroll/Container/ZombieLevelup/LevelUpButton");
        EngineHost.Run(4f);
        Click("ZombieLevelupPopup/Panel/ContinueButton");
        Assert.Equal(1, TG_Static.gameData.GetZombieSaveData(TG_CharacterZombieType.Common).level);
        Click(box);
        EngineHost.Run(0.2f);
        Assert.True(TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP));
        AssertNoExceptions();
    }

    [Fact]
    public void TheDnaTutorialBuysADnaCard()
    {
        EnterLab(() =>
        {
            // Same setup as the zombie tutorial, but with the state set to TUTORIAL_DNA.
            TG_Static.gameData.SetSeenTutorial(TG_Static.TutorialState.TUTORIAL_STATS_UPGRADE);
            TG_Static.tutorialState = TG_Static.TutorialState.TUTORIAL_DNA;
        });
        string box = "LabCanvas/TutorialLab(Clone)/TutorialBigBox";
        Click(box);
        EngineHost.Run(0.2f);
        Click("LabCanvas/Navigation/NavDnaUpgradeButton");
        // The tutorial leads to the DNA panel, index 1.
        Assert.Equal(1, UnityEngine.Object.FindObjectOfType<TG_LabUIManager>().currentLabPanelIndex);
        Click(box);
        Click(box);
        EngineHost.Run(0.2f);
        Click("LabCanvas/InfoPanel/BuyButton");
        EngineHost.Run(3f);
        Assert.Equal(1, TG_Static.gameData.purchasedDnaCounter);
        while (TG_PopUpManager.Instance.gameObject.activeSelf)
        {
            Click("PopUpManager/Panel/ButtonContainer/PopUpButton(Clone)");
            EngineHost.Run(0.5f);
        }
        // After the pop-ups close, the smaller TutorialBox is clicked, then the big box, which
        // ends the DNA tutorial.
        Click("LabCanvas/TutorialLab(Clone)/TutorialBox");
        Click(box);
        EngineHost.Run(0.2f);
        Assert.True(TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_DNA));
        AssertNoExceptions();
    }

    [Fact]
    public void TheSupportTutorialUnlocksTheFirstItem()
    {
        // Only the stats tutorial is marked seen and no state is set; the test expects the support
        // tutorial to run once the support tab opens.
        EnterLab(() => TG_Static.gameData.SetSeenTutorial(TG_Static.TutorialState.TUTORIAL_STATS_UPGRADE));
        string box = "LabCanvas/TutorialLab(Clone)/TutorialBigBox";
        Click("LabCanvas/Navigation/NavSupportItemButton");
        TG_SupportItemPanel panel = UnityEngine.Object.FindObjectOfType<TG_SupportItemPanel>();
        // Save data of whichever item is first in the spawned list; the tutorial's purchase is
        // expected to both unlock and equip it.
        TG_SupportItemSaveData first = TG_Static.gameData.supportItemSaveDataList[panel.spawnedSupportItemUiList[0].supportItem.type];
        Click(box);
        Click(box);
        EngineHost.Run(0.2f);
        Click("LabCanvas/InfoPanel/BuyButton");
        Assert.True(first.isUnlocked);
        Assert.True(first.isEquiped);
        Click(box);
        Click(box);
        Click(box);
        EngineHost.Run(0.2f);
        Assert.True(TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_SUPPORT));
        AssertNoExceptions();
    }
}
