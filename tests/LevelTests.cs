/*
 * Plays the level scene and the other non-lab scenes through the engine host. BootInto boots a
 * fresh engine with its own temp data folder, goes through the init scene and runs setup once
 * global data exists; most setups call SetUpCity, which builds a six-person city in
 * TG_Static.temp.currentCity. StartLevel waits for GAMESTART and clicks the screen centre to reach
 * INGAME. Tests then click world positions converted through the main camera, press hotkeys and
 * run frames before asserting on the game manager's managers, the saved data or the scene reached.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests
{

    // Boots as the host does and opens the scene through TG_InitScene; setUp runs once the global data exists.
    private static void BootInto(string scene, Action setUp = null)
    {
        // Log lines are discarded here, unlike in the lab tests.
        EngineHost.Log = line => { };
        EngineHost.Boot(null, Path.Combine(Path.GetTempPath(), "level-tests-" + Guid.NewGuid().ToString("N")), 1);
        TG_SaveLoadManager.SetFirstPlay(false);
        TG_Static.lastSceneName = scene;
        EngineHost.LoadScene("TG_InitScene");
        // At most 600 frames, the same 10 seconds GameRun would allow at 60 frames per second.
        for (int i = 0; i < 600 && !TG_Static.haveBeenInitialized; i++)
        {
            EngineHost.Frame();
        }
        Assert.True(TG_Static.haveBeenInitialized);
        setUp?.Invoke();
        // Waits up to 20 seconds for the requested scene; callers check their own state
        // afterwards.
        GameRun.Until(() => SceneManager.GetActiveScene().name == scene, 20f);
    }

    // A city as TG_WorldMap.InfectCity leaves it, after TG_MenuScreen._Play started the run.
    private static void SetUpCity(int population)
    {
        // StartGame runs before the city is built, as a new run would start it.
        TG_Static.StartGame();
        TG_CityData city = new TG_CityData();
        city.cityName = "TestCity";
        city.continentName = "TestContinent";
        city.population = population;
        // Every test city uses the MapSmallHospital1 map from Resources.
        city.mapData = Resources.Load<TG_MapData>("Map/MapSmallHospital1");
        // The main mission compares the KILL_HUMAN statistic against "3" with MORE_EQUAL.
        city.mainMission = new TG_MissionData(TG_GameStatisticType.KILL_HUMAN, "", true, "3", TG_MissionData.ActivationType.MORE_EQUAL);
        city.humansToSpawn = new[] { TG_CharacterHumanType.CasualMan, TG_CharacterHumanType.CasualGirl };
        city.targetDot = new TG_CityDot();
        // The dictionary is created if missing so the city's save entry, keyed by its name, can be
        // stored.
        if (TG_Static.gameData.citySaveDataDictionary == null)
        {
            TG_Static.gameData.citySaveDataDictionary = new TG_Dictionary_string_TG_CitySaveData();
        }
        TG_Static.gameData.citySaveDataDictionary[city.cityName] = new TG_CitySaveData(city.cityName, 1);
        TG_Static.temp.currentCity = city;
    }

    private static TG_GameManager StartLevel()
    {
        TG_GameManager gm = UnityEngine.Object.FindObjectOfType<TG_GameManager>();
        Assert.NotNull(gm);
        // Waits for GAMESTART, then one centre click must move the state to INGAME.
        Assert.True(GameRun.Until(() => gm.gameState == GameState.GAMESTART, 20f));
        ClickMap(Vector3.zero);
        Assert.Equal(GameState.INGAME, gm.gameState);
        return gm;
    }

    // Clicks the screen at a world position (the map's centre when zero).
    private static void ClickMap(Vector3 world)
    {
        // Vector3.zero stands for the screen centre, so this helper cannot click the world origin.
        if (world == Vector3.zero)
        {
            EngineHost.SetMouse(Screen.width / 2f, Screen.height / 2f);
        }
        else
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(world);
            EngineHost.SetMouse(screen.x, screen.y);
        }
        EngineHost.Click();
    }

    // Clicks a support button at its own place on its bar.
    private static void PressButton(UnityEngine.UI.Button button)
    {
        // Uses the button's own screen point, so the click goes through the UI as a player's
        // would.
        Vector2 place = EngineHost.ScreenPoint(button.gameObject);
        EngineHost.SetMouse(place.x, place.y);
        EngineHost.Click();
    }

    private static Vector3 FirstHuman(TG_GameManager gm)
    {
        // Callers click this position to hit a human with the virus or an item.
        return gm.charaManager.humanList[0].transform.position;
    }

    [Fact]
    public void CityLevelPlaysToItsResult()
    {
        BootInto("TG_GameScene", () => SetUpCity(6));
        TG_GameManager gm = StartLevel();
        Assert.Equal(6, gm.charaManager.humanPopulation);

        ClickMap(FirstHuman(gm));
        // One virus click on a human; the level then runs up to 240 seconds until the result
        // scene, whose result counts the six humans and at least one death.
        Assert.True(GameRun.Until(() => SceneManager.GetActiveScene().name == "TG_ResultScene", 240f));

        Assert.Equal(6, TG_Static.temp.ingameResult.humanTotal);
        Assert.True(TG_Static.temp.ingameResult.humanDeathCount > 0);
    }

    [Fact]
    public void ThePanicNewsPoliceWaveArrivesDuringTheLevel()
    {
        BootInto("TG_GameScene", () =>
        {
            SetUpCity(6);
            // Takes the first TG_SO_EventAddHuman from the first region's first event container
            // and adds it for "TestContinent", the continent SetUpCity gives the city.
            TG_SO_Event[] outbreak = TG_Static.chaosSettingRegion[0].eventContainer[0].events;
            TG_EventManager.AddNewEvent(Array.Find(outbreak, e => e is TG_SO_EventAddHuman), "TestContinent", false);
        });
        TG_GameManager gm = StartLevel();

        ClickMap(FirstHuman(gm));
        // Within 30 seconds the population must exceed the starting six, and one added human's
        // name must start with HUMAN_Police.
        Assert.True(GameRun.Until(() => gm.charaManager.humanPopulation > 6, 30f));
        Assert.Contains(gm.charaManager.humanList, h => h.name.StartsWith("HUMAN_Police"));
    }

    [Fact]
    public void VirusClickInfectsHumansAndUsesACharge()
    {
        BootInto("TG_GameScene", () => SetUpCity(6));
        TG_GameManager gm = StartLevel();
        int charges = gm.virusManager.avaiableVirus;
        // Recording the exception count means only exceptions raised during this test's clicks
        // fail it.
        int errors = EngineHost.Exceptions.Count;

        ClickMap(FirstHuman(gm));
        // One click uses exactly one virus charge.
        Assert.Equal(charges - 1, gm.virusManager.avaiableVirus);
        Assert.True(GameRun.Until(() => gm.charaManager.zombieList.Count > 0, 5f));
        Assert.True(gm.charaManager.infectedCount > 0);
        EngineHost.Run(5f);
        Assert.Equal(errors, EngineHost.Exceptions.Count);
    }

    [Fact]
    public void VirusSpreadsEightWaysAndStopsAtAWall()
    {
        BootInto("TG_GameScene", () =>
        {
            SetUpCity(6);
            // The eight-way flag is set in tempActivationData before the level loads.
            TG_NewGamePlusManager.tempActivationData[TG_NewGamePlusType.VIRUS_EIGHT_WAY] = true;
        });
        TG_GameManager gm = StartLevel();

        // Clicks tile (8, 2); after half a second each virus child's position is turned into a
        // tile: (6, 2) is reached in a straight line, (7, 3) diagonally, and no tile past x 8 is
        // reached.
        ClickMap(new Vector3(8 * TG_Static.TILE_SIZE, 2 * TG_Static.TILE_SIZE));
        EngineHost.Run(0.5f);
        var tiles = new System.Collections.Generic.List<Vector2>();
        foreach (Transform virus in gm.virusManager.transform)
        {
            tiles.Add(TG_MapManager.ConvertMapPosToTilePos(virus.position));
        }
        Assert.Contains(new Vector2(6, 2), tiles);
        Assert.Contains(new Vector2(7, 3), tiles);
        Assert.DoesNotContain(tiles, tile => tile.x > 8);
    }

    [Fact]
    public void SharperEyesightLengthensTheZombiesViewDistance()
    {
        BootInto("TG_GameScene", () =>
        {
            SetUpCity(6);
            TG_Static.gameData.dnaSaveDataList[TG_DnaType.SHARPER_EYESIGHT].isEquiped = true;
            TG_Static.gameData.dnaSaveDataList[TG_DnaType.SHARPER_EYESIGHT].dnaLevel = 2;
        });
        TG_GameManager gm = StartLevel();

        ClickMap(FirstHuman(gm));
        Assert.True(GameRun.Until(() => gm.charaManager.zombieList.Count > 0, 5f));

        TG_CharacterZombie zombie = (TG_CharacterZombie)gm.charaManager.zombieList[0];
        // For DNA level 2, expected is (initViewDistance + 2 × VIEWDISTANCE_MODIFIER) × TILE_SIZE;
        // for example 4, 1 and 0.32 give 1.92, with 3.6864 as its square, compared to three
        // decimals.
        float expected = (zombie.characterData.initViewDistance + 2 * TG_StatsModifier.DNA_MODIFIER.VIEWDISTANCE_MODIFIER) * TG_Static.TILE_SIZE;
        Assert.Equal(expected, zombie.ViewDistance, 3);
        Assert.Equal(expected * expected, zombie.ViewDistanceSquare, 3);
    }

    [Fact]
    public void HyperMutationAddsFivePercentMutationChancePerLevel()
    {
        BootInto("TG_GameScene", () => SetUpCity(6));
        // The chance is read before HYPER_MUTATION is set to level 1; afterwards it must be
        // exactly five more.
        int chance = TG_StatsModifier.CalculateMutationChance();

        TG_Static.gameData.dnaSaveDataList[TG_DnaType.HYPER_MUTATION].dnaLevel = 1;
        Assert.Equal(chance + 5, TG_StatsModifier.CalculateMutationChance());
    }

    [Fact]
    public void ASpawnedChubbyCountsForTheMissionThatNamesIt()
    {
        BootInto("TG_GameScene", () =>
        {
            SetUpCity(6);
            // Statistic tracking is switched on so mission progress is recorded during the level.
            TG_Static.gameData.startTrackingGameStatistic = true;
        });
        TG_GameManager gm = StartLevel();
        // The progress array is held so it can be read after the spawn; element 1 is expected to
        // reach 1 after Alpha7 and a centre click.
        float[] clown = TG_Static.temp.missionProgress.uniqueZombieMissionProgressList.Find(m => m.uniqueZombieMissionData.targetZombie == TG_CharacterZombieType.Clown).uniqueZombieMissionSaveData.missionProgress;

        ClickMap(FirstHuman(gm));
        EngineHost.Key(KeyCode.Alpha7);
        EngineHost.Run(0.1f);
        ClickMap(Vector3.zero);

        Assert.Equal(1f, clown[1]);
    }

    [Fact]
    public void ClickWithNoVirusLeftSpawnsNothing()
    {
        BootInto("TG_GameScene", () => SetUpCity(6));
        TG_GameManager gm = StartLevel();
        gm.virusManager.avaiableVirus = 0;
        // One frame after emptying the charges lets the in-game UI update before the click.
        EngineHost.Frame();

        ClickMap(FirstHuman(gm));
        EngineHost.Run(2f);

        Assert.Equal(0, gm.virusManager.avaiableVirus);
        Assert.Empty(gm.charaManager.zombieList);
        // The click spawns no zombie, the count stays 0 and the virus button is not interactable.
        Assert.False(gm.ui.inGameUI.virusButton.interactable);
    }

    [Fact]
    public void ItemByHotkeyAndButtonWaitsForTheCooldown()
    {
        BootInto("TG_GameScene", () =>
        {
            SetUpCity(6);
            // Two grenades in slot 0 put them on the first item button.
            TG_Static.gameData.supportItemSaveDataList[TG_SupportItemType.Grenade].counter = 2;
            TG_Static.gameData.supportItemSaveDataList[TG_SupportItemType.Grenade].equipSlot = 0;
        });
        TG_GameManager gm = StartLevel();
        TG_InGameItemButton button = gm.ui.supportItemUI.buttonScripts[0];
        TG_SupportItemSaveData grenade = TG_Static.gameData.supportItemSaveDataList[TG_SupportItemType.Grenade];

        // Alpha1 selects button 0; clicking a human uses one grenade and starts the cooldown, so
        // isSupportReady turns false.
        EngineHost.Key(KeyCode.Alpha1);
        EngineHost.Run(0.1f);
        Assert.Same(button, gm.ui.supportItemUI.currentButton);
        ClickMap(FirstHuman(gm));
        Assert.Equal(1, grenade.counter);
        Assert.False(gm.isSupportReady);

        EngineHost.Run(0.1f);
        Assert.False(button.button.interactable);
        // Alpha1 during the cooldown leaves no button selected.
        EngineHost.Key(KeyCode.Alpha1);
        EngineHost.Run(0.1f);
        Assert.Null(gm.ui.supportItemUI.currentButton);

        // Once ready again the button is pressed through the UI and the map clicked at (1, 1); the
        // last grenade is used and its explosion sits within 0.01 of that point.
        Assert.True(GameRun.Until(() => gm.isSupportReady && button.button.interactable, 3f));
        PressButton(button.button);
        Assert.Same(button, gm.ui.supportItemUI.currentButton);
        Vector3 place = new Vector3(1f, 1f);
        ClickMap(place);
        Assert.Equal(0, grenade.counter);
        Assert.True((UnityEngine.Object.FindObjectOfType<TG_ExplosionController>().transform.position - place).magnitude < 0.01f);
        Assert.False(button.button.interactable);
    }

    [Fact]
    public void AMineUnderTwoHumansExplodesOnce()
    {
        BootInto("TG_GameScene", () =>
        {
            SetUpCity(6);
            TG_Static.gameData.supportItemSaveDataList[TG_SupportItemType.LandMine].counter = 1;
            TG_Static.gameData.supportItemSaveDataList[TG_SupportItemType.LandMine].equipSlot = 0;
        });
        TG_GameManager gm = StartLevel();
        Assert.True(GameRun.Until(() => gm.isSupportReady, 3f));
        EngineHost.Key(KeyCode.Alpha1);
        EngineHost.Run(0.1f);
        // The second human is moved onto the first, so the mine is placed under both humans and
        // exactly one explosion is expected.
        gm.charaManager.humanList[1].transform.position = FirstHuman(gm);

        ClickMap(FirstHuman(gm));
        EngineHost.Run(0.1f);
        Assert.Single(gm.bulletManager.GetComponentsInChildren<TG_ExplosionController>());
    }

    [Fact]
    public void ZombieButtonDeploysAtTheClickedTile()
    {
        TG_ZombieSaveData chubby = null;
        BootInto("TG_GameScene", () =>
        {
            SetUpCity(6);
            chubby = TG_Static.gameData.zombieSaveDataList[TG_CharacterZombieType.Chubby];
            // Chubby in slot 1 appears on support zombie button 1.
            chubby.equipSlot = 1;
        });
        TG_GameManager gm = StartLevel();
        int counter = chubby.counter;
        Vector3 tile = new Vector3(6 * TG_Static.TILE_SIZE, 4 * TG_Static.TILE_SIZE);

        Assert.True(GameRun.Until(() => gm.isSupportReady, 3f));
        PressButton(gm.ui.supportZombieUI.buttonScripts[1].button);
        // The click lands a little inside tile (6, 4); one Chubby is used and the deployed one
        // must stand at the tile's own position, within 0.01.
        ClickMap(tile + new Vector3(0.1f, -0.1f));
        Assert.Equal(counter - 1, chubby.counter);
        Assert.Contains(gm.charaManager.zombieList, z => z.name == "Chubby" && (z.transform.position - tile).magnitude < 0.01f);
    }

    [Fact]
    public void CoinsUnderTheMouseGoToTheLevelMoney()
    {
        BootInto("TG_GameScene", () => SetUpCity(6));
        TG_GameManager gm = StartLevel();

        ClickMap(FirstHuman(gm));
        // Coins dropped by the level must reach the money text, changing it from "0G" within 10
        // seconds.
        Assert.True(GameRun.Until(() => gm.ui.inGameUI.coinText.text != "0G", 10f));
    }

    [Fact]
    public void ACoinTakenAgainFromThePoolLandsAndWaitsForTheMouse()
    {
        BootInto("TG_GameScene", () => SetUpCity(6));
        TG_GameManager gm = StartLevel();
        EngineHost.SetMouse(Screen.width / 2f, Screen.height / 2f);
        Vector3 spot = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // z is set to 0 so the coins drop on the map plane.
        spot.z = 0;
        string money = gm.ui.inGameUI.coinText.text;
        gm.coinManager.DropCoins(spot, 1);
        Assert.True(GameRun.Until(() => gm.ui.inGameUI.coinText.text != money, 5f));
        money = gm.ui.inGameUI.coinText.text;

        // With the mouse moved to the corner, the second coin must stay uncollected for two
        // seconds.
        EngineHost.SetMouse(0, 0);
        gm.coinManager.DropCoins(spot, 1);
        EngineHost.Run(2f);
        Assert.Equal(money, gm.ui.inGameUI.coinText.text);

        // The nearest coin to the drop point is found, and moving the mouse onto it must collect
        // it within five seconds.
        TG_CoinController coin = gm.coinManager.GetNearestCoinFrom(spot, out _);
        Assert.NotNull(coin);
        Vector3 screen = Camera.main.WorldToScreenPoint(coin.transform.position);
        EngineHost.SetMouse(screen.x, screen.y);
        Assert.True(GameRun.Until(() => gm.ui.inGameUI.coinText.text != money, 5f));
    }

    [Fact]
    public void TutorialRunsToTheWorldMap()
    {
        int commonZombies = 0;
        // The Common zombie count is read in setUp, before the tutorial level starts.
        BootInto("TG_GameTutorialScene", () => commonZombies = TG_Static.gameData.zombieSaveDataList[TG_CharacterZombieType.Common].counter);
        TG_GameManager gm = StartLevel();
        EngineHost.Run(0.5f);
        ClickMap(FirstHuman(gm));
        ClickMap(Vector3.zero);
        ClickMap(Vector3.zero);
        EngineHost.Run(0.5f);
        EngineHost.Key(KeyCode.Alpha1);
        EngineHost.Run(0.1f);
        ClickMap(FirstHuman(gm));
        EngineHost.Run(2f);
        EngineHost.Key(KeyCode.Alpha6);
        EngineHost.Run(0.1f);
        ClickMap(Vector3.zero);
        // Each step must find and click the skip button, twice.
        Assert.True(EngineHost.Click("Canvas/Tutorial/SkipButton"));
        Assert.True(EngineHost.Click("Canvas/Tutorial/SkipButton"));
        ClickMap(Vector3.zero);

        Assert.True(GameRun.Until(() => SceneManager.GetActiveScene().name == "TG_WorldMapScene", 240f));
        // After the tutorial, Common zombies are unchanged and the grenade is used up and
        // unequipped.
        Assert.Equal(commonZombies, TG_Static.gameData.zombieSaveDataList[TG_CharacterZombieType.Common].counter);
        Assert.Equal(0, TG_Static.gameData.supportItemSaveDataList[TG_SupportItemType.Grenade].counter);
        Assert.False(TG_Static.gameData.supportItemSaveDataList[TG_SupportItemType.Grenade].isEquiped);
    }

    [Fact]
    public void MenuBackgroundGameBuildsAMapAndChangesIt()
    {
        BootInto("TG_Menu");
        Assert.True(GameRun.Until(() => UnityEngine.Object.FindObjectOfType<TG_GameManagerMainMenu>() != null, 5f));
        TG_GameManagerMainMenu first = UnityEngine.Object.FindObjectOfType<TG_GameManagerMainMenu>();
        EngineHost.Run(2f);
        Assert.NotNull(first.mapManager.mapHolder);
        Assert.NotEmpty(first.charaManager.humanList);
        Assert.NotEmpty(first.charaManager.zombieList);

        // Unity's == reports a destroyed object as null, so this waits up to 35 seconds for the
        // first background game to be destroyed, then up to 2 seconds for a new one.
        Assert.True(GameRun.Until(() => first == null, 35f));
        Assert.True(GameRun.Until(() => UnityEngine.Object.FindObjectOfType<TG_GameManagerMainMenu>() != null, 2f));
    }

    [Fact]
    public void AutoFpsPicksAQualityAndGoesToTheMenu()
    {
        // Clearing quality makes the auto FPS scene choose one; after reaching the menu it must
        // equal the name of the active quality level.
        BootInto("TG_AutoFPS", () => TG_Static.quality = null);
        Assert.True(GameRun.Until(() => SceneManager.GetActiveScene().name == "TG_Menu", 20f));

        Assert.Equal(QualitySettings.names[QualitySettings.GetQualityLevel()], TG_Static.quality);
        // Booting again on the same DataDir checks that hasSetAutoFPS was stored as 1.
        EngineHost.Boot(null, EngineHost.DataDir, 1);
        Assert.Equal(1, PlayerPrefs.GetInt("hasSetAutoFPS"));
    }

    [Fact]
    public void ClickingADoorOpensAndClosesIt()
    {
        BootInto("TG_GameScene", () => SetUpCity(6));
        TG_GameManager gm = StartLevel();
        TG_LevelObjectPlayerInteractionDoor door = UnityEngine.Object.FindObjectOfType<TG_LevelObjectPlayerInteractionDoor>();
        Assert.NotNull(door);
        // The cancel hotkey is pressed, with 0.1 seconds run, before the door's starting state is
        // recorded.
        EngineHost.Key(gm.cancelHotkeys);
        EngineHost.Run(0.1f);
        bool closed = door.isClosed;
        Vector3 world = door.GetComponent<BoxCollider2D>().bounds.center;

        Vector2 tile = TG_MapManager.ConvertMapPosToTilePos(door.transform.position);

        // The click goes to the collider's centre and the tile comes from the transform; each
        // click must flip isClosed and make the tile's unpassable state match it.
        ClickMap(world);
        Assert.Equal(!closed, door.isClosed);
        Assert.Equal(!closed, gm.mapManager.CheckIfTilePosIsUnpassable(tile));
        ClickMap(world);
        Assert.Equal(closed, door.isClosed);
        Assert.Equal(closed, gm.mapManager.CheckIfTilePosIsUnpassable(tile));
    }

    [Fact]
    public void DragMovesScrollZoomsAndSpaceSpeedsUpTheLevel()
    {
        BootInto("TG_GameScene", () => SetUpCity(6));
        TG_GameManager gm = StartLevel();
        ClickMap(FirstHuman(gm));
        float before = gm.timerSecond;
        EngineHost.Run(1f);
        // Without fast forward one second of running advances the timer by about one second, to
        // one decimal; after Space it advances by about two.
        Assert.Equal(1f, gm.timerSecond - before, 1);
        EngineHost.Key(KeyCode.Space);
        EngineHost.Run(0.1f);
        Assert.True(gm.fastForward);
        before = gm.timerSecond;
        EngineHost.Run(1f);
        Assert.Equal(2f, gm.timerSecond - before, 1);

        int charges = gm.virusManager.avaiableVirus;
        Vector3 start = Camera.main.transform.position;
        // Dragging from (960, 540) to (760, 440) in two moves must move the camera right and up
        // without spending a virus charge.
        EngineHost.SetMouse(960, 540);
        EngineHost.MouseDown();
        EngineHost.Frame();
        EngineHost.SetMouse(860, 490);
        EngineHost.Run(0.1f);
        EngineHost.SetMouse(760, 440);
        EngineHost.Run(0.1f);
        EngineHost.MouseUp();
        EngineHost.Frame();
        Assert.True(Camera.main.transform.position.x > start.x);
        Assert.True(Camera.main.transform.position.y > start.y);
        Assert.Equal(charges, gm.virusManager.avaiableVirus);

        float size = Camera.main.orthographicSize;
        // A scroll of −0.1 must add exactly 1 to the camera's orthographic size after half a
        // second.
        EngineHost.Scroll(-0.1f);
        EngineHost.Run(0.5f);
        Assert.Equal(size + 1f, Camera.main.orthographicSize, 3);
    }

    [Fact]
    public void PauseMenuChangesSettingsResumesAndQuitsToTheResult()
    {
        BootInto("TG_GameScene", () => SetUpCity(6));
        TG_GameManager gm = StartLevel();
        string quality = TG_Static.quality;

        // The menu button pauses the game; QualityPrev changes TG_Static.quality, and Back resumes
        // with the menu panel hidden.
        Assert.True(EngineHost.Click("Canvas/InGameScreen/UIHolder/MenuButton"));
        Assert.Equal(GameState.PAUSED, gm.gameState);
        Assert.True(EngineHost.Click("Canvas/MenuPanel/SettingMenu/Panel/QualityPrev"));
        Assert.NotEqual(quality, TG_Static.quality);
        Assert.True(EngineHost.Click("Canvas/MenuPanel/SettingMenu/Panel/InGameButtons/BackButton"));
        Assert.Equal(GameState.INGAME, gm.gameState);
        Assert.False(gm.ui.menuPanel.activeSelf);

        // P pauses again, and Quit must lead to the result scene with the six humans counted.
        EngineHost.Key(KeyCode.P);
        EngineHost.Run(0.1f);
        Assert.Equal(GameState.PAUSED, gm.gameState);
        Assert.True(EngineHost.Click("Canvas/MenuPanel/SettingMenu/Panel/InGameButtons/QuitButton"));
        Assert.True(GameRun.Until(() => SceneManager.GetActiveScene().name == "TG_ResultScene", 20f));
        Assert.Equal(6, TG_Static.temp.ingameResult.humanTotal);
    }
}
