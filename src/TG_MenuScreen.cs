/*
Purpose: Handling each scene for menu screen
*/
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class TG_MenuScreen : MonoBehaviour {

    /// <summary>
    /// Passed with lastStableVersion to TG_SaveLoadManager.LoadGameData for every slot loaded in
    /// InitSaveSlot.
    /// </summary>
    public bool deleteOldSaveData = true;

    #region VARIABLE

    [SerializeField]
    private Text versionText;


    [Header("Main Menu Button")]
    [SerializeField]
    private Button playButton;

    [SerializeField]
    private Button optionsButton;

    [SerializeField]
    private Button creditButton;

    [SerializeField]
    private Button backSaveButtons;

    [SerializeField]
    private Button backCreditButton;

    [SerializeField]
    private Button exitButton;

    [SerializeField]
    private GameObject UIMainMenu;

    [SerializeField]
    private GameObject UISaveMenu;

    [SerializeField]
    private TG_SettingMenu uISettingMenu;

    [SerializeField]
    private TG_CreditManager UICreditsMenu;

    [Header("SaveMenu")]

    [SerializeField]
    private GameObject SaveSlotContainer;

    [SerializeField]
    private GameObject SaveSlotPrefab;

    /// <summary>
    /// Mirrors TG_Static.maxAllStats: it is set from the flag in Awake and writes back to it
    /// through toggleMaxStatsDown.
    /// </summary>
    public Toggle toggleMaxStats;

    [SerializeField]
    private TG_DeleteNotifController deleteNotif;

    /// <summary>
    /// mapDataList below supplies the map for each background round; CreateMainMenuGameplay picks
    /// one entry at random, so it needs at least one entry.
    /// </summary>
    [Header("Main Menu Gameplay")]

    public List<TG_MapData> mapDataList;

    public List<TG_MapData> expoMapDataList;

    public TG_GameplayCamera gameplayCamera;

    public Light globalLight;

    public TG_MainMenuCamera mainMenuCamera;

    [SerializeField]
    private GameObject gameManagerMainMenuPrefab;

    /// <summary>
    /// Root of the current background gameplay instance, or null when none exists;
    /// ChangeLevelPeriodically relies on null to skip teardown on its first pass.
    /// </summary>
    private GameObject gameManagerMainMenuObject = null;

    /// <summary>
    /// Seconds each background map stays up before ChangeLevelPeriodically replaces it; measured in
    /// scaled time, so the count stops while a menu has set Time.timeScale to 0.
    /// </summary>
    [SerializeField]
    private float changeLevelTime = 30f;

    /// <summary>
    /// Slot index as a string, recorded by SaveSlotDown for an empty slot and used by
    /// _PlayUsingModifier to name the new save.
    /// </summary>
    private string currentSaveName;

    [Header("New Game plus")]

    [SerializeField]
    public TG_NewGamePlusUI newGamePlusUI;


    #region Old Save Data

    [Header("Delete Old Save Data")]
    public string lastStableVersion;

    #endregion
    #region Show Idle Trailer
    /// <summary>
    /// Timer before switching the scene to idle trailer
    /// </summary>
    float showIdleTrailerTimer;
    /// <summary>
    /// Save the time before switching scene to idle trailer
    /// </summary>
    [SerializeField]
    float initShowIdleTrailerTimer = 150;
    /// <summary>
    /// Saving the flag if already triggered timer or not
    /// </summary>
    bool isChangingSceneToIdleTrailer;

    #endregion

    private Coroutine mainMenuCreatorRoutine = null;


    #endregion

    /// <summary>
    /// Wires the menu buttons, loads every save slot, syncs the max-stats toggle and hooks up the
    /// New Game Plus panel; TG_Static is initialized first because every later step reads or writes
    /// its state.
    /// </summary>
    private void Awake()
    {
        // Init Static
        TG_Static.CheckInitialized();

        //=====
        //main menu button
        //=====
        #region Main Menu Button

        playButton.onClick.AddListener(_Start);
        optionsButton.onClick.AddListener(_Setting);
        creditButton.onClick.AddListener(_Credits);


        #endregion Main Menu Button

        //=====
        //options button
        //=====
        #region Setting Button

        uISettingMenu.backButton.onClick.AddListener(_BackToStart);


        #endregion Setting Button

        #region SaveMenu Button

        // The save menu, settings and credits back buttons all share _BackToStart, which closes
        // whichever of those panels is open.
        backSaveButtons.onClick.AddListener(_BackToStart);

        #endregion SaveMenu Button

        #region Credits Button

        backCreditButton.onClick.AddListener(_BackToStart);

        #endregion Credits Button

        //=====
        //exit button
        //=====
        #region Exit Button 

        exitButton.onClick.AddListener(_QuitGame); 

        #endregion

        // Slots are loaded into TG_Static.gameDataList here, before TG_Static.gameData is replaced
        // at the end of Awake.
        InitSaveSlot();
        versionText.text = "v " + Application.version;

        // The toggle is set from the flag before its listener is added, so this initial assignment
        // does not call toggleMaxStatsDown.
        if (TG_Static.maxAllStats)
        {
            toggleMaxStats.isOn = true;
        }
        else
        {
            toggleMaxStats.isOn = false;
        }

        toggleMaxStats.onValueChanged.AddListener(toggleMaxStatsDown);

        // Continue starts a new save with the chosen modifiers; Back returns to the save menu.
        newGamePlusUI.AssignContinueButtonFunction(_PlayUsingModifier);
        newGamePlusUI.AssignBackButtonFunction(_CloseNewGamePlusUI);

        // Replaces the active game data with TG_Static.tempData once the slot list has been
        // loaded.
        TG_Static.gameData = TG_Static.tempData;

        showIdleTrailerTimer = initShowIdleTrailerTimer;
    }

    void Start()
    {
        // Starts the endless background gameplay loop; its first round is built immediately
        // because no previous instance exists yet.
        StartCoroutine(ChangeLevelPeriodically(changeLevelTime));
    }

    // Update is called once per frame
    void Update()
    {
        // Escape acts as the back button of the open panel; the New Game Plus panel is checked
        // first, so when it is open Escape closes it and nothing else.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (newGamePlusUI.backButton.gameObject.activeInHierarchy == true)
            {
                newGamePlusUI.backButton.onClick.Invoke();
            }
            else if (backSaveButtons.gameObject.activeInHierarchy == true)
            {
                backSaveButtons.onClick.Invoke();
            }
        }

        // Any held key or mouse button, or any scroll, restarts the idle countdown.
        if (Input.anyKey || Input.mouseScrollDelta != Vector2.zero)
        {
            showIdleTrailerTimer = initShowIdleTrailerTimer;
        }

        // Time.deltaTime is scaled, so the countdown freezes while _Start, _Setting or _Credits
        // has set timeScale to 0; with the default 150, the idle trailer loads after 150 seconds
        // without input on the unpaused main menu.
        showIdleTrailerTimer -= Time.deltaTime;
        if (showIdleTrailerTimer <= 0)
        {
            showIdleTrailerTimer = initShowIdleTrailerTimer;
            isChangingSceneToIdleTrailer = true;
            TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen("TG_IdleTrailer", true, true);
        }

        newGamePlusUI.UpdateDefault();
    }

    /// <summary>
    /// Loops forever: tears down the previous background round if one exists, builds a new one,
    /// then waits levelTimer seconds.
    /// </summary>
    IEnumerator ChangeLevelPeriodically(float levelTimer)
    {
        // The wait objects are created once and reused on every cycle.
        var changeLevelDelay = new WaitForSeconds(levelTimer);
        var noiseTransitionDelay = new WaitForSeconds(0.3f);

        var waitForFixedUpdate = new WaitForFixedUpdate();

        while (true)
        {
            // If there's another map, we destroy them all
            if (gameManagerMainMenuObject != null)
            {
                // Play the noise transition
                mainMenuCamera.ForceNoiseTransition(1.5f);
                // The old map is destroyed only after 0.3 seconds, so the swap happens while the
                // noise transition is playing.
                yield return noiseTransitionDelay;

                // Destroy map holder
                Destroy(gameManagerMainMenuObject.GetComponent<TG_GameManagerMainMenu>().mapManager.mapHolder);

                // Destroy game manager
                Destroy(gameManagerMainMenuObject.GetComponent<TG_GameManagerMainMenu>());

                // Destroy game manager object
                Destroy(gameManagerMainMenuObject);

                // Clearing this field and the camera's game manager keeps both from pointing at
                // destroyed objects; Destroy takes effect at the end of the frame, hence the
                // fixed-update wait before the next round is built.
                gameManagerMainMenuObject = null;

                // Unassign game manager from camera
                mainMenuCamera.gameManager = null;

                // Wait a frame for everything to be cleanup
                yield return waitForFixedUpdate;
            }

            // Create new scene
            CreateMainMenuGameplay();

            // Wait for next level
            yield return changeLevelDelay;
        }
    }

    void CreateMainMenuGameplay()
    {
        // The prefab is placed at the origin; camera and light are assigned before InitMainMenu
        // runs, and the camera receives the borders only after init.
        gameManagerMainMenuObject = Instantiate(gameManagerMainMenuPrefab, Vector3.zero, Quaternion.identity);

        // Assign gameplay camera/light parameters
        TG_GameManagerMainMenu gmmm = gameManagerMainMenuObject.GetComponent<TG_GameManagerMainMenu>();

        gmmm.gamePlayCamera = gameplayCamera;
        gmmm.globalLight = globalLight;

        // Assign map data
        int randomIndex = Random.Range(0, mapDataList.Count);
        // Random.Range with ints excludes the upper bound, so with three maps the index is 0, 1 or
        // 2.
        gmmm.mapManager.mapData = mapDataList[randomIndex];

        gmmm.InitMainMenu();


        // Pass to camera
        mainMenuCamera.ChangeBorders(gmmm);

        // Call the GC to cleanup
        System.GC.Collect();
    }


    /// <summary>
    /// Loads one TG_GameData per save slot and creates its button; a null entry sends SaveSlotDown
    /// to the New Game Plus setup instead of loading.
    /// </summary>
    private void InitSaveSlot()
    {
        TG_Static.gameDataList = new TG_GameData[TG_Static.MAX_SAVE_SLOT];
        for (int i = 0; i < TG_Static.gameDataList.Length; i++)
        {
            TG_Static.gameDataList[i] = TG_SaveLoadManager.LoadGameData(i.ToString(), deleteOldSaveData, lastStableVersion);
            // worldPositionStays false keeps the prefab's local layout under the container.
            var slot = Instantiate(SaveSlotPrefab, SaveSlotContainer.transform, false).GetComponent<TG_SaveSlotController>();
            slot.Init(i);

            // slot is declared inside the loop body, so each lambda captures its own slot rather
            // than the last one created.
            slot.GetComponent<Button>().onClick.AddListener(() =>
            {
                SaveSlotDown(slot);
            });

            // Pressing delete registers the slot's DeleteButtonDown as the confirmation's Yes
            // action and shows the panel; the slot is only deleted on Yes.
            slot.deleteButton.onClick.AddListener(() =>
            {
                deleteNotif.AddYesButton(() => { slot.DeleteButtonDown(); });
                deleteNotif.deletePanel.SetActive(true);
                TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
            });

        }
    }

    /// <summary>
    /// Starts gameplay from TG_Static.gameData, first restoring Time.timeScale from the 0 set by
    /// _Start.
    /// </summary>
    void _Play()
    {
        Time.timeScale = 1;
        TG_Static.StartGame();

        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();

        string scene = "TG_WorldMapScene";
        bool destroyScene = true;

        // Only a new game can go to the tutorial, which loads with destroyScene false; every other
        // path loads the world map with destroyScene true.
        if (TG_Static.gameData.isNewGame == true)
        {
            bool isTutorialEnabled = TG_NewGamePlusManager.GetFeatureActivationStatusFromTempActivationData(TG_NewGamePlusType.TUTORIAL_STATUS, oneTimeOnly: false);

            if (isTutorialEnabled == true)
            {
                scene = "TG_GameTutorialScene";
                destroyScene = false;
                TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen(scene, true, destroyScene: destroyScene);
            }
            else
            {
                scene = "TG_WorldMapScene";
                destroyScene = true;
                TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen(scene, true, destroyScene: destroyScene);
            }
        }
        else
        {
            TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen(scene, true, destroyScene: destroyScene);
        }

        // Runs after the scene change is requested, with TG_Static.gameData already set by
        // SaveSlotDown or _PlayUsingModifier.
        TG_Static.initiateGameDataManager.Init(createNewSaveData: true);
    }
    /// <summary>
    /// Opens the save menu and pauses scaled time, which also halts the idle countdown and the
    /// background map cycle until _BackToStart or _Play sets timeScale back to 1.
    /// </summary>
    void _Start()
    {
        UIMainMenu.SetActive(false);
        UISaveMenu.SetActive(true);
        UIMainMenu.SetActive(false);
        
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
        Time.timeScale = 0;
    }

    void _Setting()
    {
        UIMainMenu.SetActive(false);
        uISettingMenu.gameObject.SetActive(true);
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
        Time.timeScale = 0;
    }
    void _Credits()
    {
        UIMainMenu.SetActive(false);
        UICreditsMenu._ShowCredit();
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
        Time.timeScale = 0;
    }

    /// <summary>
    /// Shared back action: resumes scaled time, closes whichever of settings, save menu or credits
    /// is active, and shows the main menu.
    /// </summary>
    void _BackToStart()
    {
        Time.timeScale = 1;

        if (uISettingMenu.gameObject.activeInHierarchy == true)
        {
            uISettingMenu.gameObject.SetActive(false);
        }
		
		if (UISaveMenu.activeInHierarchy == true)
		{
			UISaveMenu.SetActive(false);
		}

        if (UICreditsMenu.gameObject.activeInHierarchy == true)
        {
            UICreditsMenu._CloseCredit();
        }
        
        UIMainMenu.SetActive(true);
		TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
    }

    //este es el play para el NEW GAME+
    public void _PlayUsingModifier ()
	{
        // Reached through the New Game Plus continue button, which appears only after SaveSlotDown
        // has stored the empty slot's name.
        TG_Static.gameData = new TG_GameData(currentSaveName);
		
		_Play();
    }

    public void _CloseNewGamePlusUI ()
	{
        newGamePlusUI.gameObject.SetActive(false);
		UISaveMenu.SetActive(true);
    }

    public void _QuitGame()
    {
        Application.Quit();
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
    }

    //=======CALLBACK======

    public void SaveSlotDown(TG_SaveSlotController saveSlot)
    {
        // A null entry means the slot holds no save: its index becomes the save name and the New
        // Game Plus panel opens; otherwise the stored data becomes active and play starts at once.
        if (TG_Static.gameDataList[saveSlot.gameDataIndex] == null)
        {
            // Set currentSaveName
            currentSaveName = saveSlot.gameDataIndex.ToString();
            ShowNewGamePlusSetting();
        }
        else
        {
            TG_Static.gameData = TG_Static.gameDataList[saveSlot.gameDataIndex];
            _Play();
        }

        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
    }

    void toggleMaxStatsDown(bool val)
    {
        TG_Static.maxAllStats = val;
    }

    /// <summary>
    /// Swaps the save menu for the New Game Plus panel; _CloseNewGamePlusUI reverses this.
    /// </summary>
    void ShowNewGamePlusSetting()
    {

        UISaveMenu.SetActive(false);
        //Show New Game Plus UI
        newGamePlusUI.gameObject.SetActive(true);
        newGamePlusUI.Init();
    }
}
