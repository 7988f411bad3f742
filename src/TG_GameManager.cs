/*
 * Drives one in-game level as a state machine on gameState: ChangeState swaps the per-frame
 * updateFunction delegate and the time scale, and LateUpdate calls that delegate except in the
 * boss, pause and dance states, which run only character, input or UI updates. A level is set up
 * in Awake and Init, which pick the map data and initialise the sub-managers. Start then enters
 * LOADING, whose coroutine builds the map, spawns humans, a boss and events, and moves on to
 * GAMESTART or the boss intro. During play, clicks either trigger level objects or spend a
 * selected support item, zombie item or virus, and the first such action starts the level clock.
 * When all humans or all zombies are gone, a closing countdown runs, and GAMEOVER stores the
 * results, captures a screenshot and loads the result or map editor scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TG_GameManager : TG_UpdateManager<TG_GameManager>
{
    public static string mapName;

    [Header("Manager Script Reference")]
    public TG_InGameScreen ui;
    public TG_MapManager mapManager;
    public TG_CharacterManager charaManager;
    public TG_BuffManager buffManager;
    public TG_VirusManager virusManager;
    public TG_BulletManager bulletManager;
    public TG_CoinManager coinManager;
    public TG_SupportItemManager supportItemManager;
    public TG_ChatManager chatManager;
    public TG_GameplayCamera gamePlayCamera;
    public Light globalLight;

    [Header("Level Setting")]
    public int minHooman;
    public int maxHooman;
    [Header("Level Status")]
    public GameState gameState;
    /// <summary>
    /// Set by the first item, zombie item or virus use; until then UpdateGame runs no clock,
    /// events, win check or virus update.
    /// </summary>
    [SerializeField] bool isGameStarted;
    /// <summary>
    /// True while the closing countdown runs; ChangeState(GAMEENDING) sets it once, and UpdateGame
    /// clears it when no side is wiped out anymore.
    /// </summary>
    [SerializeField] bool isGameEnding;
    /// <summary>
    /// Doubles game speed in LateUpdate, either through Time.timeScale when
    /// useTimeScaleToFastForward is set or by doubling the delta passed to updateFunction; GAMEOVER
    /// turns both off.
    /// </summary>
    public bool fastForward;
    public bool useTimeScaleToFastForward;
    /// <summary>
    /// Length of the closing countdown in seconds; copied into timerGameOver each time GAMEENDING
    /// begins.
    /// </summary>
    public float initTimerGameOver;
    [HideInInspector] public float timerGameOver;
    [Space(5)]
    [Header("Hotkey Settings")]
    public KeyCode[] itemSupportHotkeys = new KeyCode[] { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4 };
    public KeyCode virusHotkeys = KeyCode.Alpha5;
    public KeyCode[] itemZombieHotkeys = new KeyCode[] { KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9 };
    public KeyCode speedChangeHotkeys = KeyCode.Space;
    public KeyCode pausePlayHotkeys = KeyCode.P;
    public KeyCode cancelHotkeys = KeyCode.Escape;
    public KeyCode cancelAltHotkeys = KeyCode.Mouse0;
    /// <summary>
    /// Level clock as whole minutes plus leftover seconds, advanced in UpdateGame; CheckEvent folds
    /// it back into total seconds.
    /// </summary>
    [HideInInspector] public int timerMinute;
    [HideInInspector] public float timerSecond;

    /// <summary>
    /// Coins gathered this level; they reach the saved game data only once, in GAMEOVER.
    /// </summary>
    private int money;
    public Sprite mouseCursorTexture;
    public Sprite selectedButtonSprite;
    public Sprite unselectedButtonSprite;
    public Sprite virusIcon;
    public Sprite unableClick;
    public GameObject cursorPrefab;
    /// <summary>
    /// True while a support item, zombie item or virus placement is pending, which switches clicks
    /// from level objects to item use. prevShowCancelButton holds last frame's value so LateUpdate
    /// refreshes level object icons only on a change.
    /// </summary>
    public bool showCancelButton;
    public bool prevShowCancelButton;
    public LayerMask uiLayer;
    /// <summary>
    /// Per-frame game logic chosen by ChangeState; LateUpdate passes it the possibly doubled delta
    /// and ignores the returned bool.
    /// </summary>
    public System.Func<float, bool> updateFunction;
    /// <summary>
    /// SupportItemUpdate counts itemCooldownCounter down from ITEM_COOLDOWN while this is false,
    /// then sets it back to true.
    /// </summary>
    [HideInInspector] public bool isSupportReady = true;
    //mission
    public List<TG_SO_Event> listIngameEvent;
    //music
    public bool panicSongPlayed;

    private string closingText;
    private float itemCooldownCounter;
    [SerializeField] public GameObject bossTagPrefab;
    private TG_CharacterHuman bossObject;
    /// <summary>
    /// Camera size and position saved just before zooming to the boss, restored by
    /// ContinueToGameFromBoss.
    /// </summary>
    private float cameraOriginalSize;
    private Vector3 cameraOriginalPosition = Vector3.zero;

    /// <summary>
    /// Gate on the win check: false until gameOverCheckerTime has counted down
    /// initGameOverCheckerTime seconds; ResetTimer clears it to delay the check by another second.
    /// </summary>
    private bool readyToShowGameOver;
    private const float initGameOverCheckerTime = 1f;
    private float gameOverCheckerTime;

    /// <summary>
    /// Canvases hidden before the end-of-level screenshot so it shows only the game world.
    /// </summary>
    [SerializeField] private List<Canvas> canvasList;

    /// <summary>
    /// Nothing here runs when TG_Static.CheckInitialized() returns false. The analytics lookup
    /// indexes citySaveDataDictionary by the city name, so an entry for the current city must
    /// exist.
    /// </summary>
    public override void Awake()
    {
        if (TG_Static.CheckInitialized())
        {
            base.Awake();
            Init();
            TG_CursorManager.Instance.ChangeCursorState(TG_CursorManager.CursorState.INGAME);
            itemCooldownCounter = TG_Static.ITEM_COOLDOWN;
            readyToShowGameOver = false;
            gameOverCheckerTime = initGameOverCheckerTime;
            if (TG_Static.temp.currentCity != null)
            {
                TG_CityData currentCity = TG_Static.temp.currentCity;
                int cityLevel = TG_Static.gameData.citySaveDataDictionary[currentCity.cityName].cityLevel;
                TG_AnalyticsManager.Instance.RegisterLevelPlayed(cityLevel, currentCity.cityName);
            }
        }
    }

    /// <summary>
    /// Extra switch on the win check in UpdateGame; while false, a wiped-out side never ends the
    /// level.
    /// </summary>
    protected bool readyToCheckGameover = true;


    /// <summary>
    /// Map data comes from the chosen city first, then from the map editor, and otherwise from the
    /// small hospital map in Resources if the inspector left it empty. mapData has to be assigned
    /// before mapManager.Init and before charaManager.Init reads its type tags.
    /// </summary>
    protected virtual void Init()
    {
        showCancelButton = false;
        ui.Init();
        // Both are looked up only when both are unassigned; if just one is set, the other stays
        // null.
        if (mapManager == null && charaManager == null)
        { 
            mapManager = FindObjectOfType<TG_MapManager>();
            charaManager = FindObjectOfType<TG_CharacterManager>();
        }
        TG_CityLanguageEnum cityLanguage = TG_CityLanguageEnum.en;
        TG_Static.temp.missionProgress.ResetMissionProgressForIngame();
        TG_AchievementManager.ResetAchievementDataForOneLevel();
        if (TG_Static.temp.currentCity != null)
        {
            mapManager.mapData = TG_Static.temp.currentCity.mapData;
            // Setting both bounds to the population makes DoinitLevel spawn exactly that many
            // humans.
            maxHooman = minHooman = TG_Static.temp.currentCity.population;
            cityLanguage = TG_Static.temp.currentCity.targetDot.language;
            TG_Static.temp.missionProgress.SetMainMission(TG_Static.temp.currentCity.mainMission);
        }
        else if (TG_Static.editorMap == null)
        {
            if (mapManager.mapData == null)//not set yet
            {
                mapManager.mapData = Resources.Load("Map/MapSmallHospital1") as TG_MapData;
            }
        }
        else
        {
            mapManager.mapData = TG_Static.editorMap;
        }
        isGameStarted = false;
        isGameEnding = false;
        timerMinute = 0;
        timerSecond = 0;
        mapManager.Init();
        chatManager.Init(cityLanguage.ToString());
        buffManager.Init();
        gamePlayCamera.Init();

        // Do-nothing delegate until Start enters LOADING and the level coroutine picks a real
        // update.
        updateFunction = UpdateDefault;
        charaManager.Init(mapManager.mapData.mapTypeTags);
        readyToCheckGameover = true;
        // Centres the camera on the map: half the map size in tiles times the tile size, minus
        // half a tile. For a 20-tile width with tile size 1 and half size 0.5, x = 10 - 0.5 = 9.5,
        // midway between the first and last tile centres at 0 and 19. UpdateGameStart and
        // DoinitLevel repeat this formula.
        Vector3 newCamPos = Camera.main.transform.position;
        newCamPos.x = ((float)mapManager.mapWidth * 0.5f) * TG_Static.TILE_SIZE_X - TG_Static.TILE_HALFSIZE;
        newCamPos.y = ((float)mapManager.mapHeight * 0.5f) * TG_Static.TILE_SIZE_Y - TG_Static.TILE_HALFSIZE;
        newCamPos.z = -10f;
        Camera.main.transform.position = newCamPos;
    }

    /// <summary>
    /// Entering LOADING calls InitLevel, which sizes the camera and starts the DoinitLevel
    /// coroutine.
    /// </summary>
    protected virtual void Start()
    {
        ChangeState(GameState.LOADING);
    }
    /// <summary>
    /// In PAUSED, MIKEJACKDANCE and, once its zoom ends, BOSSDIALOGUE, Time.timeScale is 0, so
    /// Time.deltaTime is 0 and the updates below get no elapsed time while input and UI still
    /// react. Boss death runs characters at the slowed scale. Every other state runs updateFunction
    /// plus the support item cooldown.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (gameState == GameState.BOSSDIALOGUE)
        {
            charaManager.updateFunction(Time.deltaTime);
            // The boss intro is left on mouse release only when the dialogue allows skipping; the
            // coroutine restores the time scale and camera.
            if (Input.GetMouseButtonUp(0))
            {
                if (ui.inGameUI.bossDialogue.canSkip)
                {
                    StartCoroutine(ContinueToGameFromBoss());
                }
            }
        }
        else if (gameState == GameState.BOSSDEATH)
        {
            charaManager.updateFunction(Time.deltaTime);
        }
        else if (gameState == GameState.PAUSED)
        {
            charaManager.updateFunction(Time.deltaTime);
        }
        else if (gameState == GameState.MIKEJACKDANCE)
        {
            SupportItemUpdate(Time.deltaTime);
            HotKeysItem();
            CheckClickInput();
            coinManager.UpdateDefault(Time.deltaTime);
            charaManager.updateFunction(Time.deltaTime);
            gamePlayCamera.UpdateCamera();
        }
        else
        {
            // Two fast-forward modes: raising Time.timeScale to 2 speeds up everything on scaled
            // time, while the other mode doubles only the delta handed to updateFunction, leaving
            // the support cooldown below at normal speed.
            if (fastForward)
            {
                if (useTimeScaleToFastForward)
                {
                    Time.timeScale = 2;
                    updateFunction(Time.deltaTime);
                }
                else
                {
                    updateFunction(Time.deltaTime * 2f);
                }
            }
            else
            {
                if (useTimeScaleToFastForward)
                {
                    Time.timeScale = 1;
                    updateFunction(Time.deltaTime);
                }
                else
                {
                    updateFunction(Time.deltaTime);
                }
            }
            SupportItemUpdate(Time.deltaTime);
            // Hides level object interaction icons while a placement is pending and shows them
            // again afterwards, touching them only on frames where the flag changed.
            if (prevShowCancelButton != showCancelButton)
            {
                mapManager.UpdateLevelObjectsInteractableIconVisibility(!showCancelButton);
                prevShowCancelButton = showCancelButton;
            }
        }
        ui.UpdateDefault();
    }
    /// <summary>
    /// One cooldown shared by all support and zombie items: while not ready it counts down and
    /// pushes the remaining time to both item bars, and on the first frame at or below zero it
    /// resets the counter to ITEM_COOLDOWN and marks items ready.
    /// </summary>
    private void SupportItemUpdate(float elapsedTime)
    {
        if (!isSupportReady)
        {
            if (itemCooldownCounter > 0)
            {
                itemCooldownCounter -= elapsedTime;
                ui.supportItemUI.SetAllItemToDelay(itemCooldownCounter);
                ui.supportZombieUI.SetAllItemToDelay(itemCooldownCounter);
            }
            else
            {
                itemCooldownCounter = TG_Static.ITEM_COOLDOWN;
                isSupportReady = true;
            }
        }
        supportItemManager.UpdateDefault();
    }

    /// <summary>
    /// Does nothing; used until a state assigns a real update.
    /// </summary>
    private bool UpdateDefault(float elapsedTime)
    {
        return true;
    }
    public virtual void CameraMove(float deltaSize)
    {

    }
    public virtual void CameraZoom(float deltaSize)
    {

    }
    /// <summary>
    /// Returns true only when this click spent an item, zombie item or virus. Level objects get
    /// hover calls every frame while no placement is pending, and clicks over UI or at the end of a
    /// camera drag are ignored.
    /// </summary>
    protected virtual bool CheckClickInput()
    {
        if (ui.isAnyUIClicked)//any ui clicked by mouse cursor
        {
            return false;
        }

        bool mouseClick = Input.GetMouseButtonUp(0);
        bool IsOverUI = EventSystem.current.IsPointerOverGameObject();
        bool isDragged = gamePlayCamera.mouseIsDragged;
        Vector3 tilePosition = Vector3.zero;
        // While an item is picked, the tile under the cursor is highlighted and its snapped
        // position kept in tilePosition for zombie items; support items use the raw mouse point
        // instead.
        if (ui.supportZombieUI.currentButton != null || ui.supportItemUI.currentButton != null)
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = 0;
            mapManager.HighLightMap(mousePos, out tilePosition);
        }
        else
        {
            mapManager.SetMapHiglitherVisibility(false);
        }
        if (!showCancelButton)
        {
            CheckClickLevelObject(false);
        }

        if (mouseClick && !IsOverUI && !isDragged)
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = 0;
            if (!showCancelButton)
            {
                CheckClickLevelObject(true);
            }
            else
            {
                // TG_CursorManager.canClick must also allow it; a picked item still on cooldown
                // leaves the click unused and the method returns false.
                if (TG_CursorManager.canClick)
                {
                    if (ui.supportItemUI.currentButton != null)
                    {

                        if (isSupportReady)
                        {
                            ui.supportItemUI.UseCurrentItem(mousePos);
                            // Any successful use starts the level clock and, once per level, fades
                            // to the after-infection music.
                            isGameStarted = true;
                            if (!panicSongPlayed)
                            {
                                panicSongPlayed = true;
                                TG_AudioManager.Instance.CrossFadeBgm(1, 0, true, true, TG_AudioManager.Instance.afterfInfectionClips);
                            }
                            return true;
                        }
                    }
                    else if (ui.supportZombieUI.currentButton != null)
                    {
                        

                        if (isSupportReady)
                        {
                            ui.supportZombieUI.UseCurrentItem(tilePosition);
                            isGameStarted = true;
                            if (!panicSongPlayed)
                            {
                                panicSongPlayed = true;
                                TG_AudioManager.Instance.CrossFadeBgm(1, 0, true, true, TG_AudioManager.Instance.afterfInfectionClips);
                            }
                            return true;
                        }
                    }
                    else if (virusManager.avaiableVirus > 0)
                    {
                        virusManager.SpawnMainViruses(mousePos, true);
                        isGameStarted = true;
                        TG_AudioManager.Instance.PlayAudioVirus();
                        if (!panicSongPlayed)
                        {
                            panicSongPlayed = true;
                            TG_AudioManager.Instance.CrossFadeBgm(1, 0, true, true, TG_AudioManager.Instance.afterfInfectionClips);
                        }
                        return true;
                    }
                }
            }
        }

        return false;
    }
    /// <summary>
    /// Works only in INGAME and GAMEENDING. RaycastAll along +z from the cursor finds every
    /// collider under it; each one tagged levelObject is hovered and, when isClicked, clicked. On a
    /// click frame CheckClickInput calls this twice, so hover runs twice that frame.
    /// </summary>
    private void CheckClickLevelObject(bool isClicked = true)
    {
        if(gameState == GameState.INGAME || gameState == GameState.GAMEENDING)
        {
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D[] hits = Physics2D.RaycastAll(mousePos, new Vector3(0, 0, 1));
            GameObject collidedObject;
            foreach (RaycastHit2D hit in hits)
            {
                collidedObject = hit.collider.gameObject;
                if(collidedObject.tag == "levelObject")
                {
                    HoverLevelObject(collidedObject.GetComponent<TG_LevelObject>());
                    if (isClicked)
                    {
                        ClickLevelObject(collidedObject.GetComponent<TG_LevelObject>());
                    }
                }
            }
        }
    }
    /// <summary>
    /// Runs the object's interactions from last to first; HoverLevelObject does the same for the
    /// enter callback.
    /// </summary>
    public void ClickLevelObject(TG_LevelObject levelObject)
    {
        for (int i = levelObject.playerInteractions.Length - 1; i >= 0; i--)
        {
            levelObject.playerInteractions[i].OnPlayerInteraction();
        }
    }
    public void HoverLevelObject(TG_LevelObject levelObject)
    {
        for (int i = levelObject.playerInteractions.Length - 1; i >= 0; i--)
        {
            levelObject.playerInteractions[i].OnPlayerEnterObject();
        }
    }

    /// <summary>
    /// Input is read in every state except PAUSED, BOSSDIALOGUE, GAMESTART, BOSSDEATH and NONE; it
    /// runs only from UpdateGame, so GAMEENDING still accepts clicks and hotkeys.
    /// </summary>
    private void CheckInput()
    {
        if (gameState != GameState.PAUSED && gameState != GameState.BOSSDIALOGUE && gameState != GameState.GAMESTART && gameState != GameState.BOSSDEATH && gameState != GameState.NONE)
        {
            CheckClickInput();
            HotKeysItem();
            gamePlayCamera.UpdateCamera();
        }
    }

    /// <summary>
    /// Assigned for GAMESTART and BOSSDIALOGUE; LateUpdate runs it in GAMESTART and in
    /// MAINMISSION_OVERLAY after a boss intro, since that state keeps the delegate. The world
    /// animates without player input, and the first mouse release recentres the camera and enters
    /// INGAME, which also removes the mission overlay; it returns false on that frame.
    /// </summary>
    private bool UpdateGameStart(float elapsedTime)
    {
        charaManager.updateFunction(elapsedTime);
        chatManager.UpdateDefault(elapsedTime);
        mapManager.UpdateDefault(elapsedTime);
        if (Input.GetMouseButtonUp(0))
        {
            if (gameState != GameState.NONE)
            {
                Vector3 newCamPos = Camera.main.transform.position;
                newCamPos.x = ((float)mapManager.mapWidth * 0.5f) * TG_Static.TILE_SIZE_X - TG_Static.TILE_HALFSIZE;
                newCamPos.y = ((float)mapManager.mapHeight * 0.5f) * TG_Static.TILE_SIZE_Y - TG_Static.TILE_HALFSIZE;
                newCamPos.z = -10f;
                Camera.main.transform.position = newCamPos;
                ChangeState(GameState.INGAME);
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Main play loop for INGAME and GAMEENDING. Characters, chat, map, bullets and coins advance
    /// from the start, but the clock, events, the win check and viruses wait until isGameStarted is
    /// set.
    /// </summary>
    protected virtual bool UpdateGame(float elapsedTime)
    {
        CheckInput();
        charaManager.updateFunction(elapsedTime);
        chatManager.UpdateDefault(elapsedTime);
        mapManager.UpdateDefault(elapsedTime);
        if (isGameStarted)
        {
            bool isWin = false;
            timerSecond += elapsedTime;
            // Only one minute can roll over per call, which is enough for any delta under 60
            // seconds.
            if (timerSecond >= 60f)
            {
                timerMinute ++;
                timerSecond -= 60f;
            }
            CheckEvent();
            // The side-wiped-out check runs only once readyToShowGameOver is set; otherwise the
            // else branch counts gameOverCheckerTime down and sets it after
            // initGameOverCheckerTime seconds, so checking starts one second after the clock
            // begins or after ResetTimer.
            if (readyToShowGameOver)
            {
                if (readyToCheckGameover)
                {
                    // isWin only marks that one side is gone: no humans left and no zombies left
                    // both end the level, each with its own closing text.
                    if (charaManager.humanList.Count <= 0)
                    {
                        isWin = true;
                        closingText = TG_Static.localizer.DirectLocalization("generalUI/allHumansKilled");
                    }
                    else if (charaManager.zombieList.Count <= 0)
                    {
                        isWin = true;
                        closingText = TG_Static.localizer.DirectLocalization("generalUI/allZombiesKilled");
                    }
                }
            }
            else
            {
                if (gameOverCheckerTime > 0)
                {
                    readyToShowGameOver = false;
                    gameOverCheckerTime -= elapsedTime;
                }
                else
                {
                    gameOverCheckerTime = initGameOverCheckerTime;
                    readyToShowGameOver = true;
                }
            }
            // While the countdown runs, it continues only if this frame's check still found a side
            // wiped out; otherwise the ending is cancelled and the counter hidden. Because isWin
            // stays false while readyToShowGameOver is unset, calling ResetTimer during the
            // countdown cancels it too.
            if (isGameEnding)
            {
                if (charaManager.humanList.Count <= 0)
                {
                    closingText = TG_Static.localizer.DirectLocalization("generalUI/allHumansKilled");
                }
                else if (charaManager.zombieList.Count <= 0)
                {
                    closingText = TG_Static.localizer.DirectLocalization("generalUI/allZombiesKilled");
                }
                if(isWin)
                {
                    RefreshGameOverTimer(elapsedTime);
                }
                else
                {
                    isGameEnding = false;
                    ui.HideClosingCounter();
                }
            }
            else if (isWin)
            {
                // GAMEENDING leaves updateFunction as UpdateGame, so the countdown above runs on
                // the following frames.
                ChangeState(GameState.GAMEENDING);
            }
            virusManager.UpdateDefault(elapsedTime);
        }
        bulletManager.UpdateDefault(elapsedTime);
        coinManager.UpdateDefault(elapsedTime);
        return true;
    }

    /// <summary>
    /// Delays the next win check by initGameOverCheckerTime; see UpdateGame.
    /// </summary>
    public void ResetTimer()
    {
        readyToShowGameOver = false;
    }

    public void PauseGame()
    {
        ChangeState(GameState.PAUSED);
    }
    public void ResumeGame()
    {
        ChangeState(GameState.INGAME);
    }
    /// <summary>
    /// Freezes scaled time; LateUpdate keeps reading input and updating items, coins and the camera
    /// in this state.
    /// </summary>
    public void MikeJackDance()
    {
        ChangeState(GameState.MIKEJACKDANCE);
    }
    /// <summary>
    /// After GAMEOVER, only characters and chat keep moving while the scene change coroutine runs.
    /// </summary>
    private bool UpdateGameOver(float elapsedTime)
    {
        charaManager.updateFunction(elapsedTime);
        chatManager.UpdateDefault(elapsedTime);
        return true;
    }

    /// <summary>
    /// Plays the countdown sound each time the timer crosses a whole second: going from 3.02 to
    /// 2.98 changes the ceiling from 4 to 3. At zero or below, the level ends with GAMEOVER.
    /// </summary>
    private void RefreshGameOverTimer(float elapsedTime)
    {
        float lastTime = timerGameOver;
        timerGameOver -= elapsedTime;
        if (Mathf.Ceil(lastTime) > Mathf.Ceil(timerGameOver))
        {
            TG_AudioManager.Instance.PlayAudioCountdown();
        }
        ui.UpdateClosingCounter(timerGameOver, closingText);
        if (timerGameOver <= 0)
        {
            ChangeState(GameState.GAMEOVER);
        }
    }

    /// <summary>
    /// Sets gameState, then applies that state's side effects; states without their own case, such
    /// as MAINMISSION_OVERLAY and BOSSDEATH, keep the current updateFunction and time scale.
    /// ZoomToBoss assigns gameState directly and calls this later to apply the boss state.
    /// </summary>
    public void ChangeState(GameState state)
    {
        gameState = state;
        switch (gameState)
        {
            case GameState.GAMESTART:
                updateFunction = UpdateGameStart;
                break;
            case GameState.BOSSDIALOGUE:
                updateFunction = UpdateGameStart;
                break;
            case GameState.INGAME:
                Time.timeScale = 1;
                ui.RemoveMainMissionOverlay();
                updateFunction = UpdateGame;
                break;
            // Entering again while already ending does not restart the countdown.
            case GameState.GAMEENDING:
                if (!isGameEnding)
                {
                    isGameEnding = true;
                    timerGameOver = initTimerGameOver;
                    ui.ShowClosingCounter();
                }
                break;
            case GameState.GAMEOVER:
                // Resets the cursor to the system default, banks the level's money and fills the
                // result data, with survivors computed as population minus deaths.
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
                fastForward = false;
                TG_Static.gameData.AddMoney(money);
                TG_Static.temp.ingameResult.humanTotal = charaManager.humanPopulation;
                TG_Static.temp.ingameResult.humanDeathCount = charaManager.deathCount;
                TG_Static.temp.ingameResult.humanSurvived = charaManager.humanPopulation - charaManager.deathCount;
                TG_Static.temp.ingameResult.infectedCount = charaManager.infectedCount;
                TG_Static.temp.ingameResult.totalGold = money;
                QuitIngame();
                Time.timeScale = 1f;
                useTimeScaleToFastForward = false;
                updateFunction = UpdateGameOver;
                // Counts a perfect big-map clear when no human survived and at least one virus was
                // left unused.
                string statisticKey = string.Empty;
                if (mapManager.mapData.sizeType == TG_MapSizeType.Big && TG_Static.temp.ingameResult.humanSurvived <= 0 && virusManager.avaiableVirus > 0)
                {
                    statisticKey = TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.PERFECT_ON_LARGE_MAP_WITHOUT_USING_VIRUS, string.Empty);
                    TG_Static.gameData.AddGameStatisticProgress(statisticKey, 1);
                }
                break;
            case GameState.LOADING:
                InitLevel();
                break;
            case GameState.MAINMISSION_OVERLAY:
                break;
            default:
                break;
            case GameState.PAUSED:
                Time.timeScale = 0;
                break;
            case GameState.MIKEJACKDANCE:
                Time.timeScale = 0;
                break;
        }
    }

    /// <summary>
    /// A level opened from the map editor resets the normal music source and returns to the
    /// MapEditor scene; otherwise a screenshot is taken and the result scene loads.
    /// </summary>
    protected virtual void QuitIngame()
    {
        if (TG_Static.editorMap == null)
        {
            StartCoroutine(ChangeScreenToResult());
        }
        else
        {
            TG_AudioManager.Instance.ResetSource(TG_AudioManager.Instance.normalBgmSource);
            TG_ChangeScreen.Instance.ChangeScreen("MapEditor", true, true);
        }
    }

    /// <summary>
    /// Hides the canvases and the custom cursor, waits for the end of the frame so it has rendered
    /// without them, then copies the whole screen into TG_Static.resultTex. The cursor is turned
    /// back on before the scene change, but the canvases stay hidden.
    /// </summary>
    IEnumerator ChangeScreenToResult()
    {
        if (canvasList.Count > 0)
        {
            foreach (Canvas canvass in canvasList)
            {
                canvass.enabled = false;
            }
        }
        TG_CursorManager.Instance.gameObject.SetActive(false);

        yield return new WaitForEndOfFrame();

        TG_Static.resultTex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        TG_Static.resultTex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        TG_Static.resultTex.Apply();

        yield return new WaitForEndOfFrame();

        TG_CursorManager.Instance.gameObject.SetActive(true);
        TG_ChangeScreen.Instance.ChangeScreen("TG_ResultScene", true, true);
    }

    /// <summary>
    /// The coin statistic is updated at once, while the money itself reaches the save data only at
    /// GAMEOVER.
    /// </summary>
    public void AddMoney(int val)
    {
        money += val;
        ui.UpdateMoney(money);
        string statisticKey = TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.GATHER_COIN, string.Empty);
        TG_Static.gameData.AddGameStatisticProgress(statisticKey, val);
    }

    /// <summary>
    /// Feeds the elapsed level time in seconds to each per-frame event and drops an event when its
    /// update returns false; i advances only when the event stays, so the next one is not skipped
    /// after a removal. For an add-human event with delay 90 at 1:15, the counter shows 90 - 75 =
    /// 15 seconds, and it is hidden once the delay has passed.
    /// </summary>
    private void CheckEvent()
    {
        float intTimer = timerMinute * 60 + timerSecond;
        TG_SO_Event soEvent;
        for (int i = 0, length = listIngameEvent.Count; i < length; )
        {
            //event ui
            soEvent = listIngameEvent[i];
            if (soEvent.GetEventType == TG_EventType.TG_SO_EventAddHuman)
            {
                TG_SO_EventAddHuman eventData = (TG_SO_EventAddHuman)soEvent;
                float remainingTime = eventData.delay - intTimer;
                if (remainingTime< 0)
                {
                    ui.HideEventCounter();
                }
                else
                {
                    ui.ShowEventCounter();
                    ui.UpdateEventCounter((int)remainingTime, eventData.humanType + "");
                }
            }
            //process event
            if (!listIngameEvent[i].IngameUpdateFunction(intTimer))
            {
                listIngameEvent.RemoveAt(i);
                length--;
            }
            else
            {
                i++;
            }
        }
    }

    private void CheckMission()
    {

    }

    public virtual bool CanPickItem(string name)
    {
        return true;
    }

    /// <summary>
    /// Picks the axis that limits the fit. For a 1920x1080 screen and a 40x10 tile map, 1080/10 =
    /// 108 exceeds 1920/40 = 48, so the width must fit and the size becomes 1080 * 0.5 *
    /// mapRealWidth / 1920, which is half the world height that shows the full width at this
    /// aspect. Otherwise half the real map height is used.
    /// </summary>
    protected virtual void InitLevel()
    {
        if (Screen.height / mapManager.mapHeight <= Screen.width / mapManager.mapWidth)
        {
            gamePlayCamera.SetCameraSize(mapManager.mapRealHeight * 0.5f);
        }
        else
        {
            gamePlayCamera.SetCameraSize(((float)Screen.height)* 0.5f * mapManager.mapRealWidth / Screen.width);
        }
        StartCoroutine(DoinitLevel());
    }

    /// <summary>
    /// Builds the level over several frames and waits until the map has passable tiles before
    /// spawning anything. Static humans from the map data are placed first and counted against the
    /// random total, and the rest spawn at random waypoints with random start types.
    /// </summary>
    protected IEnumerator DoinitLevel()
    {
        mapManager.GenerateMap();
        globalLight.color = mapManager.mapData.globalLightColor;
        globalLight.intensity = mapManager.mapData.globalLightIntensity;
        while(mapManager.tilePassablePosition == null || mapManager.tilePassablePosition.Count <= 0)
        {
            yield return null;
        }
        // Random.Range with ints excludes the upper bound, hence maxHooman + 1. If there are more
        // static humans than this count, no random humans are spawned.
        int hoomanToSpawn = Random.Range(minHooman, maxHooman + 1);
        int totalHoomanToSpawn = hoomanToSpawn;
        TG_CharacterHuman tempHuman;

        for (int i = mapManager.mapData.staticHumanList.Count - 1; i >= 0; i--)//static human
        {
            TG_MapStaticHumanData humanData = mapManager.mapData.staticHumanList[i];
            // Entries whose type string is not a TG_CharacterHumanType name are skipped and do not
            // reduce the count.
            if (System.Enum.IsDefined(typeof(TG_CharacterHumanType), humanData.humanTypeString))
            {
                tempHuman = charaManager.SpawnHumanByType((TG_CharacterHumanType)System.Enum.Parse(typeof(TG_CharacterHumanType), humanData.humanTypeString), new Vector3(humanData.tilePos.x * TG_Static.TILE_SIZE_X, humanData.tilePos.y * TG_Static.TILE_SIZE_Y), true, TG_WeaponType.None);
                tempHuman.aimDirection = Vector3.zero;
                // Builds a diagonal facing from the two flags: isDown with isRight false gives
                // (-1, -1), and isDown false with isRight gives (1, 1).
                if (humanData.isDown)
                {
                    tempHuman.aimDirection.y -= 1;
                }
                else
                {
                    tempHuman.aimDirection.y += 1;
                }
                if (humanData.isRight)
                {
                    tempHuman.aimDirection.x += 1;
                }
                else
                {
                    tempHuman.aimDirection.x -= 1;
                }
                tempHuman.moveDirection = tempHuman.aimDirection;
                tempHuman.CheckAimDirection(0);
                totalHoomanToSpawn--;
            }
        }

        for (int i = 0; i < totalHoomanToSpawn; i++)//randomspawn place
        {
            TG_CharacterHumanType randomHuman = charaManager.humanTypeToSpawnOnStartList[Random.Range(0, charaManager.humanTypeToSpawnOnStartList.Count)];
            Vector3 spawnPoint = GetRandomSpawnPoint(randomHuman);
            charaManager.SpawnHumanByType(randomHuman, spawnPoint, false, TG_WeaponType.None);
        }

        TG_CityData currentCityData = TG_Static.temp.currentCity;
        if (currentCityData != null)
        {
            // A city boss hides the HUD until its intro ends; without a boss, the boss dialogue
            // panel is turned off.
            if (currentCityData.bossToSpawn != null)
            {
                ui.HideAllUi();
                TG_CharacterHumanType bossType = (TG_CharacterHumanType)currentCityData.bossToSpawn;
                Vector3 spawnPoint = GetRandomSpawnPoint(bossType);
                bossObject = charaManager.SpawnHumanByType(bossType, spawnPoint, false, TG_WeaponType.None);
                bossObject.CreateBossTag();
            }
            else
            {
                ui.inGameUI.bossDialogue.gameObject.SetActive(false);
            }
        }

        // Every event gets its start call, but only those flagged for in-game updates are kept for
        // CheckEvent; one frame passes per event.
        int numEvent = TG_Static.temp.listEvent.Count;
        listIngameEvent = new List<TG_SO_Event>();
        for (int i = 0; i < numEvent; i++)
        {
            TG_SO_Event soEvent = TG_Static.temp.listEvent[i];
            if (soEvent.IsIngameUpdateEvent)
            {
                listIngameEvent.Add(soEvent);
            }
            soEvent.IngameStartFunction();
            yield return null;
        }

        //ui
        ui.UpdateDeathCounter(0, charaManager.humanPopulation);
        // Real-time wait that grows with map size and ignores Time.timeScale, before the screen
        // transition reveals the level.
        float waitTime = 1f;
        if (mapManager.mapData.sizeType == TG_MapSizeType.Small)
        {
            waitTime = 0.3f;
        }
        else if (mapManager.mapData.sizeType == TG_MapSizeType.Medium)
        {
            waitTime = 0.5f;
        }
        else if (mapManager.mapData.sizeType == TG_MapSizeType.Big)
        {
            waitTime = 1f;
        }
        yield return new WaitForSecondsRealtime(waitTime);
        yield return new WaitForEndOfFrame();
        yield return StartCoroutine(TG_ChangeScreen.Instance.ManualOutTransition());

        Vector3 cameraPos = Camera.main.transform.position;
        cameraPos.x = ((float)mapManager.mapWidth * 0.5f) * TG_Static.TILE_SIZE_X - TG_Static.TILE_HALFSIZE;
        cameraPos.y = ((float)mapManager.mapHeight * 0.5f) * TG_Static.TILE_SIZE_Y - TG_Static.TILE_HALFSIZE;
        cameraPos.z = -10f;
        Camera.main.transform.position = cameraPos;

        // Starting ZoomToBoss sets gameState to BOSSDIALOGUE before its first yield, so the check
        // below sees that state and skips GAMESTART.
        if (currentCityData != null)
        {
            if (currentCityData.bossToSpawn != null)
            {
                StartCoroutine(ZoomToBoss(bossObject, GameState.BOSSDIALOGUE));
            }
        }
        if (gameState != GameState.BOSSDIALOGUE)
        {
            ChangeState(GameState.GAMESTART);
        }
        charaManager.bloodEffect.InitEffectSystem();
    }

    /// <summary>
    /// Matches on human type rather than the instance, so any dying human of the boss's type starts
    /// the death sequence.
    /// </summary>
    public void CheckBossDeath(TG_SO_HumanData humanData)
    {
        if (bossObject != null && humanData.humanType == bossObject.humanData.humanType)
        {
            StartCoroutine(ZoomToBoss(bossObject, GameState.BOSSDEATH));
        }
    }

    private void TestBossSpawn()
    {
        ui.HideAllUi();
        TG_CharacterHumanType bossType = TG_CharacterHumanType.Rambeau;
        Vector3 spawnPoint = GetRandomSpawnPoint(bossType);
        bossObject = charaManager.SpawnHumanByType(bossType, spawnPoint, false, TG_WeaponType.None);
        if (bossTagPrefab != null)
        {
            GameObject emoticonBossTag = GameObject.Find(charaManager.humanList[charaManager.humanList.Count-1].gameObject.name + "/Emoticon");
            Instantiate(bossTagPrefab, emoticonBossTag.transform);
        }
        StartCoroutine(ZoomToBoss(bossObject, GameState.BOSSDIALOGUE));
    }

    /// <summary>
    /// Shared by the boss intro and the boss death; gameState is set at once, before any wait. It
    /// saves the camera, tweens it onto the boss at orthographic size 1 over Time.timeScale * 0.5
    /// seconds (0.5 at normal speed, 0.2 in the 0.4 death slow motion), shows the dialogue and
    /// re-applies the state through ChangeState. The intro then freezes time until the player
    /// skips, while the death waits Time.timeScale * 3 seconds and returns to play by itself.
    /// </summary>
    IEnumerator ZoomToBoss(TG_CharacterHuman bossObject, GameState targetState)
    {
        gameState = targetState;
        string dialogue = string.Empty;
        if (targetState == GameState.BOSSDIALOGUE)
        {
            yield return new WaitForSeconds(1f);
        }
        Vector3 cameraPos = Camera.main.transform.position;
        cameraPos.x = bossObject.gameObject.transform.position.x;
        cameraPos.y = bossObject.gameObject.transform.position.y;
        if(gameState == GameState.BOSSDIALOGUE)
        {
            // The boss stands idle and static during its introduction; ContinueToGameFromBoss
            // releases it.
            bossObject.isStatic = true;
            bossObject.ChangeState(bossObject.humanData.GetIdleState, false, true);
            dialogue = TG_Static.localizer.DirectLocalization("humanBossDialogue/" + bossObject.humanData.humanID + "Introduction");
            ui.inGameUI.bossDialogue.Init(bossObject.humanData.headFrontNormalSprites[0], true, bossObject.characterName, dialogue);
        }
        else if (gameState == GameState.BOSSDEATH)
        {
            dialogue = TG_Static.localizer.DirectLocalization("humanBossDialogue/" + bossObject.humanData.humanID + "Death");
            ui.inGameUI.bossDialogue.Init(bossObject.humanData.headFrontNormalSprites[0], false, bossObject.characterName, dialogue);
            Time.timeScale = 0.4f;
        }

        ui.inGameUI.bossDialogue.AnimateContainer();
        cameraOriginalPosition = Camera.main.transform.position;
        cameraOriginalSize = Camera.main.orthographicSize;
        float timeToZoom = Time.timeScale * 0.5f;
        Camera.main.DOOrthoSize(1f, timeToZoom).SetEase(Ease.Linear);
        yield return Camera.main.transform.DOMove(cameraPos, timeToZoom).SetEase(Ease.Linear).WaitForCompletion();
        gamePlayCamera.SetCameraSize(1f);
        if(ui.inGameUI.bossDialogue.gameObject.activeSelf)
            ui.inGameUI.bossDialogue.ShowDialogue();
        ChangeState(gameState);
        if (gameState == GameState.BOSSDIALOGUE)
        {
            Time.timeScale = 0;
        }
        else if (gameState == GameState.BOSSDEATH)
        {
            float timeToWait = Time.timeScale * 3;
            yield return new WaitForSeconds(timeToWait);
            StartCoroutine(ContinueToGameFromBoss());
        }
        yield return null;
    }

    /// <summary>
    /// Restores normal time, hides the dialogue and tweens the camera back over 0.5 seconds to the
    /// size and position ZoomToBoss saved. After an intro, it shows the main mission overlay, which
    /// the next click clears through UpdateGameStart; after a boss death, it goes straight back to
    /// INGAME.
    /// </summary>
    IEnumerator ContinueToGameFromBoss()
    {
        if (bossObject != null)
            bossObject.isStatic = false;
        string missionText = TG_Static.localizer.ChallengeLocalization("PERFECT_LEVEL");
        Time.timeScale = 1;
        ui.HideBossDialogue();
        Camera.main.DOOrthoSize(cameraOriginalSize, 0.5f).SetEase(Ease.Linear);
        yield return Camera.main.transform.DOMove(cameraOriginalPosition, 0.5f).SetEase(Ease.Linear).WaitForCompletion();
        ui.ShowAllUi();
        if (gameState == GameState.BOSSDIALOGUE)
        {
            ui.ShowMainMissionOverlay(missionText);
            ChangeState(GameState.MAINMISSION_OVERLAY);
        }
        else if (gameState == GameState.BOSSDEATH)
        {
            ChangeState(GameState.INGAME);
        }
    }

    IEnumerator ZoomToMiddle()
    {
        Vector3 cameraPos = Camera.main.transform.position;
        cameraPos.x = ((float)mapManager.mapWidth * 0.5f) * TG_Static.TILE_SIZE_X - TG_Static.TILE_HALFSIZE;
        cameraPos.y = ((float)mapManager.mapHeight * 0.5f) * TG_Static.TILE_SIZE_Y - TG_Static.TILE_HALFSIZE;
        Camera.main.transform.position = cameraPos;
        gamePlayCamera.SetCameraSize(4);
        yield return null;
    }
    /// <summary>
    /// Picks one waypoint registered under the type's name, converts the tile position to world
    /// units and adds up to half a tile of jitter on each axis. The type needs at least one
    /// waypoint, or indexing the empty list fails.
    /// </summary>
    Vector3 GetRandomSpawnPoint(TG_CharacterHumanType humanType)
    {
        List<Vector3> waypointList = new List<Vector3>();
        waypointList = mapManager.GetWaypointsInTilePos(humanType.ToString());

        int randomWaypoint = Random.Range(0, waypointList.Count);
        Vector3 returnData = waypointList[randomWaypoint] * TG_Static.TILE_SIZE;
        returnData.x += Random.Range(-TG_Static.TILE_HALFSIZE, TG_Static.TILE_HALFSIZE);
        returnData.y += Random.Range(-TG_Static.TILE_HALFSIZE, TG_Static.TILE_HALFSIZE);
        return returnData;
    }
    /// <summary>
    /// Only the first pressed key in each item bar is handled per frame, and only if that button is
    /// interactable. The remaining hotkeys form one else-if chain, so at most one of virus, speed,
    /// settings or cancel acts per frame, in that order; cancel also fires on a left mouse press.
    /// </summary>
    private void HotKeysItem()
    {
        for (int i = ui.supportItemUI.buttonScripts.Count - 1; i >= 0; i--)
        {
            if (Input.GetKeyDown(itemSupportHotkeys[i]))
            {
                if (ui.supportItemUI.buttonScripts[i].GetComponent<Button>().interactable == true)
                    ui.supportItemUI.PickButton(ui.supportItemUI.buttonScripts[i], false);
                break;
            }
        }
        for (int i = ui.supportZombieUI.buttonScripts.Count - 1; i >= 0; i--)
        {
            if (Input.GetKeyDown(itemZombieHotkeys[i]))
            {
                if (ui.supportZombieUI.buttonScripts[i].GetComponent<Button>().interactable == true)
                    ui.supportZombieUI.PickButton(ui.supportZombieUI.buttonScripts[i], false);
                break;
            }
        }

        if (Input.GetKeyDown(virusHotkeys))
        {
            ui.PickVirus(false);
        }
        else if (Input.GetKeyDown(speedChangeHotkeys))
        {
            ui._FastForward();
        }
        else if (Input.GetKeyDown(pausePlayHotkeys))
        {
            ui._ShowSettingMenu();
        }
        else if(Input.GetKeyDown(cancelHotkeys) || Input.GetKeyDown(cancelAltHotkeys))
        {
            ui.CancleButton();
        }
    }
    public void TurnOnGlobalLight(bool isTurnOn)
    {
        globalLight.gameObject.SetActive(isTurnOn);
    }
}
