/*
 * Drives the game end to end through EngineHost: each test boots through the init scene, seeds the
 * global save data in TG_Static, then clicks scene objects by hierarchy path and asserts on map
 * state, on label text and on which scene becomes active. BootInto fixes the order: the host
 * boots, the init scene finishes, the test's setup writes its data, and only then does the target
 * scene load. SavedRun and LevelPlayed build the save and level-result data the world map and
 * result screen read, and the small helpers wrap clicking, pop-up dismissal and waiting for the
 * map to take input again. Dispose quits the host and removes the data folder after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit creates a new instance for every test, so each test gets its own dataDir and its own
/// Dispose call.
/// </summary>
public class WorldMapTests : IDisposable
{
    /// <summary>
    /// Prefix for continent and city buttons, extended as "America/NewYork"; lab markers are placed
    /// under the same container.
    /// </summary>
    private const string Map = "WorldMap/ContinentContainer/";
    /// <summary>
    /// Path to the instantiated confirm button of the current pop-up; clicking it is how
    /// ClosePopUps and the tests dismiss one pop-up.
    /// </summary>
    private const string PopUpButton = "PopUpManager/Panel/ButtonContainer/PopUpButton(Clone)";
    /// <summary>
    /// The "N" format gives 32 hex digits without hyphens, so every instance gets a fresh folder
    /// and saves from one test cannot be read by another.
    /// </summary>
    private readonly string dataDir = Path.Combine(Path.GetTempPath(), "worldmap-tests-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        // The host is quit first, then the folder is removed recursively; the existence check
        // avoids the DirectoryNotFoundException that Directory.Delete throws when nothing was ever
        // written.
        EngineHost.Quit();
        if (Directory.Exists(dataDir))
        {
            Directory.Delete(dataDir, true);
        }
    }

    /// <summary>
    /// Re-read on every call so the polling lambdas see scene switches as they happen.
    /// </summary>
    private static string ActiveScene => SceneManager.GetActiveScene().name;

    // Boots as the host does and opens the scene through TG_InitScene; setUp runs once the global data exists.
    private void BootInto(string scene, Action setUp)
    {
        // Log output is discarded by default; the cut-scene test swaps in a counter later.
        EngineHost.Log = line => { };
        EngineHost.Boot(null, dataDir, 1);
        TG_SaveLoadManager.SetFirstPlay(false);
        // The init scene is loaded next, and BootInto later waits for this scene to become active,
        // so this value decides where the test lands.
        TG_Static.lastSceneName = scene;
        EngineHost.LoadScene("TG_InitScene");
        // The bool from Until is asserted, so an init that doesn't finish within the limit fails
        // here instead of inside setUp.
        Assert.True(GameRun.Until(() => TG_Static.haveBeenInitialized, 10f));
        // setUp runs after init has flagged completion and before the wait for the target scene,
        // so whatever it writes to TG_Static is already in place when that scene is checked.
        setUp();
        Assert.True(GameRun.Until(() => ActiveScene == scene, 20f));
    }

    // What TG_MenuScreen._Play does for a new game in an empty slot.
    private static void NewRun()
    {
        // Slot "0" is the slot that TheDailyRoundLevelsUp... later reads back with
        // LoadGameData("0", ...).
        TG_Static.gameData = new TG_GameData("0");
        TG_Static.StartGame();
        TG_Static.initiateGameDataManager.Init(createNewSaveData: true);
    }

    private static TG_WorldMap WorldMap => TG_GenericSingleton<TG_WorldMap>.Instance;

    private static GameObject Find(string path) => EngineHost.FindByPath(path);

    private static void Click(string path)
    {
        // The message names the path, so a renamed or inactive object shows up directly in the
        // failure.
        Assert.True(EngineHost.Click(path), "nothing to click at " + path);
        // 0.6 seconds of running after each click lets transitions and pop-up animations finish
        // before the next lookup.
        EngineHost.Run(0.6f);
    }

    private static void ClosePopUps()
    {
        // Find is checked for null before activeInHierarchy is read; the cap of 10 clicks keeps a
        // pop-up that keeps reappearing from hanging the test.
        for (int i = 0; i < 10 && Find("PopUpManager") != null && Find("PopUpManager").activeInHierarchy; i++)
        {
            Click(PopUpButton);
        }
    }

    // The map takes input again once the day's pop-ups and news are over.
    private static bool MapRuns(float seconds)
    {
        // One frame is run first so input sent just before takes effect before polling starts.
        EngineHost.Frame();
        // Both conditions are required: realtime must be on and the HUD disabler overlay must be
        // hidden, otherwise clicks and keys could land while pop-ups or news still block the map.
        return GameRun.Until(() => WorldMap.realtimeRun && !Find("WorldMap/HUD/Disabler").activeSelf, seconds);
    }

    /// <summary>
    /// Keys take the form continent + "-" + city, e.g. ("America", "NewYork") reads
    /// "America-NewYork"; a missing key throws KeyNotFoundException.
    /// </summary>
    private static TG_CitySaveData City(string continent, string city) => TG_Static.gameData.citySaveDataDictionary[continent + "-" + city];

    // A new game on the world map with America picked as the starting continent.
    private void StartInAmerica()
    {
        BootInto("TG_WorldMapScene", NewRun);
        // Unlike the pick test this wait isn't asserted; ClosePopUps does nothing when no pop-up
        // appears.
        GameRun.Until(() => Find("PopUpManager").activeInHierarchy, 5f);
        ClosePopUps();
        // In the pick state a city click opens that continent's info panel, and its infect button
        // confirms the pick.
        Click(Map + "America/NewYork");
        Click("WorldMap/ContinentInfo/InfectButton");
    }

    // Right after the pick the back button is hidden: the way out is through a city.
    private static void BackToWorld()
    {
        // Entering a city and pressing Escape twice goes area to continent to world, the same
        // steps the browsing test checks one by one.
        Click(Map + "America/" + FirstUnlockedCity("America"));
        EngineHost.Key(KeyCode.Escape);
        EngineHost.Run(1f);
        EngineHost.Key(KeyCode.Escape);
        EngineHost.Run(1f);
        Assert.Equal(TG_WorldMap.MapState.WORLD, WorldMap.state);
    }

    private static string FirstUnlockedCity(string continent)
    {
        // Walks Cities in table order, so for America it checks NewYork, then Chicago, then Miami;
        // First throws InvalidOperationException when none is unlocked.
        return Cities.Where(c => c[0] == continent).Select(c => c[1]).First(c => City(continent, c).unlocked);
    }

    [Fact]
    public void PickingAContinentUnlocksTwoCitiesAndGivesItsBonus()
    {
        BootInto("TG_WorldMapScene", NewRun);
        Assert.True(GameRun.Until(() => Find("PopUpManager").activeInHierarchy, 5f));
        Assert.Equal(TG_WorldMap.MapState.PICK_STARTING_CONTINENT, WorldMap.state);
        ClosePopUps();
        // Taken after pop-ups close and before the pick, so the +500 below isolates the continent
        // bonus.
        int money = TG_Static.gameData.GetRemainingMoney();

        Click(Map + "America/NewYork");
        Assert.Equal("America", Find("WorldMap/ContinentInfo/Name").GetComponent<Text>().text);
        Click("WorldMap/ContinentInfo/InfectButton");

        Assert.True(TG_Static.gameData.hasPickStartingContinent);
        Assert.Equal(TG_WorldMap.MapState.CONTINENT, WorldMap.state);
        // Exactly two of the three American cities must be unlocked, not one and not all three.
        Assert.Equal(2, new[] { "NewYork", "Chicago", "Miami" }.Count(c => City("America", c).unlocked));
        Assert.Equal(money + 500, TG_Static.gameData.GetRemainingMoney());
        Assert.Equal("BONUS COINS", Find("PopUpManager/Panel/ZombiePanel/TitleBarText").GetComponent<Text>().text);
    }

    [Fact]
    public void BrowsingGoesFromContinentToCityAndEscapeGoesBack()
    {
        StartInAmerica();
        ClosePopUps();
        Click(Map + "America/" + FirstUnlockedCity("America"));
        Assert.Equal(TG_WorldMap.MapState.AREA, WorldMap.state);
        Assert.True(Find("WorldMap/CityPanel/CityInfo").activeInHierarchy);

        EngineHost.Key(KeyCode.Escape);
        EngineHost.Run(1f);
        Assert.Equal(TG_WorldMap.MapState.CONTINENT, WorldMap.state);

        EngineHost.Key(KeyCode.Escape);
        EngineHost.Run(1f);
        Assert.Equal(TG_WorldMap.MapState.WORLD, WorldMap.state);
        // At world level the back button is hidden, which is why BackToWorld has to go through a
        // city.
        Assert.False(Find("WorldMap/HUD/BackButton").activeSelf);
    }

    [Fact]
    public void InspectingACityShowsItsObjective()
    {
        StartInAmerica();
        ClosePopUps();
        string city = FirstUnlockedCity("America");
        Click(Map + "America/" + city);

        Assert.Equal("America-" + city, TG_Static.temp.currentCity.cityName);
        // Population 15 and a target of "5" are the values for a level-1 city; the objective label
        // below is built from that target.
        Assert.Equal(15, TG_Static.temp.currentCity.population);
        Assert.Equal("5", TG_Static.temp.currentCity.mainMission.TargetVarValue);
        Assert.Equal("Kill 5 humans", Find("WorldMap/CityPanel/CityInfo/MainObjective").GetComponent<Text>().text);
        Assert.Equal("Spawn 10 zombies", TextAt("WorldMap/CityPanel/CityInfo/Missions/MissionUI(Clone)/Desc"));

        // Last scans all six entries in table order, so with two unlocked American cities it
        // yields the other one from FirstUnlockedCity; its level is raised to 3 before it is
        // opened, and the objective then reads "Kill every human".
        string second = Cities.Last(c => City(c[0], c[1]).unlocked)[1];
        City("America", second).cityLevel = 3;
        // Escape leaves the area view for the continent view, where the second city can be
        // clicked.
        EngineHost.Key(KeyCode.Escape);
        EngineHost.Run(1f);
        Click(Map + "America/" + second);
        Assert.Equal("Kill every human", TextAt("WorldMap/CityPanel/CityInfo/MainObjective"));
        // The dot icon spawned on the map shows the name of the current city's target dot.
        Assert.Equal(TG_Static.temp.currentCity.targetDot.name, TextAt(Map + "CityDotIcon(Clone)/Name"));
        // Exceptions collects errors raised inside the engine, which the asserts above would not
        // otherwise see.
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void InfectingACityLoadsItsLevel()
    {
        StartInAmerica();
        ClosePopUps();
        Click(Map + "America/" + FirstUnlockedCity("America"));
        Click("WorldMap/CityPanel/CityInfo/InfectButton");

        Assert.True(GameRun.Until(() => ActiveScene == "TG_GameScene", 10f));
        Assert.Equal(TG_MapSizeType.Small, TG_Static.temp.currentCity.mapData.sizeType);
    }

    [Fact]
    public void EscapeAtWorldLevelChangesNothing()
    {
        StartInAmerica();
        ClosePopUps();
        BackToWorld();

        EngineHost.Key(KeyCode.Escape);
        EngineHost.Run(1f);
        Assert.Equal(TG_WorldMap.MapState.WORLD, WorldMap.state);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BossPanelOpensAtFullInfectionAndFightLoadsTheBossLevel()
    {
        StartInAmerica();
        ClosePopUps();
        BackToWorld();
        // All three cities are set to 4 after the pick, and the next city click then shows the
        // boss panel with an enabled fight button.
        foreach (string c in new[] { "NewYork", "Chicago", "Miami" })
        {
            City("America", c).infectionProgress = 4;
        }

        Click(Map + "America/" + FirstUnlockedCity("America"));
        Assert.True(Find("WorldMap/HUD/BossPanel").activeInHierarchy);
        Assert.True(Find("WorldMap/HUD/BossPanel/FightButton").GetComponent<Button>().interactable);

        Click("WorldMap/HUD/BossPanel/FightButton");
        Assert.True(GameRun.Until(() => ActiveScene == "TG_GameScene", 10f));
        // The boss level loads under the continent's "-Boss" entry, the same key pattern SavedRun
        // uses for boss save entries.
        Assert.Equal(TG_CharacterHumanType.Rambeau, TG_Static.temp.currentCity.bossToSpawn);
        Assert.Equal("America-Boss", TG_Static.temp.currentCity.cityName);
    }

    /// <summary>
    /// Continent and city pairs; table order sets the result of FirstUnlockedCity, of Last in the
    /// objective test, and of how SavedRun and LevelPlayed fill their collections.
    /// </summary>
    private static readonly string[][] Cities =
    {
        new[] { "America", "NewYork" }, new[] { "America", "Chicago" }, new[] { "America", "Miami" },
        new[] { "Europe", "London" }, new[] { "Europe", "Paris" }, new[] { "Europe", "Berlin" },
    };

    // A run saved on the world map after its first level, as the save slot holds it.
    private static void SavedRun(Action<string, TG_CitySaveData> city, bool labTutorialSeen = true, bool dnaTutorialSeen = true)
    {
        // NewRun runs first so gameData and its managers exist; both dictionaries are then
        // replaced outright, dropping whatever the new game created.
        NewRun();
        TG_GameData data = TG_Static.gameData;
        data.continentSaveDataDictionary = new TG_Dictionary_string_TG_ContinentSaveData();
        data.citySaveDataDictionary = new TG_Dictionary_string_TG_CitySaveData();
        foreach (string continent in new[] { "America", "Europe" })
        {
            data.continentSaveDataDictionary[continent] = new TG_ContinentSaveData();
            // Each continent gets a "-Boss" entry built with a third argument of true; these
            // aren't in Cities, so the callback never sees them.
            data.citySaveDataDictionary[continent + "-Boss"] = new TG_CitySaveData(continent + "-Boss", 1, true);
        }
        foreach (string[] c in Cities)
        {
            // Every city starts at level 1; the callback then gets the key and the entry, e.g.
            // "Europe-Paris", and adjusts it in place.
            var save = new TG_CitySaveData(c[0] + "-" + c[1], 1);
            data.citySaveDataDictionary[save.cityName] = save;
            city(save.cityName, save);
        }
        data.hasPickStartingContinent = true;
        data.startTrackingGameStatistic = true;
        data.hasInfectCity = true;
        data.isAutoShowLab = false;
        // The lab and DNA tutorials are optional so tests can trigger them; the zombie-equip
        // tutorial is always marked seen.
        if (labTutorialSeen)
        {
            data.SetSeenTutorial(TG_Static.TutorialState.TUTORIAL_RESEARCHLAB);
        }
        data.SetSeenTutorial(TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP);
        if (dnaTutorialSeen)
        {
            data.SetSeenTutorial(TG_Static.TutorialState.TUTORIAL_DNA);
        }
    }

    private void BootIntoAWonRun()
    {
        // All six cities unlocked at level 4 and both boss maps destroyed; the world map then
        // moves on to the cut scene and the victory scene.
        BootInto("TG_WorldMapScene", () =>
        {
            SavedRun((name, save) =>
            {
                save.unlocked = true;
                save.cityLevel = 4;
            });
            TG_Static.gameData.continentSaveDataDictionary["America"].isBossMapDestroyed = true;
            TG_Static.gameData.continentSaveDataDictionary["Europe"].isBossMapDestroyed = true;
        });
    }

    [Fact]
    public void DestroyingEveryContinentAndBossWinsTheRun()
    {
        BootIntoAWonRun();

        Assert.True(GameRun.Until(() => ActiveScene == "TG_CutScene", 10f));
        Assert.True(GameRun.Until(() => ActiveScene == "TG_VictoryScene", 20f));
    }

    [Fact]
    public void AKeyPressedAsTheCutSceneEndsLoadsTheVictoryScreenOnce()
    {
        BootIntoAWonRun();
        Assert.True(GameRun.Until(() => ActiveScene == "TG_CutScene", 10f));
        int victoryLoads = 0;
        // Counts the log lines announcing the victory scene, so a second load caused by the key
        // press would be caught.
        EngineHost.Log = line => victoryLoads += line == "[scene] TG_VictoryScene" ? 1 : 0;
        UnityEngine.Video.VideoPlayer video = Find("CutScene").GetComponent<UnityEngine.Video.VideoPlayer>();

        // Waits until the video is within 0.3 seconds of its end, then presses Space, so the key
        // press and the natural end of the video happen close together.
        Assert.True(GameRun.Until(() => video.time >= video.length - 0.3, 10f));
        EngineHost.Key(KeyCode.Space);
        Assert.True(GameRun.Until(() => ActiveScene == "TG_VictoryScene", 5f));
        // Three more seconds give a late second load time to happen before the count is checked.
        EngineHost.Run(3f);
        Assert.Equal(1, victoryLoads);
    }

    [Fact]
    public void ACompleteCureLosesTheRun()
    {
        BootInto("TG_WorldMapScene", () =>
        {
            SavedRun((name, save) => save.unlocked = name == "America-NewYork");
            // 999 cure, one lab and a pending day increase; once the day passes, the cure is maxed
            // and the run ends in the victory scene, which is also used for a loss.
            TG_Static.gameData.AddCure(999);
            TG_Static.gameData.researchLabCityList.Add("America-Chicago", new TG_ResearchLabData(0, false, 1));
            TG_Static.gameData.needToIncreaseDay = true;
        });

        Assert.True(GameRun.Until(() => ActiveScene == "TG_VictoryScene", 20f));
        Assert.True(TG_Static.gameData.IsCureMaxed());
    }

    [Fact]
    public void EachDayTheLabsAddCureAndWarnAtAQuarter()
    {
        BootInto("TG_WorldMapScene", () =>
        {
            SavedRun((name, save) => save.unlocked = name == "America-NewYork");
            // 249 plus one day of the single lab gives the 250 asserted below, shown in the
            // headline as 25%.
            TG_Static.gameData.AddCure(249);
            TG_Static.gameData.researchLabCityList.Add("America-Chicago", new TG_ResearchLabData(0, false, 1));
        });
        Assert.True(MapRuns(10f));

        // Space turns on double speed, which lets day 1 arrive within the 3-second wait.
        EngineHost.Key(KeyCode.Space);
        EngineHost.Run(0.1f);
        Assert.True(WorldMap.realtimeDoubleSpeed);
        Assert.True(GameRun.Until(() => TG_Static.gameData.day == 1, 3f));
        Assert.True(GameRun.Until(() => Find("WorldMap/News").activeInHierarchy, 5f));
        Assert.Equal(250, TG_Static.gameData.GetCure());
        Assert.Equal("CURE 25%", Find("WorldMap/News/Screen/NewsPanel/Headline").GetComponent<Text>().text);

        Click("WorldMap/News/Screen/ContinueButton");
        Assert.True(MapRuns(10f));
        // P pauses the map; after five more seconds the day must still be 1.
        EngineHost.Key(KeyCode.P);
        EngineHost.Run(5f);
        Assert.True(WorldMap.isPausedFromInput);
        Assert.Equal(1, TG_Static.gameData.day);
    }

    [Fact]
    public void APerfectLevelRaisesTheCityInfectionAndOpensTheBodyBag()
    {
        // All 15 humans killed out of a population of 15, the case the test calls perfect.
        BootInto("TG_ResultScene", () => LevelPlayed(15));

        Assert.True(GameRun.Until(() => Find("ResultScreen/RewardScreen").activeInHierarchy, 20f));
        // A perfect level raises New York's infection progress to 2 and marks a day increase as
        // pending.
        Assert.Equal(2, City("America", "NewYork").infectionProgress);
        Assert.True(TG_Static.gameData.needToIncreaseDay);
        Assert.Equal("NEW YORK ATTACKED BY ZOMBIES!", Find("ResultScreen/Screen/InfoStats/Title").GetComponent<Text>().text);

        // Total money is read before the body bag opens, so the card values can be added to it
        // below.
        int money = TG_Static.gameData.GetTotalMoney();
        EngineHost.Run(2f);
        // The drag starts 190 pixels left of the zipper and ends 300 pixels right of it, with 0.5
        // seconds held down before release.
        Vector2 zipper = EngineHost.ScreenPoint(Find("ResultScreen/RewardScreen/BodyBag/Zipper"));
        EngineHost.SetMouse(zipper.x - 190f, zipper.y);
        EngineHost.MouseDown();
        EngineHost.Frame();
        EngineHost.SetMouse(zipper.x + 300f, zipper.y);
        EngineHost.Run(0.5f);
        EngineHost.MouseUp();
        Assert.True(GameRun.Until(() => Find("ResultScreen/RewardScreen/ContinueButton").activeInHierarchy, 10f));
        Assert.Equal(4, Find("ResultScreen/RewardScreen/Cards").transform.childCount);
        Text[] cards = Find("ResultScreen/RewardScreen/Cards").GetComponentsInChildren<Text>(true);
        // Card labels that parse as integers are summed and the rest count as 0, and the total
        // must grow by exactly that sum.
        Assert.Equal(money + cards.Sum(t => int.TryParse(t.text, out int n) ? n : 0), TG_Static.gameData.GetTotalMoney());
    }

    // What the world map and TG_GameScene leave for the result screen after a level in New York.
    private static void LevelPlayed(int killed)
    {
        // All three American cities are unlocked; Europe stays locked.
        SavedRun((name, save) => save.unlocked = name.StartsWith("America"));
        // Groups the city entries by continent in table order, e.g. "America" maps to the NewYork,
        // Chicago and Miami entries.
        TG_Static.temp.listContinent = new Dictionary<string, List<TG_CitySaveData>>();
        foreach (string[] c in Cities)
        {
            if (!TG_Static.temp.listContinent.ContainsKey(c[0]))
            {
                TG_Static.temp.listContinent[c[0]] = new List<TG_CitySaveData>();
            }
            TG_Static.temp.listContinent[c[0]].Add(City(c[0], c[1]));
        }
        TG_CityData city = new TG_CityData();
        city.cityName = "America-NewYork";
        city.continentName = "America";
        city.population = 15;
        city.mapData = Resources.Load<TG_MapData>("Map/MapSmallHospital1");
        // A kill-human target of "5": the tests get the perfect result with 15 kills and "FAILED"
        // with 2.
        city.mainMission = new TG_MissionData(TG_GameStatisticType.KILL_HUMAN, "", false, "5", TG_MissionData.ActivationType.MORE_EQUAL);
        city.targetDot = new TG_CityDot();
        city.targetDot.name = "New York";
        TG_Static.temp.currentCity = city;
        TG_Static.temp.missionProgress.SetMainMission(city.mainMission);
        TG_Static.temp.ingameResult.humanTotal = 15;
        TG_Static.temp.ingameResult.humanDeathCount = killed;
        // Survivors are the rest of the 15, e.g. 2 killed leaves 13.
        TG_Static.temp.ingameResult.humanSurvived = 15 - killed;
        // A small texture so the result screen has an image to show.
        TG_Static.resultTex = new Texture2D(4, 4);
    }

    private static string TextAt(string path) => Find(path).GetComponent<Text>().text;

    // Continue through the news to the missions screen.
    private static void ContinueToMissions()
    {
        // Up to five continue clicks while the button is visible, then the mission screen must
        // appear.
        for (int i = 0; i < 5 && Find("ResultScreen/Screen/ContinueButton").activeInHierarchy; i++)
        {
            Click("ResultScreen/Screen/ContinueButton");
        }
        Assert.True(GameRun.Until(() => Find("MissionCompletionManagerUI").activeInHierarchy, 5f));
    }

    [Fact]
    public void AFailedLevelRaisesPanicTheNewsLeadsBackToTheWorldMapAndTheReporterStaysPicked()
    {
        BootInto("TG_ResultScene", () => LevelPlayed(2));
        Assert.True(GameRun.Until(() => Find("ResultScreen/Screen/ContinueButton").activeInHierarchy, 20f));
        Assert.Equal(2, TG_Static.gameData.continentSaveDataDictionary["America"].panicLevel);
        Assert.Equal(0, City("America", "NewYork").infectionProgress);
        Assert.Equal("2 / 15", TextAt("ResultScreen/Screen/InfoStats/KillBar/Number"));
        Assert.Contains("FAILED", TextAt("ResultScreen/Screen/InfoStats/KillBar/MissionSuccess"));
        int money = TG_Static.gameData.GetRemainingMoney();

        Click("ResultScreen/Screen/ChangeReporterButton");
        ClosePopUps();
        Click("ResultScreen/Reporter/Wheel/NextButton");
        Click("ResultScreen/Reporter/Wheel/SelectButton");
        // One press of Next moves the reporter wheel from index 0 to 1.
        Assert.Equal(1, TG_Static.mainData.lastReporterIndex);

        Click("ResultScreen/Screen/ContinueButton");
        Assert.Equal("OUTBREAK IN AMERICA", Find("ResultScreen/Screen/NewsPanel/Headline").GetComponent<Text>().text);
        ContinueToMissions();
        EngineHost.Run(2f);
        Click("MissionCompletionManagerUI/Container/ContinueButton");
        Assert.True(GameRun.Until(() => ActiveScene == "TG_WorldMapScene", 10f));
        // The failed level still pays 100 once the mission screen is left.
        Assert.Equal(money + 100, TG_Static.gameData.GetRemainingMoney());
        // The global mission at index 2 reaches level 1 from this level's result.
        Assert.Equal(1, TG_Static.gameData.globalMissionSaveDataList[2].missionLevel);
        Assert.True(MapRuns(10f));
        Assert.Equal(1, TG_Static.gameData.day);

        // Quitting and booting into the menu with the same dataDir reads the stored main data
        // back, so the reporter pick must survive a restart.
        EngineHost.Quit();
        BootInto("TG_Menu", () => { });
        Assert.Equal(1, TG_Static.mainData.lastReporterIndex);
    }

    [Fact]
    public void ASecondContinueDuringTheWorldPanicBarRaisesTheWorldPanicOnce()
    {
        BootInto("TG_ResultScene", () => LevelPlayed(2));
        Assert.True(GameRun.Until(() => Find("ResultScreen/Screen/ContinueButton").activeInHierarchy, 20f));
        Click("ResultScreen/Screen/ContinueButton");
        Assert.Equal("OUTBREAK IN AMERICA", TextAt("ResultScreen/Screen/NewsPanel/Headline"));

        // Two continues in a row while the world panic bar is running; world panic must still end
        // at 1, not 2.
        Click("ResultScreen/Screen/ContinueButton");
        Click("ResultScreen/Screen/ContinueButton");
        EngineHost.Run(3f);
        Assert.Equal(1, TG_Static.gameData.worldPanicLevel);
        Assert.Equal("WORLD ON ALERT", TextAt("ResultScreen/Screen/NewsPanel/Headline"));
    }

    [Fact]
    public void AUniqueZombieMissionShowsItsUnlockAndTheResultScreenIsLeft()
    {
        BootInto("TG_ResultScene", () =>
        {
            LevelPlayed(2);
            // Progress of 100 on the first unique zombie mission makes it complete on the mission
            // screen, and the pop-up then announces Jason.
            TG_Static.gameData.uniqueZombieMissionSaveDataList[0].missionProgress[0] = 100;
        });
        Assert.True(GameRun.Until(() => Find("ResultScreen/Screen/ContinueButton").activeInHierarchy, 20f));
        ContinueToMissions();
        EngineHost.Run(2f);
        Click("MissionCompletionManagerUI/Container/ContinueButton");
        Assert.True(GameRun.Until(() => Find("PopUpManager").activeInHierarchy, 10f));
        Assert.Equal("Jason", TextAt("PopUpManager/Panel/ZombiePanel/TitleDescriptionText"));

        EngineHost.Run(0.5f);
        Click(PopUpButton);
        Assert.False(Find("PopUpManager").activeInHierarchy);
        Assert.False(TG_Static.gameData.zombieSaveDataList[TG_CharacterZombieType.Jason].isLocked);
        // After the pop-up closes, the continue button has to be clicked again to leave the result
        // scene.
        Click("MissionCompletionManagerUI/Container/ContinueButton");
        Assert.True(GameRun.Until(() => ActiveScene == "TG_WorldMapScene", 10f));
    }

    [Fact]
    public void TheMenuOpensStatisticsAndSettingsAndTheLab()
    {
        StartInAmerica();
        ClosePopUps();
        BackToWorld();
        Click("WorldMap/HUD/Footer/MenuButton");

        Click("WorldMap/HUD/Footer/Menu/StatisticButton");
        Assert.Equal(TG_WorldMap.MapState.STATISTIC, WorldMap.state);
        Assert.NotEmpty(Find("WorldMap/StatisticMenu").GetComponent<TG_StatisticMenu>().statisticBarList);
        EngineHost.Key(KeyCode.Escape);
        EngineHost.Run(0.5f);
        Assert.False(Find("WorldMap/StatisticMenu").activeSelf);
        Assert.Equal(TG_WorldMap.MapState.WORLD, WorldMap.state);

        Click("WorldMap/HUD/Footer/Menu/SettingButton");
        Assert.Equal(TG_WorldMap.MapState.SETTING, WorldMap.state);
        Click("WorldMap/SettingMenu/Panel/BackButton");
        Assert.Equal(TG_WorldMap.MapState.WORLD, WorldMap.state);

        // Every tutorial is marked seen so the lab opens without tutorial pop-ups getting in the
        // way of its back button.
        foreach (TG_Static.TutorialState seen in Enum.GetValues(typeof(TG_Static.TutorialState)))
        {
            TG_Static.gameData.SetSeenTutorial(seen);
        }
        Click("WorldMap/HUD/Footer/Menu/LabButton");
        Assert.True(GameRun.Until(() => ActiveScene == "TG_LabScene", 10f));
        EngineHost.Run(2f);
        Click("LabCanvas/BackButton");
        Assert.True(GameRun.Until(() => ActiveScene == "TG_WorldMapScene", 10f));
    }

    [Fact]
    public void AfterThirtyDaysARandomEventMakesTheNews()
    {
        BootInto("TG_WorldMapScene", () =>
        {
            SavedRun((name, save) => save.unlocked = name == "America-NewYork");
            // 29 makes the first day that passes bring a random event.
            TG_Static.gameData.randomEventDayCounter = 29;
        });
        Assert.True(MapRuns(10f));

        Assert.True(GameRun.Until(() => Find("WorldMap/News").activeInHierarchy, 10f));
        string headline = Find("WorldMap/News/Screen/NewsPanel/Headline").GetComponent<Text>().text;
        Assert.Contains(headline, new[] { "HEAT WAVE", "STORM IN AMERICA", "MARKET CRASH", "BLOOD MOON" });
        Assert.Contains(TG_Static.temp.listEvent, e => e is TG_SO_EventDuration);

        Click("WorldMap/News/Screen/ContinueButton");
        Assert.True(MapRuns(10f));
        Assert.True(Find("WorldMap/HUD/RealtimeMenu/NewsButton").GetComponent<Button>().interactable);
    }

    [Fact]
    public void ARunningEventComesBackWhenTheSlotIsContinued()
    {
        BootInto("TG_WorldMapScene", () =>
        {
            SavedRun((name, save) => save.unlocked = name == "America-NewYork");
            TG_Static.gameData.randomEventDayCounter = 29;
            TG_Static.gameData.SetSeenTutorial(TG_Static.TutorialState.TUTORIAL_STATS_UPGRADE);
        });
        TG_RandomEventManager events = WorldMap.randomEventManager;
        // The market-crash events are kept before the groups are narrowed to WEATHER, so the next
        // random event can only be weather while a coin-drop event can still be added by hand.
        TG_SO_Event[] marketCrash = events.randomEventGroupList.First(g => g.eventType == TG_RandomEventManager.RandomEventType.ECONOMY).eventList[0].events;
        events.randomEventGroupList = events.randomEventGroupList.Where(g => g.eventType == TG_RandomEventManager.RandomEventType.WEATHER).ToArray();
        Assert.True(GameRun.Until(() => Find("WorldMap/News").activeInHierarchy, 20f));
        Click("WorldMap/News/Screen/ContinueButton");
        Assert.True(MapRuns(10f));
        // currentEventID is read right after the add and taken as the new event's id, used to find
        // it again after the reload.
        TG_EventManager.AddNewEvent(Array.Find(marketCrash, e => e is TG_SO_EventAddStatsHuman_CoinDrop), "America", true);
        int id = TG_Static.gameData.currentEventID;
        int duration = ((TG_SO_EventDuration)TG_Static.GetActiveEventByID(id)).duration;
        Click("WorldMap/HUD/Footer/MenuButton");
        Click("WorldMap/HUD/Footer/Menu/LabButton");
        Assert.True(GameRun.Until(() => ActiveScene == "TG_LabScene", 10f));
        EngineHost.Run(2f);
        Click("LabCanvas/BackButton");
        Assert.True(GameRun.Until(() => ActiveScene == "TG_WorldMapScene", 10f));
        // The lab trip and back to the map come before quitting, so the event has gone through a
        // scene change; the quit and reboot then continue the slot from the menu.
        EngineHost.Quit();

        BootInto("TG_Menu", () => { });
        EngineHost.Run(2f);
        Click("Canvas/MainMenu/PlayButton");
        Click("Canvas/SaveMenu/SaveSlots/SaveSlot(Clone)");
        Assert.True(GameRun.Until(() => ActiveScene == "TG_WorldMapScene", 10f));
        // The remaining duration must be the same after the reload, and the coin-drop event must
        // be active again.
        Assert.Equal(duration, ((TG_SO_EventDuration)TG_Static.GetActiveEventByID(id)).duration);
        Assert.Contains(TG_Static.temp.listEvent, e => e is TG_SO_EventAddStatsHuman_CoinDrop);
        Assert.True(GameRun.Until(() => Find("WorldMap/News").activeInHierarchy, 20f));
        Assert.Equal("CLEAR SKIES", Find("WorldMap/News/Screen/NewsPanel/Headline").GetComponent<Text>().text);
    }

    [Fact]
    public void TheDailyRoundLevelsUpACityUnlocksItsNeighboursAndSaves()
    {
        BootInto("TG_WorldMapScene", () =>
        {
            SavedRun((name, save) =>
            {
                save.unlocked = name == "America-NewYork" || name == "America-Miami";
                // New York is level 1 and on the leveled-up list, so the daily round handles it;
                // Miami is unlocked at level 0.
                save.cityLevel = name == "America-NewYork" ? 1 : 0;
            });
            TG_Static.gameData.lastLeveledUpCityNameList.Add("America-NewYork");
            TG_Static.gameData.needToCheckCityLevelUp = true;
            TG_Static.gameData.needToIncreaseDay = true;
        });
        int dna = TG_Static.gameData.GetRemainingDNA();

        Assert.True(MapRuns(20f));
        Assert.Equal(1, TG_Static.gameData.day);
        Assert.True(City("America", "Chicago").unlocked);
        // New York's level-up unlocks Chicago and London but not Paris, and pays one DNA.
        Assert.True(City("Europe", "London").unlocked);
        Assert.False(City("Europe", "Paris").unlocked);
        Assert.Equal(dna + 1, TG_Static.gameData.GetRemainingDNA());
        // Reading slot "0" straight from disk shows day 1 was saved, not just held in memory.
        Assert.Equal(1, TG_SaveLoadManager.LoadGameData("0", false, string.Empty).day);
    }

    [Fact]
    public void TheFirstResearchLabShowsItsTutorial()
    {
        BootInto("TG_WorldMapScene", () =>
        {
            SavedRun((name, save) => save.unlocked = name == "America-NewYork", labTutorialSeen: false);
            // A lab in Paris with the lab tutorial unseen makes the tutorial pop-up appear, and a
            // marker named "Lab" plus the city key is placed on the map.
            TG_Static.gameData.researchLabCityList.Add("Europe-Paris", new TG_ResearchLabData(0, false, 1));
        });

        Assert.True(GameRun.Until(() => Find("PopUpManager").activeInHierarchy, 10f));
        Assert.Equal("Humans built a research lab. Each day it adds to the cure.",
            Find("PopUpManager/Panel/NormalPanel/DescriptionText").GetComponent<Text>().text);
        Assert.NotNull(Find("WorldMap/ContinentContainer/LabEurope-Paris"));
        ClosePopUps();
        Assert.True(MapRuns(10f));
        Assert.True(TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_RESEARCHLAB));
    }

    [Fact]
    public void InfectedCitiesRaiseThePanicEachDayAndItsNewsAddsAResearchLab()
    {
        BootInto("TG_WorldMapScene", () => SavedRun((name, save) =>
        {
            save.unlocked = name == "America-NewYork" || name == "America-Miami";
            // Both unlocked cities get infection values set and level 3, and on day 1 the news
            // reports the outbreak and panic 1, with one research lab.
            save.SetInfectionValues(0);
            save.cityLevel = save.unlocked ? 3 : 0;
        }));
        int zombies = TG_Static.gameData.zombieSaveDataList[TG_CharacterZombieType.Common].counter;

        Assert.True(GameRun.Until(() => Find("WorldMap/News").activeInHierarchy, 10f));
        Assert.Equal(1, TG_Static.gameData.day);
        Assert.Equal("OUTBREAK IN AMERICA", Find("WorldMap/News/Screen/NewsPanel/Headline").GetComponent<Text>().text);
        Assert.Equal(1, TG_Static.gameData.continentSaveDataDictionary["America"].panicLevel);
        Assert.Single(TG_Static.gameData.researchLabCityList);
        // Up to ten one-second steps, clicking continue whenever the news shows it, until realtime
        // resumes; world panic is then checked.
        for (int i = 0; i < 10 && !WorldMap.realtimeRun; i++)
        {
            if (Find("WorldMap/News/Screen/ContinueButton").activeInHierarchy)
            {
                Click("WorldMap/News/Screen/ContinueButton");
            }
            EngineHost.Run(1f);
        }
        Assert.True(WorldMap.realtimeRun);
        Assert.Equal(1, TG_Static.gameData.worldPanicLevel);
        // The common zombie counter only has to rise; the amount isn't fixed here.
        Assert.True(TG_Static.gameData.zombieSaveDataList[TG_CharacterZombieType.Common].counter > zombies);
    }

    [Fact]
    public void TheFirstDnaRewardShowsItsTutorialAndLeadsToTheLab()
    {
        BootInto("TG_WorldMapScene", () =>
        {
            SavedRun((name, save) =>
            {
                save.unlocked = name == "America-NewYork";
                save.cityLevel = save.unlocked ? 1 : 0;
            }, dnaTutorialSeen: false);
            TG_Static.gameData.lastLeveledUpCityNameList.Add("America-NewYork");
            TG_Static.gameData.needToCheckCityLevelUp = true;
        });

        Assert.True(GameRun.Until(() => Find("PopUpManager").activeInHierarchy, 10f));
        Assert.Equal(TG_Static.TutorialState.TUTORIAL_DNA, TG_Static.tutorialState);
        Assert.Equal("A city grew: you earned DNA.", Find("PopUpManager/Panel/NormalPanel/DescriptionText").GetComponent<Text>().text);
        EngineHost.Run(0.5f);
        Click(PopUpButton);
        Assert.NotNull(Find("PopUpManager/TutorialPanel(Clone)"));

        // After the tutorial panel opens, the lab button is clicked directly, without opening the
        // footer menu first.
        Click("WorldMap/HUD/Footer/Menu/LabButton");
        Assert.True(GameRun.Until(() => ActiveScene == "TG_LabScene", 10f));
    }
}
