/*
 * Drives the game end to end through EngineHost: each test boots into its own temporary data
 * directory, advances simulated time, clicks UI objects by hierarchy path, and then asserts on the
 * TG_Static globals, the active scene and UI text. The helpers build on each other. Start boots
 * and loads TG_InitScene, StartInMenu waits for TG_Menu, and StartNewGameInSlot walks the play,
 * slot and NewGamePlus screens. Several tests call Start or StartInMenu a second time with the
 * same dataDir to check what survives a restart. Dispose quits the host and removes the directory.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootMenuTests : IDisposable
{
    /// <summary>
    /// The trailing slash is harmless for Find; the object it names is the parent whose children
    /// are the save slots, read by index in Slot.
    /// </summary>
    private const string Slots = "Canvas/SaveMenu/SaveSlots/";
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets a fresh directory. It is
    /// shared only by the repeated Start calls within that one test.
    /// </summary>
    private readonly string dataDir = Path.Combine(Path.GetTempPath(), "bootmenu-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        // The host quits before its data directory is deleted. The Exists check keeps Dispose from
        // throwing when no directory was created.
        EngineHost.Quit();
        if (Directory.Exists(dataDir))
        {
            Directory.Delete(dataDir, true);
        }
    }

    // Starts the program as the host does; a returning player has picked a language and a quality before.
    private void Start(bool returningPlayer = true)
    {
        EngineHost.Boot(null, dataDir, 1);
        if (returningPlayer)
        {
            // These are set after Boot but before TG_InitScene loads, so the init scene reads
            // them. With returningPlayer false the language picker appears, as
            // FirstLaunchPicksTheLanguageAndKeepsIt shows.
            PlayerPrefs.SetFloat("FIRSTPLAY", 0f);
            PlayerPrefs.SetInt("hasSetAutoFPS", 1);
        }
        EngineHost.LoadScene("TG_InitScene");
        // One frame lets the init scene run, so asserts right after Start already see
        // TG_Static.haveBeenInitialized set.
        EngineHost.Frame();
    }

    // Boot, the splash and the idle trailer (its clip is short) lead to the menu.
    private void StartInMenu()
    {
        Start();
        // Waits for the menu scene with a 10 second limit; the second after it lets the menu
        // finish opening before anything is clicked.
        Assert.True(GameRun.Until(() => SceneManager.GetActiveScene().name == "TG_Menu", 10f));
        EngineHost.Run(1f);
    }

    private static GameObject Find(string path)
    {
        return EngineHost.FindByPath(path);
    }

    private static string TextOf(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    private void Click(string path)
    {
        // The path-based Click reports false when nothing is there, and the message names the path
        // that failed.
        Assert.True(EngineHost.Click(path), "nothing to click at " + path);
        // Each click is followed by 0.1 s of game time, so the UI has reacted before the next step
        // or assert.
        EngineHost.Run(0.1f);
    }

    // The three slots share one name, so a slot is clicked where it lies on screen.
    private static GameObject Slot(int slot, string path = null)
    {
        // Relies on the child order under SaveSlots matching slot indexes 0 to 2.
        Transform t = Find(Slots).transform.GetChild(slot);
        // With no path the slot root is returned; otherwise a descendant such as
        // "SaveInfo/NameText".
        return path == null ? t.gameObject : t.Find(path).gameObject;
    }

    private void ClickSlot(int slot, string path = null)
    {
        GameObject target = Slot(slot, path);
        // A hidden target still has a screen point, and clicking it would hit whatever lies there,
        // so it must be active.
        Assert.True(target.activeInHierarchy);
        Vector2 point = EngineHost.ScreenPoint(target);
        EngineHost.SetMouse(point.x, point.y);
        EngineHost.Click();
        EngineHost.Run(0.1f);
    }

    /// <summary>
    /// Expects an empty slot: clicking a slot that holds a save continues that game instead of
    /// opening NewGamePlus. Buys happen in argument order, and an unaffordable buy fails without
    /// error.
    /// </summary>
    private void StartNewGameInSlot(int slot, bool withTutorial, params string[] buy)
    {
        Click("Canvas/MainMenu/PlayButton");
        ClickSlot(slot);
        Assert.True(Find("Canvas/NewGamePlus").activeInHierarchy);
        foreach (string feature in buy)
        {
            Click("Canvas/NewGamePlus/Features/" + feature + "/BuyHolder/BuyButton");
        }
        if (!withTutorial)
        {
            // The tutorial is on unless this button is pressed once;
            // NewGameInAnEmptySlotStartsTheTutorial skips the press and lands in the tutorial
            // scene.
            Click("Canvas/NewGamePlus/Features/TUTORIAL_STATUS/ActivationHolder/ActivationButton");
        }
        Click("Canvas/NewGamePlus/ContinueButton");
    }

    [Fact]
    public void BootBuildsTheGlobalDataAndGoesToTheSplash()
    {
        Start();

        Assert.True(TG_Static.haveBeenInitialized);
        // One special zombie entry is expected for each TG_CharacterZombieType name.
        Assert.Equal(Enum.GetNames(typeof(TG_CharacterZombieType)).Length, TG_Static.specialZombieDict.Count);
        Assert.Equal(6, TG_Static.statsUpgradeList.Count);
        Assert.Equal("Lifespan", TG_Static.statsUpgradeList[0].name);
        Assert.NotNull(TG_Static.mainData.achievementSaveDataDictionary["AchievementFirstVictory"]);
        Assert.True(TG_Static.mainData.reporterSaveDataList[TG_ReporterType.ReporterMonica].isUnlocked);
        Assert.False(TG_Static.mainData.reporterSaveDataList[TG_ReporterType.ReporterChip].isUnlocked);
        Assert.Equal(3, TG_Static.temp.missionProgress.globalMissionProgressList.Count);
        EngineHost.Run(0.1f);
        // Either scene is accepted, so this check does not depend on how long the splash lasts.
        Assert.Contains(SceneManager.GetActiveScene().name, new[] { "TG_SplashScene", "TG_IdleTrailer" });
    }

    [Fact]
    public void AMenuOpenedBeforeBootGoesThroughTheInitSceneAndBack()
    {
        // Loads the menu directly, skipping TG_InitScene. The menu is expected to go through
        // initialization and come back within 2 s.
        EngineHost.Boot(null, dataDir, 1);
        PlayerPrefs.SetFloat("FIRSTPLAY", 0f);
        EngineHost.LoadScene("TG_Menu");
        EngineHost.Run(2f);

        Assert.True(TG_Static.haveBeenInitialized);
        Assert.Equal("TG_Menu", SceneManager.GetActiveScene().name);
        Assert.True(Find("Canvas/MainMenu").activeInHierarchy);
    }

    [Fact]
    public void FirstLaunchPicksTheLanguageAndKeepsIt()
    {
        Start(returningPlayer: false);
        EngineHost.Run(0.5f);
        Assert.True(Find("InitCanvas/LanguageSetting").activeInHierarchy);

        for (int i = 0; i < 3; i++)
        {
            // Three presses from the default language reach the one shown as 日本語.
            Click("InitCanvas/LanguageSetting/NextButton");
        }
        Assert.Equal("日本語", TextOf("InitCanvas/LanguageSetting/LanguageText"));
        Click("InitCanvas/LanguageSetting/ContinueButton");
        EngineHost.Run(0.5f);

        // Confirming the language also relocalizes the loaded data: "Lifespan" becomes "寿命".
        Assert.Equal("寿命", TG_Static.statsUpgradeList[0].name);
        Assert.NotEqual("TG_InitScene", SceneManager.GetActiveScene().name);

        // PlayerPrefs are not preset this time, so isFirstPlay being false shows that the choice
        // itself was stored.
        Start(returningPlayer: false);
        Assert.False(TG_Static.isFirstPlay);
        Assert.Equal("Japanese", TG_Static.language);
        Assert.Equal("寿命", TG_Static.statsUpgradeList[0].name);
    }

    [Fact]
    public void SplashAndTrailerLeadToTheMenu()
    {
        Start();
        // Together with the next step, this places the end of the splash between 5.9 s and 6.3 s
        // of game time.
        EngineHost.Run(5.9f);
        Assert.Equal("TG_SplashScene", SceneManager.GetActiveScene().name);
        EngineHost.Run(0.4f);
        Assert.Equal("TG_IdleTrailer", SceneManager.GetActiveScene().name);

        // Space ends the idle trailer early; the menu is up 1.5 s later.
        EngineHost.Key(KeyCode.Space);
        EngineHost.Run(1.5f);

        Assert.Equal("TG_Menu", SceneManager.GetActiveScene().name);
        Assert.True(Find("Canvas/MainMenu").activeInHierarchy);
    }

    [Fact]
    public void SaveSlotListShowsASavedGameAfterARestart()
    {
        StartInMenu();
        StartNewGameInSlot(1, withTutorial: false);
        // The new game is saved explicitly before the restart, and the slot list after the restart
        // reads that save.
        TG_SaveLoadManager.SaveCurrentGameData();

        StartInMenu();
        Click("Canvas/MainMenu/PlayButton");

        Assert.True(Find("Canvas/SaveMenu").activeInHierarchy);
        Assert.Null(TG_Static.gameDataList[0]);
        // The save name is the slot index as a string; the slot shows it as "Save-1".
        Assert.Equal("1", TG_Static.gameDataList[1].saveName);
        Assert.Equal("Save-1", Slot(1, "SaveInfo/NameText").GetComponent<Text>().text);
        Assert.Equal("500", Slot(1, "SaveInfo/CoinText").GetComponent<Text>().text);
        Assert.Equal("5", Slot(1, "SaveInfo/DnaText").GetComponent<Text>().text);
        Assert.True(Slot(0, "EmptyText").activeInHierarchy);
    }

    [Fact]
    public void ContinueASavedGameGoesToTheWorldMap()
    {
        StartInMenu();
        StartNewGameInSlot(2, withTutorial: false);
        // The day is changed after the new game starts and then saved, so reading 4 after Continue
        // shows it came from disk.
        TG_Static.gameData.day = 4;
        TG_SaveLoadManager.SaveCurrentGameData();

        StartInMenu();
        Click("Canvas/MainMenu/PlayButton");
        ClickSlot(2);
        EngineHost.Run(1f);

        Assert.Equal("2", TG_Static.gameData.saveName);
        Assert.Equal(4, TG_Static.gameData.day);
        Assert.Equal(3, TG_Static.temp.missionProgress.globalMissionProgressList.Count);
        Assert.Equal("TG_WorldMapScene", TG_Static.currentSceneName);
    }

    [Fact]
    public void NewGameInAnEmptySlotStartsTheTutorial()
    {
        StartInMenu();
        StartNewGameInSlot(0, withTutorial: true);

        Assert.Equal("0", TG_Static.gameData.saveName);
        // isNewGame is already false once the NewGamePlus screen has been passed; 1000 money and
        // 20 common zombies are the defaults with no purchases.
        Assert.False(TG_Static.gameData.isNewGame);
        Assert.Equal(1000, TG_Static.gameData.GetRemainingMoney());
        Assert.Equal(20, TG_Static.gameData.zombieSaveDataList[TG_CharacterZombieType.Common].counter);
        Assert.Equal(3, TG_Static.temp.missionProgress.globalMissionProgressList.Count);
        EngineHost.Run(1f);
        Assert.Equal("TG_GameTutorialScene", TG_Static.currentSceneName);
    }

    [Fact]
    public void NewGamePlusPurchaseNeedsEnoughCoins()
    {
        StartInMenu();
        Click("Canvas/MainMenu/PlayButton");
        ClickSlot(0);
        const string buy = "Canvas/NewGamePlus/Features/STARTING_MONEY/BuyHolder/BuyButton";

        Click(buy);
        // The first purchase fails with the starting coin balance.
        Assert.False(TG_Static.mainData.newGamePlusPurchaseSaveData[TG_NewGamePlusType.STARTING_MONEY]);

        TG_Static.mainData.biohazardCoin = 3;
        // Leaves and reopens the screen after the balance is raised to 3, then buys again.
        Click("Canvas/NewGamePlus/BackButton");
        ClickSlot(0);
        Click(buy);
        Assert.True(TG_Static.mainData.newGamePlusPurchaseSaveData[TG_NewGamePlusType.STARTING_MONEY]);
        // 3 coins become 2, so STARTING_MONEY costs one coin.
        Assert.Equal("2", TextOf("Canvas/NewGamePlus/Player/CoinText"));

        // After a restart the spent coin and the purchase are both still there, with no explicit
        // save call.
        Start();
        Assert.Equal(2, TG_Static.mainData.biohazardCoin);
        Assert.True(TG_NewGamePlusManager.GetFeaturePurchaseStatus(TG_NewGamePlusType.STARTING_MONEY));
    }

    [Fact]
    public void NewGamePlusFeatureThatCannotBePaidForStaysUnboughtAndOff()
    {
        StartInMenu();
        TG_Static.mainData.biohazardCoin = 2;
        TG_Static.mainData.playerExp = 500000;
        // With 2 coins, STARTING_MONEY takes one, and CURE_PROGRESS is neither bought nor
        // activated for the new game, despite playerExp being 500000.
        StartNewGameInSlot(0, false, "STARTING_MONEY", "CURE_PROGRESS");

        Assert.False(TG_Static.mainData.newGamePlusPurchaseSaveData[TG_NewGamePlusType.CURE_PROGRESS]);
        Assert.False(TG_Static.gameData.newGamePlusActivationSaveData[TG_NewGamePlusType.CURE_PROGRESS]);
    }

    [Fact]
    public void StartingMoneyPaysAtANewGame()
    {
        StartInMenu();
        TG_Static.mainData.biohazardCoin = 1;
        StartNewGameInSlot(0, false, "STARTING_MONEY");

        // Compare with 1000 in NewGameInAnEmptySlotStartsTheTutorial when nothing is bought.
        Assert.Equal(10500, TG_Static.gameData.GetRemainingMoney());
    }

    [Fact]
    public void DeleteASaveSlot()
    {
        StartInMenu();
        StartNewGameInSlot(0, withTutorial: false);
        TG_SaveLoadManager.SaveCurrentGameData();
        StartInMenu();
        Click("Canvas/MainMenu/PlayButton");

        ClickSlot(0, "SaveInfo/DeleteButton");
        Assert.True(Find("Canvas/DeleteNotif/DeletePanel").activeInHierarchy);
        Click("Canvas/DeleteNotif/DeletePanel/YesButton");

        Assert.Null(TG_Static.gameDataList[0]);
        Assert.True(Slot(0, "EmptyText").activeInHierarchy);
        // Deleting removes the file on disk as well as the entry in gameDataList.
        Assert.Null(TG_SaveLoadManager.LoadGameData("0", false, ""));
    }

    [Fact]
    public void SettingsAreSavedAndRestoredOnTheNextStart()
    {
        StartInMenu();
        Click("Canvas/MainMenu/OptionsButton");
        const string panel = "Canvas/SettingMenu/Panel/";
        Click(panel + "NextQualityButton");
        Click(panel + "BloodButtonPanel/BloodButton");
        Click(panel + "NextBloodColorButton");
        Click(panel + "ResolutionPanel/DecreaseButton");
        Click(panel + "NextLanguageButton");
        Click(panel + "FullScreenButtonPanel/FullScreenButton");
        // The asserts after the restart expect this click to leave the sfx volume at 0.5.
        Click(panel + "SfxSlider");
        // Quality and resolution are captured because their new values depend on where they
        // started. The other settings are checked against fixed values.
        string quality = TG_Static.quality;
        int resolution = TG_Static.resolutionIndex;
        Click(panel + "InGameButtons/BackButton");
        Assert.True(Find("Canvas/MainMenu").activeInHierarchy);

        StartInMenu();
        Assert.Equal(quality, TG_Static.quality);
        // The stored quality name must match the level the engine actually applied.
        Assert.Equal(QualitySettings.names[QualitySettings.GetQualityLevel()], quality);
        Assert.False(TG_Static.bloodEffect);
        Assert.Equal(1, TG_Static.bloodColorIndex);
        Assert.Equal(resolution, TG_Static.resolutionIndex);
        Assert.Equal("Bahasa", TG_Static.language);
        Assert.Equal(0f, TG_Static.fullscreen);
        Assert.Equal(0.5f, TG_Static.sfxVolume, 2);
        Click("Canvas/MainMenu/OptionsButton");
        Assert.Equal(0.5f, Find(panel + "SfxSlider").GetComponent<Slider>().value, 2);
        // The resolution label is the resolutionRatio entry at the restored index.
        Assert.Equal(TG_SettingMenu.resolutionRatio[resolution], TextOf(panel + "ResolutionPanel/ResolutionText"));
    }

    [Fact]
    public void MaxStatsToggleStartsANewGameWithEveryStatAtMax()
    {
        StartInMenu();
        Click("Canvas/MainMenu/MaxStatsToggle");
        Assert.True(TG_Static.maxAllStats);

        StartNewGameInSlot(0, withTutorial: false);

        foreach (TG_StatsUpgrade stat in TG_Static.statsUpgradeList)
        {
            // statsUpgradeDataList is keyed by stat type, and each entry must equal that stat's
            // maxLevel.
            Assert.Equal(stat.maxLevel, TG_Static.gameData.statsUpgradeDataList[stat.type]);
        }
    }

    [Fact]
    public void CreditsScrollAndExitQuits()
    {
        StartInMenu();
        Click("Canvas/MainMenu/CreditButton");
        Assert.True(Find("Canvas/Credits").activeInHierarchy);
        Assert.Contains(Find("Canvas/Credits/Mask/NameGroups").GetComponentsInChildren<TG_CreditNameGroup>(), group => group._titleText.text == "Special thanks");
        Click("Canvas/Credits/BackButton");
        Assert.True(Find("Canvas/MainMenu").activeInHierarchy);

        Click("Canvas/MainMenu/ExitButton");
        // Exit sets QuitRequested on the host; the test process keeps running.
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void EscapeOnTheMainMenuChangesNothing()
    {
        StartInMenu();
        EngineHost.Key(KeyCode.Escape);
        EngineHost.Run(0.2f);

        Assert.True(Find("Canvas/MainMenu").activeInHierarchy);
        Assert.False(Find("Canvas/SaveMenu").activeInHierarchy);
        // Escape opens no menu, and no exception is recorded by the host.
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void VictoryGivesExperienceDeletesTheSlotAndUnlocksAReporter()
    {
        StartInMenu();
        StartNewGameInSlot(1, withTutorial: false);
        TG_Static.gameData.day = 10;
        TG_Static.gameData.hasPickStartingContinent = true;
        TG_Static.gameData.startTrackingGameStatistic = true;
        TG_Static.gameData.citySaveDataDictionary = new TG_Dictionary_string_TG_CitySaveData();
        TG_SaveLoadManager.SaveCurrentGameData();

        // Jumps straight to the victory scene instead of playing a game to the end.
        TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen("TG_VictoryScene", true, true);
        EngineHost.Run(2f);

        Assert.Equal("TG_VictoryScene", SceneManager.GetActiveScene().name);
        // Victory removes slot 1's save file and grants experience.
        Assert.Null(TG_SaveLoadManager.LoadGameData("1", false, ""));
        Assert.True(TG_Static.mainData.playerExp > 0);
        Assert.True(TG_Static.mainData.reporterSaveDataList[TG_ReporterType.ReporterChip].isUnlocked);
        Assert.Equal("VICTORY", TextOf("Canvas/VictoryText"));

        Click("Canvas/ContinueButton");
        EngineHost.Run(2f);
        Assert.Equal("TG_Menu", SceneManager.GetActiveScene().name);

        // A restart shows New Game Plus and the unlocked reporter were kept.
        Start();
        Assert.True(TG_Static.mainData.isNewGamePlusAvaiable);
        Assert.True(TG_Static.mainData.reporterSaveDataList[TG_ReporterType.ReporterChip].isUnlocked);
    }
}
