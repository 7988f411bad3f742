/*
 * Runs the world-map screen as a state machine over MapState. It covers picking the starting
 * continent, hovering and clicking cities with a per-pixel alpha test, zooming between the world,
 * a continent and a single city area, and a real-time day timer that advances only in the WORLD
 * state. At scene start and at each new day, WorldMapPopUpRoutine steps through a fixed sequence:
 * research labs, city level-ups, daily cure, random events, daily resources and panic, then a
 * wrap-up. Each step hands control back to the routine when its animation, coroutine or news popup
 * finishes, and the shared routineState counter records which step comes next. Persistent progress
 * is read from and written to TG_Static.gameData, session-only data lives in TG_Static.temp, and
 * cities are keyed by the composed name "continentObject-cityObject". Whether a city can be
 * clicked is switched by toggling its Image.raycastTarget, so DisableAllMap and EnableAllMap
 * bracket every popup sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Singleton-style controller derived from TG_UpdateManager; Update forwards each frame to
/// updateFunction, which Awake sets to UpdateMap and Deactivate clears.
/// </summary>
public class TG_WorldMap : TG_UpdateManager<TG_WorldMap>
{
    public enum MapInfectedType
    {
        RANDOM_RED_DOT,
        CHANGE_COLOR,
        BLOCK_RED_DOT,
        BLOCK_WITH_RANDOM_RED_DOT,
        CHANGE_COLOR_AND_BLOCK_RED_DOT,
    }

    /// <summary>
    /// The first four states are navigation levels in which UpdateMap runs hover and click
    /// detection; the rest are overlays or animation phases during which the map ignores the
    /// pointer and the day timer is frozen.
    /// </summary>
    public enum MapState
    {
        PICK_STARTING_CONTINENT,
        WORLD,
        CONTINENT,
        AREA,

        SETTING,
        STATISTIC,
        BODYBAG,

        ANIMATE_PANIC,
        ANIMATE_CITY_LEVELUP
    }

    /// <summary>
    /// Current navigation or animation state; UpdateMap reads it every frame, so assigning it
    /// directly switches behaviour from the next frame on.
    /// </summary>
    public MapState state = MapState.WORLD;
    /// <summary>
    /// Written only by SetState; the many direct assignments to state leave this value untouched.
    /// </summary>
    [HideInInspector]
    public MapState prevState = MapState.WORLD;

    public MapInfectedType mapInfectedType;

    [Header("Map Image Setting")]
    [SerializeField] public Color cityNormalColor = Color.white;
    [SerializeField] public Color cityLockedColor = Color.white;
    [SerializeField] public Color cityLockedLabColor = Color.white;
    /// <summary>
    /// Applied to every city of the continent under the pointer in the WORLD and
    /// PICK_STARTING_CONTINENT states, and to the single city under the pointer in the CONTINENT
    /// and AREA states.
    /// </summary>
    [SerializeField] private Color cityHighlithedColor = Color.white;
    /// <summary>
    /// Fades cities outside the focused continent or city, and colours locked cities of continents
    /// that are not yet unlocked and have no lab.
    /// </summary>
    [SerializeField] private Color cityUnfocusColor = Color.white;
    public Color mapLowInfectionColor = Color.white;
    public Color mapMidInfectionColor = Color.white;
    public Color mapHighInfectionColor = Color.white;
    public Color mapLabColor = Color.white;
    /// <summary>
    /// Default is a strong red (0.89, 0, 0).
    /// </summary>
    public Color mapInfectionColor = new Color(0.89f, 0f, 0f);
    /// <summary>
    /// colorFadeSpeed below is the duration of every DOColor fade and also the duration of the
    /// ZoomOutFromContinent move and scale tweens.
    /// </summary>
    [Header("Map Animation Setting")]
    [SerializeField] private float colorFadeSpeed = 0.3f;
    /// <summary>
    /// In CONTINENT and AREA the city image currently under the pointer; comparing against it lets
    /// the highlight be moved only when the pointer reaches a different city.
    /// </summary>
    Image currentCityImage = null;
    /// <summary>
    /// Previously highlighted image; in WORLD and PICK it is any city image of the last highlighted
    /// continent and serves only to reach that continent's city list for resetting colours.
    /// </summary>
    Image lastCityImage = null;
    /// <summary>
    /// The info panel is placed and populated by SetupContinentInfo when a starting continent is
    /// clicked, and btnInfect is rebound on each click.
    /// </summary>
    [Header("Continent Info Setting")]
    [SerializeField] RectTransform continentInfoPanel;
    [SerializeField] Text continentNameText;
    [SerializeField] Text continentDescText;
    [SerializeField] Button btnInfect;
    [SerializeField] Button btnCancelInfect;

    [Header("Map System Variables")]
    public RectTransform continentContainer;
    /// <summary>
    /// Inspector-assigned continents; InitContinent fills each one's cities from its children, and
    /// every loop in this class walks the list from the last index to the first.
    /// </summary>
    public TG_ContinentController[] continentList;
    /// <summary>
    /// Set by ZoomInToContinent and cleared by ZoomOutFromContinent; ShowBossUI, InfectBossCity and
    /// BackToPrevious read it and assume it is set.
    /// </summary>
    [HideInInspector]
    public TG_ContinentController currentContinentController;
    [HideInInspector]
    public TG_CityController currentCityController;

    /// <summary>
    /// Prefabs for the level-up flash, the per-neighbour unlock flash, the panic-up icon and the
    /// city explosion; the unlock, panic and explosion prefabs are instantiated fresh and destroyed
    /// after their animation.
    /// </summary>
    [SerializeField] GameObject cityLevelupGFXPrefab;
    [SerializeField] GameObject cityUnlockGFXPrefab;
    [SerializeField] GameObject continentPanicUpGFX;
    [SerializeField] GameObject cityDestroyedExplosionPrefab;

    /// <summary>
    /// Single level-up flash reused for every level-up, including nested neighbour level-ups, by
    /// moving and reactivating it instead of spawning a new one.
    /// </summary>
    GameObject spawnedcityLevelupGFX = null;
    GameObject spawnedcityUnlockGFX = null;
    GameObject spawnedContinentPanicUpGFX = null;

    /// <summary>
    /// Container scale used when zooming to a continent or to a city; the world view is scale 1.
    /// </summary>
    const float ZOOM_IN_SCALE = 2f;

    /// <summary>
    /// The offsets are added to a city's current local scale for the unlock pulse; for example
    /// scale 1 with offset 5 grows to 6 over timeScaleUp, then returns to 1 over timeScaleDown.
    /// </summary>
    [Header("Unlock Map Animation")]
    [SerializeField] Ease effectScaleUp;
    [SerializeField] Ease effectScaleDown;
    [SerializeField] Material maskMaterial;
    [SerializeField] GameObject maskedPanel;
    [SerializeField] float offsetSizeX = 5f;
    [SerializeField] float offsetSizeY = 5f;
    [SerializeField] float timeScaleUp = 0.09f;
    [SerializeField] float timeScaleDown = 0.2f;

    [Header("Realtime Setting")]
    [SerializeField] float timerDayMax;
    /// <summary>
    /// Master switch for the day timer; every popup path clears it and the routine sets it again,
    /// honouring isPausedFromInput.
    /// </summary>
    [NonSerialized]
    public bool realtimeRun = true;
    /// <summary>
    /// When set, the day timer advances at twice the frame delta.
    /// </summary>
    [NonSerialized]
    public bool realtimeDoubleSpeed = false;
    /// <summary>
    /// Remembers a pause chosen by the player so that WorldMapPopUpRoutine does not resume the
    /// timer when it unlocks the map.
    /// </summary>
    [NonSerialized]
    public bool isPausedFromInput = false;

    [Header("Hotkeys")]
    [SerializeField] private KeyCode pausePlay = KeyCode.P; //Pause or play the realtime gameplay.
    [SerializeField] private KeyCode speedChange = KeyCode.Space; //Change the speed of the realtime gameplay.

    /// <summary>
    /// Per-frame callback invoked by Update with Time.deltaTime; it stays null if Awake skips
    /// initialisation, which leaves the map inert.
    /// </summary>
    public System.Action<float> updateFunction;

    //Script Reference
    [Header("Other Script Reference")]
    public TG_MapResourceManager mapResourceManager;
    public TG_ResearchLabManager researchlabManager;
    public TG_RandomEventManager randomEventManager;
    public TG_WorldmapUIManager uiManager;
    public TG_DrawLineManager lineManager;
    public TG_RadarManager radarManager;

    [Space(5f)]
    [Header("Other")]
    public GameObject cityDotIconPrefab;
    /// <summary>
    /// City dot marker created lazily on the first ZoomToCity and then reused; BackToPrevious hides
    /// it.
    /// </summary>
    GameObject cityDotIconObject;
    /// <summary>
    /// Taken from this GameObject in Awake and used by SelectMap to raycast UI graphics under the
    /// mouse.
    /// </summary>
    GraphicRaycaster graphicRaycaster;

    /// <summary>
    /// Reused every frame by SelectMap, together with the result list, so pointer probing allocates
    /// nothing per frame.
    /// </summary>
    PointerEventData pointerEvData;
    List<RaycastResult> rayCastResultList;

    //Var for Function ResultManager.OnEventFinished
    int tempContinentCheckPanicLevelUpIndex = 0;

    [Header("World Map Tutorial")]
    public bool showTutorial = false;
    public GameObject tutorialPanel;

    /// <summary>
    /// Set when a panic news event interrupts DoCheckContinentPanicLevelUp; step 5 of
    /// WorldMapPopUpRoutine then restarts the routine from step 0 instead of finishing.
    /// </summary>
    bool restartWorldMapLoop = false;
    /// <summary>
    /// True while a zoom tween runs; hover and click handling in CheckWorldMapHover are skipped
    /// until the tween's OnComplete clears it.
    /// </summary>
    [HideInInspector]
    public bool isZooming = false;

    /// <summary>
    /// Initialisation runs only when TG_Static reports it is initialised; otherwise base.Awake, the
    /// controllers and updateFunction are never set up.
    /// </summary>
    public override void Awake()
    {
        // Set before base.Awake so that the singleton setup already sees it.
        singletonDestroyOnLoad = true;

        // Continent and city controllers must be linked by InitContinent before Start builds or
        // reads save data keyed by city name.
        if(TG_Static.CheckInitialized())
        {
            base.Awake();
        
            if (graphicRaycaster == null)
            {
                graphicRaycaster = GetComponent<GraphicRaycaster>();
            }

            pointerEvData = new PointerEventData(null);
            rayCastResultList = new List<RaycastResult>();

            //Init Continent
            InitContinent();
            mapResourceManager.Init();
            randomEventManager.Init();
            radarManager.Init();
            // Assigned last, so Update starts driving UpdateMap only after every manager has been
            // initialised.
            updateFunction = UpdateMap;
        }
    }

    /// <summary>
    /// Shows localized tutorial pages one popup at a time by chaining callbacks: each page's button
    /// shows the next index, and the last page runs endAction, or just hides the popup when none is
    /// given. With three pages the chain is 0 to 1 to 2 to endAction. An empty list shows nothing,
    /// and endAction is not run.
    /// </summary>
    void ShowTutorialPopUp(List<string> tutorialList, int currentIndex = 0, Action endAction = null)
    {
        if(currentIndex < tutorialList.Count)
        {
            bool showDontShowAgainButton = false;
            Action nextAction = null;

            // True only for the last page, which finishes the chain instead of recursing.
            if (currentIndex + 1 >= tutorialList.Count)
            {
                if(endAction != null)
                {
                    nextAction = endAction;
                }
                else
                {
                    nextAction = () => TG_PopUpManager.Instance.Hide();
                }
            }
            else
            {
                nextAction = () => ShowTutorialPopUp(tutorialList, currentIndex + 1, endAction);
            }

            // Only the first page offers the "don't show again" option.
            if(currentIndex == 0)
            {
                showDontShowAgainButton = true;
            }

            TG_PopUpManager.Instance.ShowNormalPopUp(tutorialList[currentIndex], nextAction, showDontShowAgainButton);
        }
    }

    /// <summary>
    /// Chooses between resuming a saved world and starting the continent pick, then paints the map,
    /// applies event effects and any pending day change, and finally starts WorldMapPopUpRoutine
    /// unless the player is still picking a continent.
    /// </summary>
    void Start()
    {
        // A resumed game already has save dictionaries, so only the temp lists and city colours
        // are rebuilt and the routine counter is rewound to its first step.
        if (TG_Static.gameData.hasPickStartingContinent)
        {
            uiManager.HideChooseStartingContinentUI();

            state = MapState.WORLD;

            InitStaticTempListContinent();
            CheckCitiesLock();
            // -1 because WorldMapPopUpRoutine increments before its switch, so its first call runs
            // step 0.
            routineState = -1;
        }
        else //Choose Starting Continent
        {
            // A new game creates fresh save entries for every continent and city, all locked,
            // before the temp list is built from them.
            InitNewGameWorldMapData();
            InitStaticTempListContinent();
            state = MapState.PICK_STARTING_CONTINENT;
            uiManager.ShowChooseStartingContinentUI();
            List<string> tutorialList = TG_Static.localizer.TutorialListLocalization("worldMapTutorial/introduction");

            // The map stays unclickable until the tutorial's endAction re-enables it, so no
            // continent can be picked during the introduction.
            DisableAllMap();

            Action endAction = () => 
            {
                TG_PopUpManager.Instance.Hide();
                EnableAllMap();
                TG_Static.tutorialState = TG_Static.TutorialState.NONE;
            };

            TG_Static.tutorialState = TG_Static.TutorialState.TUTORIAL_INTRODUCTION;

            ShowTutorialPopUp(tutorialList, 0, endAction);
        }

        // City random seeds come from save data, so it must exist by now in either branch.
        InitCityRandomSeed();
        
        // Copies or reuses the city sprites and paints infection onto them.
        MakeMapInfected();

        // Runs each active event's world-map start hook once per scene entry.
        CheckEventEffect();

        // Applies a day increase flagged while the player was in another scene, then saves.
        CheckDayIncrease();

        uiManager.ChangeRealtimeMenuVisibility(true);
        uiManager.Init();
        uiManager.panicUI.SwitchPanicState(state);
        uiManager.AnimateProgressUI();

        // During the pick there is nothing to resolve yet; the routine first runs after btnInfect
        // is pressed.
        if (state != MapState.PICK_STARTING_CONTINENT)
        {
            // Keeps the map locked for the whole routine until step 2 or step 5 releases it.
            lockPlayerPanels = true;
            // Newly completed global missions are shown first, and the routine starts only when
            // that screen's callback fires.
            bool hasNewGlobalMission = TG_Static.temp.missionProgress.CheckGlobalMissionCompletion();
        
            if (hasNewGlobalMission == true)
            {
                realtimeRun = false;
        
                DisableAllMap();
                uiManager.ToggleDisablerPanel(true);
        
                TG_MissionCompletionManagerUI.Instance.Show(true, () => WorldMapPopUpRoutine());
            }
            else
            {
                WorldMapPopUpRoutine();
            }
        }

        // Registered once here. Cancelling the pick clears the chosen flag, so hover highlighting
        // resumes, hides the info panel and restores the chosen continent's city colours.
        btnCancelInfect.onClick.AddListener(() =>
        {
            startingPickFlagClick = 0;
            continentInfoPanel.gameObject.SetActive(false);

            if (lastCityImage)
            {
                TG_CityController lastCity = lastCityImage.GetComponent<TG_CityController>();
                for (int c = lastCity.continent.cities.Length - 1; c >= 0; c--)
                {
                    lastCity.continent.cities[c].GetComponent<Image>().color = cityNormalColor;
                }
            }

            EnableAllMap();
            TG_AudioManager.Instance.PlayAudioButton();
        });
    }

    /// <summary>
    /// Index of the step that WorldMapPopUpRoutine last ran: 0 labs, 1 city level-ups, 2 daily
    /// checks, 3 random events, 4 daily resources, 5 wrap-up.
    /// </summary>
    int routineState = -1;
    /// <summary>
    /// While true, each routine step re-disables the map and stops the timer, so intermediate
    /// popups cannot be bypassed.
    /// </summary>
    bool lockPlayerPanels = true;
    /// <summary>
    /// Advances one step each call; every step ends by calling this method again, directly or
    /// through a coroutine or a popup callback, so the steps always run in order and never overlap.
    /// </summary>
    void WorldMapPopUpRoutine() // The Order is important!
    {
        // Re-applied on every step because some steps can themselves enable the map or resume the
        // timer.
        if (lockPlayerPanels)
        {
            realtimeRun = false;

            DisableAllMap();
            uiManager.ToggleDisablerPanel(true);
        }

        // IncreaseDay sets the counter to 1, so a new day resumes at step 2 and skips the lab and
        // level-up checks.
        routineState++;

        switch (routineState)
        {
            // CheckResearchLabSpawn calls back here unless it started the lab tutorial, whose
            // endAction calls back instead.
            case 0:
                StartCoroutine(CheckResearchLabSpawn());
                break;
            // CheckCityLevelUp processes queued level-ups one city at a time and calls back here
            // only once the queue is empty and no victory occurred.
            case 1:
                CheckCityLevelUp();
                break;    
            // All three checks run before anything is shown, so the map can be released right away
            // when none of them produced an event. The daily check runs first because it must
            // precede the cure addition inside CheckDailyCureResearchIncrease.
            case 2:
                thereIsEvent= false;

                // Also computes panic points and zombie resources; returns true when a panic level
                // change will trigger continent news.
                thereIsDailyEvent = CheckDailyPointAndEvents();
                thereIsCureWarning = CheckDailyCureResearchIncrease();
                thereIsRandomEvent = CheckRandomEvents();

                if (thereIsCureWarning || thereIsRandomEvent || thereIsDailyEvent)
                {
                    thereIsEvent = true;
                }
                
                // With no event and no tutorial the map is unlocked now, and the remaining steps
                // run without locking it again.
                if (!thereIsEvent && TG_Static.tutorialState == TG_Static.TutorialState.NONE)
                {
                    EnableAllMap();

                    if (!isPausedFromInput)
                    {
                        realtimeRun = true;
                    }
                    else
                    {
                        realtimeRun = false;
                    }

                    uiManager.UpdateDayText(1);
                    TG_Static.gameData.lastLeveledUpCityNameList.Clear();
                    TG_Static.gameData.lastLeveledUpCityName = string.Empty;

                    uiManager.ToggleDisablerPanel(false);
                    lockPlayerPanels = false;
                }
                else
                {
                    realtimeRun = false;
            
                    DisableAllMap();
                    uiManager.ToggleDisablerPanel(true);
                    lockPlayerPanels = true;
                }

                // Clears the selected city so that a later ZoomToCity starts fresh.
                TG_Static.temp.currentCity = null;
            
                // Shows the daily lab cure gain, then any cure warning, and advances to step 3.
                StartCoroutine(ShowCureResearchIncrease());
            break;
            // Skipped unless a random event check ran today; when a cure warning was also raised
            // it defers to that warning.
            case 3:
                StartCoroutine(ShowRandomEvents());
            break;
            // Animates zombie gains and panic level-ups; it continues the routine itself unless
            // panic news will do so.
            case 4:
                ShowDailyResource();
            break;
            // Wrap-up: restart the sequence, release the map after an event day, or restore the
            // continent view and any pause remembered from entering a lab.
            case 5:

                // A panic news interrupt set this; rewinding to -1 replays every step, so events
                // that were unlocked meanwhile are handled in order.
                if (restartWorldMapLoop)
                {
                    routineState = -1;
                    restartWorldMapLoop = false;
                    WorldMapPopUpRoutine();
                }
                else if (thereIsEvent)
                {
                    // Reached after events were shown, so the map and timer released here replace
                    // the release that step 2 skipped.
                    EnableAllMap();
            
                    if(!isPausedFromInput)
                    {
                        realtimeRun = true;
                    }
                    else
                    {
                        realtimeRun = false;
                    }

                    uiManager.UpdateDayText(1);
                    uiManager.AnimateProgressUI();

                    TG_Static.gameData.lastLeveledUpCityNameList.Clear();
                    TG_Static.gameData.lastLeveledUpCityName = string.Empty;
            
                    uiManager.ToggleDisablerPanel(false);
                }
                else
                {
                    // When no event happened, a continent remembered in temp data is zoomed to
                    // instantly, so returning from another scene lands on the same continent view.
                    if(TG_Static.temp.currentContinent != null)
                    {
                        TG_ContinentController cont = GetContinentByName(TG_Static.temp.currentContinent);

                        if(cont != null)
                        {
                            ZoomInToContinent(cont, true);
                        }
                    }

                    // Restores the pause that was active when the player went to the lab, by
                    // toggling pause through the UI and refreshing the radar first when on the
                    // world view.
                    if(TG_Static.isWorldMapPausedWhenEnteringLab)
                    {
                        if(state == MapState.WORLD)
                        {
                            radarManager.UpdateRadar(TG_Static.timerDay, timerDayMax);
                        }

                        uiManager._RealtimePauseButtonDown();
                        TG_Static.isWorldMapPausedWhenEnteringLab = false;
                    }
                }
            break;
        }
    }

    /// <summary>
    /// Results of the step-2 checks, read later by steps 3 to 5 and by the panic coroutine.
    /// </summary>
    bool thereIsEvent = false;
    bool thereIsDailyEvent = false;
    bool thereIsCureWarning = false;
    bool thereIsRandomEvent = false;

    /// <summary>
    /// Waits until all pending research labs have been placed, then continues the routine unless
    /// the lab tutorial took over.
    /// </summary>
    IEnumerator CheckResearchLabSpawn()
    {
        yield return StartCoroutine(AddResearchLab());

        // The lab tutorial's endAction calls WorldMapPopUpRoutine itself, so calling it here too
        // would skip a step.
        if(TG_Static.tutorialState != TG_Static.TutorialState.TUTORIAL_RESEARCHLAB)
        {
            WorldMapPopUpRoutine();
        }

        yield return null;
    }

    /// <summary>
    /// Pops one city name from the saved level-up queue and animates it; the animation ends by
    /// calling this method again, so the queue drains one city at a time. When the queue is empty
    /// it checks for victory and advances the routine.
    /// </summary>
    void CheckCityLevelUp()
    {
        // An empty queue clears the flag, so the else branch runs even if the flag was left set.
        if(TG_Static.gameData.lastLeveledUpCityNameList.Count <= 0)
        {
            TG_Static.gameData.needToCheckCityLevelUp = false;
        }

        if (TG_Static.gameData.needToCheckCityLevelUp)
        {
            if(TG_Static.gameData.lastLeveledUpCityNameList != null && TG_Static.gameData.lastLeveledUpCityNameList.Count > 0)
            {
                // The popped name is kept in lastLeveledUpCityName while the city animates; step 2
                // clears both once the map is released.
                TG_Static.gameData.lastLeveledUpCityName = TG_Static.gameData.lastLeveledUpCityNameList[0];
                TG_Static.gameData.lastLeveledUpCityNameList.RemoveAt(0);

                LevelUpCity(GetCityByName(TG_Static.gameData.lastLeveledUpCityName));
            }   
        }
        else
        {
            // Ends the level-up animation state, except in the continent view where the player
            // should stay.
            if (state != MapState.CONTINENT)
            {
                state = MapState.WORLD;
            }

            // Check for Victory Condition
            if (!CheckVictoryCondition())
            {
                // On victory the scene changes instead, so the routine stops here.
                WorldMapPopUpRoutine();
            }
        }
    }

    /// <summary>
    /// Nested level-up used for neighbour cities; it sets the animation state and waits for the
    /// full level-up, with updateWorldMapRoutine usually false so the outer level-up keeps control
    /// of the routine.
    /// </summary>
    IEnumerator CheckCityLevelUp(TG_CityController city, bool updateWorldMapRoutine)
    {
        // Based on "CheckCityLevelUp(TG_CityController city)"
        state = MapState.ANIMATE_CITY_LEVELUP;

        yield return StartCoroutine(DoLevelUpCity(city, updateWorldMapRoutine));
    }

    /// <summary>
    /// Consumes a day increase flagged in save data: bumps the day, sets the three daily check
    /// flags for steps 2 to 4, runs each event's day-end hook and records the all-continents
    /// statistic. The radar bonus refresh and the save run whether or not a day was added.
    /// </summary>
    void CheckDayIncrease()
    {
        if (TG_Static.gameData.needToIncreaseDay)
        {
            TG_Static.gameData.needToIncreaseDay = false;
            TG_Static.gameData.day += 1;

            TG_Static.gameData.needToCheckCureIncrease = true;
            TG_Static.gameData.needToCheckDailyResource = true;
            TG_Static.gameData.needToCheckRandomEvent = true;

            // Iterates backwards so that an event removing itself from the list during
            // DayEndFunction does not shift unvisited entries.
            for (int i = TG_Static.temp.listEvent.Count - 1; i >= 0; i--)
            {
                TG_Static.temp.listEvent[i].DayEndFunction();
            }

            // Counted only on days when every continent reports itself infected.
            if(CheckIfAllContinentHasBeenInfected())
            {
                TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.INFECT_ALL_CONTINENTS, string.Empty), 1f);
            }
        }

        // Saving here makes the consumed flag and the new day persistent before any popup can
        // interrupt.
        radarManager.InitRadarBonus(continentList);
        TG_SaveLoadManager.SaveCurrentGameData();
    }

    // Update the resource based on the number of lab in each continent.
    // Lab bonus is only calculated when it reaches new day.
    // Also, before destroying the lab in the continent, it will records the previous bonus first.
    bool needToShowDailyResearch = false;
    /// <summary>
    /// Returns true only when today's lab cure gain crosses a cure warning threshold. The first
    /// AddCureFromLab call passes true and the display call in ShowCureResearchIncrease passes
    /// false.
    /// </summary>
    bool CheckDailyCureResearchIncrease() 
    {
        needToShowDailyResearch = false;
        bool hasResult = false;

        if (TG_Static.gameData.needToCheckCureIncrease)
        {
            TG_Static.gameData.needToCheckCureIncrease = false;

            needToShowDailyResearch = true;
            // Must run before CheckIfThereIsCureEvent so that the warning check sees the cure
            // value after today's lab gain.
            researchlabManager.AddCureFromLab(true);
            hasResult = CheckIfThereIsCureEvent();
        }
        else
        {
            needToShowDailyResearch = false;
        }

        return hasResult; 
    }


    bool needToShowRandomEvents = false;
    /// <summary>
    /// Rolls for a random event once per day and advances the random event day counter; the return
    /// value says whether an event will be shown in step 3.
    /// </summary>
    bool CheckRandomEvents()
    {
        needToShowRandomEvents = false;

        if (TG_Static.gameData.needToCheckRandomEvent)
        {
            TG_Static.gameData.needToCheckRandomEvent = false;

            // The roll happens before the day counter advances.
            bool result = randomEventManager.CheckForRandomEvent();
            randomEventManager.AddDayCounter();
            needToShowRandomEvents = true;

            return result;
        }
        else
        {
            needToShowRandomEvents = false;
        }

        return false;
    }


    /// <summary>
    /// Step 2 follow-up: when a daily lab gain happened, shows it and then either ends the game
    /// with victory at maximum cure or continues into CheckCureWarning; otherwise it advances the
    /// routine directly.
    /// </summary>
    IEnumerator ShowCureResearchIncrease()
    {
        if (needToShowDailyResearch)
        {
            // Returns true when the cure reached its maximum, which ends the run with the victory
            // scene and leaves the routine unfinished.
            bool isCureMaximized = researchlabManager.AddCureFromLab(false);

            if (isCureMaximized)
            {
                TG_Static.isWorldMapPausedWhenEnteringLab = false;
                TG_ChangeScreen.Instance.ChangeScreen("TG_VictoryScene", true, true);
            }
            else
            {
                CheckEventEffect();
                needToShowDailyResearch = false;

                // The one-second pause is only needed when labs exist to animate their gain.
                if (TG_Static.gameData.researchLabCityList.Count > 0)
                {
                    yield return new WaitForSeconds(1f);
                }

                CheckCureWarning();
            }
            
            uiManager.AnimateProgressUI();
        }
        else
        {
            WorldMapPopUpRoutine();
        }
    }

    /// <summary>
    /// Converts the cure to a floored whole percentage, for example 37.9 of a maximum of 100 gives
    /// 37, and asks the lab manager for a warning at that level without marking it shown.
    /// </summary>
    bool CheckIfThereIsCureEvent()
    {
        float currentProvenCure = TG_Static.gameData.GetCure();
        float percentage = (currentProvenCure / TG_Static.MAX_CURE) * 100f;
        int numPercentage = Mathf.FloorToInt(percentage);

        TG_EventContainer cureEvent = researchlabManager.GetCureWarningEvent(numPercentage, false);
        if (cureEvent != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same percentage as CheckIfThereIsCureEvent, but asks with true and records the percentage as
    /// seen, so that threshold's warning news appears only once.
    /// </summary>
    void CheckCureWarning()
    {
        float currentProvenCure = TG_Static.gameData.GetCure();
        float percentage = (currentProvenCure / TG_Static.MAX_CURE) * 100f;
        int numPercentage = Mathf.FloorToInt(percentage);

        TG_EventContainer cureEvent = researchlabManager.GetCureWarningEvent(numPercentage, true);
        if (cureEvent != null)
        {
            // The news callback continues the routine, so nothing continues it here.
            TG_Static.gameData.SetLastCureWarningSeen(numPercentage);
            realtimeRun = false;

            uiManager.resultScreenManager.SetVisibility(true);
            uiManager.resultScreenManager.ChangeStateToNews(cureEvent, true, false, () => WorldMapPopUpRoutine());
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.BREAKING_NEWS_AMOUNT, string.Empty), 1f);
        }
        else
        {
            WorldMapPopUpRoutine();
        }
    }



    /// <summary>
    /// Step 3: fires the random event unless a cure warning already used today's news slot, in
    /// which case it simply advances.
    /// </summary>
    IEnumerator ShowRandomEvents()
    {
        if (needToShowRandomEvents)
        {
            if(!thereIsCureWarning)
            {
                TriggerRandomEvent();
            }
            else
            {
                WorldMapPopUpRoutine();
            }

            yield return null;
        }
        else
        {
            WorldMapPopUpRoutine();
        }
    }

    /// <summary>
    /// Picks an event container and shows it either as global news or as news about a random
    /// unlocked continent; in both cases the news callback advances the routine. With no container
    /// it advances immediately.
    /// </summary>
    void TriggerRandomEvent()
    {
        TG_EventContainer targetContainer = randomEventManager.GetRandomEvent();
        if (targetContainer != null)
        {
            realtimeRun = false;
            uiManager.resultScreenManager.SetVisibility(true);

            List<TG_SO_Event> listEvent = null;
            
            // Global events use the plain news view; local ones are tied to a continent name drawn
            // from the unlocked continents.
            if(targetContainer.isGlobalEvent)
            {
                listEvent= uiManager.resultScreenManager.ChangeStateToNews(targetContainer, true, false, () => WorldMapPopUpRoutine());
            }
            else
            {
                string targetContinent = TG_Static.GetRandomUnlockedContinentName();
                listEvent = uiManager.resultScreenManager.StartContinentNews(targetContinent, targetContainer, () => WorldMapPopUpRoutine(), false);
            }
        
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.BREAKING_NEWS_AMOUNT, string.Empty), 1f);
        
            // The first event in the returned list becomes the active event, stored both in the
            // manager and in save data; the list must be non-empty here.
            randomEventManager.currentEventID = listEvent[0].eventID;
            TG_Static.gameData.currentEventID = randomEventManager.currentEventID;
        }
        else
        {
            WorldMapPopUpRoutine();
        }
    }

    /// <summary>
    /// Step 4: plays the zombie gains that CheckDailyPointAndEvents computed and starts the panic
    /// animations; when no daily event is pending it advances the routine itself.
    /// </summary>
    void ShowDailyResource()
    {
        if (needToShowDailyResource)
        {
            needToShowDailyResource = false;

            for (int i = continentList.Length - 1; i >= 0; i--)
            {
                TG_ContinentController continent = continentList[i];

                if (TG_Static.CheckIfContinentUnlocked(continent.name))
                {
                    if(TG_Static.tutorialState != TG_Static.TutorialState.TUTORIAL_DNA)
                    {
                        // lastZombieIncrease is reset each day in CheckDailyPointAndEvents, so
                        // only today's gain is animated.
                        if (continent.lastZombieIncrease > 0)
                        {
                            mapResourceManager.AnimateZombieResource(continent.lastZombieIncrease, TG_CharacterZombieType.Common, continent, continent.transform.position);
                        }
                    }
                }
            }

            // During the zombie-equip tutorial, panic animation and the routine are held back
            // until the tutorial finishes.
            if (TG_Static.tutorialState != TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP)
            {
                // Resets the shared continent cursor, tempContinentCheckPanicLevelUpIndex, so that
                // DoCheckContinentPanicLevelUp starts again from the first continent.
                tempContinentCheckPanicLevelUpIndex = 0;
                CheckContinentPanicLevelUp();
            }
        }

        // With a daily event, DoCheckContinentPanicLevelUp advances the routine after its news;
        // otherwise it is advanced here.
        if(TG_Static.tutorialState != TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP)
        {
            if(!thereIsDailyEvent)
            {
                WorldMapPopUpRoutine();
            }
        }
    }

    //This function is used to check the new event from resources, continent panic level, and city levelup. Return true if has new event.
    //WARNING: Please call CheckCityLevelUp first! because it will change the result of the function ResultManager.OnEventFinished !
    //The function must be called before AddCureFromLab! If not, it will have false positive result because the segmented event must be resolved first before showing the other event!
    bool needToShowDailyResource = false;
    /// <summary>
    /// Once per day, sums each unlocked continent's infection from its unlocked cities, converts it
    /// into panic points and zombie resource points, and grants zombies every third day. When no
    /// continent's panic level change would trigger news, the panic levels are raised here
    /// directly; otherwise the raise is deferred to DoCheckContinentPanicLevelUp. Returns true when
    /// such news is pending.
    /// </summary>
    bool CheckDailyPointAndEvents()
    {
        bool hasEvent = false;
        needToShowDailyResource = false;

        bool canShowZombieTutorial = false;

        // The flag is consumed immediately so that re-entering the scene the same day does not
        // grant points twice.
        if (TG_Static.gameData.needToCheckDailyResource)
        {
            TG_Static.gameData.needToCheckDailyResource = false;
            needToShowDailyResource = true;

            for (int i = continentList.Length - 1; i >= 0; i--)
            {
                TG_ContinentController continent = continentList[i];
                continent.lastPanicIncrease = 0;
                continent.lastZombieIncrease = 0;

                if (TG_Static.CheckIfContinentUnlocked(continent.name))
                {
                    TG_CitySaveData cityProgress;

                    int continentTotalInfectionProgress = 0;
                    // Save entries exist for every continent and city because Start either loaded
                    // them or created them in InitNewGameWorldMapData.
                    TG_ContinentSaveData continentSaveData = TG_Static.gameData.continentSaveDataDictionary[continent.name];

                    for (int j = continent.cities.Length - 1; j >= 0; j--)
                    {
                        TG_CityController cityController = continent.cities[j];
                        cityProgress = TG_Static.gameData.citySaveDataDictionary[cityController.cityData.cityName];

                        if (cityProgress.unlocked)
                        {
                            continentTotalInfectionProgress += cityProgress.GetCurrentTotalInfectionProgress();
                        }
                    }

                    // Destroyed continents no longer gain panic points.
                    if (!TG_Static.CheckIfContinentDestroyed(continent.name, false))
                    {
                        continentSaveData.pointToIncreasePanicLevel += TG_ContinentSaveData.CalculatePanicPoint(continentTotalInfectionProgress);
                    }

                    // Before the zombie-equip tutorial is seen, the first unlocked continent
                    // visited is primed with 1 infection point and a day counter of 3. The
                    // increment below then takes it to 4, so zombies are granted at once and the
                    // tutorial can trigger.
                    if (!TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP))
                    {
                        if (!canShowZombieTutorial)
                        {
                            canShowZombieTutorial = true;
                            continentSaveData.infectionPointForZombieResource = 1f;
                            continentSaveData.zombieResourceDayCounter = 3f;
                        }                            
                    }
                    else
                    {
                        // After the tutorial, a continent's infection accumulates as zombie
                        // resource points day after day.
                        continentSaveData.infectionPointForZombieResource += continentTotalInfectionProgress;
                    }

                    // The counter is frozen during the DNA tutorial, so no zombies are granted
                    // then.
                    if(TG_Static.tutorialState != TG_Static.TutorialState.TUTORIAL_DNA)
                    {
                        continentSaveData.zombieResourceDayCounter += 1;

                        if (continentSaveData.zombieResourceDayCounter >= 3)
                        {
                            // Produces the zombies to grant and the points they consume; for
                            // example a result of 2 adds 2 common zombies to the saved counter and
                            // subtracts subtractedValue from the continent's points.
                            TG_ContinentSaveData.CalculateZombieResourceForContinent(continentSaveData, out int result, out int subtractedValue);

                            if (result > 0)
                            {
                                continentSaveData.infectionPointForZombieResource -= subtractedValue;
                                continent.lastZombieIncrease = result;

                                TG_Static.gameData.zombieSaveDataList[TG_CharacterZombieType.Common].counter += result;

                                if (!TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP))
                                {
                                    TG_Static.tutorialState = TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP;
                                }
                            }

                            // The counter resets even when nothing was granted, so the next grant
                            // waits another three days.
                            continentSaveData.zombieResourceDayCounter = 0;
                        }
                    }

                    //Check Panic Level Change
                    if (continentSaveData.pointToIncreasePanicLevel >= 1 && !hasEvent)
                    {
                        // Only the first continent with a pending panic point is tested for news;
                        // once one has news, the others are checked later by
                        // DoCheckContinentPanicLevelUp.
                        hasEvent = uiManager.resultScreenManager.CheckIfContinentHasEvent(continent.name, 1); //Check if will show event
                    }
                }
            }

            //If no event, increase Panic Level in Save Data
            if (!hasEvent)
            {
                // With no news pending, each continent with at least one point spends one point to
                // gain one panic level now, and lastPanicIncrease lets the animation show it.
                if (TG_Static.tutorialState != TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP)
                {
                    for (int i = continentList.Length - 1; i >= 0; i--)
                    {
                        TG_ContinentController continent = continentList[i];

                        if (TG_Static.CheckIfContinentUnlocked(continent.name))
                        {
                            TG_ContinentSaveData continentSaveData = TG_Static.gameData.continentSaveDataDictionary[continent.name];

                            if (continentSaveData.pointToIncreasePanicLevel >= 1)
                            {
                                continentSaveData.pointToIncreasePanicLevel--;
                                uiManager.resultScreenManager.UpdatePanicLevelContinent(continent.name, 1);
                                continent.lastPanicIncrease = 1;
                            }
                        }
                    }
                }
            }
        }

        uiManager.CheckLabNotification();

        return hasEvent;
    }

    /// <summary>
    /// Linear interpolation: deltaValue * (currentTime / duration) + startValue. Called with 0 and
    /// 1 it gives the elapsed fraction of the day, for example 15 of 60 seconds gives 0.25.
    /// </summary>
    float TimerDayEasing(float currentTime, float startValue, float deltaValue, float duration)
    {
        return deltaValue * (currentTime / duration) + startValue;
    }

    /// <summary>
    /// Does nothing while updateFunction is null, which is the case before Awake has initialised
    /// and after Deactivate.
    /// </summary>
    void Update()
    {
        if(updateFunction != null)
        {
            updateFunction(Time.deltaTime);
        }
    }

    /// <summary>
    /// Per-frame work: advances the day timer on the world view, runs pointer hover and click
    /// detection in navigable states, and handles the back, pause and speed keys.
    /// </summary>
    void UpdateMap(float deltaTime)
    {
        if (state == MapState.WORLD)
        {
            if (realtimeRun)
            {
                //Day Counter
                if(TG_Static.gameData.hasInfectCity)
                {
                    // The timer starts only after the first city infection and runs at twice the
                    // frame delta at double speed.
                    TG_Static.timerDay += deltaTime * (!realtimeDoubleSpeed ? 1 : 2);
                    uiManager.UpdateDayBar(TimerDayEasing(TG_Static.timerDay, 0, 1, timerDayMax));

                    // Subtracting instead of zeroing keeps the overshoot; for example a 60-second
                    // day reached at 60.04 continues from 0.04.
                    if (TG_Static.timerDay >= timerDayMax)
                    {
                        TG_Static.timerDay -= timerDayMax;
                        EndDay();
                    }

                    // The radar follows the same day fraction as the day bar.
                    radarManager.UpdateRadar(TG_Static.timerDay, timerDayMax);
                }
            }
        }

        //Worldmap Click Detector & Highlight
        if (state == MapState.WORLD || state == MapState.CONTINENT || state == MapState.AREA || state == MapState.PICK_STARTING_CONTINENT)
        {
            // Hover runs in the four navigation states only, so overlays and animation states
            // ignore the pointer.
            CheckWorldMapHover();
        }        

        // Escape acts as Back only when a back button is showing, no popup is active and no screen
        // transition is running.
        if(Input.GetKeyDown(KeyCode.Escape) && uiManager.CheckIfBackButtonIsActive() && TG_PopUpManager.Instance.isActiveAndEnabled == false && TG_ChangeScreen.Instance.transitionController.gameObject.activeSelf == false)
        {
            uiManager._Back();
        }

        // Pause uses key down and speed uses key up; when both happen in one frame only the pause
        // is handled.
        if(Input.GetKeyDown(pausePlay))
        {
            uiManager._RealtimePauseButtonDown();
        }
        else if(Input.GetKeyUp(speedChange))
        {
            uiManager._RealtimeSpeedButtonDown();
        }
    }

    /// <summary>
    /// Counts continents whose destroyed check passes with true; when every one does, it switches
    /// to the cut-scene and returns true so the caller stops the routine. An empty continent list
    /// also counts as all destroyed.
    /// </summary>
    bool CheckVictoryCondition() //returns true if all continent is destroyed
    {
        bool isAllDestroyed = true;

        int c = 0;
        foreach (TG_ContinentController continent in continentList)
        {
            if(TG_Static.CheckIfContinentDestroyed(continent.name, true))
            {
                c++;
            }
            else
            {
                isAllDestroyed = false;
            }
        }

        //Checker
        if (isAllDestroyed)
        {
            TG_Static.isWorldMapPausedWhenEnteringLab = false;
            TG_ChangeScreen.Instance.ChangeScreen("TG_CutScene", true, true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Seeds every city controller from its saved seed, so procedural city details repeat across
    /// visits.
    /// </summary>
    void InitCityRandomSeed()
    {
        for (int i = continentList.Length - 1; i >= 0; i--)
        {
            TG_ContinentController continent = continentList[i];

            for (int j = continent.cities.Length - 1; j >= 0; j--)
            {
                TG_CityController cityController = continent.cities[j];

                cityController.InitRandomSeed(TG_Static.GetCitySaveData(cityController.cityData.cityName).randomSeed);
            }
        }
    }

    /// <summary>
    /// Places labs queued in save data and, on the first time labs appear, starts the lab tutorial
    /// without waiting for it.
    /// </summary>
    public IEnumerator AddResearchLab()
    {
        if (TG_Static.gameData.researchLabCityList.Count > 0)
        {
            yield return StartCoroutine(researchlabManager.AddResearchLabsOncity());

            if (!TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_RESEARCHLAB))
            {
                StartCoroutine(ShowResearchLabTutorial());
            }

            yield return null;
        }
        else
        {
            yield return null;
        }
    }

    /// <summary>
    /// Stops the timer, hides the footer, menu and back buttons, waits a second, then shows the lab
    /// tutorial pages. The UI is restored as soon as the popups are shown, and the map, timer and
    /// routine resume only when the last page's endAction runs.
    /// </summary>
    IEnumerator ShowResearchLabTutorial()
    {
        TG_Static.tutorialState = TG_Static.TutorialState.TUTORIAL_RESEARCHLAB;

        realtimeRun = false;
        
        DisableAllMap();

        uiManager.ShowHideFooter();
        uiManager.ChangeRealtimeMenuVisibility(false);
        uiManager.ShowHideBackButton(false);
        uiManager.ShowHideCityBackButton(false);

        yield return new WaitForSeconds(1f);

        List<string> tutorialList = TG_Static.localizer.TutorialListLocalization("worldMapTutorial/labWorldMapTutorial");
        Action endAction =  () => 
        {
            TG_PopUpManager.Instance.Hide();
            EnableAllMap();
            realtimeRun = true;
            TG_Static.tutorialState = TG_Static.TutorialState.NONE;

            WorldMapPopUpRoutine();
        };

        ShowTutorialPopUp(tutorialList, 0, endAction);

        uiManager.ShowHideMenu(true);
        uiManager.ShowHideFooter();
        uiManager.ChangeRealtimeMenuVisibility(true);
        uiManager.ShowHideBackButton(true);
        uiManager.ShowHideCityBackButton(true);

        // Marked as seen as soon as the tutorial is shown, so it will not be started again.
        TG_Static.gameData.SetSeenTutorial(TG_Static.TutorialState.TUTORIAL_RESEARCHLAB);
    }

    /// <summary>
    /// On the first visit in a session it gives every city a private sprite over a cloned texture,
    /// so infection painting never alters the shared asset, and stores it by city object name.
    /// Later visits reuse those sprites, repaint only unlocked continents and just reassign the
    /// sprite on locked ones.
    /// </summary>
    void MakeMapInfected()
    {
        if (TG_Static.temp.hasPaintWorldMap == false)
        {
            TG_Static.temp.cityLastInfectionProgress = new Dictionary<string, int>();
            TG_Static.temp.cityNumPixels = new Dictionary<string, int>();

            for (int i = continentList.Length - 1; i >= 0; i--)
            {
                int j;
                Sprite originalSprite;
                Sprite spriteCopy;
                TG_CityController newCityMapRef;
                TG_ContinentController newContinentRef = continentList[i];
                for (j = newContinentRef.cities.Length - 1; j >= 0; j--)
                {
                    newCityMapRef = newContinentRef.cities[j];

                    originalSprite = newCityMapRef.mapImage.sprite;
                    // Instantiate duplicates the texture, and the new sprite keeps the original
                    // rect and pivot so the city image looks unchanged until painted.
                    spriteCopy = Sprite.Create(UnityEngine.Object.Instantiate(originalSprite.texture), originalSprite.textureRect, originalSprite.pivot);
                    // Keyed by the GameObject name rather than the composed city name; Add
                    // requires each name to be unique, which the hasPaintWorldMap guard keeps to
                    // one fill per session.
                    TG_Static.temp.worldMapSpriteDict.Add(newCityMapRef.name, spriteCopy);

                    newCityMapRef.InitSprite(spriteCopy);
                    newCityMapRef.InitMakeMapInfected();
                }
            }
                
            TG_Static.temp.hasPaintWorldMap = true;
        }
        else
        {
            Sprite spriteRef;
            TG_CityController newCityMapRef;
            for (int i = continentList.Length - 1; i >= 0; i--)
            {
                int j;
                TG_ContinentController newContinentRef = continentList[i];
                // Locked continents keep their sprite unpainted.
                if (TG_Static.CheckIfContinentUnlocked(newContinentRef.name))
                {
                    for (j = newContinentRef.cities.Length - 1; j >= 0; j--)
                    {
                        newCityMapRef = newContinentRef.cities[j];

                        spriteRef = TG_Static.temp.worldMapSpriteDict[newCityMapRef.name];

                        newCityMapRef.InitSprite(spriteRef);
                        newCityMapRef.MakeMapInfected();
                    }
                }
                else
                {
                    for (j = newContinentRef.cities.Length - 1; j >= 0; j--)
                    {
                        newCityMapRef = newContinentRef.cities[j];

                        spriteRef = TG_Static.temp.worldMapSpriteDict[newCityMapRef.name];

                        newCityMapRef.InitSprite(spriteRef);
                    }
                }
            }
        }
    }

    //Init temp list of city save data for each continent
    void InitStaticTempListContinent()
    {
        // Built once per session: for each continent, the list of its cities' save data objects,
        // in reverse child order.
        if (TG_Static.temp.listContinent == null)
        {
            TG_Static.temp.listContinent = new Dictionary<string, List<TG_CitySaveData>>();

            for (int i = continentList.Length - 1; i >= 0; i--)
            {
                int j;
                List<TG_CitySaveData> newListCityMapRef;
                TG_CityController newCityMapRef;
                TG_ContinentController newContinentRef = continentList[i];
                newListCityMapRef = new List<TG_CitySaveData>();
                TG_Static.temp.listContinent.Add(newContinentRef.name, newListCityMapRef);

                for (j = newContinentRef.cities.Length - 1; j >= 0; j--)
                {
                    newCityMapRef = newContinentRef.cities[j];

                    newListCityMapRef.Add(TG_Static.GetCitySaveData(newCityMapRef.cityData.cityName));
                }
            }
        }
    }

    /// <summary>
    /// Runs each event's day-end hook, then advances the day at once if the current random event is
    /// still active. Otherwise CheckIfRandomEventActive has shown the closing news, and its
    /// callback advances the day later.
    /// </summary>
    void EndDay()
    {
        //End Day Event Effect
        for (int i = TG_Static.temp.listEvent.Count - 1; i >= 0; i--)
        {
            TG_Static.temp.listEvent[i].DayEndFunction();
        }

        //Check Random Event from Events list
        if (CheckIfRandomEventActive())
        {
            // Only reached while the random event is still active.
            IncreaseDay();
        }        
    }

    /// <summary>
    /// Starts a new day mid-session: sets the three daily check flags and re-enters the routine at
    /// step 2, skipping the lab and level-up steps.
    /// </summary>
    void IncreaseDay()
    {
        TG_Static.gameData.day += 1;
        TG_Static.gameData.needToCheckCureIncrease = true;
        TG_Static.gameData.needToCheckDailyResource = true;
        TG_Static.gameData.needToCheckRandomEvent = true;

        // The routine increments before switching, so 1 makes the next step run case 2.
        routineState = 1;
        lockPlayerPanels = true;

        radarManager.InitRadarBonus(continentList);

        WorldMapPopUpRoutine();
    }

    /// <summary>
    /// When the current random event has ended, it pauses the timer, swaps in its closing event,
    /// stores the closing container's name and an event id of -1 in save data, and shows the
    /// closing news whose callback calls IncreaseDay. Returns whether the event is still active.
    /// </summary>
    public bool CheckIfRandomEventActive()
    {
        bool isActive = randomEventManager.IsCurrentEventActive();

        if (!isActive)
        {
            realtimeRun = false;

            randomEventManager.currentEventContainer = randomEventManager.GetClosingEvent(randomEventManager.currentEventContainer);
            TG_Static.gameData.currentEventContainerDataName = randomEventManager.currentEventContainer.name;
            randomEventManager.currentEventID = -1;
            TG_Static.gameData.currentEventID = randomEventManager.currentEventID;

            uiManager.resultScreenManager.SetVisibility(true);
            uiManager.resultScreenManager.ChangeStateToNews(randomEventManager.currentEventContainer, true, false, () => IncreaseDay());
        }

        return isActive;
    }

    //Check City Button is Clicked
    int startingPickFlagClick = 0;

    /// <summary>
    /// Updates currentCityController from the pointer and applies hover colours and clicks
    /// according to the state: continent picking, world hover with zoom to a continent, or city
    /// hover within a continent or area.
    /// </summary>
    void CheckWorldMapHover()
    {
        currentCityController = SelectMap();

        // startingPickFlagClick is 0 while no continent is chosen, so highlights follow the
        // pointer; after a click it is 1 and the chosen continent stays highlighted until cancel
        // resets it.
        if (state == MapState.PICK_STARTING_CONTINENT)
        {
            // Clears the previous hover highlight every frame; the loop below re-applies it while
            // the pointer is still on that continent.
            if (lastCityImage && startingPickFlagClick == 0)
            {
                TG_CityController lastCity = lastCityImage.GetComponent<TG_CityController>();
                for (int c = lastCity.continent.cities.Length - 1; c >= 0; c--)
                {
                    lastCity.continent.cities[c].GetComponent<Image>().color = cityNormalColor;
                }
            }
            if (currentCityController != null)
            {
                // Each loop iteration overwrites lastCityImage, so afterwards it refers to one
                // city of this continent, which is enough to reach the continent again.
                if (startingPickFlagClick == 0)
                {
                    for (int s = currentCityController.continent.cities.Length - 1; s >= 0; s--)
                    {
                        lastCityImage = currentCityController.continent.cities[s].GetComponent<Image>();
                        lastCityImage.color = cityHighlithedColor;
                    }
                }
                // A click selects the continent under the pointer, clearing any earlier
                // selection's highlight first.
                if (Input.GetMouseButtonDown(0))
                {
                    if (startingPickFlagClick == 1)
                    {
                        TG_CityController lastCity = lastCityImage.GetComponent<TG_CityController>();
                        for (int c = lastCity.continent.cities.Length - 1; c >= 0; c--)
                        {
                            lastCityImage = lastCity.continent.cities[c].GetComponent<Image>();
                            lastCityImage.color = cityNormalColor;
                        }
                    }
                    // Captured in a local so the btnInfect closure keeps this continent even after
                    // currentCityController changes on later frames.
                    TG_CityController tmpCurrentCityController = currentCityController;
                    startingPickFlagClick = 1;
                    //Highlight City
                    for (int s = tmpCurrentCityController.continent.cities.Length - 1; s >= 0; s--)
                    {
                        lastCityImage = tmpCurrentCityController.continent.cities[s].GetComponent<Image>();
                        lastCityImage.color = cityHighlithedColor;
                    }

                    TG_AudioManager.Instance.PlayAudioButton();

                    SetupContinentInfo(tmpCurrentCityController.continent);

                    // Earlier listeners are removed so that only the latest selected continent is
                    // infected when the button is pressed.
                    btnInfect.onClick.RemoveAllListeners();
                    btnInfect.onClick.AddListener(() =>
                    {
                        continentInfoPanel.gameObject.SetActive(false);

                        TG_CitySaveData newCitySaveData;
                        int continentCitiesLength = tmpCurrentCityController.continent.cities.Length;
                        List<string> listCityToBeRemoved = new List<string>();

                        int i;

                        // Collects every city name of the continent, then removes random entries
                        // until two remain, so exactly two random cities start unlocked and
                        // infected (all of them if the continent has two or fewer).
                        for (i = 0; i < continentCitiesLength; i++)
                        {
                            listCityToBeRemoved.Add(tmpCurrentCityController.continent.cities[i].cityData.cityName);
                        }

                        //Remove it to random 2 city
                        int maxCount = 2;
                        // With 5 cities: i = 5 removes one of 5, i = 4 one of 4, i = 3 one of 3,
                        // leaving 2.
                        for (i = continentCitiesLength; i > maxCount; i--)
                        {
                            listCityToBeRemoved.RemoveAt(UnityEngine.Random.Range(0, i));
                        }

                        // Infection values depend on the continent unlock order, which for the
                        // first pick is the current nextContinentUnlockOrder.
                        for (i = listCityToBeRemoved.Count - 1; i >= 0; i--)
                        {
                            newCitySaveData = TG_Static.gameData.citySaveDataDictionary[listCityToBeRemoved[i]];
                            newCitySaveData.unlocked = true;
                            newCitySaveData.SetInfectionValues(TG_Static.gameData.nextContinentUnlockOrder);
                        }

                        // Records this continent's unlock order, then advances the counter so the
                        // next continent that unlocks gets the following order.
                        TG_Static.gameData.continentSaveDataDictionary[tmpCurrentCityController.cityData.continentName].continentUnlockOrder = TG_Static.gameData.nextContinentUnlockOrder;
                        TG_Static.gameData.nextContinentUnlockOrder++;

                        CheckCitiesLock();

                        // The state is switched to WORLD first, because ZoomInToContinent returns
                        // immediately in any other state.
                        state = MapState.WORLD;
                        ZoomInToContinent(tmpCurrentCityController.continent);
                        uiManager.panicUI.SwitchPanicState(state);
                        TG_Static.gameData.hasPickStartingContinent = true;
                        TG_Static.gameData.startTrackingGameStatistic = true;
                        uiManager.HideChooseStartingContinentUI();
                        uiManager.panicUI.SwitchPanicState(state);
                        uiManager.ShowHideBackButton(false);

                        // Disabled until Start's routine or a later step enables it;
                        // hasPickStartingContinent is now saved as true, so the next Start takes
                        // the resume branch.
                        DisableAllMap();

                        // The chosen continent's starting bonus is granted once, right after the
                        // pick.
                        tmpCurrentCityController.continent.continentBonus.GiveBonus();

                        TG_AudioManager.Instance.PlayAudioButton();
                    });

                    string continentName = tmpCurrentCityController.continent.name;
                    TG_AnalyticsManager.Instance.RegisterStartingContinentChoosen(continentName);
                }
            }
        }
        else if (state == MapState.WORLD)
        {
            // World hover is suspended while a zoom tween runs, so colours set by the zoom are not
            // overwritten mid-animation.
            if (!isZooming)
            {
                if (currentCityController)
                { // Hover

                    // Restores the previously hovered continent: unlocked, intact cities go back
                    // to the normal colour, and locked or destroyed ones get the locked colour.
                    if (lastCityImage)
                    {
                        TG_CityController lastCity = lastCityImage.GetComponent<TG_CityController>();
                        for (int c = lastCity.continent.cities.Length - 1; c >= 0; c--)
                        {
                            bool unlocked = TG_Static.gameData.citySaveDataDictionary[lastCity.continent.cities[c].cityData.cityName].unlocked;
                            bool isDestroyed = TG_Static.gameData.citySaveDataDictionary[lastCity.continent.cities[c].cityData.cityName].GetDestroyedStatus();

                            if (unlocked && !isDestroyed)
                            {
                                lastCity.continent.cities[c].GetComponent<Image>().color = cityNormalColor;
                            }
                            else
                            {
                                lastCity.continent.cities[c].ChangeLockedCityColor(false, 0);
                            }
                        }
                    }

                    // Highlights the unlocked cities of the hovered continent and gives locked
                    // ones their locked colour; lastCityImage ends up on one of its cities.
                    for (int c = currentCityController.continent.cities.Length - 1; c >= 0; c--)
                    {
                        bool unlocked = TG_Static.gameData.citySaveDataDictionary[currentCityController.continent.cities[c].cityData.cityName].unlocked;

                        lastCityImage = currentCityController.continent.cities[c].GetComponent<Image>();

                        if (unlocked)
                        {
                            lastCityImage.color = cityHighlithedColor;
                        }
                        else
                        {
                            currentCityController.continent.cities[c].ChangeLockedCityColor(false, 0);
                        }
                    }
                    // A click zooms into the hovered continent; ZoomInToContinent ignores
                    // continents with no unlocked city.
                    if (Input.GetMouseButtonDown(0) && !isZooming)
                    {
                        TG_AudioManager.Instance.PlayAudioButton();

                        //Zooming in to it
                        ZoomInToContinent(currentCityController.continent);
                    }
                }
                else if (lastCityImage)
                { // Not Hover
                    // With the pointer off every continent, the last highlight is reset once and
                    // lastCityImage is cleared so this branch does not repeat.
                    TG_CityController lastCity = lastCityImage.GetComponent<TG_CityController>();
                    for (int c = lastCity.continent.cities.Length - 1; c >= 0; c--)
                    {
                        bool unlocked = TG_Static.gameData.citySaveDataDictionary[lastCity.continent.cities[c].cityData.cityName].unlocked;
                        bool isDestroyed = TG_Static.GetCitySaveData(lastCity.continent.cities[c].cityData.cityName).GetDestroyedStatus();

                        if (unlocked)
                        {
                            if(isDestroyed)
                            {
                                lastCity.continent.cities[c].GetComponent<Image>().color = cityLockedColor;
                            }
                            else
                            {
                                lastCity.continent.cities[c].GetComponent<Image>().color = cityNormalColor;
                            }
                        }
                        else
                        {
                            lastCity.continent.cities[c].ChangeLockedCityColor(false, 0);
                        }
                    }

                    lastCityImage = null;
                }
            }
        }
        else
        { //CITY AREA STATE
            // CONTINENT and AREA hover works on single cities; only unlocked, intact cities are
            // highlighted, and a click zooms to a city only in the CONTINENT state.
            if (currentCityController != null)
            {
                if (!isZooming)
                {
                    bool unlocked = TG_Static.gameData.citySaveDataDictionary[currentCityController.cityData.cityName].unlocked;
                    bool isDestroyed = TG_Static.GetCitySaveData(currentCityController.cityData.cityName).GetDestroyedStatus();
                    if (unlocked && !isDestroyed)
                    {
                        Image tempCity = currentCityController.GetComponent<Image>();
                        // The highlight moves only when the pointer reaches a different city; the
                        // old one is reset to normal.
                        if (currentCityImage != tempCity)
                        {
                            lastCityImage = currentCityImage;
                            if (lastCityImage)
                            {
                                lastCityImage.color = cityNormalColor;
                            }
                            currentCityImage = tempCity;
                        }
                        currentCityImage.color = cityHighlithedColor;
                        if (Input.GetMouseButtonDown(0) && currentCityController && !isZooming)
                        {
                            TG_AudioManager.Instance.PlayAudioButton();

                            if (state == MapState.CONTINENT)
                            {

                                //Zooming in to it
                                ZoomToCity(currentCityController);
                            }
                        }
                    }
                    else if (isDestroyed)
                    {
                        // A destroyed city under the pointer is only tracked, and the previous
                        // city is faded to the unfocus colour.
                        Image tempCity = currentCityController.GetComponent<Image>();
                        if (currentCityImage != tempCity)
                        {
                            lastCityImage = currentCityImage;
                            if (lastCityImage)
                            {
                                lastCityImage.color = cityUnfocusColor;
                            }
                            currentCityImage = tempCity;
                        }
                    }
                    else
                    {
                        // A locked city is tracked without any colour change.
                        Image tempCity = currentCityController.GetComponent<Image>();
                        if (currentCityImage != tempCity)
                        {
                            lastCityImage = currentCityImage;
                            currentCityImage = tempCity;
                        }
                    }
                }
            }
            else
            {
                // Leaving all cities removes the highlight from the last one.
                if (currentCityImage != null && !isZooming)
                {
                    lastCityImage = currentCityImage;
                    currentCityImage = null;
                    if (lastCityImage)
                    {
                        lastCityImage.color = cityNormalColor;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Links the scene hierarchy: each continent's cities are its TG_CityController children, and
    /// each city is named "continentObject-cityObject", which becomes its key in the city save
    /// dictionary.
    /// </summary>
    void InitContinent()
    {
        for (int j = continentList.Length - 1; j >= 0; j--)
        {
            int i;

            TG_ContinentController continent = continentList[j];
            // Cities are taken from the hierarchy at runtime, so adding or removing a child object
            // changes the city set and its save keys.
            continent.cities = continent.GetComponentsInChildren<TG_CityController>();
            continent.InitContinent();

            for (i = continent.cities.Length - 1; i >= 0; i--)
            {
                TG_CityController citycontroller = continent.cities[i];

                citycontroller.cityData.cityName = continent.gameObject.name + "-" + citycontroller.gameObject.name;
                citycontroller.cityData.continentName = continent.gameObject.name;
                citycontroller.continent = continent;
                citycontroller.Init();
            }
        }
    }

    /// <summary>
    /// Creates fresh save entries for a new game: one per continent and one locked city entry per
    /// city, each with a random seed, and resets city colours.
    /// </summary>
    void InitNewGameWorldMapData()
    {
        TG_Static.gameData.continentSaveDataDictionary = new TG_Dictionary_string_TG_ContinentSaveData();
        TG_Static.gameData.citySaveDataDictionary = new TG_Dictionary_string_TG_CitySaveData();

        for (int j = continentList.Length - 1; j >= 0; j--)
        {
            int i;
            TG_ContinentController continent = continentList[j];
            TG_CityController city;

            //create save data for continent, with key: name of continent, with value: TG_ContinentSaveData
            TG_ContinentSaveData newContinentSaveData = new TG_ContinentSaveData();
            TG_Static.gameData.continentSaveDataDictionary[continent.name] = newContinentSaveData;

            //create save data for each cities in continent, with key: city name, with value: TG_CitySaveData
            for (i = continent.cities.Length - 1; i >= 0; i--)
            {
                city = continent.cities[i];
                // The seed is drawn from int.MinValue up to, but not including, int.MaxValue; the
                // city starts locked.
                TG_CitySaveData NewCitySaveData = new TG_CitySaveData(city.cityData.cityName, UnityEngine.Random.Range(int.MinValue, int.MaxValue), false);
                TG_Static.gameData.citySaveDataDictionary.Add(city.cityData.cityName, NewCitySaveData);

                city.GetComponent<Image>().color = cityNormalColor;
            }

            // Boss data is initialised per continent together with its fresh save entry.
            continent.InitBossData();
        }
    }

    /// <summary>
    /// Recolours the whole map from save data. On unlocked continents, destroyed cities fade to the
    /// locked colour, intact ones turn normal and move to the top of the draw order, locked ones
    /// get their locked colour, and every city is made clickable. Cities of locked continents fade
    /// to the lab or unfocus colour and keep their current raycast setting.
    /// </summary>
    void CheckCitiesLock()
    {
        for (int j = continentList.Length - 1; j >= 0; j--)
        {
            int i;
            TG_ContinentController continent = continentList[j];
            TG_CityController city;

            if (TG_Static.CheckIfContinentUnlocked(continent.name) == true)
            {
                for (i = continent.cities.Length - 1; i >= 0; i--)
                {
                    city = continent.cities[i];

                    bool unlocked = TG_Static.gameData.citySaveDataDictionary[city.cityData.cityName].unlocked;
                    bool isDestroyed = TG_Static.GetCitySaveData(city.cityData.cityName).GetDestroyedStatus();

                    if (unlocked == true)
                    {
                        if (isDestroyed == true)
                        {
                            city.GetComponent<Image>().DOColor(cityLockedColor, colorFadeSpeed);
                        }
                        else
                        {
                            city.GetComponent<Image>().color = cityNormalColor;
                            // Moving intact cities last makes them draw, and receive raycasts,
                            // above overlapping destroyed or locked neighbours.
                            city.transform.SetAsLastSibling();
                        }
                    }
                    else
                    {
                        city.ChangeLockedCityColor(false, 0);
                    }
                    EnableMap(city.gameObject);
                }
            }
            else
            {
                for (i = continent.cities.Length - 1; i >= 0; i--)
                {
                    city = continent.cities[i];
                    if(city.hasLabInCity)
                    {
                        city.GetComponent<Image>().DOColor(cityLockedLabColor, colorFadeSpeed);
                    }
                    else
                    {
                        city.GetComponent<Image>().DOColor(cityUnfocusColor, colorFadeSpeed);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear search over all cities by composed name; returns null when there is no match.
    /// </summary>
    public TG_CityController GetCityByName(string cityName)
    {
        for (int j = continentList.Length - 1; j >= 0; j--)
        {
            int i;
            TG_ContinentController continent = continentList[j];
            for (i = continent.cities.Length - 1; i >= 0; i--)
            {
                if (continent.cities[i].cityData.cityName == cityName)
                {
                    return continent.cities[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Linear search by continent GameObject name; returns null when there is no match.
    /// </summary>
    public TG_ContinentController GetContinentByName(string continentName)
    {
        for (int i = continentList.Length - 1; i >= 0; i--)
        {
            if (continentList[i].name == continentName)
            {
                return continentList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Turning off raycastTarget makes the graphic raycaster ignore the city, so it can be neither
    /// hovered nor clicked.
    /// </summary>
    void DisableMap(GameObject cityMapGo)
    {
        Image cityImage = cityMapGo.GetComponent<Image>();
        cityImage.raycastTarget = false;
    }

    void EnableMap(GameObject cityMapGo)
    {
        Image cityImage = cityMapGo.GetComponent<Image>();
        cityImage.raycastTarget = true;
    }

    /// <summary>
    /// Raycasts the UI under the mouse and walks the hits in the order the raycaster returns them.
    /// A hit tagged uiInfo blocks the map and returns null. A hit tagged map returns its city only
    /// if the sprite pixel under the pointer is not fully transparent, so clicks in a city's
    /// transparent corners fall through to the next hit.
    /// </summary>
    TG_CityController SelectMap()
    {
        pointerEvData.position = Input.mousePosition;
        rayCastResultList.Clear();

        graphicRaycaster.Raycast(pointerEvData, rayCastResultList);

        Image detectedImage;
        RaycastResult hit;
        int rayCastResultListLength = rayCastResultList.Count;
        if (rayCastResultListLength > 0)
        {
            for (int i = 0; i < rayCastResultListLength; i++)
            {
                hit = rayCastResultList[i];
                if (hit.gameObject.tag == "uiInfo")
                {
                    return null;
                }
                else if (hit.gameObject.tag == "map")
                {
                    // The sprite texture must be readable on the CPU for GetPixel to work.
                    detectedImage = hit.gameObject.GetComponent<Image>();

                    Texture2D tex = detectedImage.sprite.texture;
                    Rect detectedRect = detectedImage.rectTransform.rect;
                    Vector2 pos;
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(detectedImage.rectTransform, pointerEvData.position, Camera.main, out pos);
                    // Maps the local point into texture pixels; for example with a rect starting
                    // at x -50 and 100 wide, and a 200-pixel-wide texture rect, a local x of 0
                    // gives (0 + 50) * 200 / 100 = 100.
                    float x = Mathf.Clamp((int)((pos.x - detectedRect.x) * detectedImage.sprite.textureRect.width / detectedRect.width), 0f, detectedImage.sprite.textureRect.width);
                    float y = Mathf.Clamp((int)((pos.y - detectedRect.y) * detectedImage.sprite.textureRect.height / detectedRect.height), 0f, detectedImage.sprite.textureRect.height);
                    
                    // Offsets by the sprite's texture rect origin, so sprites packed into a larger
                    // texture sample their own region.
                    x += detectedImage.sprite.textureRect.position.x;
                    y += detectedImage.sprite.textureRect.position.y;
                    Color c = tex.GetPixel((int)x, (int)y);

                    //Detect if map is hit
                    if (c.a > 0f)
                    {
                        return detectedImage.GetComponent<TG_CityController>();
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Shakes the map, plays the explosion sound and shows the explosion animation at the city,
    /// with the nuclear variant selected through the isNuked animator flag. The effect is destroyed
    /// after 1.5 seconds.
    /// </summary>
    IEnumerator DoSpawnExplosionOnDestroyed(Vector3 position, bool nuclearEffect = false)
    {
        uiManager.ShakeWorldMap();
        TG_AudioManager.Instance.PlayAudioExplosion();

        GameObject cityDestroyedExplosionObject = Instantiate(cityDestroyedExplosionPrefab, position, Quaternion.identity, transform);
        cityDestroyedExplosionObject.GetComponent<Animator>().SetBool("isNuked", nuclearEffect);

        yield return new WaitForSeconds(1.5f);

        Destroy(cityDestroyedExplosionObject);

        yield return null;
    }

    /// <summary>
    /// Sets the animation state, which stops hover and the day timer, then starts the level-up
    /// coroutine with updateWorldMapRoutine left at true.
    /// </summary>
    void LevelUpCity(TG_CityController city) // Called a every step of the process (Check,  Infect Neighbours, Unlock Neighbours)
    {
        state = MapState.ANIMATE_CITY_LEVELUP;

        StartCoroutine(DoLevelUpCity(city));
    }

    /// <summary>
    /// Two paths. A city at level 4 or above gets an explosion, extra infection in its neighbours,
    /// a repaint and unlocked neighbours, then continues through the lab manager or
    /// CheckCityLevelUp. A lower level shows the level-up flash and continues in
    /// AnimateCityLevelUpComplete.
    /// </summary>
    IEnumerator DoLevelUpCity(TG_CityController city, bool updateWorldMapRoutine = true)
    {
        TG_CitySaveData cityProgress = TG_Static.gameData.citySaveDataDictionary[city.cityData.cityName];

        if (cityProgress.cityLevel >= 4) // Even if destroyed by Player, cityLevel must be increased to zero or the city wont spread anymore
        {
            // Shown only on the first level-up when the tutorial is enabled; the TUTORIAL_DNA
            // state also stops DoUnlockNeighboursCity from continuing the routine.
            if (showTutorial && !TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_DNA))
            {
                uiManager.ShowHideFooter();
                uiManager.ChangeRealtimeMenuVisibility(false);
                uiManager.ShowHideBackButton(false);
                uiManager.ShowHideCityBackButton(false);

                TG_Static.tutorialState = TG_Static.TutorialState.TUTORIAL_DNA;
            }

            yield return new WaitForSeconds(0.75f);

            Vector3 position = city.transform.position;
            // The explosion, neighbour infection and neighbour unlock run strictly in sequence
            // because each one waits for the previous coroutine.
            yield return StartCoroutine(DoSpawnExplosionOnDestroyed(position, cityProgress.destroyedByNuclear));
            yield return StartCoroutine(AddAdditionalInfectionAdjacentRegion(city));
            city.MakeMapInfected();
            yield return StartCoroutine(DoUnlockNeighboursCity(city, false));

            // Destroying a lab city hands continuation to the lab manager instead of draining the
            // level-up queue here.
            if(TG_Static.gameData.researchLabCityList.ContainsKey(city.cityData.cityName))
            {
                researchlabManager.CheckIfCityRecentlyDestroyed();
            }
            else
            {
                CheckCityLevelUp();
            }
        }
        else
        {
            //Initiate
            if (!spawnedcityLevelupGFX)
            {
                // Created on the first level-up and parented to this map; later calls reposition
                // it and restore full alpha after the previous fade.
                spawnedcityLevelupGFX = Instantiate(cityLevelupGFXPrefab, this.transform, false);
                spawnedcityLevelupGFX.transform.position = city.transform.position;
            }
            else
            {
                spawnedcityLevelupGFX.transform.position = city.transform.position;
                spawnedcityLevelupGFX.SetActive(true);
                spawnedcityLevelupGFX.GetComponent<Image>().color = Color.white;
            }

            if (showTutorial && !TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_DNA))
            {
                uiManager.ShowHideFooter();
                uiManager.ChangeRealtimeMenuVisibility(false);
                uiManager.ShowHideBackButton(false);
                uiManager.ShowHideCityBackButton(false);

                TG_Static.tutorialState = TG_Static.TutorialState.TUTORIAL_DNA;
            }

            //Animate
            yield return spawnedcityLevelupGFX.GetComponent<Image>().DOFade(0, .3f).SetDelay(.7f).WaitForCompletion();

            //Iterate
            yield return StartCoroutine(AnimateCityLevelUpComplete(city, spawnedcityLevelupGFX, updateWorldMapRoutine));
        }

        yield return null;
    }

    /// <summary>
    /// Adds one infection point, or two when the centre city held a lab, to each unlocked, intact
    /// neighbour below level 3. It levels a neighbour up when its progress reaches the level
    /// maximum and recursively animates that level-up. Neighbours are processed one after another,
    /// waiting for each nested animation.
    /// </summary>
    IEnumerator AddAdditionalInfectionAdjacentRegion(TG_CityController centerCity)
    {
        int labDestroyedBonus = 0;
        if(TG_Static.gameData.researchLabCityList.ContainsKey(centerCity.cityData.cityName))
        {
            labDestroyedBonus = 1;
        }

        for (int i = 0; i < centerCity.neighbours.Length; i++)
        {
            TG_CityController cityNeighbour = centerCity.neighbours[i];
            string cityName = cityNeighbour.cityData.cityName;
            TG_CitySaveData citySaveData = TG_Static.gameData.citySaveDataDictionary[cityName];

            if (!citySaveData.GetDestroyedStatus() && citySaveData.unlocked && citySaveData.cityLevel < 3)
            {
                // Progress is only added while not above the current level's maximum.
                if (citySaveData.infectionProgress <= citySaveData.GetCityInfectionMaxAtLevel(citySaveData.cityLevel)) //if infection progress is unfilled
                {
                    citySaveData.infectionProgress += 1;
                    citySaveData.infectionProgress += labDestroyedBonus;
                }

                // For example, with a level-1 maximum of 5 and progress 5, the point makes 6, or 7
                // with the lab bonus; that is at least 5, so the city reaches level 2 with 1 or 2
                // progress left over.
                bool cityLevelUp = citySaveData.infectionProgress >= citySaveData.GetCityInfectionMaxAtLevel(citySaveData.cityLevel); //progress bar check for level Up
                if (cityLevelUp)
                {
                    citySaveData.infectionProgress -= citySaveData.GetCityInfectionMaxAtLevel(citySaveData.cityLevel);
                    citySaveData.cityLevel++;

                    // Progress is cleared on reaching level 3 instead of carrying the remainder.
                    if(citySaveData.cityLevel == 3)
                    {
                        citySaveData.infectionProgress = 0;
                    }

                    // Recursive
                    yield return StartCoroutine(CheckCityLevelUp(cityNeighbour, false));
                }

                // Repainted even without a level-up, so the added infection shows on the sprite.
                cityNeighbour.MakeMapInfected();
            }
        }

        yield return null;
    }

    /// <summary>
    /// Hides the shared level-up flash, then unlocks the city's neighbours, passing on whether the
    /// routine should continue afterwards.
    /// </summary>
    IEnumerator AnimateCityLevelUpComplete(TG_CityController city, GameObject gfx, bool updateWorldMapRutine = true) // Called after Level Up Finish
    {
        spawnedcityLevelupGFX.SetActive(false);

        yield return StartCoroutine(DoUnlockNeighboursCity(city, updateWorldMapRutine));
    }

    /// <summary>
    /// Unlocks each locked neighbour one at a time with a flash and a mask-and-scale pulse, then
    /// recolours the map, grants DNA for the levels gained since the last grant and, unless told
    /// otherwise or a DNA tutorial is active, returns to the world state and continues the level-up
    /// queue.
    /// </summary>
    IEnumerator DoUnlockNeighboursCity(TG_CityController centerCity, bool updateWorldMapRutine = true)
    {
        int numCityNeedToUnlock = 0;
        // The masked panel is shown opaque during the unlocks and faded out after them.
        maskedPanel.GetComponent<CanvasGroup>().alpha = 1f;
        maskedPanel.SetActive(true);
        //UnlockCityNeighbours
        for (int i = centerCity.neighbours.Length - 1; i >= 0; i--)
        {
            TG_CityController targetCity = centerCity.neighbours[i];
            TG_CitySaveData citySaveData = TG_Static.gameData.citySaveDataDictionary[targetCity.cityData.cityName];

            // Only locked neighbours are processed, so a neighbour that is already unlocked adds
            // no animation time.
            if (!citySaveData.unlocked)
            {
                numCityNeedToUnlock++;

                //set continent unlock order for increasing infection rate

                if (!TG_Static.CheckIfContinentUnlocked(targetCity.cityData.continentName)) //no other city has been unlocked in that same continent
                {
                    //if never been discovered
                    TG_ContinentSaveData continentSaveData = TG_Static.gameData.continentSaveDataDictionary[targetCity.cityData.continentName];
                    // The first city unlocked in a continent gives that continent the next unlock
                    // order, which sets the infection values of every city later unlocked there.
                    continentSaveData.continentUnlockOrder = TG_Static.gameData.nextContinentUnlockOrder; //update continent unlock order
                    citySaveData.SetInfectionValues(TG_Static.gameData.nextContinentUnlockOrder); //based on continent unlock order, get the infection progress & max progress
                    TG_Static.gameData.nextContinentUnlockOrder++;
                }
                else
                {
                    citySaveData.SetInfectionValues(TG_Static.gameData.continentSaveDataDictionary[targetCity.cityData.continentName].continentUnlockOrder);
                }

                // Unlock!
                citySaveData.unlocked = true;
                TG_AudioManager.Instance.PlayAudioRegionUnlock();

                //SPAWN GFX
                GameObject cityUnlockGFXGameObject = Instantiate(cityUnlockGFXPrefab, this.transform, false);

                cityUnlockGFXGameObject.transform.position = targetCity.transform.position;
                cityUnlockGFXGameObject.SetActive(true);
                cityUnlockGFXGameObject.GetComponent<Image>().DOFade(0, .3f).SetDelay(.5f).OnComplete(() =>
                {
                    Destroy(cityUnlockGFXGameObject);
                });

                //MASK STUFF FOR CITY
                RectTransform rt = targetCity.GetComponent<RectTransform>();

                Vector3 unscaled = rt.localScale;

                float xScale = unscaled.x;
                float yScale = rt.localScale.y;

                targetCity.GetComponent<Image>().color = cityNormalColor;
                // A clone of the city with the mask material is parented to the city for the
                // duration of the pulse and destroyed when the shrink finishes.
                var targetCityMask = Instantiate(targetCity.gameObject);
                targetCityMask.transform.position = targetCity.transform.position;
                targetCityMask.transform.SetParent(targetCity.gameObject.transform);
                targetCityMask.GetComponent<RectTransform>().localScale = rt.localScale;
                targetCityMask.GetComponent<Image>().material = maskMaterial;

                // The X and Y tweens run together; waiting on the Y tween waits for the whole
                // grow, then the whole shrink.
                rt.DOScaleX(xScale + offsetSizeX, timeScaleUp).SetEase(effectScaleUp);
                yield return rt.DOScaleY(yScale + offsetSizeY, timeScaleUp).SetEase(effectScaleUp).WaitForCompletion();

                rt.DOScaleX(xScale, timeScaleDown).SetEase(effectScaleDown);
                yield return rt.DOScaleY(yScale, timeScaleDown).SetEase(effectScaleDown).OnComplete(() =>
                {
                    Destroy(targetCityMask);
                }).WaitForCompletion();
            }
        }

        // MASK STUFF
        maskedPanel.GetComponent<CanvasGroup>().DOFade(0, .8f);

        // Waits for the panel fade only when something was unlocked.
        if (numCityNeedToUnlock > 0)
        {
            yield return new WaitForSeconds(.8f);
        }

        // Recolouring after all unlocks makes newly unlocked cities clickable and puts them in the
        // right colours.
        CheckCitiesLock();

        maskedPanel.SetActive(false);
        // ENDS HERE

        //Give resource
        TG_CitySaveData cityLevelSaveData = TG_Static.GetCitySaveData(centerCity.cityData.cityName);

        // DNA is granted only for cities not destroyed by a nuclear strike.
        if(!cityLevelSaveData.destroyedByNuclear) //city was not destroyed by nuclear
        {
            int DNAResource = 0;

            // Sums the levels gained since the last grant, skipping level 4; for example from
            // level 1 to 3 gives 3 + 2 = 5, and from 2 to 4 gives only 3.
            for(int j = cityLevelSaveData.cityLevel; j > cityLevelSaveData.lastCityLevel; j--)
            {
                if (j != 4)
                {
                    DNAResource += j;
                }
            }

            if(DNAResource > 0)
            {
                mapResourceManager.AnimateDNAResource(DNAResource, centerCity, centerCity.transform.position);
            }     
        }

        // Records the granted level so each level pays DNA once.
        cityLevelSaveData.lastCityLevel = cityLevelSaveData.cityLevel;
        // ENDS HERE

        if(TG_Static.tutorialState != TG_Static.TutorialState.TUTORIAL_DNA)
        {
            if(updateWorldMapRutine == true)
            {
                // Check if there is another thing happening

                state = MapState.WORLD;

                CheckCityLevelUp();
            }
        }
    }

    /// <summary>
    /// Grants DNA equal to the city's current level and, unless the DNA tutorial is active,
    /// continues draining the level-up queue.
    /// </summary>
    public void UpdateWorldMapRotine(TG_CityController centerCity)
    {
        int citylevel = TG_Static.GetCitySaveData(centerCity.cityData.cityName).cityLevel;
        mapResourceManager.AnimateDNAResource(citylevel, centerCity, centerCity.transform.position);

        if(TG_Static.tutorialState != TG_Static.TutorialState.TUTORIAL_DNA)
        {
            // Check if there is another thing happening
            CheckCityLevelUp();
        }
    }

    //Calculate point for Increase
    //Check for Increase
    void CheckContinentPanicLevelUp()
    {
        // When panic news is pending the map enters the panic animation state; the coroutine
        // continues from tempContinentCheckPanicLevelUpIndex, so calling this again after news
        // resumes with the next continent.
        if (thereIsDailyEvent)
        {
            SetState(MapState.ANIMATE_PANIC);
        }

        StartCoroutine(DoCheckContinentPanicLevelUp());
    }

    /// <summary>
    /// Walks the continents from the saved cursor, animating a panic icon for each one that gained
    /// or still owes panic. On a daily-event day it also spends a point and raises panic, stopping
    /// at the first continent that produces news. The news callback calls
    /// CheckContinentPanicLevelUp to resume.
    /// </summary>
    IEnumerator DoCheckContinentPanicLevelUp()
    {
        bool showingEvents = false;
        // The index is advanced before any yield or break, so a resumed run never repeats a
        // continent.
        while (tempContinentCheckPanicLevelUpIndex < continentList.Length)
        {
            TG_ContinentController continent = continentList[tempContinentCheckPanicLevelUpIndex];
            tempContinentCheckPanicLevelUpIndex++;
            TG_ContinentSaveData continentSaveData = TG_Static.gameData.continentSaveDataDictionary[continent.name];

            // A continent qualifies either with a point still owed (the deferred case) or with the
            // increase already applied today by CheckDailyPointAndEvents.
            if (continentSaveData.pointToIncreasePanicLevel >= 1 || continent.lastPanicIncrease > 0)
            {
                GameObject go = Instantiate(continentPanicUpGFX, this.transform, false);

                go.transform.position = continent.transform.position;
                go.SetActive(true);
                go.transform.localScale = new Vector3(0, 0, 0);

                go.transform.DOScale(1, .4f).SetEase(Ease.OutBack);
                go.transform.DOMoveY(go.transform.position.y + .2f, .7f);
                go.GetComponent<Image>().DOFade(0, .3f).SetDelay(.5f).OnComplete(() =>
                {
                    Destroy(go);
                });

                yield return new WaitForSeconds(0.8f);

                // Only on a daily-event day does this coroutine spend the point and raise panic;
                // otherwise CheckDailyPointAndEvents has already done it.
                if (thereIsDailyEvent)
                {
                    continentSaveData.pointToIncreasePanicLevel--;

                    TG_EventContainer globalEvent = uiManager.resultScreenManager.CheckEventAndUpdatePanicLevelContinent(continent.name, 1);
                    if (globalEvent != null)
                    {
                        realtimeRun = false;
                        uiManager.resultScreenManager.SetVisibility(true);
                        uiManager.resultScreenManager.StartContinentNews(continent.name, globalEvent, () => { CheckContinentPanicLevelUp(); }, true);
                        // After the news, step 5 replays the whole routine so that consequences of
                        // the panic change are processed.
                        restartWorldMapLoop = true;
                        uiManager.panicUI.SwitchPanicState(MapState.WORLD);
                        showingEvents = true;

                        break;
                    }
                }

                // The analytics name gets a "_worldmap" suffix and is reported with the current
                // day.
                string continentName = continent.name + "_worldmap";
                int dayElapsed = TG_Static.gameData.day;
                TG_AnalyticsManager.Instance.RegisterContinentPanicGained(continentName, dayElapsed);
            }
        }

        // When the walk completes with no news shown, the routine continues here on a daily-event
        // day; on other days ShowDailyResource already continued it.
        if (showingEvents == false)
        {
            if (tempContinentCheckPanicLevelUpIndex >= continentList.Length && TG_Static.tutorialState != TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP)
            {
                if(thereIsDailyEvent)
                {
                    // Keeps the settings or statistics view if the player opened one during the
                    // animation.
                    if (state != MapState.SETTING && state != MapState.STATISTIC)
                    {
                        SetStateToWorld();
                    }
                    WorldMapPopUpRoutine();
                }
            }
        }
    }

    /// <summary>
    /// Records the outgoing state before switching.
    /// </summary>
    public void SetState(MapState targetState)
    {
        prevState = state;
        state = targetState;
    }

    void SetStateToWorld()
    {
        SetState(MapState.WORLD);
    }

    /// <summary>
    /// Shows the current random event's news on request, pausing the timer and locking the map; the
    /// news callback returns to the world state. A random closing event is used if none is current.
    /// </summary>
    public void ShowCurrentRandomEventNews()
    {
        TG_EventContainer closingEventContainer = randomEventManager.currentEventContainer;

        // OLD? There won't be a case where it's null (from next update) (the button will be disable first)
        if(closingEventContainer == null)
        {
            closingEventContainer = randomEventManager.GetRandomClosingEvent();
        }

        realtimeRun = false;
        uiManager.resultScreenManager.SetVisibility(true);
        uiManager.resultScreenManager.ChangeStateToNews(closingEventContainer, false, false, () => SetStateToWorld());
        DisableAllMap();
    }

    /// <summary>
    /// Zooms from a continent into one city. It picks a target dot, greys and locks every city
    /// including this one, sets the population and main mission from the city level, centres the
    /// city at a quarter of the screen width, enters AREA and shows the city info and dot marker.
    /// </summary>
    public void ZoomToCity(TG_CityController cityController) // From AREA TO CITY
    {
        // Reset Temp Current City Dot
        TG_Static.temp.currentCity = cityController.cityData;
        // A random dot is chosen when the city has dots; otherwise a bare dot named after the city
        // is created so later code always has a target dot.
        cityController.cityData.targetDot = null;

        if (cityController.cityDots != null && cityController.cityDots.Length > 0)
        {
            cityController.cityData.targetDot = cityController.cityDots[UnityEngine.Random.Range(0, cityController.cityDots.Length)];
        }
        else // some city may not have prefab of map dot. add the city name to the dot name in that case
        {
            cityController.cityData.targetDot = new TG_CityDot();
            cityController.cityData.targetDot.name = cityController.cityData.cityName;
        }

        // Every city is made unclickable, the target included, because the area view has no map
        // interaction besides the back buttons.
        for (int c = continentList.Length - 1; c >= 0; c--)
        {
            TG_ContinentController continent = continentList[c];
            for (int i = continent.cities.Length - 1; i >= 0; i--)
            {
                TG_CityController city = continent.cities[i];

                if (city != cityController)
                {
                    city.GetComponent<Image>().DOColor(cityUnfocusColor, colorFadeSpeed);
                }

                DisableMap(city.gameObject);
            }
        }

        cityController.gameObject.SetActive(true);

        // Population is looked up by city level, so the level must be a valid index into
        // POPULATION_FOR_CITY_SIZE_TYPE.
        TG_Static.temp.currentCity.population = TG_Static.POPULATION_FOR_CITY_SIZE_TYPE[TG_Static.gameData.citySaveDataDictionary[TG_Static.temp.currentCity.cityName].cityLevel];

        int cityLevel = TG_Static.gameData.citySaveDataDictionary[TG_Static.temp.currentCity.cityName].cityLevel;
        string mainMissionValue = string.Empty;
        // At level 3 the main mission is a PERFECT_LEVEL mission with a target of 1, and the
        // population-based value is unused.
        if (cityLevel == 3)
        {
            int mainMissionCount = Mathf.RoundToInt((float)TG_Static.temp.currentCity.population);
            mainMissionValue = mainMissionCount.ToString();
            TG_Static.temp.currentCity.mainMission.SetMission(TG_GameStatisticType.PERFECT_LEVEL, string.Empty, false, 1.ToString(), TG_MissionData.ActivationType.MORE_EQUAL);
        }
        else
        {
            // Below level 3 the target is the population times 0.33 + level * 0.5 / 3; for example
            // a population of 1000 at level 2 gives round(1000 * 0.663) = 663 humans.
            float mainMissionMultiplier = (0.5f) / 3f;
            mainMissionValue = Mathf.RoundToInt(TG_Static.temp.currentCity.population * (0.33f + cityLevel * mainMissionMultiplier)).ToString();
            TG_Static.temp.currentCity.mainMission.SetMission(TG_GameStatisticType.KILL_HUMAN, string.Empty, false, mainMissionValue, TG_MissionData.ActivationType.MORE_EQUAL);
        }

        // Zoom container to clicked city
        Vector3 containerPosition = new Vector3(Screen.width / 4, Screen.height / 2);
        // Screen.width / 4 uses integer division, so the centre point is in whole pixels.
        CenterToTarget(continentContainer, cityController.GetComponent<RectTransform>(), containerPosition, ZOOM_IN_SCALE);

        cityController.GetComponent<RectTransform>().SetAsLastSibling();

        state = MapState.AREA;

        HideBossUI();
        researchlabManager.HideOtherLab(cityController.cityData.cityName);

        if (TG_Static.gameData.hasInfectCity == false)
        {
            // CITY AREA 
            uiManager.ToogleFooter(true);
        }

        researchlabManager.MakeAllLabIconTransparent();
        uiManager.ShowHideFooter();
        uiManager.panicUI.SwitchPanicState(state);
        uiManager.cityPanel.ShowCityInfo();
        uiManager.ShowHideBackButton(false);
        uiManager.ShowHideCityBackButton(true);

        //Spawn City Dot Icon
        if (cityController.cityData.targetDot != null)
        {
            // The dot marker is created once, placed at the dot's position converted from the
            // city's local space and moved to the top of the draw order.
            if(cityDotIconObject == null)
            {
                cityDotIconObject = Instantiate(cityDotIconPrefab, continentContainer.transform);
            }

            cityDotIconObject.GetComponentInChildren<Text>(true).text = cityController.cityData.targetDot.name;
            cityDotIconObject.transform.position = cityController.transform.TransformPoint(cityController.cityData.targetDot.pos);
            cityDotIconObject.transform.SetAsLastSibling();
            cityDotIconObject.SetActive(true);
        }
    }

    /// <summary>
    /// Zooms from the world to a continent. It ignores the call outside the WORLD state or when the
    /// continent has no unlocked city, and otherwise centres the continent at two thirds of the
    /// screen width, greys and locks the other continents, and colours the target's cities by
    /// status. instantZoom skips the tween.
    /// </summary>
    public void ZoomInToContinent(TG_ContinentController targetContinent, bool instantZoom = false) // From WORLD to CONTINENT
    {
        //Deactivate Line
        lineManager.gameObject.SetActive(false);

        // The line overlay is switched off before this check, so it is also off after an ignored
        // call until a later zoom tween turns it back on.
        if (state != MapState.WORLD)
        {
            return;
        }

        TG_Static.temp.currentContinent = targetContinent.name;

        // Check if its fully locked (lab only)
        TG_ContinentSaveData continentSaveData = TG_Static.gameData.continentSaveDataDictionary[targetContinent.name];

        // Scans for any unlocked city; i ends below 0 only if every city is locked.
        int i = targetContinent.cities.Length - 1;
        for(; i >= 0; i--)
        {
            if(TG_Static.gameData.citySaveDataDictionary[targetContinent.cities[i].cityData.cityName].unlocked)
            {
                break;
            }
        }

        if(i < 0)
        {
            return;
        }

        //Iterate
        currentContinentController = targetContinent;
        int c;

        Vector3 containerPosition = new Vector3(Camera.main.pixelWidth * 2 / 3, Camera.main.pixelHeight / 2);
        CenterToTarget(continentContainer, currentContinentController.GetComponent<RectTransform>(), containerPosition, ZOOM_IN_SCALE, instantZoom);

        for (int j = continentList.Length - 1; j >= 0; j--)
        {
            TG_ContinentController continent = continentList[j];
            if (continent != targetContinent)
            {
                for (i = continent.cities.Length - 1; i >= 0; i--)
                {
                    TG_CityController city = continent.cities[i];

                    Image cityImage = city.GetComponent<Image>();
                    cityImage.DOColor(cityUnfocusColor, colorFadeSpeed);

                    DisableMap(cityImage.gameObject);
                }
            }
            else
            {
                // Moves the focused continent to the last sibling index so it draws above the
                // others.
                continent.transform.SetSiblingIndex(continentList.Length - 1);
                for (c = continent.cities.Length - 1; c >= 0; c--)
                {
                    TG_CityController city = continent.cities[c];
                    bool unlocked = TG_Static.gameData.citySaveDataDictionary[city.cityData.cityName].unlocked;
                    bool isDestroyed = TG_Static.GetCitySaveData(city.cityData.cityName).GetDestroyedStatus();

                    if (unlocked && !isDestroyed)
                    {
                        city.GetComponent<Image>().DOColor(cityNormalColor, colorFadeSpeed);
                        EnableMap(city.gameObject);
                    }
                    else if (isDestroyed)
                    {
                        city.ChangeLockedCityColor(true, colorFadeSpeed);

                        // IMPORTANT : To make non-clickable map! Check TG_CityController "Awake" function for explanation!
                        DisableMap(city.gameObject);
                    }
                    else
                    {
                        city.ChangeLockedCityColor(true, colorFadeSpeed);
                        DisableMap(city.gameObject);
                    }
                }
            }
        }

        // The state changes immediately while the zoom tween is still running; isZooming keeps
        // hover off until the tween ends.
        state = MapState.CONTINENT;
        ShowBossUI();
        researchlabManager.ShrinkAllLabIcon();

        uiManager.ShowHideMenu(true);

        uiManager.panicUI.SwitchPanicState(state);
        uiManager.ShowHideBackButton(true);
        uiManager.ChangeRealtimeMenuVisibility(false);

        radarManager.StopRadar();
    }

    /// <summary>
    /// Tweens the container back to the origin at scale 1 over colorFadeSpeed, recolours the map as
    /// CheckCitiesLock does, and clears the remembered continent. The WORLD state, line overlay and
    /// radar are restored only when the scale tween completes.
    /// </summary>
    public void ZoomOutFromContinent()
    {
        lineManager.gameObject.SetActive(false);

        // Set here directly because this zoom does not go through CenterToTarget.
        isZooming = true;
        continentContainer.DOLocalMove(Vector3.zero, colorFadeSpeed);
        continentContainer.DOScale(1, colorFadeSpeed).OnComplete(() =>
        {
            ReturnToWorldMapAndSetPanicUI();
            lineManager.UpdateLine();
            lineManager.gameObject.SetActive(true);
            isZooming = false;
            radarManager.UpdateRadar(TG_Static.timerDay, timerDayMax);
        });

        // Clearing it stops step 5 of the routine from zooming back into this continent later.
        TG_Static.temp.currentContinent = null;

        // Same recolouring rules as CheckCitiesLock, but faded with tweens.
        for (int j = continentList.Length - 1; j >= 0; j--)
        {
            int i;
            TG_ContinentController continent = continentList[j];
            if (TG_Static.CheckIfContinentUnlocked(continent.name) == true)
            {
                for (i = continent.cities.Length - 1; i >= 0; i--)
                {
                    TG_CityController city = continent.cities[i];

                    bool unlocked = TG_Static.gameData.citySaveDataDictionary[city.cityData.cityName].unlocked;
                    bool isDestroyed = TG_Static.GetCitySaveData(city.cityData.cityName).GetDestroyedStatus();

                    if (unlocked == true)
                    {
                        if (isDestroyed == true)
                        {
                            city.GetComponent<Image>().DOColor(cityLockedColor, colorFadeSpeed);
                        }
                        else
                        {
                            city.GetComponent<Image>().DOColor(cityNormalColor, colorFadeSpeed);
                        }
                    }
                    else
                    {
                        city.ChangeLockedCityColor(true, colorFadeSpeed);
                    }

                    EnableMap(city.gameObject);
                }
            }
            else
            {
                for (i = continent.cities.Length - 1; i >= 0; i--)
                {
                    TG_CityController city = continent.cities[i];
                    if (city.hasLabInCity)
                    {
                        city.GetComponent<Image>().DOColor(cityLockedLabColor, colorFadeSpeed);
                    }
                    else
                    {
                        city.GetComponent<Image>().DOColor(cityUnfocusColor, colorFadeSpeed);
                    }
                }
            }
        }

        //Reset
        currentContinentController = null;

        HideBossUI();
        researchlabManager.ResetAllLabIcon();
        uiManager.ShowHideBackButton(false);
        uiManager.ChangeRealtimeMenuVisibility(true);
    }

    /// <summary>
    /// Back from an area returns to the current continent with its cities recoloured and clickable
    /// as in ZoomInToContinent, and hides the dot marker; back from a continent zooms out to the
    /// world.
    /// </summary>
    public void BackToPrevious()
    {
        if (state == MapState.AREA) // From CITY to CONTINENT
        {
            state = MapState.CONTINENT;

            // Re-centres using the same two-thirds point and zoom scale as ZoomInToContinent.
            Vector3 containerPosition = new Vector3(Screen.width * 2 / 3, Screen.height / 2);
            CenterToTarget(continentContainer, currentContinentController.GetComponent<RectTransform>(), containerPosition, ZOOM_IN_SCALE);

            for (int j = continentList.Length - 1; j >= 0; j--)
            {
                TG_ContinentController continent = continentList[j];
                if (continent == currentContinentController)
                {
                    for (int i = continent.cities.Length - 1; i >= 0; i--)
                    {
                        TG_CityController city = continent.cities[i];
                        TG_CitySaveData cityData = TG_Static.gameData.citySaveDataDictionary[city.cityData.cityName];

                        Image image = city.GetComponent<Image>();
                        bool unlocked = cityData.unlocked;
                        bool isDestroyed = cityData.GetDestroyedStatus();

                        if (unlocked)
                        {
                            if (isDestroyed)
                            {
                                image.DOColor(cityUnfocusColor, colorFadeSpeed);
                            }
                            else
                            {
                                image.DOColor(cityNormalColor, colorFadeSpeed);
                                EnableMap(image.gameObject);
                            }
                        }
                        else
                        {
                            city.ChangeLockedCityColor(true, colorFadeSpeed);
                            DisableMap(image.gameObject);
                        }
                    }
                }
            }

            // The marker exists here because ZoomToCity always sets a target dot and so always
            // creates it.
            cityDotIconObject.SetActive(false);
            researchlabManager.ShowAllLabICon();
            ShowBossUI();

            if (TG_Static.gameData.hasInfectCity == false)
            {
                uiManager.ToogleFooter(false);
            }

            uiManager.ShowHideMenu(true);
            uiManager.cityPanel.HideCityInfo();
            uiManager.ShowHideFooter();
            uiManager.panicUI.SwitchPanicState(state);
            uiManager.ShowHideBackButton(true);
        }
        else // From CONTINENT To WORLD // Zoom Out
        {
            ZoomOutFromContinent();
            researchlabManager.ShowAllLabICon();

            uiManager.ShowHideMenu(false);
            uiManager.ShowHideBackButton(false);
        }
    }

    void ReturnToWorldMapAndSetPanicUI()
    {
        state = MapState.WORLD;
        uiManager.panicUI.SwitchPanicState(state);
    }

    /// <summary>
    /// Moves and scales the container so that targetRect lands at screen point midPos at the given
    /// zoom. The target's position is measured under the final scale and the original transform is
    /// then restored, so the tweens start from the current view.
    /// </summary>
    void CenterToTarget(RectTransform containerRect, RectTransform targetRect, Vector3 midPos, float zoom = 1f, bool instantZoom = false)
    {
        // Dectivate Line
        lineManager.gameObject.SetActive(false);

        // The screen point is converted to world space and placed on the z = 0 plane.
        midPos = Camera.main.ScreenToWorldPoint(midPos);
        midPos.z = 0;

        Vector3 targetContainerPosition = Vector3.zero;

        // Get original position and scale for compare later
        Vector3 originalPosition = containerRect.localPosition;
        Vector3 originalScale = containerRect.localScale;

        // Applies the final zoom temporarily so that lossyScale matches the end state.
        containerRect.localScale = new Vector3(zoom, zoom, zoom);

        Vector3 midTarget = midPos;
        Vector3 targetInContainerPos = containerRect.InverseTransformPoint(targetRect.transform.position);
        // For example with the target at local (100, 0), a final world scale of 2 and midPos at
        // (3, 0), the container must move to (3 - 200, 0).
        targetContainerPosition = midTarget - (targetInContainerPos * containerRect.lossyScale.x);

        // Restoring the transform lets the tweens animate from the view the player currently sees.
        containerRect.localPosition = originalPosition;
        containerRect.localScale = originalScale;

        //Move it into that position
        float scaleDuration = 0f;
        float moveDuration = 0f;

        // An instant zoom uses zero-length tweens and does not set isZooming; the completion
        // callback still clears it.
        if (instantZoom == false)
        {
            scaleDuration = 0.4f;
            moveDuration = 0.3f;

            isZooming = true;
        }

        // Once the move completes, the local z is reset to 0.
        containerRect.DOMove(targetContainerPosition, moveDuration).OnComplete(() => {
            containerRect.localPosition = new Vector3(containerRect.localPosition.x, containerRect.localPosition.y, 0f);
        });

        // The line overlay returns and hover resumes once scaling completes.
        containerRect.DOScale(zoom, scaleDuration).OnComplete(() => {
            lineManager.UpdateLine();
            lineManager.gameObject.SetActive(true);
            isZooming = false;
        }); ;
    }

    /// <summary>
    /// Starts gameplay in the selected city. It chooses the map pool from the target dot, then the
    /// city, then the continent, keeps the maps matching the city size, picks one at random, resets
    /// the day timer and loads the game scene.
    /// </summary>
    public void InfectCity()
    {
        TG_Static.temp.ingameResult.cityLevelup = false;

        TG_Static.temp.currentContinent = null;
        TG_CitySaveData citySaveData = TG_Static.GetCurrentCitySaveData();
        TG_CityController cityController = GetCityByName(TG_Static.temp.currentCity.cityName);
        TG_MapData mapDataReference;
        TG_MapData[] maps;

        List<TG_MapData> mapDatas = new List<TG_MapData>();

        // The first non-empty pool wins.
        if(cityController.cityData.targetDot.maps != null && cityController.cityData.targetDot.maps.Length > 0)
        {
            maps = cityController.cityData.targetDot.maps;
        }
        else if(cityController.maps != null && cityController.maps.Length > 0)
        {
            maps = cityController.maps;
        }
        else
        {
            maps = cityController.continent.maps;
        }

        TG_MapSizeType tempMapSizeType;
        // Level 3 maps to the Big size; levels 0 to 2 are cast directly, so the size enum values
        // must line up with those levels.
        if (citySaveData.cityLevel == 3)
        {
            tempMapSizeType = TG_MapSizeType.Big;
        }
        else
        {
            tempMapSizeType = (TG_MapSizeType)citySaveData.cityLevel;
        }

        for(int c = maps.Length - 1; c >= 0; c--)
        {
            mapDataReference = maps[c];
            if (mapDataReference != null && mapDataReference.sizeType == tempMapSizeType)
            {
                mapDatas.Add(mapDataReference);
            }
        }

        // The pool must contain at least one map of the matching size, or indexing the empty list
        // throws.
        int randomMapData = UnityEngine.Random.Range(0, mapDatas.Count);
        TG_Static.temp.currentCity.mapData = mapDatas[randomMapData];
        TG_Static.timerDay = 0f;

        TG_Static.isWorldMapPausedWhenEnteringLab = false;

        TG_ChangeScreen.Instance.ChangeScreen("TG_GameScene", true, false);
    }

    /// <summary>
    /// Starts the current continent's boss city by loading the boss city data, resetting the day
    /// timer and loading the game scene; a continent must be focused.
    /// </summary>
    public void InfectBossCity()
    {
        TG_Static.temp.ingameResult.cityLevelup = false;

        TG_ContinentBossSetting bossSetting = currentContinentController.bossSetting;

        TG_Static.temp.currentCity = bossSetting.GetCityData();
        TG_Static.timerDay = 0f;

        TG_Static.isWorldMapPausedWhenEnteringLab = false;

        TG_ChangeScreen.Instance.ChangeScreen("TG_GameScene", true, false);
    }

    /// <summary>
    /// Places the continent info panel on the opposite horizontal quarter of the screen from the
    /// continent, plays a short pop, and fills the localized name and description.
    /// </summary>
    void SetupContinentInfo(TG_ContinentController currentContinent)
    {
        Vector3 pos = continentInfoPanel.position;
        pos = Camera.main.WorldToScreenPoint(pos);
        Vector3 Cont_pos = Camera.main.WorldToScreenPoint(currentContinent.myRectTransform.position);

        // A continent left of centre puts the panel at three quarters of the width, otherwise at
        // one quarter.
        if (Cont_pos.x < Screen.width / 2)
        {
            pos.x = Screen.width * 3 / 4;
        }
        else
        {
            pos.x = Screen.width / 4;
        }

        pos = Camera.main.ScreenToWorldPoint(pos);
        continentInfoPanel.position = pos;

        if (continentInfoPanel.gameObject.activeSelf == false)
            continentInfoPanel.gameObject.SetActive(true);
        // The pop scales the panel to 1.25 and back to 1, taking 0.125 seconds each way.
        DG.Tweening.Sequence s = DOTween.Sequence();
        s.Append(continentInfoPanel.DOScale(1.25f, .125f));
        s.Append(continentInfoPanel.DOScale(1f, .125f));
        s.Play();

        // Continent Name and Desc
        string continentNameStr = TG_Static.localizer.ContinentLocalization(currentContinent.locTextTag + "Name");
        if (continentNameText.text != continentNameStr)
        {
            continentNameText.text = continentNameStr;
        }

        // The description uses the bare localisation tag and the name uses the tag plus "Name";
        // the texts are assigned only when they change.
        string continentDescStr = TG_Static.localizer.ContinentLocalization(currentContinent.locTextTag);
        if (continentDescText.text != continentDescStr)
        {
            continentDescText.text = continentDescStr;
        }
    }

    /// <summary>
    /// Returns to the world state and hides the result screen.
    /// </summary>
    void CloseReward()
    {
        state = MapState.WORLD;
        uiManager.resultScreenManager.SetVisibility(false);
    }

    /// <summary>
    /// Calls each event's world-map start hook in list order.
    /// </summary>
    void CheckEventEffect()
    {
        //World Map Start Event Effect
        int eventCount = TG_Static.temp.listEvent.Count;
        for (int i = 0; i < eventCount; i++)
        {
            TG_Static.temp.listEvent[i].WorldMapStartFunction();
        }
    }

    /// <summary>
    /// Shows the boss panel for the focused continent once its infection reaches 30% of the unlock
    /// threshold, marks it secret below half of the threshold, and hides it otherwise.
    /// </summary>
    void ShowBossUI()
    {
        TG_ContinentBossSetting bossSetting = currentContinentController.bossSetting;
        TG_SO_HumanData bossHumanData = TG_Static.GetHumanByType(bossSetting.bossType);

        int currentInfectionProgress = currentContinentController.GetTotalInfection();
        int infectionToUnlock = bossSetting.infectionPointToUnlock;

        // For example a threshold of 10 shows the panel from 3 infection and keeps it secret below
        // round(5) = 5.
        int halfInfection = Mathf.RoundToInt(infectionToUnlock * 0.5f);

        Sprite bossIcon = bossHumanData.headFrontNormalSprites[0];
        // Splits camel-case type names into words, so a value named like FooBar becomes "Foo Bar".
        string bossName = Regex.Replace(bossHumanData.humanType.ToString(), "([a-z])([A-Z])", "$1 $2");
        string continentName = currentContinentController.gameObject.name;
        // Secret and defeated flags are passed to the panel, which decides how to present them.
        bool isSecret = currentInfectionProgress < halfInfection;
        bool isDefeated = TG_Static.gameData.continentSaveDataDictionary[continentName].isBossMapDestroyed;

        if (currentInfectionProgress >= infectionToUnlock * 0.3f)
        {
            TG_BossPanel.BossPanelParameter param = new TG_BossPanel.BossPanelParameter();
            param.isDefeated = isDefeated;
            param.isSecret = isSecret;

            param.icon = bossIcon;
            param.continentName = continentName;
            param.bossName = bossName;

            param.currentInfection = currentInfectionProgress;
            param.InfectionToUnlock = infectionToUnlock;

            param.buttonFunction = () => InfectBossCity();

            uiManager.bossPanel.gameObject.SetActive(true);
            uiManager.bossPanel.SetupBossPanel(param);
        }
        else
        {
            uiManager.bossPanel.gameObject.SetActive(false);
        }
    }

    void HideBossUI()
    {
        uiManager.bossPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns off raycasts for every city outside the given continent and leaves that continent
    /// unchanged.
    /// </summary>
    void DisableAllMapExceptThisContinent(TG_ContinentController continent)
    {
        for (int i = continentList.Length - 1; i >= 0; i--)
        {
            TG_ContinentController theContinent = continentList[i];
            if (theContinent != continent)
            {
                for (int j = theContinent.cities.Length - 1; j >= 0; j--)
                {
                    TG_CityController city = theContinent.cities[j];
                    DisableMap(city.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Makes every city unclickable; the routine, tutorials and popups call it while they own the
    /// screen.
    /// </summary>
    public void DisableAllMap()
    {
        for (int i = continentList.Length - 1; i >= 0; i--)
        {
            TG_ContinentController continent = continentList[i];
            for (int j = continent.cities.Length - 1; j >= 0; j--)
            {
                TG_CityController city = continent.cities[j];
                DisableMap(city.gameObject);
            }
        }
    }

    /// <summary>
    /// Restores clickability according to the state: in CONTINENT only the open continent, in
    /// PICK_STARTING_CONTINENT every city, otherwise every unlocked city.
    /// </summary>
    public void EnableAllMap()
    {
        TG_ContinentController continent;
        TG_CityController city;

        TG_ContinentController currentOpenedContinent = null;
        // In the continent view with no remembered continent, no continent matches, so nothing is
        // enabled.
        if(state == MapState.CONTINENT && TG_Static.temp.currentContinent != null)
        {
            currentOpenedContinent = GetContinentByName(TG_Static.temp.currentContinent);
        }

        for (int i = continentList.Length - 1; i >= 0; i--)
        {
            continent = continentList[i];

            bool canExecuteCode = true;
            if(state == MapState.CONTINENT && continent != currentOpenedContinent)
            {
                canExecuteCode = false;
            }

            if(canExecuteCode)
            {
                for (int j = continent.cities.Length - 1; j >= 0; j--)
                {
                    city = continent.cities[j];

                    // Outside the continent pick, locked cities stay unclickable.
                    if (state != MapState.PICK_STARTING_CONTINENT)
                    {
                        bool unlocked = TG_Static.gameData.citySaveDataDictionary[city.cityData.cityName].unlocked;
                        if (unlocked)
                        {
                            EnableMap(city.gameObject);
                        }
                    }
                    else
                    {
                        EnableMap(city.gameObject);
                    }
                }
            }            
        }
    }

    /// <summary>
    /// True only when every continent reports itself infected; with no continents it is also true.
    /// </summary>
    bool CheckIfAllContinentHasBeenInfected()
    {
        int infectedCities = 0;
        bool destroyedAll = true;

        for (int i = continentList.Length - 1; i >= 0; i--)
        {
            if (continentList[i].CheckIfHasBeenInfected() == false)
            {
                destroyedAll = false;
            }
            else
            {
                infectedCities++;
            }
        }

        return destroyedAll;
    }

    /// <summary>
    /// Clearing updateFunction stops Update from driving the map before the base deactivation runs.
    /// </summary>
    public override void Deactivate()
    {
        updateFunction = null;
        base.Deactivate();
    }
}
