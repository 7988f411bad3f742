/*
 * Runs the screen shown after a level and the news flashes that follow it, in the result scene and
 * on the world map. In the result scene, Init fills the header and the kill checkpoint and starts
 * CheckMissionResult. That coroutine works out the city infection and continent panic gains,
 * writes them into TG_Static.gameData, and then plays GetCityImage, DoAnimateKillFillBar,
 * DOAnimateAddCityLevel when the city levels up, and DoAnimateResultCoroutine. That last step ends
 * in CheckEvent, either directly or through the reward screen. News is shown through
 * ChangeStateToNews. ContinueBtnDown decides what comes next: a world panic increase,
 * destroyed-city or destroyed-continent news, pending continent or world event containers, and
 * finally mission completion or a return to the map. The coroutines share mutable state: the
 * pending event containers, the news callback, additionalPanicLevelIndex, and the skip flags
 * canSkip and isSkipping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System.Text;

/// <summary>
/// The same component runs in the result scene and on the world map, and several methods branch on
/// the active scene name to pick their behaviour and the reporter scale.
/// </summary>
public class TG_ResultScreenManager : MonoBehaviour
{
    /// <summary>
    /// Parent for the flying infection and panic icons created during the animations;
    /// HideNewsScreen hides it together with the reporter.
    /// </summary>
    [SerializeField] private GameObject newsScreen; 
    /// <summary>
    /// After a perfect result, ShowBodyBag is called on it with CheckEvent as the continuation, so
    /// the event chain resumes only after the reward screen finishes.
    /// </summary>
    [SerializeField] private TG_RewardScreenManager rewardScreen = null;
    [Header("Info UI Reference")]
    [SerializeField] private CanvasGroup infoStatsPanel;
    [SerializeField] private Text newsTitleText;
    [SerializeField] private Image cityImage;
    [SerializeField] private Image bigResultCityImage;
    [SerializeField] private GameObject resultImageMask;
    [SerializeField] private Text goldEarnedText;
    [SerializeField] private Text peopleInfectedText;
    [Space(5)]
    [SerializeField] private GameObject infectionProgressContainer;
    [SerializeField] private GameObject panicLevelContainer;
    /// <summary>
    /// One instance is created per cell, both in the city infection bar and in the continent panic
    /// bar.
    /// </summary>
    [SerializeField] private GameObject barPrefab;
    /// <summary>
    /// The low, medium and high fill sprites are picked for an infection cell by comparing its
    /// index with the cumulative thresholds maxLowInfectionLevel and maxMedInfectionLevel.
    /// </summary>
    [SerializeField] private Sprite lowInfectionFillSprite;
    [SerializeField] private Sprite medInfectionFillSprite;
    [SerializeField] private Sprite highInfectionFillSprite;
    [SerializeField] private Sprite panicFillSprite;
    [SerializeField] private Sprite barEmptySprite;
    [Space(5)]
    [SerializeField] private GameObject curePanel;
    [SerializeField] private Image curePanelBar;
    [SerializeField] private Text curePanelText;
    [Space(10)]
    [SerializeField] private CanvasGroup newsPanel;
    [SerializeField] private Image newsImage;
    /// <summary>
    /// Types out the news description; ContinueBtnDown calls CompleteText on it first, so a click
    /// finishes any text that is still being typed.
    /// </summary>
    [SerializeField] private UITextTypeWriter newsText;
    [SerializeField] private Text newsHeadlineText;
    [SerializeField] private Text newsResultText;
    [Header("Footer UI Reference")]
    [SerializeField]
    private Button continueButton;
    [SerializeField]
    private Button changeReporterButton;
    [SerializeField]
    private Text tickerText;
    /// <summary>
    /// Shown by Init when some unlocked reporter has not been shown yet, and hidden by the listener
    /// that the first click on the reporter button removes again.
    /// </summary>
    public GameObject newReporterNotificationIcon;


    /// <summary>
    /// Set from the current city in Init and by StartContinentNews; ChangeStateToNews passes it to
    /// TG_EventManager.AddNewEvent rather than its own continentName argument.
    /// </summary>
    string targetContinentName;
    /// <summary>
    /// Pending news to show on a later Continue click; set from the panic-threshold checks,
    /// consumed and cleared by StartContinentNews and StartWorldNews, and tested by ContinueBtnDown
    /// in that order.
    /// </summary>
    TG_EventContainer tempTargetEventContainerContinent;
    TG_EventContainer tempTargetEventContainerWorld;
    /// <summary>
    /// Position in TG_Static.temp.listEvent for CheckEvent; SetVisibility resets it to 0 on every
    /// call.
    /// </summary>
    int savedEventIndex;

    public TG_ReporterManager reporterManager;

    public RectTransform infectionIconRectTransform;
    public GameObject infectionProgressIcon, panicLevelIcon;
    public GameObject markerPanicEvent;

    public Image infectionProgressBarWhite;
    /// <summary>
    /// Cell images indexed by cell position; DoAnimateAddInfection recolours infection cells by
    /// index and DoAnimateResultCoroutine targets panic cells by panicLevelStart plus offset.
    /// </summary>
    private Image[] infectionProgressBarArr, panicLevelBarArr;

    /// <summary>
    /// Panel that shows the world panic bar during DoIncreasePanicLevelWorld; Init hides it.
    /// </summary>
    public TG_PanicLevelPanel progressAnimationPanel;
    public Image screenOverlay;

    /// <summary>
    /// Result shows the stats panel and News shows the news panel; ChangeStateToNews performs the
    /// only switch to News.
    /// </summary>
    enum State
    {
        Result,
        News,
    }

    State state;
    /// <summary>
    /// Set from the last argument of StartContinentNews; while true, the next Continue click runs
    /// the world panic increase instead of the normal news flow, and that coroutine clears it
    /// afterwards.
    /// </summary>
    private bool increasePanicLevelWorld;
    /// <summary>
    /// Keeps repeated Continue clicks from starting DoIncreasePanicLevelWorld twice; OnEnable and
    /// the end of that coroutine clear it.
    /// </summary>
    private bool isIncreasingPanicLevelWorld;
    /// <summary>
    /// Set at the end of a successful Init; an early return because TG_Static is not ready leaves
    /// it false, so a later Init call can still run.
    /// </summary>
    private bool hasBeenInitialized;
    /// <summary>
    /// Callback that RunNewsEndFUnction runs once when the news chain ends; each ChangeStateToNews
    /// call overwrites it, including with null.
    /// </summary>
    private Action newsEndFunction;

    /// <summary>
    /// News shown once when the visited city's enemy area is destroyed; the next field holds the
    /// one shown when the continent is destroyed.
    /// </summary>
    [SerializeField] TG_EventContainer cityDesroyedNews;
    [SerializeField] TG_EventContainer continentDestroyedNews;
    /// <summary>
    /// One-way flags set by ContinueBtnDown so that each destroyed check runs at most once; nothing
    /// in this class sets them back to false.
    /// </summary>
    [SerializeField] bool hasCheckCityDestroyedStats;
    [SerializeField] bool hasCheckContinentDestroyedStats;

    /// <summary>
    /// Left clicks skip the animations only while this is true; SkipAnimation and the result stage
    /// of DoAnimateResultCoroutine turn it off.
    /// </summary>
    private bool canSkip = true;

    [Header("Status Bar")]
    [SerializeField] private Slider killCheckpoint = null;
    /// <summary>
    /// The mission bars follow the kill fill only up to the checkpoint, while the full bars follow
    /// it to the end.
    /// </summary>
    [SerializeField] private Image missionBar = null;
    [SerializeField] private Image missionWhiteBar = null;
    [SerializeField] private Image fullBar = null;
    [SerializeField] private Image fullWhiteBar = null;
    [SerializeField] private Text peopleKilledNumberText = null;
    [SerializeField] private Text missionDescText = null;
    [SerializeField] private Text missionSuccessText = null;
    [SerializeField] private GameObject cityLevelUpText = null;
    [SerializeField] private GameObject cityDestroyedText = null;

    /// <summary>
    /// DoAnimateKillFillBar moves this slider along with the fill, so its transform gives the world
    /// position where flying infection icons appear.
    /// </summary>
    [SerializeField] private Slider iconSpawnPosition = null;

    [SerializeField] private GameObject perfectText = null;
    public GameObject panicIconPrefab;
    public Sprite lowPanicIcon, medPanicIcon, highPanicIcon, destroyedPanicIcon;
    /// <summary>
    /// Icons placed on the last cell of each infection tier, or on the single deaths-door cell;
    /// DoAnimateResultCoroutine uses their positions as start points for flying panic icons.
    /// </summary>
    Image lowPanicImage, medPanicImage, highPanicImage, destroyedPanicImage;

    /// <summary>
    /// Cumulative tier ends, filled by CheckMissionResult for normal cities. Example: LOW 3, MED 2
    /// and HIGH 2 give 3, 5 and 7, so cells 0 to 2 are low, 3 to 4 medium and 5 to 6 high.
    /// </summary>
    private int maxLowInfectionLevel;
    private int maxMedInfectionLevel;
    private int maxHighInfectionLevel;

    /// <summary>
    /// Floats so that the kill fractions and fill amounts divide without integer truncation.
    /// </summary>
    private float peopleTotal;
    private float peopleKilled;
    private float peopleKilledTarget;

    [Space(10)]
    [Header("City Level Panic")]
    [SerializeField] private Text cityTypeText = null;

    /// <summary>
    /// Extra panic cells that are consumed in list order through additionalPanicLevelIndex, both by
    /// infection icons and by panic icons; InitContinentPanicLevelBarUI appends to whatever the
    /// list already holds.
    /// </summary>
    [SerializeField] private List<Image> additionalPanicLevelList = new List<Image>();
    [SerializeField] private GameObject barAdditionalCityPanicContainer = null;
    [SerializeField] private GameObject additionalChaosLevelFillBar = null;

    /// <summary>
    /// The city's total infection cells before this result; infection icons land on cells counted
    /// from here.
    /// </summary>
    int totalCityInfectionProgress;
    Canvas mainCanvas;

    [SerializeField] private GameObject cityInfoContainer = null;
    [SerializeField] private Image bossStatusImage = null;
    [SerializeField] private Sprite bossSurvivedSprite = null;
    [SerializeField] private Sprite bossDeadSprite = null;
    [SerializeField] private GameObject infectionLevelPanel = null;
    [SerializeField] private GameObject panicLevelPanel = null;

    /// <summary>
    /// Chosen in CheckMissionResult for normal and boss cities respectively, and reported to
    /// analytics.
    /// </summary>
    TG_Static.LevelResult levelResultType;
    TG_Static.LevelBossResult levelBossResultType;

    /// <summary>
    /// Copied from the continent's isBossMapDestroyed; when true, normal cities gain double
    /// infection and extra infection icons fly in.
    /// </summary>
    bool bossHasDefeated;

    /// <summary>
    /// Once set, later tweens run with zero durations or are completed at once, so the rest of the
    /// sequence plays out almost instantly.
    /// </summary>
    bool isSkipping = false;
    /// <summary>
    /// Set by CheckResolution from the camera aspect.
    /// </summary>
    bool isWideScreen = false;

    /// <summary>
    /// Index of the next unused entry in additionalPanicLevelList; every consumer reads it and then
    /// advances it by one.
    /// </summary>
    int additionalPanicLevelIndex = 0;

    /// <summary>
    /// Init may return early when TG_Static is not ready, so it can be called again later.
    /// </summary>
    void Awake()
    {
        Init();
    }

    void OnEnable()
    {
        // Clears the guard on re-enable, so a world panic coroutine stopped by deactivation does
        // not block the next one.
        isIncreasingPanicLevelWorld = false;
    }

    public void Update()
    {
        // Any left click skips while skipping is still allowed; SkipAnimation checks the scene as
        // well.
        if (Input.GetMouseButtonDown(0) && canSkip)
        {
            SkipAnimation();
        }
    }

    /// <summary>
    /// Works only in the result scene and only once, because it turns canSkip off.
    /// DOTween.CompleteAll jumps every running tween to its end, and isSkipping makes later tweens
    /// run with no duration.
    /// </summary>
    public void SkipAnimation()
    {
        if (SceneManager.GetActiveScene().name == "TG_ResultScene" && canSkip)
        {
            canSkip = false;
            DOTween.CompleteAll();
            isSkipping = true;
        }
    }

    public void HideNewReporterNotificationIcon()
    {
        newReporterNotificationIcon.SetActive(false);
        // Removing the listener means only the first click on the reporter button hides the icon.
        changeReporterButton.onClick.RemoveListener(HideNewReporterNotificationIcon);
    }

    /// <summary>
    /// Runs once per component. It wires the buttons, shows the new-reporter icon, and in the
    /// result scene fills the header, mission and checkpoint texts before starting the result
    /// coroutine; outside the result scene it hides the object until news is requested.
    /// </summary>
    public void Init()
    {
        if (hasBeenInitialized)
        {
            return;
        }

        // Returns without setting the flag, so a call made before static data exists is retried on
        // the next call.
        if (!TG_Static.CheckInitialized())
        {
            return;
        }

        var scene = SceneManager.GetActiveScene();
        string sceneName = scene.name;
        // The listeners are added once, because the guard above stops a second Init.
        continueButton.onClick.AddListener(ContinueBtnDown);
        changeReporterButton.onClick.AddListener(ChangeReporterButtonDown);
        // The buttons stay hidden until CheckToShowReplayButton or ChangeStateToNews shows them.
        continueButton.gameObject.SetActive(false);
        changeReporterButton.gameObject.SetActive(false);


        bool checkNewReporter = false;

        // reporterSaveDataList is indexed by reporterType, and one unlocked reporter that has not
        // been shown is enough to set the flag.
        foreach (TG_ReporterData rd in TG_Static.reporterList)
        {
            TG_ReporterSaveData rsd = TG_Static.mainData.reporterSaveDataList[rd.reporterType];

            if (rsd.isUnlocked && rsd.isShown == false)
            {
                checkNewReporter = true;
            }
        }
        if (checkNewReporter)
        {
            newReporterNotificationIcon.SetActive(true);
            changeReporterButton.onClick.AddListener(HideNewReporterNotificationIcon);
        }
        else
        {
            newReporterNotificationIcon.SetActive(false);
        }


        if (sceneName == "TG_ResultScene")
        {
            // Without a current city, an empty TG_CityData and fixed counts (10 dead of 10, 5
            // infected) are filled in so the rest of Init has data to read.
            if (TG_Static.temp.currentCity == null)
            {
                TG_Static.temp.currentCity = new TG_CityData();
                TG_Static.temp.ingameResult.humanDeathCount = 10;
                TG_Static.temp.ingameResult.humanTotal = 10;
                TG_Static.temp.ingameResult.infectedCount = 5;
            }

            // Stored for ChangeStateToNews, which passes it as the continent of newly added
            // events.
            targetContinentName = TG_Static.temp.currentCity.continentName;

            // Flags in the saved game data that the rest of the game reads after this result.
            TG_Static.gameData.hasInfectCity = true;
            TG_Static.gameData.needToIncreaseDay = true;

            string title = TG_Static.localizer.DirectLocalization("resultScreenUI/attackedByZombie");
            string localizedTitle;
            // An empty lookup result falls back to a fixed English title built from the same
            // uppercased target name.
            if (title != string.Empty)
            {
                localizedTitle = title.Replace("[VAL]", TG_Static.temp.currentCity.targetDot.name.ToUpper());
                newsTitleText.text = localizedTitle;
            }
            else
            {
                newsTitleText.text = TG_Static.temp.currentCity.targetDot.name.ToUpper() + " ATTACKED BY ZOMBIE !";
            }

            goldEarnedText.text = TG_Static.temp.ingameResult.totalGold.ToString();
            peopleInfectedText.text = TG_Static.temp.ingameResult.infectedCount.ToString();

            infoStatsPanel.gameObject.SetActive(true);
            newsPanel.gameObject.SetActive(false);
            state = State.Result;

            progressAnimationPanel.gameObject.SetActive(false);

            peopleTotal = TG_Static.temp.ingameResult.humanTotal;
            peopleKilled = TG_Static.temp.ingameResult.humanDeathCount;
            // If TryParse fails, the target becomes 0 and the checkpoint sits at the start of the
            // bar.
            float.TryParse(TG_Static.temp.missionProgress.mainMission.TargetVarValue, out peopleKilledTarget);

            float peopleKilledPercentageTarget = 0;


            TG_CitySaveData cityProgress = TG_Static.gameData.citySaveDataDictionary[TG_Static.temp.currentCity.cityName];

            int cityLevelNow = cityProgress.cityLevel;

            // At city level 3 the mission needs every kill, so the checkpoint is the full bar.
            // Otherwise it is target over total; for example a target of 30 with 120 people gives
            // 0.25.
            if (cityLevelNow == 3)
            {
                peopleKilledPercentageTarget = 1f;
            }
            else
            {
                peopleKilledPercentageTarget = peopleKilledTarget / peopleTotal;
            }

            string missionValue1;
            string missionValue2;
            string missionResultValue1;
            string missionResultValue2;

            
            // At level 3 the [VAL] in the mission text becomes the localized word for all;
            // otherwise it becomes the numeric kill target.
            if(cityLevelNow == 3)
            {
                missionValue1 = TG_Static.localizer.DirectLocalization("resultScreenUI/checkpointMission");
                missionValue2 = TG_Static.localizer.DirectLocalization("resultScreenUI/all");
                missionResultValue1 = missionValue1.Replace("[VAL]", missionValue2);
                missionDescText.text = missionResultValue1;
            }
            else
            {
                missionValue1 = TG_Static.localizer.DirectLocalization("resultScreenUI/checkpointMission");
                missionResultValue2 = missionValue1.Replace("[VAL]", peopleKilledTarget.ToString());
                missionDescText.text = missionResultValue2;
            }

           

            string mapSizeKey;


            // The size label is optional. Level 3 shows the near-death label, and other levels
            // show the size key built from the map's sizeType enum name.
            if (cityTypeText != null)
            {
                CheckResolution();

                if (cityLevelNow == 3)
                {
                    cityTypeText.text = TG_Static.localizer.DirectLocalization("resultScreenUI/nearDeath");
                }
                else
                {
                    mapSizeKey = "resultScreenUI/" + TG_Static.temp.currentCity.mapData.sizeType.ToString();

                    cityTypeText.text = TG_Static.localizer.DirectLocalization("resultScreenUI/size") + " : " + TG_Static.localizer.DirectLocalization(mapSizeKey);
                }
            }

            killCheckpoint.value = peopleKilledPercentageTarget;

            // The counter starts at 0 and DoAnimateKillFillBar counts it up as the bar fills.
            string killNumberString = 0 + " / " + peopleTotal;
            peopleKilledNumberText.text = killNumberString;

            reporterManager.ShowReporter();
            // The reporter is scaled by 3 in the result scene and by 1 on the world map, as in
            // ChangeStateToNews and ChangeReporterButtonDown.
            reporterManager.ScaleReporter(new Vector3(3,3,3));

            StartCoroutine(DoResultAnimation());
        }
        else
        {
            // Outside the result scene the screen stays hidden until news is requested.
            SetVisibility(false);
        }

        // Starts with no pending news, so ContinueBtnDown does not replay an old container.
        tempTargetEventContainerWorld = null;
        tempTargetEventContainerContinent = null;

        hasBeenInitialized = true;
    }

    /// <summary>
    /// An aspect of about 1.6 or more (for example 16:9 is about 1.78) sets isWideScreen; below
    /// that (for example 3:2 is 1.5 and 4:3 is about 1.33) clears it.
    /// </summary>
    void CheckResolution()
    {
        if (Camera.main.aspect >= 1.7)
        {
            isWideScreen = true;
        }
        else if (Camera.main.aspect > 1.6)
        {
            isWideScreen = true;
        }
        else if (Camera.main.aspect == 1.6)
        {
            isWideScreen = true;
        }
        else if (Camera.main.aspect >= 1.5)
        {
            isWideScreen = false;
        }
        else
        {
            isWideScreen = false;
        }
    }

    IEnumerator DoResultAnimation()
    {
        yield return StartCoroutine(CheckMissionResult());
    }

    /// <summary>
    /// Plays the shutter sound, turns TG_Static.resultTex into a sprite covering the whole texture
    /// with a centre pivot, and shows it full-canvas. Over 0.4 s it then shrinks the mask to the
    /// size of the cityImage slot while moving it there, and scales the big image to half.
    /// </summary>
    IEnumerator GetCityImage()
    {
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioShutterCameraSfx();
        yield return new WaitForSeconds(0.1f);

        float animTime = 0.4f;

        var citySprite = Sprite.Create(TG_Static.resultTex, new Rect(0, 0, TG_Static.resultTex.width, TG_Static.resultTex.height), new Vector2(0.5f, 0.5f));

        if (citySprite != null)
        {
            cityImage.sprite = citySprite;
            bigResultCityImage.sprite = citySprite;

            Vector2 targetSize = new Vector2(cityImage.rectTransform.rect.width, cityImage.rectTransform.rect.height);
            // The canvas RectTransform's sizeDelta is used as the full-screen size for both the
            // mask and the big image before they shrink.
            Vector2 canvasSize = new Vector2(bigResultCityImage.canvas.GetComponent<RectTransform>().sizeDelta.x, bigResultCityImage.canvas.GetComponent<RectTransform>().sizeDelta.y);

            resultImageMask.GetComponent<RectTransform>().sizeDelta = canvasSize;
            bigResultCityImage.GetComponent<RectTransform>().sizeDelta = canvasSize;


            yield return new WaitForSeconds(0.2f);

            resultImageMask.gameObject.SetActive(true);
            resultImageMask.GetComponent<RectTransform>().DOSizeDelta(targetSize, animTime);


            bigResultCityImage.transform.DOScale(0.5f, animTime);
            yield return resultImageMask.transform.DOMove(cityImage.transform.position, animTime).WaitForCompletion();
            // The true argument keeps the mask's world position when it moves under the cityImage
            // parent, so it stays where the tween ended.
            resultImageMask.transform.SetParent(cityImage.transform.parent, true);
        }

        yield return null;
    }


    /// <summary>
    /// Chooses the boss or the normal branch from bossToSpawn. It computes the infection and panic
    /// gains, writes the new city and continent state into TG_Static.gameData, runs the animations
    /// in order, and stores any triggered continent event in tempTargetEventContainerContinent.
    /// </summary>
    IEnumerator CheckMissionResult()
    {
        TG_CityData cityData = TG_Static.temp.currentCity;
        if (cityData.bossToSpawn != null)
        {
            string bossName = cityData.bossToSpawn.ToString();
            string continentName = cityData.continentName;

            // Boss cities show only the panic panel and hide the boss status image and the mission
            // text.
            infectionLevelPanel.gameObject.SetActive(false);
            panicLevelPanel.gameObject.SetActive(true);
            bossStatusImage.gameObject.SetActive(false);
            missionDescText.gameObject.SetActive(false);
            cityTypeText.text = TG_Static.localizer.DirectLocalization("resultScreenUI/bossCity");

            peopleTotal = TG_Static.temp.ingameResult.humanTotal;
            peopleKilled = TG_Static.temp.ingameResult.humanDeathCount;
            // The boss target is half the total rounded by Mathf.Round; for example 50 people give
            // 25.
            peopleKilledTarget = Mathf.Round(peopleTotal / 2f);

            string killNumberString = peopleKilled + " / " + peopleTotal;
            peopleKilledNumberText.text = killNumberString;

            int chaosLevelContinent = TG_Static.gameData.continentSaveDataDictionary[TG_Static.temp.currentCity.continentName].panicLevel;
            // The last chaosSettingRegion entry is taken as the highest reachable continent panic
            // level, and the size of the panic bar follows from it.
            int maxChaosLevelContinent = TG_Static.chaosSettingRegion[TG_Static.chaosSettingRegion.Length - 1].chaosLevel;

            //check if there are any additional chaoslevel
            //Boss city doesnt have additional panic level from city size

            InitCityInfectionProgressBarUI();
            // Boss cities pass 0 extra city chaos, so only the two base additional cells are
            // created.
            InitContinentPanicLevelBarUI(chaosLevelContinent, maxChaosLevelContinent, 0);

            yield return StartCoroutine(GetCityImage());

            //animate kill fill bar
            yield return StartCoroutine(DoAnimateKillFillBar(peopleTotal, peopleKilled, peopleKilledTarget));

            //animate result

            int continentPanicLevelIncrease = 0;

            // No survivors marks the boss map destroyed, sets the city to level 3 and adds no
            // panic. At least half killed adds 1 panic (HALF), and fewer adds 2 (FAILED).
            if (TG_Static.temp.ingameResult.humanSurvived <= 0)
            {
                TG_Static.gameData.continentSaveDataDictionary[TG_Static.temp.currentCity.continentName].isBossMapDestroyed = true;
                TG_Static.gameData.citySaveDataDictionary[TG_Static.temp.currentCity.cityName].cityLevel = 3;
                continentPanicLevelIncrease = 0;
                levelBossResultType = TG_Static.LevelBossResult.SUCCESS;

                int dayBossKilled = TG_Static.gameData.day;
                TG_GenericSingleton<TG_AnalyticsManager>.Instance.RegisterBossKilledTime(bossName, continentName, dayBossKilled);

                if (TG_Static.CheckIfContinentDestroyed(cityData.continentName))
                {
                    TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.DESTROY_CONTINENT), 1);
                }
            }
            else if (peopleKilled >= peopleKilledTarget)
            {
                TG_Static.gameData.continentSaveDataDictionary[TG_Static.temp.currentCity.continentName].isBossMapDestroyed = false;
                continentPanicLevelIncrease = 1;
                levelBossResultType = TG_Static.LevelBossResult.HALF;

                int dayPanicLevelGained = TG_Static.gameData.day;
                TG_GenericSingleton<TG_AnalyticsManager>.Instance.RegisterContinentPanicGained(continentName + "_boss", dayPanicLevelGained);
            }
            else if (peopleKilled < peopleKilledTarget)
            {
                TG_Static.gameData.continentSaveDataDictionary[TG_Static.temp.currentCity.continentName].isBossMapDestroyed = false;
                continentPanicLevelIncrease = 2;
                levelBossResultType = TG_Static.LevelBossResult.FAILED;

                int dayPanicLevelGained = TG_Static.gameData.day;
                TG_GenericSingleton<TG_AnalyticsManager>.Instance.RegisterContinentPanicGained(continentName + "_boss", dayPanicLevelGained);
            }

            // Keeps the bar from overflowing; for example level 9 of 10 with +2 becomes +1.
            if (chaosLevelContinent + continentPanicLevelIncrease > maxChaosLevelContinent)
            {
                continentPanicLevelIncrease = maxChaosLevelContinent - chaosLevelContinent;
            }

            // Boss cities animate no infection change and no level-up, only the panic icons.
            yield return StartCoroutine(DoAnimateResultCoroutine(0, 0, chaosLevelContinent, continentPanicLevelIncrease, false));


            CheckToShowReplayButton();

            // Writes the new continent panic level and keeps any triggered event container for
            // ContinueBtnDown.
            tempTargetEventContainerContinent = CheckEventAndUpdatePanicLevelContinent(TG_Static.temp.currentCity.continentName, continentPanicLevelIncrease);

            TG_GenericSingleton<TG_AnalyticsManager>.Instance.RegisterBossResult(bossName, continentName, levelBossResultType);

        }
        else
        {
            string continentName = cityData.continentName;

            TG_CitySaveData cityProgress = TG_Static.gameData.citySaveDataDictionary[cityData.cityName];

            int chaosLevelContinent = TG_Static.gameData.continentSaveDataDictionary[TG_Static.temp.currentCity.continentName].panicLevel;
            int maxChaosLevelContinent = TG_Static.chaosSettingRegion[TG_Static.chaosSettingRegion.Length - 1].chaosLevel;
            // The city level adds that many extra panic cells on top of the two base ones.
            int additionalCityChaos = cityProgress.cityLevel;

            maxLowInfectionLevel = cityProgress.LOW_INFECTION_PROGRESS;
            maxMedInfectionLevel = cityProgress.LOW_INFECTION_PROGRESS + cityProgress.MED_INFECTION_PROGRESS;
            maxHighInfectionLevel = cityProgress.LOW_INFECTION_PROGRESS + cityProgress.MED_INFECTION_PROGRESS + cityProgress.HIGH_INFECTION_PROGRESS;

            // Must be set before the bar is built, because InitCityInfectionProgressBarUI and the
            // animations count filled cells from it.
            totalCityInfectionProgress = cityProgress.GetCurrentTotalInfectionProgress();

            // A level 3 city shows a single deaths-door cell instead of the tiered bar.
            if (cityProgress.cityLevel == 3)
            {
                InitCityDeathsDoorInfectionBarUI();

            }
            else
            {
                InitCityInfectionProgressBarUI();
            }

            InitContinentPanicLevelBarUI(chaosLevelContinent, maxChaosLevelContinent, additionalCityChaos);


            int levelUpPanicLevelIncrease = 0;


            bossHasDefeated = TG_Static.gameData.continentSaveDataDictionary[continentName].isBossMapDestroyed;


            int cityInfectionProgressIncrease;
            int continentPanicLevelIncrease;

            // Gains by result: PERFECT gives +2 infection and 0 panic, COMPLETED gives +1 and +1,
            // FAILED gives 0 infection and +2 panic.
            if (TG_Static.temp.ingameResult.humanSurvived <= 0)
            {
                cityInfectionProgressIncrease = 2;
                continentPanicLevelIncrease = 0;
                levelResultType = TG_Static.LevelResult.PERFECT;
            }
            else if (TG_Static.temp.missionProgress.CheckMainMissionCompletion())
            {
                cityInfectionProgressIncrease = 1;
                continentPanicLevelIncrease = 1;
                levelResultType = TG_Static.LevelResult.COMPLETED;

                int dayPanicLevelGained = TG_Static.gameData.day;
                TG_GenericSingleton<TG_AnalyticsManager>.Instance.RegisterContinentPanicGained(continentName, dayPanicLevelGained);
            }
            else
            {
                cityInfectionProgressIncrease = 0;
                continentPanicLevelIncrease = 2;
                levelResultType = TG_Static.LevelResult.FAILED;

                int dayPanicLevelGained = TG_Static.gameData.day;
                TG_GenericSingleton<TG_AnalyticsManager>.Instance.RegisterContinentPanicGained(continentName, dayPanicLevelGained);
            }


            // A defeated boss doubles the infection gain; for example PERFECT then gives 4.
            if (bossHasDefeated)
            {
                cityInfectionProgressIncrease *= 2;
            }


            // A level 3 city levels up only on PERFECT. Any other level levels up when progress
            // plus gain reaches that level's maximum.
            bool isCityLevelUp = false;
            if (cityProgress.cityLevel == 3)
            {
                if (levelResultType == TG_Static.LevelResult.PERFECT)
                {
                    isCityLevelUp = true;
                }
            }
            else
            {
                isCityLevelUp = (cityProgress.infectionProgress + cityInfectionProgressIncrease) >= cityProgress.GetCityInfectionMaxAtLevel(cityProgress.cityLevel);
            }

            int levelIncrease = 0;
            if (isCityLevelUp)
            {
                levelIncrease++;

                if (cityProgress.cityLevel == 3)
                {
                    // At level 3 the gain is cut to exactly what remains, so progress lands on the
                    // maximum.
                    cityInfectionProgressIncrease = cityProgress.GetCityInfectionMaxAtLevel(cityProgress.cityLevel) - cityProgress.infectionProgress;
                }

                //levelup panic bonus
                levelUpPanicLevelIncrease = cityProgress.cityLevel + 1;

                //extra level up from boss
                if (bossHasDefeated && cityProgress.cityLevel + 2 < 4 && (cityProgress.infectionProgress - cityProgress.GetCityInfectionMaxAtLevel(cityProgress.cityLevel)) + cityInfectionProgressIncrease >= cityProgress.GetCityInfectionMaxAtLevel(cityProgress.cityLevel + 1))
                {
                    levelUpPanicLevelIncrease += cityProgress.cityLevel + 1 + 1;
                    levelIncrease++;
                }

                // Total panic is the base from the result, plus the level-up bonus, plus the
                // current city level. Example: COMPLETED at level 1 with one level-up gives 1 + 2
                // + 1 = 4.
                continentPanicLevelIncrease += levelUpPanicLevelIncrease;
                continentPanicLevelIncrease += cityProgress.cityLevel;
            }
            else
            {
                continentPanicLevelIncrease += cityProgress.cityLevel;
            }



            // Clamped again after the bonuses, so panicLevelBarArr is never indexed past its
            // length.
            if (chaosLevelContinent + continentPanicLevelIncrease > maxChaosLevelContinent)
            {
                continentPanicLevelIncrease = maxChaosLevelContinent - chaosLevelContinent;
            }

            // Level 3 is settled again here: a result other than PERFECT sets the infection gain
            // to 0.
            if (cityProgress.cityLevel == 3)
            {
                if (levelResultType == TG_Static.LevelResult.PERFECT)
                {
                    isCityLevelUp = true;
                }
                else
                {
                    isCityLevelUp = false;
                    cityInfectionProgressIncrease = 0;
                }
            }

            yield return null;

            // Record statistic
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.INFECT_CITY), continentPanicLevelIncrease);

            yield return StartCoroutine(GetCityImage());

            //animate kill fill bar
            yield return StartCoroutine(DoAnimateKillFillBar(peopleTotal, peopleKilled, peopleKilledTarget));

            //animate result
            if (isCityLevelUp)
            {
                // The level passed is the last level crossed, so a double level-up from level 0
                // passes 1.
                yield return StartCoroutine(DOAnimateAddCityLevel(chaosLevelContinent, cityProgress.cityLevel + (levelIncrease - 1)));
            }

            // The animation reads the saved progress before the update below, so its positions
            // reflect the starting state.
            yield return StartCoroutine(DoAnimateResultCoroutine(cityProgress.infectionProgress, cityInfectionProgressIncrease, chaosLevelContinent, continentPanicLevelIncrease, isCityLevelUp, levelUpPanicLevelIncrease));


            cityProgress.infectionProgress += cityInfectionProgressIncrease;


            // Moves overflow into levels: while progress covers the current level's maximum, that
            // maximum is subtracted and the level goes up. Example: level 0 with a maximum of 3
            // and progress 4 becomes level 1 with progress 1. Reaching level 3 resets progress to
            // 0 and stops; passing into level 4 records a destroyed continent when the check says
            // so.
            while (cityProgress.cityLevel < 4)
            {
                if (cityProgress.infectionProgress >= cityProgress.GetCityInfectionMaxAtLevel(cityProgress.cityLevel))
                {
                    cityProgress.infectionProgress = cityProgress.infectionProgress - cityProgress.GetCityInfectionMaxAtLevel(cityProgress.cityLevel);

                    if (cityProgress.cityLevel < 4)
                    {
                        cityProgress.cityLevel++;

                        if (cityProgress.cityLevel == 3)
                        {
                            cityProgress.infectionProgress = 0;
                            break;
                        }
                        else if (TG_Static.CheckIfContinentDestroyed(cityData.continentName))
                        {
                            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.DESTROY_CONTINENT), 1);
                        }
                    }
                }
                else
                {
                    break;
                }
            }


            //if city level up animate
            if (isCityLevelUp)
            {
                TG_Static.temp.ingameResult.cityLevelup = true;
                TG_Static.gameData.needToCheckCityLevelUp = true;
                // The city name is added at most once, so repeated level-ups do not add
                // duplicates.
                if (!TG_Static.gameData.lastLeveledUpCityNameList.Contains(TG_Static.temp.currentCity.cityName))
                {
                    TG_Static.gameData.lastLeveledUpCityNameList.Add(TG_Static.temp.currentCity.cityName);
                }
            }
            else
            {
                TG_Static.temp.ingameResult.cityLevelup = false;
                TG_Static.gameData.needToCheckCityLevelUp = false;
            }


            //panic level check event
            tempTargetEventContainerContinent = CheckEventAndUpdatePanicLevelContinent(TG_Static.temp.currentCity.continentName, continentPanicLevelIncrease);


            string levelFileName = TG_Static.temp.currentCity.mapData.name;
            int coinGained = TG_Static.temp.ingameResult.totalGold;
            TG_GenericSingleton<TG_AnalyticsManager>.Instance.RegisterLevelResult(levelResultType, levelFileName, coinGained);
        }
    }


    /// <summary>
    /// Builds one cell per GetTotalInfection. Cells below totalCityInfectionProgress get their tier
    /// sprite and the rest are empty; tier icons go on the last cell of each tier. It reads the
    /// tier thresholds, so they must be set before the call.
    /// </summary>
    private void InitCityInfectionProgressBarUI()
    {
   
        //------ setting the infection bar
        TG_CityData cityData = TG_Static.temp.currentCity;
        TG_CitySaveData cityProgress = TG_Static.gameData.citySaveDataDictionary[cityData.cityName];

        int totalInfection = cityProgress.GetTotalInfection();

        infectionProgressBarArr = new Image[totalInfection];

        for (int i = 0; i < totalInfection; i++)
        {
            Image bar = Instantiate(barPrefab, infectionProgressContainer.transform, false).GetComponent<Image>();
            infectionProgressBarArr[i] = bar;

            // The empty check comes first, so the tier sprites apply only to cells that are
            // already filled.
            if (i >= totalCityInfectionProgress)
            {
                bar.sprite = barEmptySprite;
            }
            else if (i < maxLowInfectionLevel)
            {
                bar.sprite = lowInfectionFillSprite;
            }
            else if (i >= maxLowInfectionLevel && i < maxMedInfectionLevel)
            {
                bar.sprite = medInfectionFillSprite;
            }
            else if (i >= maxMedInfectionLevel)
            {
                bar.sprite = highInfectionFillSprite;
            }

            //place panic icon on certain bar
            if (i > 0)
            {
                // With thresholds 3, 5 and 7, the icons sit on cells 2, 4 and 6. Cell 0 is
                // skipped, so a tier ending there gets no icon.
                if (i == maxLowInfectionLevel - 1)
                {
                    lowPanicImage = Instantiate(panicIconPrefab, bar.transform, false).GetComponent<Image>();
                    lowPanicImage.sprite = lowPanicIcon;
                }
                else if (i == maxMedInfectionLevel - 1)
                {
                    medPanicImage = Instantiate(panicIconPrefab, bar.transform, false).GetComponent<Image>();
                    medPanicImage.sprite = medPanicIcon;
                }
                else if (i == maxHighInfectionLevel - 1)
                {
                    highPanicImage = Instantiate(panicIconPrefab, bar.transform, false).GetComponent<Image>();
                    highPanicImage.sprite = highPanicIcon;
                }
            }
        }

    }

    /// <summary>
    /// Replaces the infection array with a single empty cell carrying the deaths-door icon, which
    /// uses the high panic sprite.
    /// </summary>
    private void InitCityDeathsDoorInfectionBarUI()
    {

        //------ setting the infection bar

        infectionProgressBarArr = new Image[1];

        RectTransform rect = infectionProgressContainer.GetComponent<RectTransform>();
        Vector2 sizeDelta = rect.sizeDelta;
        // Each call multiplies the current container width by 0.3, so the shrink applies to
        // whatever width the container has at that moment.
        sizeDelta.x *= 0.3f;
        rect.sizeDelta = sizeDelta;

        Image bar = Instantiate(barPrefab, infectionProgressContainer.transform, false).GetComponent<Image>();
        infectionProgressBarArr[0] = bar;

        bar.sprite = barEmptySprite;

        destroyedPanicImage = Instantiate(panicIconPrefab, bar.transform, false).GetComponent<Image>();
        destroyedPanicImage.sprite = highPanicIcon;

    }

    /// <summary>
    /// Builds one cell per panic level up to the maximum and fills those below the current level.
    /// It marks the next threshold and then appends two base additional cells plus one per city
    /// level.
    /// </summary>
    private void InitContinentPanicLevelBarUI(int chaosLevelContinent, int maxChaosLevelContinent, int additionalCityChaos)
    {


        //------ setting the panic bar
        panicLevelBarArr = new Image[maxChaosLevelContinent];

        for (int i = 0; i < maxChaosLevelContinent; i++)
        {
            Image bar = Instantiate(barPrefab, panicLevelContainer.transform, false).GetComponent<Image>();
            panicLevelBarArr[i] = bar;

            if (i >= chaosLevelContinent)
            {
                bar.sprite = barEmptySprite;
            }
            else
            {
                bar.sprite = panicFillSprite;
            }
        }

        //place warning panic marker
        int chaosSettingCount = TG_Static.chaosSettingRegion.Length;
        // Only the first threshold above the current level gets a marker, placed on cell
        // chaosLevel - 1. Example: thresholds 3, 6 and 10 with the level at 4 mark cell 5.
        for (int i = 0; i < chaosSettingCount; i++)
        {
            if (TG_Static.chaosSettingRegion[i].chaosLevel >  chaosLevelContinent)
            {
                Instantiate(markerPanicEvent, panicLevelBarArr[TG_Static.chaosSettingRegion[i].chaosLevel - 1].transform, false);
                break;
            }
        }

        //Add 2 additional level

        for (int i = 0; i < 2;i ++)
        {
            additionalPanicLevelList.Add(Instantiate(additionalChaosLevelFillBar, barAdditionalCityPanicContainer.transform, false).GetComponent<Image>());
        }

        for (int i = 0; i < additionalCityChaos; i++)
        {
            additionalPanicLevelList.Add(Instantiate(additionalChaosLevelFillBar, barAdditionalCityPanicContainer.transform, false).GetComponent<Image>());
        }
    }


    /// <summary>
    /// With no kills it only shows the failed label. Otherwise it waits 1 s and tweens the full bar
    /// to killed / total over 2.5 s. Each frame it then reads the fill, updates the counter, the
    /// mission bars and the icon slider, and launches infection icons at the checkpoint and at a
    /// full bar, until the fill reaches the final value.
    /// </summary>
    private IEnumerator DoAnimateKillFillBar(float peopleTotal, float peopleKilled, float peopleKilledTarget)
    {
        if (peopleKilled > 0)
        {
            float animationTime = 2.5f;

            float checkpointPosition = killCheckpoint.value;
            float fillBarValue = peopleKilled / peopleTotal;

            TG_CityData cityData = TG_Static.temp.currentCity;
            TG_CitySaveData cityProgress = TG_Static.gameData.citySaveDataDictionary[cityData.cityName];

            bool passedCheckpoint = false;

            int lastInfectionIncrease = 0;

            yield return new WaitForSeconds(1);

            if (peopleTotal >= peopleKilled)
            {
                fullBar.DOFillAmount(fillBarValue, animationTime).SetEase(Ease.OutQuad);
            }
            else
            {
                fullBar.DOFillAmount(fillBarValue, animationTime).SetEase(Ease.OutQuad);
            }

            // When skipping, the fill tween finishes at once and the first pass of the loop sees
            // the final value.
            if (isSkipping)
            {
                DOTween.CompleteAll();
            }

            while (true)
            {
                float currentPosition = fullBar.fillAmount;

                // Example: 100 people at fill 0.42 show 42 / 100.
                int killNumber = (int)Math.Round(peopleTotal * currentPosition);

                string killNumberString = killNumber + " / " + peopleTotal;
                peopleKilledNumberText.text = killNumberString;

                // The mission bars follow the fill only below the checkpoint; at the crossing,
                // missionBar is set exactly to the checkpoint.
                if (currentPosition < checkpointPosition)
                {
                    missionBar.fillAmount = currentPosition;
                    missionWhiteBar.fillAmount = currentPosition;
                }

                fullWhiteBar.fillAmount = currentPosition;

                iconSpawnPosition.value = currentPosition;

                if (currentPosition >= checkpointPosition && !passedCheckpoint)
                {
                    passedCheckpoint = true;

                    missionBar.fillAmount = checkpointPosition;

                    missionSuccessText.text = "<color=#AEEA00FF>" + TG_Static.localizer.DirectLocalization("resultScreenUI/success") + "</color>";

                    //flash white
                    missionWhiteBar.DOFade(1f, 0.15f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo);
                    fullWhiteBar.DOFade(1f, 0.15f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo);

                    // If the fill stops exactly at the checkpoint, the loop breaks on this same
                    // pass, so it waits for the icon; otherwise the icon flies while the fill
                    // keeps going.
                    if (checkpointPosition == fillBarValue)
                    {
                        yield return StartCoroutine(DoAnimateAddInfection(totalCityInfectionProgress, cityProgress.cityLevel, iconSpawnPosition.transform.position));
                    }
                    else
                    {
                        StartCoroutine(DoAnimateAddInfection(totalCityInfectionProgress, cityProgress.cityLevel, iconSpawnPosition.transform.position));
                    }

                    // Counts the icons launched so far, so each later icon targets the next
                    // infection cell.
                    lastInfectionIncrease += 1;

                    if (bossHasDefeated)
                    {
                        StartCoroutine(DoAnimateAddInfection(totalCityInfectionProgress + lastInfectionIncrease, cityProgress.cityLevel, iconSpawnPosition.transform.position, false));
                        lastInfectionIncrease += 1;
                    }
                }

                // A full bar means everyone was killed, and one more infection icon is sent and
                // awaited.
                if (currentPosition >= 1f)
                {
                    //flash white
                    missionWhiteBar.DOFade(1f, 0.3f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo);
                    fullWhiteBar.DOFade(1f, 0.3f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo);

                    //add a separate infection bar if killed last enemy or the boss has been killed
                    if (bossHasDefeated && (totalCityInfectionProgress + lastInfectionIncrease) < cityProgress.GetTotalInfection() - 1)
                    {
                        //animate add infection icon
                        StartCoroutine(DoAnimateAddInfection(totalCityInfectionProgress + lastInfectionIncrease, cityProgress.cityLevel, iconSpawnPosition.transform.position, false));

                        lastInfectionIncrease += 1;
                    }

                    //animate add infection icon
                    yield return StartCoroutine(DoAnimateAddInfection(totalCityInfectionProgress + lastInfectionIncrease, cityProgress.cityLevel, iconSpawnPosition.transform.position));
                }


                // A fill that ends without reaching the checkpoint shows the failed label.
                if (currentPosition >= fillBarValue)
                {
                    if (!passedCheckpoint)
                    {
                        missionSuccessText.text = "<color=#B71C1CFF>" + TG_Static.localizer.DirectLocalization("resultScreenUI/failed") + "</color>";
                    }

                    break;
                }
                yield return null;
            }
        }
        else
        {
            missionSuccessText.text = "<color=#B71C1CFF>" + TG_Static.localizer.DirectLocalization("resultScreenUI/failed") + "</color>";
        }

        yield return null;
    }

    /// <summary>
    /// Boss cities only consume the next additional panic cell. For other cities an icon flies from
    /// targetPosition to cell infectionProgressStart (cell 0 when near death) and recolours it by
    /// tier; when removePanic is true, one additional panic cell is shaken and faded. A start
    /// beyond the bar only consumes the panic cell.
    /// </summary>
    private IEnumerator DoAnimateAddInfection(int infectionProgressStart, int cityLevel, Vector3 targetPosition, bool removePanic = true)
    {
        //infectionProgressStart will be only the current infection bar
        //if when city reached new level, and then infection bar reach max, the next infection bar wont show because not detected in infectionProgressStart variable


        TG_CityData cityData = TG_Static.temp.currentCity;
        TG_CitySaveData cityProgress = TG_Static.gameData.citySaveDataDictionary[cityData.cityName];

        if (cityData.bossToSpawn != null)
        {
            additionalPanicLevelList[additionalPanicLevelIndex].transform.DOShakeRotation(0.4f, 35f, 20, 90);
            additionalPanicLevelList[additionalPanicLevelIndex].transform.DOScale(1.2f, 0.3f).SetEase(Ease.OutBack);
            additionalPanicLevelList[additionalPanicLevelIndex].DOFade(0f, 0.6f);
            additionalPanicLevelIndex += 1;

            if (isSkipping)
            {
                DOTween.CompleteAll();
            }
        }
        else
        {
            int maxInfectionProgress = cityProgress.GetTotalInfection();
            int targetInfectionBarIndex;

            // Near death, the single cell is index 0, and the limit is raised by one so a start
            // equal to the normal total still animates.
            if (cityProgress.GetNearDeathStatus())
            {
                maxInfectionProgress++;
                targetInfectionBarIndex = 0;
            }
            else
            {
                targetInfectionBarIndex = infectionProgressStart;
            }

            if (infectionProgressStart < maxInfectionProgress)
            {
                TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioResultScreenIconPopUp();
                Image bar = Instantiate(infectionProgressIcon, newsScreen.transform).GetComponent<Image>();
                bar.transform.localScale = new Vector3(0, 0, 0);
                bar.transform.DOScale(2, 0.2f).SetEase(Ease.OutBack);
                bar.transform.position = targetPosition;
                Image targetBar = infectionProgressBarArr[targetInfectionBarIndex];

                if (removePanic)
                {
                    additionalPanicLevelList[additionalPanicLevelIndex].transform.DOShakeRotation(0.4f, 35f, 20, 90);
                    additionalPanicLevelList[additionalPanicLevelIndex].transform.DOScale(1.2f, 0.3f).SetEase(Ease.OutBack);
                }


                if (isSkipping)
                {
                    DOTween.CompleteAll();
                }

                float barMoveSpeed = 0.3f;
                if (isSkipping)
                {
                    barMoveSpeed = 0;
                }

                // When skipping the move takes no time, but its 0.3 s delay still runs.
                yield return bar.transform.DOMove(targetBar.transform.position, barMoveSpeed).SetEase(Ease.InCubic).SetDelay(0.3f).WaitForCompletion();

                if (removePanic)
                {
                    additionalPanicLevelList[additionalPanicLevelIndex].DOFade(0f, 0.6f);
                    additionalPanicLevelIndex += 1;

                    if (isSkipping)
                    {
                        DOTween.CompleteAll();
                    }
                }

                float barScaleSpeed = 0.2f;
                if (isSkipping)
                {
                    barScaleSpeed = 0;
                }
                yield return bar.transform.DOScale(0, barScaleSpeed).SetEase(Ease.OutQuad).WaitForCompletion();

                Destroy(bar.gameObject);

                // The tier follows the start index; for example, with thresholds 3 and 5, index 4
                // gets the medium sprite.
                if (infectionProgressStart < maxLowInfectionLevel)
                {
                    targetBar.sprite = lowInfectionFillSprite;
                }
                else if (infectionProgressStart >= maxLowInfectionLevel && infectionProgressStart < maxMedInfectionLevel)
                {
                    targetBar.sprite = medInfectionFillSprite;
                }
                else if (infectionProgressStart >= maxMedInfectionLevel)
                {
                    targetBar.sprite = highInfectionFillSprite;
                }
                else
                {
                    //infection bar after city level up
                    targetBar.sprite = lowInfectionFillSprite;
                }

                TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioResultScreeenNewBarPopUp();
                // The layout group is switched off first, so moving the cell to the last sibling
                // draws it on top without moving it; AnimateDeathsDoorInfectionBar turns the
                // layout back on.
                infectionProgressContainer.GetComponent<HorizontalLayoutGroup>().enabled = false;
                targetBar.transform.SetAsLastSibling();

                //add more animation, disabled if skipping
                if (!isSkipping)
                {
                    yield return targetBar.transform.DOScale(1.2f, 0.1f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo).WaitForCompletion();
                }
            }
            else
            {
                if (removePanic)
                {
                    additionalPanicLevelList[additionalPanicLevelIndex].transform.DOShakeRotation(0.4f, 35f, 20, 90);
                    additionalPanicLevelList[additionalPanicLevelIndex].transform.DOScale(1.2f, 0.3f).SetEase(Ease.OutBack);
                    additionalPanicLevelList[additionalPanicLevelIndex].DOFade(0f, 0.6f);
                    additionalPanicLevelIndex += 1;

                    if (isSkipping)
                    {
                        DOTween.CompleteAll();
                    }

                }
            }
        }

    }

    /// <summary>
    /// Sets the white overlay to GetTotalInfectionAtLevel(cityLevel + 1) / GetTotalInfection() and
    /// flashes it, then pops the level-up or destroyed text and appends the next size label. The
    /// choice of text uses the saved cityLevel, while the label uses the cityLevel parameter.
    /// </summary>
    private IEnumerator DOAnimateAddCityLevel(int panicLevelStart, int cityLevel)
    {
        TG_CityData cityData = TG_Static.temp.currentCity;
        TG_CitySaveData cityProgress = TG_Static.gameData.citySaveDataDictionary[cityData.cityName];

        float barFillAmount = (float)cityProgress.GetTotalInfectionAtLevel(cityLevel + 1) / (float)cityProgress.GetTotalInfection();

        infectionProgressBarWhite.transform.SetAsLastSibling();
        infectionProgressBarWhite.fillAmount = barFillAmount;

        //flash white
        yield return infectionProgressBarWhite.DOFade(1f, 0.25f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo).WaitForCompletion();

        GameObject cityEffect;

        // A saved level of 3 means this step reaches level 4, so the destroyed text is shown.
        if (cityProgress.cityLevel + 1 == 4)
        {
            cityEffect = cityDestroyedText;
        }
        else
        {
            cityEffect = cityLevelUpText;
        }

        cityEffect.SetActive(true);

        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioPerfect();
        yield return cityEffect.transform.DOScale(1.3f, 0.25f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo).WaitForCompletion();

        // Parameter values 0, 1 and 2 append Medium, Big and near death; 3 replaces the whole
        // label with destroyed.
        if (cityLevel == 0)
        {
            cityTypeText.text += " ->\n<color=#FFC107FF>" + TG_Static.localizer.DirectLocalization("resultScreenUI/Medium") + "</color>";
        }
        else if (cityLevel == 1)
        {
            cityTypeText.text += " ->\n<color=#DA2F2CFF>" + TG_Static.localizer.DirectLocalization("resultScreenUI/Big") + "</color>";
        }
        else if (cityLevel == 2)
        {
            cityTypeText.text += "->\n<color=#640100FF>" + TG_Static.localizer.DirectLocalization("resultScreenUI/nearDeath") + "</color>";
        }
        else if (cityLevel == 3)
        {
            cityTypeText.text = "<color=#640100FF>" + TG_Static.localizer.DirectLocalization("resultScreenUI/destroyed") + "</color>";
        }

        yield return new WaitForSeconds(0.5f);
        yield return cityEffect.GetComponent<Image>().DOFade(0, 0.5f).WaitForCompletion();
        cityEffect.SetActive(false);

        yield return null;
    }

    /// <summary>
    /// For each panic point, an icon flies from a start point into panic cell panicLevelStart + i
    /// and fills it. It then plays the deaths-door rebuild when the city moves into level 3, and
    /// shows the perfect or boss status before the reward screen or CheckEvent.
    /// </summary>
    private IEnumerator DoAnimateResultCoroutine(int infectionProgressStart, int infectionProgressAdd, int panicLevelStart, int panicLevelAdd, bool isCityLevelUp, int levelUpPanicLevelAdd = 0)
    {

        TG_CityData cityData = TG_Static.temp.currentCity;
        TG_CitySaveData currentCityProgress = TG_Static.gameData.citySaveDataDictionary[TG_Static.temp.currentCity.cityName];

        //do the panic level first
        for (int i = 0; i < panicLevelAdd; i++)
        {
            Vector2 iconPos;

            //use extra panic level if available
            if (additionalPanicLevelIndex < additionalPanicLevelList.Count)
            {
                // While additional cells remain, the first levelUpPanicLevelAdd points of a
                // level-up start from the infection tier icons. Every other point starts from the
                // next additional cell, which is hidden at once and consumed.
                if(isCityLevelUp && i < levelUpPanicLevelAdd) 
                {
                    if (currentCityProgress.GetNearDeathStatus())
                    {
                        iconPos = destroyedPanicImage.transform.position;
                    }
                    else
                    {
                        // Example: with thresholds 3, 5 and 7, progress 5 starts from the medium
                        // icon and progress 7 from the high icon.
                        int progressNow = totalCityInfectionProgress + infectionProgressAdd;

                        if (progressNow >= maxLowInfectionLevel && progressNow < maxMedInfectionLevel)
                        {
                            iconPos = lowPanicImage.transform.position;
                        }
                        else if (progressNow >= maxMedInfectionLevel && progressNow < maxHighInfectionLevel)
                        {
                            iconPos = medPanicImage.transform.position;
                        }
                        else if (progressNow >= maxHighInfectionLevel)
                        {
                            iconPos = highPanicImage.transform.position;
                        }
                        else
                        {
                            //default target pos
                            iconPos = infectionProgressContainer.transform.position;
                        }
                    }                    
                }
                else
                {
                    iconPos = additionalPanicLevelList[additionalPanicLevelIndex].transform.position;
                    additionalPanicLevelList[additionalPanicLevelIndex].DOFade(0, 0);
                    additionalPanicLevelIndex += 1;
                }               
            }
            else if (isCityLevelUp)
            {
                int progressNow = infectionProgressStart + infectionProgressAdd;

                if (progressNow >= maxLowInfectionLevel && progressNow < maxMedInfectionLevel)
                {
                    iconPos = lowPanicImage.transform.position;
                }
                else if (progressNow >= maxMedInfectionLevel && progressNow < maxHighInfectionLevel)
                {
                    iconPos = medPanicImage.transform.position;
                }
                else if (progressNow >= maxHighInfectionLevel)
                {
                    iconPos = highPanicImage.transform.position;
                }
                else
                {
                    iconPos = infectionProgressContainer.transform.position;
                }
            }
            else
            {
                // With no additional cells left and no level-up, the icon starts at the world
                // origin.
                iconPos = Vector3.zero;
            }

            TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioResultScreenIconPopUp();

            Image bar = Instantiate(panicLevelIcon, newsScreen.transform).GetComponent<Image>();
            bar.transform.localScale = new Vector3(0, 0, 0);
            bar.transform.DOScale(2, 0.2f).SetEase(Ease.OutBack);
            bar.transform.position = iconPos;

            // Completes every running tween, including the scale-up just started and any infection
            // icons started without waiting.
            DOTween.CompleteAll();

            // The earlier clamp keeps this index in range. Example: start 8 with +2 on a bar of 10
            // fills cells 8 and 9.
            Image targetBar = panicLevelBarArr[panicLevelStart + i];

            float barMoveTime = 0.3f;
            float barMoveDelay = 0.3f;
            float barScaleTime = 0.2f;

            if (isSkipping)
            {
                barMoveTime = 0f;
                barMoveDelay = 0f;
            }

            yield return bar.transform.DOMove(targetBar.transform.position, barMoveTime).SetEase(Ease.InCubic).SetDelay(barMoveDelay).WaitForCompletion();
            yield return bar.transform.DOScale(0, barScaleTime).SetEase(Ease.OutQuad).WaitForCompletion();

            Destroy(bar.gameObject);

            targetBar.sprite = panicFillSprite;

            TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioResultScreeenNewBarPopUp();

            if (!isSkipping)
            {
                yield return targetBar.transform.DOScale(1.2f, 0.1f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo).WaitForCompletion();
            }

        }


        //check based on boss or normal city level up
        if (isCityLevelUp && currentCityProgress.cityLevel + 1 == 3)
        {
            //animate deaths door city
            yield return StartCoroutine(AnimateDeathsDoorInfectionBar());
        }

        //result performance
        bool isBossCity = (cityData.bossToSpawn != null);

        // Skipping stops here, so the status banners and the events that follow cannot be skipped.
        canSkip = false;

        // Perfect records the perfect-level statistics; boss cities also record the defeat and,
        // when all bosses are down, the all-bosses statistic.
        if (TG_Static.temp.ingameResult.humanSurvived <= 0)
        {
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.PERFECT_LEVEL), 1);
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.PERFECT_LEVEL_IN_MAP, cityData.mapData.name), 1);

           
            if(isBossCity)
            {
                TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.DEFEAT_BOSS, cityData.bossToSpawn.ToString()), 1);

                if(TG_Static.gameData.CheckIfAllBossesHasDefeated())
                {
                    TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.DEFEAT_ALL_BOSSES), 1);
                }

                yield return DoShowBossStatus(bossDeadSprite);
            }
            else
            {
               yield return DoShowPerfectText();
            }

            int cityLevel = currentCityProgress.cityLevel;
            // The level passed is still the level before the update, since CheckMissionResult
            // saves it only after this coroutine returns.
            rewardScreen.ShowBodyBag(cityLevel, Vector3.zero, CheckEvent);
        }
        else
        {
            if (isBossCity)
            {
                yield return DoShowBossStatus(bossSurvivedSprite);
            }

            CheckEvent();
        }
    }

    /// <summary>
    /// Turns the layout back on, fades the tier icons and flashes the white overlay. It then
    /// destroys the icons and every cell and rebuilds the single deaths-door cell, whose icon pops
    /// in as the overlay fades out.
    /// </summary>
    private IEnumerator AnimateDeathsDoorInfectionBar()
    {
        infectionProgressContainer.GetComponent<HorizontalLayoutGroup>().enabled = true;

        float fadeTime = 0.25f;

        if (isSkipping)
        {
            fadeTime = 0;
        }

        lowPanicImage.DOFade(0, fadeTime).SetEase(Ease.OutQuad);
        medPanicImage.DOFade(0, fadeTime).SetEase(Ease.OutQuad);
        highPanicImage.DOFade(0, fadeTime).SetEase(Ease.OutQuad);

        //set the infection bar to fade
        yield return infectionProgressBarWhite.DOFade(1, fadeTime).SetEase(Ease.OutQuad).WaitForCompletion();

        // Needs all three tier icons to exist, as InitCityInfectionProgressBarUI creates them.
        Destroy(lowPanicImage.gameObject);
        Destroy(medPanicImage.gameObject);
        Destroy(highPanicImage.gameObject);

        //destroy all infection bar
        for (int i = infectionProgressBarArr.Length - 1; i >= 0; i--)
        {
            Destroy(infectionProgressBarArr[i].gameObject);
        }

        // Replaces infectionProgressBarArr with the single new cell.
        InitCityDeathsDoorInfectionBarUI();

        destroyedPanicImage.transform.localScale = Vector3.zero;
        destroyedPanicImage.transform.DOScale(1, fadeTime).SetEase(Ease.OutBack);

        //set the infection bar to fade
        yield return infectionProgressBarWhite.DOFade(0, fadeTime).SetEase(Ease.InQuad).WaitForCompletion();

    }

    /// <summary>
    /// Pops to 1.4, settles at 1.2, holds for one second and hides; DoShowBossStatus runs the same
    /// sequence with a sprite.
    /// </summary>
    private IEnumerator DoShowPerfectText()
    {
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioPerfect();
        perfectText.SetActive(true);
        yield return perfectText.transform.DOScale(1.4f, 0.3f).SetEase(Ease.OutQuad).WaitForCompletion();
        yield return perfectText.transform.DOScale(1.2f, 0.1f).SetEase(Ease.OutQuad).WaitForCompletion();
        yield return new WaitForSeconds(1);
        perfectText.SetActive(false);
    }

    private IEnumerator DoShowBossStatus(Sprite statusSprite)
    {
        bossStatusImage.sprite = statusSprite;
        // Sizes the image to the given sprite before it pops in.
        bossStatusImage.SetNativeSize();
        bossStatusImage.gameObject.SetActive(true);
        yield return bossStatusImage.transform.DOScale(1.4f, 0.3f).SetEase(Ease.OutQuad).WaitForCompletion();
        yield return bossStatusImage.transform.DOScale(1.2f, 0.1f).SetEase(Ease.OutQuad).WaitForCompletion();
        yield return new WaitForSeconds(1);
        bossStatusImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows this object, the buttons and the reporter, and switches to the news panel. It fills
    /// the texts from the localized news found by the container name, or from the container's own
    /// fields. When asked, it registers the container's events and returns them; otherwise it
    /// returns null.
    /// </summary>
    public List<TG_SO_Event> ChangeStateToNews(TG_EventContainer eventContainer, bool addEventToPlayerColectionList, bool isAnimate = true, Action newsEndFunction = null, string continentName = null)
    {

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        // A call without a callback clears any stored one; for example, the destroyed-city news
        // leaves none.
        this.newsEndFunction = newsEndFunction;
        continueButton.gameObject.SetActive(true);
        changeReporterButton.gameObject.SetActive(true);
        reporterManager.ShowReporter();

        var scene = SceneManager.GetActiveScene();
        if (scene.name == "TG_WorldMapScene")
        {
            // The reporter is scaled by 1 on the world map and by 3 elsewhere, matching Init and
            // ChangeReporterButtonDown.
            reporterManager.ScaleReporter(new Vector3(1,1,1));
        }
        else
        {
            reporterManager.ScaleReporter(new Vector3(3,3,3));
        }

        newsPanel.gameObject.SetActive(true);

        if (state != State.News)
        {
            state = State.News;
            newsPanel.gameObject.SetActive(true);
            infoStatsPanel.gameObject.SetActive(false);
        }

        var newsData = TG_Static.localizer.NewsLocalization(eventContainer.name);

        newsImage.sprite = eventContainer.image;

        if (newsData != null)
        {
            if (continentName != null)
            {
                string localizedContinentName = string.Empty;
                // Example: "Europe" is looked up as the key "europeName", and an empty result
                // keeps the raw name.
                if (continentName != string.Empty)
                {
                    StringBuilder s = new StringBuilder(continentName);
                    s[0] = char.ToLower(continentName[0]);
                    string newContinentName = s.ToString();
                    localizedContinentName = TG_Static.localizer.ContinentLocalization(newContinentName + "Name");
                }

                if (localizedContinentName != string.Empty)
                {
                    continentName = localizedContinentName;
                }

                // The chosen name is uppercased and replaces [REGION] in the headline.
                continentName = continentName.ToUpper();

                newsData.newsName = newsData.newsName.Replace("[REGION]", continentName);
            }

            newsText.ChangeText(newsData.newsDescription, ReporterDialogComplete);
            newsHeadlineText.text = newsData.newsName;
            newsResultText.text = newsData.newsResult;
        }
        else
        {
            newsText.ChangeText(eventContainer.newsDialog, ReporterDialogComplete);
            newsHeadlineText.text = eventContainer.name.ToUpper();
            newsResultText.text = eventContainer.newsResult;
        }

        if (addEventToPlayerColectionList)
        {
            List<TG_SO_Event> events = new List<TG_SO_Event>();
            // Events are added from last to first and null entries are skipped; a missing or empty
            // array gives an empty list, not null.
            if (eventContainer.events != null && eventContainer.events.Length > 0)
            {
                for (int i = eventContainer.events.Length-1;i>=0;i--)
                {
                    if(eventContainer.events[i] != null)
                    {
                        TG_SO_Event newEvent = TG_EventManager.AddNewEvent(eventContainer.events[i], targetContinentName, eventContainer.isGlobalEvent);
                        events.Add(newEvent);
                    }
                }
            }
            return events;
        }
        return null;
    }

    /// <summary>
    /// show continent news flash
    /// </summary>
    public List<TG_SO_Event> StartContinentNews(string continentName, TG_EventContainer eventContainer, Action newsEndFunction = null, bool increasePanicLEvelWorld = true)
    {
        targetContinentName = continentName;
        tempTargetEventContainerContinent = eventContainer;
        SetVisibility(true);
        List<TG_SO_Event> continentEvents = ChangeStateToNews(tempTargetEventContainerContinent, true, true, newsEndFunction, targetContinentName);
        tempTargetEventContainerContinent = null;

        increasePanicLevelWorld = increasePanicLEvelWorld;

        // A non-null list is returned, because ChangeStateToNews is asked to add events.
        TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.BREAKING_NEWS_AMOUNT), continentEvents.Count);

        return continentEvents;
    }

    /// <summary>
    /// Shows the pending world news, passing back the stored callback so it survives the overwrite
    /// in ChangeStateToNews, and then clears the pending container.
    /// </summary>
    public List<TG_SO_Event> StartWorldNews()
    {
        SetVisibility(true);
        List<TG_SO_Event> worldEvents = ChangeStateToNews(tempTargetEventContainerWorld, true, true, newsEndFunction);
        tempTargetEventContainerWorld = null;

        TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.BREAKING_NEWS_AMOUNT), worldEvents.Count);

        return worldEvents;
    }


    void SetHasCheckCityDestroyedStats()
    {
        hasCheckCityDestroyedStats = true;
    }
    void SetHasCheckContinentDestroyedStats()
    {
        hasCheckContinentDestroyedStats = true;
    }

    /// <summary>
    /// Drives the news chain one click at a time, in this order: world panic increase,
    /// destroyed-city news, destroyed-continent news, pending continent news, pending world news,
    /// then finish. Each stage either shows something and waits for the next click, or falls
    /// through to the next stage.
    /// </summary>
    public void ContinueBtnDown()
    {
        newsText.CompleteText();

        if (increasePanicLevelWorld)
        {
            // DoIncreasePanicLevelWorld calls back into this method once it ends, so the flow
            // continues without another click.
            if (!isIncreasingPanicLevelWorld)
            {
                isIncreasingPanicLevelWorld = true;
                StartCoroutine(DoIncreasePanicLevelWorld());
            }
        }
        else
        {
            TG_CityData cityData = TG_Static.temp.currentCity;
            if (cityData != null)
            {
                string cityContinentName = cityData.continentName;

                // Despite its name, isCityDestroyed holds the continent-destroyed check.
                bool isCityDestroyed = TG_Static.CheckIfContinentDestroyed(cityContinentName);
                bool isBossCity = (cityData.bossToSpawn != null);

                if (!isBossCity)
                {
                    bool isCityEnemyAreaDestroyed = TG_Static.GetCitySaveData(cityData.cityName).GetDestroyedStatus();
  
                    //check if reporter visiting destroyed city
                    if (!hasCheckCityDestroyedStats)
                    {
                        SetHasCheckCityDestroyedStats();

                        // The destroyed-city news is shown at most once, because the flag is set
                        // before the check.
                        if (isCityEnemyAreaDestroyed && cityDesroyedNews != null)
                        {
                            SetVisibility(true);
                            ChangeStateToNews(cityDesroyedNews, true);

                            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.DESTROY_CITY), 1);

                            return;
                        }
                    }
                }
                else
                {
                    // Boss cities skip the destroyed-city check.
                    SetHasCheckCityDestroyedStats();
                }

                //check if reporter visiting destroyed continent
                if (hasCheckCityDestroyedStats && !hasCheckContinentDestroyedStats)
                {

                    SetHasCheckContinentDestroyedStats();

                    if (isCityDestroyed && continentDestroyedNews != null)
                    {
                        SetVisibility(true);
                        ChangeStateToNews(continentDestroyedNews, true);

                        return;
                    }
                }


            }
            else
            {
                //if city data null
                SetHasCheckCityDestroyedStats();
                SetHasCheckContinentDestroyedStats();
            }

            if (hasCheckContinentDestroyedStats)
            {
                if (tempTargetEventContainerContinent != null)
                {
                    StartContinentNews(targetContinentName, tempTargetEventContainerContinent, newsEndFunction);
                }
                else
                {
                    if (tempTargetEventContainerWorld != null)
                    {
                        // Pauses the world map's realtime updates, when a map exists, while world
                        // news is shown.
                        if (TG_GenericSingleton<TG_WorldMap>.Instance != null)
                        {
                            TG_GenericSingleton<TG_WorldMap>.Instance.realtimeRun = false;
                        }

                        StartWorldNews();
                    }
                    else
                    {
                        var scene = SceneManager.GetActiveScene();
                        string sceneName = scene.name;

                        // In the result scene the chain ends with the global mission check and the
                        // mission completion screen, which leaves through ExitResultScene.
                        if(sceneName == "TG_ResultScene")
                        {
                            TG_Static.temp.missionProgress.CheckGlobalMissionCompletion();

                            TG_GenericSingleton<TG_MissionCompletionManagerUI>.Instance.Show(true, ExitResultScene);
                            SetVisibility(false);
                        }
                        else
                        {
                            // On the world map, realtime running resumes unless the player paused
                            // it.
                            if (!TG_GenericSingleton<TG_WorldMap>.Instance.isPausedFromInput)
                            {
                                TG_GenericSingleton<TG_WorldMap>.Instance.realtimeRun = true;
                            }

                            SetVisibility(false);
                            TG_GenericSingleton<TG_WorldMap>.Instance.EnableAllMap();
                        }

                        // Runs the stored callback once the chain is finished.
                        RunNewsEndFUnction();
                    }
                }
            }
        }

        // Every path plays the button sound except the two early returns that show destroyed news.
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
    }

    private void RunNewsEndFUnction()
    {
        // Cleared after the call, so the callback runs at most once.
        if (newsEndFunction != null)
        {
            newsEndFunction();
            newsEndFunction = null;
        }
    }

    private void ExitResultScene()
    {
        // Goes to the lab when auto-show is set, otherwise back to the world map.
        if (TG_Static.gameData.isAutoShowLab)
        {
            TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen("TG_LabScene", true, true);
        }
        else
        {
            TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen("TG_WorldMapScene", true, true);
        }
    }

    public void ReplayButtonDown()
    {
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
        TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen("TG_GameScene", true, false);
    }

    public void ChangeReporterButtonDown()
    {
        if (SceneManager.GetActiveScene().name == "TG_WorldMapScene")
        {
            reporterManager.ShowReporterWheel(new Vector3(1,1,1));
        }
        else
        {
            reporterManager.ShowReporterWheel(new Vector3(3, 3, 3));
        }

        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
    }

    IEnumerator DoIncreasePanicLevelWorld()
    {

        // Runs only while the world level is below the last threshold. The cell at the current
        // level index is filled; for example level 4 fills bars[4], the fifth cell. The level is
        // then raised by 1 and any triggered world event is stored.
        if (TG_Static.chaosSettingWorld[TG_Static.chaosSettingWorld.Length - 1].chaosLevel > TG_Static.gameData.worldPanicLevel)
        {
            //animate chaos level increase
            progressAnimationPanel.gameObject.SetActive(true);

            progressAnimationPanel.Init(TG_Static.localizer.DirectLocalization("resultScreenUI/worldPanicLevel"), TG_Static.chaosSettingWorld, TG_Static.gameData.worldPanicLevel);

            Image bar = progressAnimationPanel.bars[TG_Static.gameData.worldPanicLevel];
            CanvasGroup canvasGroup = progressAnimationPanel.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0;

            yield return canvasGroup.DOFade(1f, 0.3f).SetEase(Ease.OutExpo).WaitForCompletion();
            yield return new WaitForSeconds(0.5f);

            bar.sprite = panicFillSprite;

            yield return bar.transform.DOScale(2f, 0.15f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo).WaitForCompletion();

            TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioResultScreeenNewBarPopUp();

            yield return new WaitForSeconds(0.6f);
            progressAnimationPanel.gameObject.SetActive(false);

            tempTargetEventContainerWorld = CheckEventAndUpdatePanicLevelWorld(1);
        }

        increasePanicLevelWorld = false;
        isIncreasingPanicLevelWorld = false;

        // CheckToShowReplayButton returns false here, so the flow goes straight back into
        // ContinueBtnDown with the world increase now cleared.
        if (!CheckToShowReplayButton())
        {
            ContinueBtnDown();
        }

        yield return null;
    }


    //------ Start of reporter functions -----//

    public void ReporterDialogComplete()
    {
    }


    //checkfunction for news
    public bool CheckIfContinentHasEvent(string continentName, int panicLevelIncrease)
    {

        int chaosSettingLength = TG_Static.chaosSettingRegion.Length - 1;
        int chaosLevel = TG_Static.gameData.continentSaveDataDictionary[continentName].panicLevel;

        for (int i = 0; i <= chaosSettingLength; i++)
        {
            TG_ChaosSetting ticker = TG_Static.chaosSettingRegion[i];

            if (chaosLevel < ticker.chaosLevel)
            {
                chaosLevel += panicLevelIncrease;
                chaosLevel = Mathf.Min(chaosLevel, TG_Static.chaosSettingRegion[chaosSettingLength].chaosLevel);

                if (chaosLevel >= ticker.chaosLevel)
                {
                    return true;
                }
                else
                {
                    break;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Adds the increase without any cap or threshold check.
    /// </summary>
    public void UpdatePanicLevelContinent(string continentName, int panicLevelIncrease)
    {
        int chaosLevel = TG_Static.gameData.continentSaveDataDictionary[continentName].panicLevel;
        chaosLevel += panicLevelIncrease;
        TG_Static.gameData.continentSaveDataDictionary[continentName].panicLevel = chaosLevel;
    }

    /// <summary>
    /// Same search as CheckIfContinentHasEvent, but it saves the capped level, records the
    /// statistic and, on reaching the threshold, returns a random container for it using
    /// Random.Range with an exclusive upper bound. A level already at the last threshold leaves the
    /// saved level and statistic unchanged and returns null.
    /// </summary>
    public TG_EventContainer CheckEventAndUpdatePanicLevelContinent(string continentName, int panicLevelIncrease)
    {
        int chaosSettingLength = TG_Static.chaosSettingRegion.Length - 1;
        int chaosLevel = TG_Static.gameData.continentSaveDataDictionary[continentName].panicLevel;

        for (int i = 0; i <= chaosSettingLength; i++)
        {
            TG_ChaosSetting ticker = TG_Static.chaosSettingRegion[i];
            if (chaosLevel < ticker.chaosLevel)
            {
                chaosLevel += panicLevelIncrease;
                chaosLevel = Mathf.Min(chaosLevel, TG_Static.chaosSettingRegion[chaosSettingLength].chaosLevel);

                //Record statistic
                TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.INCREASE_PANIC), panicLevelIncrease);

                TG_Static.gameData.continentSaveDataDictionary[continentName].panicLevel = chaosLevel;

                if (chaosLevel >= ticker.chaosLevel)
                {
                    TG_EventContainer newEventContainer = ticker.eventContainer[UnityEngine.Random.Range(0, ticker.eventContainer.Length)];

                    string eventName = newEventContainer.name;
                    int eventDay = TG_Static.gameData.day;
                    TG_GenericSingleton<TG_AnalyticsManager>.Instance.RegisterPanicEventTriggered(eventName, continentName, eventDay);

                    return newEventContainer;
                }
                else
                {
                    break;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// World version of the threshold search on worldPanicLevel. The global-panic analytics call
    /// happens only on the paths that return no event.
    /// </summary>
    TG_EventContainer CheckEventAndUpdatePanicLevelWorld(int panicLevelIncrease)
    {
        int chaosSettingLength = TG_Static.chaosSettingWorld.Length;
        int chaosLevel = TG_Static.gameData.worldPanicLevel;
        int dayPanicLevelGained = TG_Static.gameData.day;

        for (int i = 0; i < chaosSettingLength; i++)
        {
            TG_ChaosSetting ticker = TG_Static.chaosSettingWorld[i];

            if (chaosLevel < ticker.chaosLevel)
            {
                chaosLevel += panicLevelIncrease;
                chaosLevel = Mathf.Min(chaosLevel, TG_Static.chaosSettingWorld[chaosSettingLength - 1].chaosLevel);

                //Record statistic
                TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.INCREASE_PANIC), panicLevelIncrease);

                TG_Static.gameData.worldPanicLevel = chaosLevel;

                if (chaosLevel >= ticker.chaosLevel)
                {
                    TG_EventContainer newEventContainer = ticker.eventContainer[UnityEngine.Random.Range(0, ticker.eventContainer.Length)];

                    string eventName = newEventContainer.name;
                    TG_GenericSingleton<TG_AnalyticsManager>.Instance.RegisterPanicEventTriggered(eventName, "WORLD_EVENT", dayPanicLevelGained);

                    return newEventContainer;
                }
                else
                {
                    break;
                }
            }
        }

        TG_GenericSingleton<TG_AnalyticsManager>.Instance.RegisterGlobalPanicGained(dayPanicLevelGained);

        return null;
    }

    bool CheckIfThereIsNewEvent()
    {
        return tempTargetEventContainerContinent != null || tempTargetEventContainerWorld != null;
    }

    /// <summary>
    /// Shows the continue and reporter buttons and returns false; DoIncreasePanicLevelWorld relies
    /// on that false to continue the chain.
    /// </summary>
    public bool CheckToShowReplayButton()
    {
        continueButton.gameObject.SetActive(true);
        changeReporterButton.gameObject.SetActive(true);

        return false;
    }

    public void SetCurePanel()
    {
        curePanel.SetActive(true);
        // Cure is scaled by 1000 and capped at 1; for example a cure of 250 gives a fill of 0.25
        // and the text 25.
        float fillAmount = Mathf.Min(1, (TG_Static.gameData.GetCure() / 1000f));
        curePanelText.text = Mathf.FloorToInt(100 * fillAmount).ToString();
        curePanelBar.fillAmount = fillAmount;
    }

    public void HideNewsScreen()
    {
        newsScreen.gameObject.SetActive(false);
        reporterManager.HideReporter();
    }

    /// <summary>
    /// Deactivating the object also stops the coroutines running on this component, and
    /// savedEventIndex resets either way.
    /// </summary>
    public void SetVisibility(bool val)
    {
        savedEventIndex = 0;
        gameObject.SetActive(val);
    }

    /// <summary>
    /// Each call starts the next entry's ResultFunction on this screen and advances the index; once
    /// the list is used up, or if it is empty, it shows the buttons instead.
    /// </summary>
    public void CheckEvent()
    {
        if (savedEventIndex < TG_Static.temp.listEvent.Count)
        {
            StartCoroutine(TG_Static.temp.listEvent[savedEventIndex].ResultFunction(this));
            savedEventIndex++;
        }
        else
        {
            CheckToShowReplayButton();
        }
    }
}
