/*
 * Runs the game's startup. It loads the main save data, builds the localizer, then localizes the
 * stats, DNA, support items, zombie assets, news and new game plus features set in the inspector
 * and publishes them to static fields on TG_Static. The localizer must exist before any of those
 * steps, and the statistic and new game plus libraries must be published before a first temporary
 * game data is seeded. A static flag stops that block from running again on later Awake calls.
 * Settings, resolution, quality, blood colour and hotkey names are reapplied on every Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
public class TG_Initialize : MonoBehaviour
{
    [SerializeField] private TG_InitiateGameDataManager initiateGameDataManager;
    /// <summary>
    /// The first entry becomes the default human blood colour each time InitBloodColor runs, and
    /// the whole list is offered to the settings menu.
    /// </summary>
    [SerializeField] public List<Color> humanBloodColorList = new List<Color>{new Color(0.53f, 0.098f, 0.86f), Color.black, Color.yellow, Color.blue};
    [Header("Main Data Setting")]
    public string lastStableVersion = String.Empty;
    [Header("Laboratory Data")]
    [SerializeField] private bool maxAllStats;
    [SerializeField] private List<TG_StatsUpgrade> statsUpgradeList;
    [SerializeField] private TG_Dna dnaUpgradeList;
    [SerializeField] private List<TG_SupportItem> supportItemList;
    
    [Header("Chaos Setting")]
    [SerializeField] private TG_ChaosSetting[] chaosSettingRegion;
    [SerializeField] private TG_ChaosSetting[] chaosSettingWorld;

    [Header("Reward Setting")] 
    [SerializeField] private TG_CityReward cityReward;
    [SerializeField] private List<TG_ResourceReward> sideMissionRewardList;

    [Header("Animation Setting")]
    [SerializeField] private float spfLevelObject;

    [Header("Default Debris Sprites")]
    [SerializeField] private Sprite[] flyingDebrisSprites;
    [SerializeField] private Sprite[] groundDebrisSprites;

    [Header("Default Blood Sprites")]
    [SerializeField] private Sprite[] humanBloodSprites;
    [SerializeField] private Sprite[] zombieBloodSprites;
    [SerializeField] private Sprite[] bodyPartHumanSprites;
    [SerializeField] public Color humanBloodColor;

    [Header("Default Player Interactable Images")]
    [SerializeField] private Sprite playerInteractableIcon;
    [SerializeField] private Sprite playerInteractableBackground;
    [SerializeField] private Sprite playerInteractableHoverBackground;

    [Header("Zombie Setting")]
    [SerializeField] private TG_ZombieUpgradeCost[] zombieUpgradeCostList;

    [Header("Reporter Objects")]
    [SerializeField] private List<TG_ReporterData> reporterList;

    [SerializeField] private TG_MissionLibrary missionLibrary;
    [SerializeField] private TG_GameStatisticLibrary gameStatisticLibrary;
    /// <summary>
    /// Copied onto TG_ContinentSaveData as a static list during first initialization.
    /// </summary>
    [SerializeField] private int[] INFECTION_POINT_FOR_ZOMBIE_RESOURCE_THRESHOLD_LIST;
    /// <summary>
    /// Copied onto TG_ContinentSaveData as a static list next to the infection thresholds.
    /// </summary>
    [SerializeField] private TG_PanicPointThreshold[] PANIC_POINT_THRESHOLD_LIST;

    [Header("New Game Plus")]
    public TG_NewGamePlusLibrary newGamePlusLibrary;

    [Header("Resolution Setting")]
    private List<string> resolutionSupportStandalone;
    private List<string> resolutionSupportMobile;

    /// <summary>
    /// Checked only inside the first-initialization block, so it has no effect once
    /// TG_Static.haveBeenInitialized is set.
    /// </summary>
    public bool deleteOldMainData;
    public bool deleteAllPlayerPrefs;

    private void Awake()
    {
        // Unity ignores targetFrameRate while vSync is on, so vSync is switched off first to let
        // the 60 frame cap apply.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        // The flag is static, so this block runs once per application session even if the scene
        // holding this component loads again.
        if (!TG_Static.haveBeenInitialized)
        {
            if (deleteAllPlayerPrefs)
            {
                PlayerPrefs.DeleteAll();
            }

            TG_SaveLoadManager.LoadMainData(deleteOldMainData, lastStableVersion);
            // Every later step that calls TG_Static.localizer (new game plus, stats, DNA, zombies,
            // items, news) depends on this running first.
            InitLocalization();
            InitGameStatisticLibrary();
            InitAchievement();
            InitNewGameManager();
            InitNewGamePlus();
            InitMissionLibrary();
            InitStatsUpgradeList();
            InitDnaUpgradeList();
            InitSpecialZombieList();
            InitSupportItemList();
            InitDefaultDebrisSprites();
            InitDefaultInteractable();
            InitRandomNews();
            InitReporterData();
            TG_WeaponManager.Init();
            InitChaosSetting();
            InitCityReward();
            TG_ZombieLevelUpManager.zombieUpgradeCostList = zombieUpgradeCostList;
            TG_Static.spfLevelObject = spfLevelObject;
            TG_ContinentSaveData.INFECTION_POINT_FOR_ZOMBIE_RESOURCE_THRESHOLD_LIST = INFECTION_POINT_FOR_ZOMBIE_RESOURCE_THRESHOLD_LIST;
            TG_ContinentSaveData.PANIC_POINT_THRESHOLD_LIST = PANIC_POINT_THRESHOLD_LIST;
            TG_Static.CheckInputType();

            // With no game data yet, a temporary save is created and seeded as a new run. Passing
            // false keeps the main data's save counter unchanged.
            if (TG_Static.gameData == null)
            {
                TG_Static.gameData = new TG_GameData("tempSave");
                TG_Static.tempData = TG_Static.gameData;
                TG_Static.initiateGameDataManager.Init(false);
            }
        }

        // From here on the code runs on every Awake, so settings changes are reapplied whenever
        // this component wakes.
        TG_SaveLoadManager.LoadSetting();
        InitResolution();
        InitQuality();
        InitBloodColor();
        TG_HotkeyNameLibrary.Init();

        TG_Static.haveBeenInitialized = true;
    }

    public void InitBloodColor()
    {
        TG_SettingMenu.avaiableBloodColorList = humanBloodColorList;

        // Always resets to the first colour in the list rather than keeping the current value.
        TG_Static.humanBloodColor = humanBloodColorList[0];
    }

    public void InitResolution()
    {
        resolutionSupportStandalone = new List<string>
        {
            "1280 x 720",
            "1366 x 768",
            "1440 x 900",
            "1600 x 900",
            "1920 x 1080",
            "2560 x 1440"
        };

        resolutionSupportMobile = new List<string>
        {
            "480 x 320",
            "563 x 320",
            "1280 x 720",
            "1366 x 768",
            "1920 x 1080",
            "2560 x 1440"
        };

        // The settings menu indexes this list with the saved resolution index, so the order of the
        // strings matters.
        TG_SettingMenu.resolutionRatio = resolutionSupportStandalone;
        SetResolution();

    }
    private void SetResolution()
    {
        // An index outside the list makes the game pick a resolution from the screen's widest mode
        // and save that choice.
        if (TG_Static.resolutionIndex < 0 || TG_Static.resolutionIndex >= TG_SettingMenu.resolutionRatio.Count)
        {
            Resolution[] resolutions = Screen.resolutions;
            Resolution highestSupportedReso = GetHighestSupportedReso(resolutions);
            int currentResoIndex = 0;

            currentResoIndex = GetNearestResolutionIndex(highestSupportedReso.width, highestSupportedReso.height);
            TG_SaveLoadManager.SaveSetting("RESOLUTION", currentResoIndex);

            // Index 0 (1280 x 720) is saved and applied as windowed, and every larger entry as
            // fullscreen.
            var isFullScreen = currentResoIndex > 0;
            var fullScreen = isFullScreen ? 1f : 0f;

            TG_SaveLoadManager.SaveSetting("FULLSCREEN", fullScreen);
            TG_SettingMenu.SetResolution(TG_SettingMenu.resolutionRatio[currentResoIndex], isFullScreen);
        }
        else
        {
            TG_SettingMenu.SetResolution(TG_SettingMenu.resolutionRatio[TG_Static.resolutionIndex], TG_Static.fullscreen == 1f);
        }
    }

    /// <summary>
    /// Keeps the first mode with the largest width. If the array is empty, it returns a default
    /// Resolution with width 0, which later maps to index 0.
    /// </summary>
    private Resolution GetHighestSupportedReso(Resolution[] supportedRes)
    {
        int currentMax = 0;
        Resolution returnRes = new Resolution();
        for (int i = 0; i < supportedRes.Length; i++)
        {
            if (supportedRes[i].width > currentMax)
            {
                currentMax = supportedRes[i].width;
                returnRes = supportedRes[i];
            }
        }

        return returnRes;
    }

    /// <summary>
    /// Matches by width only. For example, a width of 1920 gives index 4, and a width of 3840 gives
    /// index 5 because 2560 is the closest width.
    /// </summary>
    private int GetNearestResolutionIndex(int currentWidth, int currentHeight)
    {
        Debug.LogWarning("Current Resolution : " + currentWidth + "x" + currentHeight);
        int minDifference = int.MaxValue, nearestIndex = 0;;
        for (int i = 0; i < resolutionSupportStandalone.Count; i++)
        {
            // "1920 x 1080" splits into "1920 " and " 1080"; the spaces are removed from the first
            // part before it is parsed.
            var currNameChecker = resolutionSupportStandalone[i].Split('x');
            var currNameChecker_0 = currNameChecker[0].Replace(" ", string.Empty);

            var currValueWidth = int.Parse(currNameChecker_0);
            var currDifference = Mathf.Abs(currValueWidth - currentWidth);

            // A strict less-than keeps the earlier entry on a tie. A width of 1520 is 80 from both
            // 1440 and 1600, so it picks 1440 (index 2).
            if (currDifference < minDifference)
            {
                minDifference = currDifference;
                nearestIndex = i;
            }
        }

        return nearestIndex;
    }

    public void InitQuality()
    {
        TG_SettingMenu.avaiableQualityList = new List<string>(QualitySettings.names);

        // The saved quality is stored as a level name, so it is turned back into an index through
        // the list of names.
        if (TG_SettingMenu.avaiableQualityList.Contains(TG_Static.quality))
        {
            QualitySettings.SetQualityLevel(TG_SettingMenu.avaiableQualityList.IndexOf(TG_Static.quality));
        }
        else
        {
            // An unknown or missing saved name leaves the current level in place and saves that
            // level's name.
            QualitySettings.SetQualityLevel(QualitySettings.GetQualityLevel());
            TG_SaveLoadManager.SaveQuality(TG_SettingMenu.avaiableQualityList[QualitySettings.GetQualityLevel()]);
        }
    }

    public void InitLocalization()
    {
        // Defaults to English when no language has been saved.
        var language = PlayerPrefs.GetString("LANGUAGE", "English");
        TG_Static.localizer = new TG_Localizer();
        TG_Static.localizer.InitLocalization(language);
    }

    public void InitLanguage()
    {
        TG_SaveLoadManager.SaveLanguage("English");
    }

    public void InitAchievement()
    {
        TG_AchievementManager.Init();
    }

    public void InitNewGameManager()
    {
        TG_Static.initiateGameDataManager = initiateGameDataManager;
    }

    public void InitNewGamePlus()
    {
        TG_Static.newGamePlusLibrary = newGamePlusLibrary;

        bool isError = false;
        // Writes the localized name and description into each feature entry before
        // TG_NewGamePlusManager.Init runs.
        for (int i = 0; i < TG_Static.newGamePlusLibrary.newGamePlusFeatureList.Count; i++)
        {
            TG_NewGamePlusData currData = TG_Static.newGamePlusLibrary.newGamePlusFeatureList[i];
            var resultData = new TG_Localizer.NewGamePlusFeatureInfoData();
            resultData = TG_Static.localizer.NewGamePlusDataLocalization(currData.type.ToString());

            currData.name = resultData.newGamePlusFeatureName;
            currData.description = resultData.newGamePlusFeatureDescription;
        }

        if (isError)
        {
            Debug.LogError("A problem in new game plus localization");
        }

        TG_NewGamePlusManager.Init();
    }

    public void InitContinentUnlockOrder()
    {
        TG_Static.gameData.nextContinentUnlockOrder = 0;
    }

    public void InitGameStatisticLibrary()
    {
        gameStatisticLibrary.Init();
        TG_Static.gameStatisticLibrary = gameStatisticLibrary;
    }
    public void InitMissionLibrary()
    {
        missionLibrary.Init();
        TG_Static.missionLibrary = missionLibrary;
    }

    private void InitCityReward()
    {
        TG_Static.cityReward = cityReward;
    }

    private void InitStatsUpgradeList()
    {
        TG_Static.maxAllStats = maxAllStats;

        // Clears the shared static list before filling it, so a repeated call does not add
        // duplicates.
        var statsUpgradeDataList = TG_Static.statsUpgradeList;
        statsUpgradeDataList.Clear();
        bool isError = false;
        for (int i = 0; i < statsUpgradeList.Count; i++)
        {
            {
                // Each stat uses three localization keys: its tag plus "Name", the tag itself for
                // the description, and the tag plus "Bonus" for the preview.
                statsUpgradeList[i].name = TG_Static.localizer.StatLocalization(statsUpgradeList[i].locTextTag + "Name");
                statsUpgradeList[i].desc = TG_Static.localizer.StatLocalization(statsUpgradeList[i].locTextTag);
                statsUpgradeList[i].statPreviewText = TG_Static.localizer.StatLocalization(statsUpgradeList[i].locTextTag + "Bonus");
                statsUpgradeDataList.Add(statsUpgradeList[i]);
            }
        }

        if (isError)
        {
            Debug.LogError("A problem in stat localization");
        }



    }

    private void InitDnaUpgradeList()
    {
        bool isError = false;
        // Localized text is written into the DNA entries themselves, then the whole asset is
        // published.
        foreach (TG_Dna.DNA eachDna in dnaUpgradeList.dnaList)
        {
            TG_Localizer.DnaData localizedResult = TG_Static.localizer.DNALocalization(eachDna.locTextTag);
            eachDna.description = localizedResult.DnaDesc;
            eachDna.dnaName = localizedResult.DnaName;
            eachDna.popUpDescription = localizedResult.DnaPopUp;
            eachDna.dnaPreviewText = localizedResult.DnaPreview;
        }

        TG_Static.dnaUpgradeList = dnaUpgradeList;
        // The equip limit is set to the full number of DNA entries.
        TG_Static.dnaUpgradeList.maxEquipedDna = dnaUpgradeList.dnaList.Count;

        if (isError)
        {
            Debug.LogError("A problem in DNA localization");
        }
    }

    private void InitSpecialZombieList()
    {
        // Assumes the zombie type enum values run from 0 to count minus 1, because each index is
        // cast back to the enum.
        var length = System.Enum.GetNames(typeof(TG_CharacterZombieType)).Length;

        TG_Static.specialZombieDict = new Dictionary<TG_CharacterZombieType, TG_SO_ZombieData>();

        string currPath;
        for (int i = 0; i < length; i++)
        {
            currPath = "Character/Zombie/Zombie" + ((TG_CharacterZombieType)i).ToString();
            // Every zombie type needs an asset at this Resources path that casts to
            // TG_SO_ZombieData, or the next line fails.
            var currZ = (TG_SO_ZombieData)Resources.Load(currPath);
            currZ.description = TG_Static.localizer.ZombieLocalization(currZ.zombieID.ToString());
            TG_Static.specialZombieDict.Add((TG_CharacterZombieType)i, currZ);
        }

        // Sorts the types by labOrder. OrderBy keeps enum order for equal labOrder values.
        TG_Static.zombieTypeOrder = TG_Static.specialZombieDict.OrderBy(entry => entry.Value.labOrder).Select(entry => entry.Key).ToList();
    }

    private void InitSupportItemList()
    {
        // Cleared first, like the stat list, so a repeated call does not add duplicates.
        TG_Static.supportItemList.Clear();
        bool isError = false;
        for (int i = 0; i < supportItemList.Count; i++)
        {
            {
                supportItemList[i].itemName = TG_Static.localizer.ItemLocalization(supportItemList[i].locTextTag + "Name");
                supportItemList[i].description = TG_Static.localizer.ItemLocalization(supportItemList[i].locTextTag);
                TG_Static.supportItemList.Add(supportItemList[i]);
            }
        }

        if (isError)
        {
            Debug.Log("A problem in item localization");
        }
    }

    private void InitChaosSetting()
    {
        TG_Static.chaosSettingRegion = chaosSettingRegion;
        TG_Static.chaosSettingWorld = chaosSettingWorld;
    }

    private void InitDefaultDebrisSprites()
    {
        TG_Static.defaultFlyingDebrisSprites = flyingDebrisSprites;
        TG_Static.defaultGroundDebrisSprites = groundDebrisSprites;
        TG_Static.defaultHumanBloodSprites = humanBloodSprites;
        TG_Static.defaultZombieBloodSprites = zombieBloodSprites;
        TG_Static.defaultBodyPartHumanSprites = bodyPartHumanSprites;
    }

    private void InitDefaultInteractable()
    {
        TG_Static.defaultPlayerInteractableIcon = playerInteractableIcon;
        TG_Static.defaultPlayerInteractableBackground = playerInteractableBackground;
        TG_Static.defaultPlayerInteractableHoverBackground = playerInteractableHoverBackground;
    }

    private void InitReporterData()
    {
        TG_Static.reporterList = reporterList;
        TG_ReporterManager.CheckMainDataReporterData();
    }

    private void InitRandomNews()
    {
        var currRandomNewsList = TG_Static.localizer.RandomNewsLocalization();
        // An empty or null result leaves any earlier TG_Static.randomNewsList unchanged.
        if (currRandomNewsList != null && currRandomNewsList.Count > 0)
        {
            TG_Static.randomNewsList = currRandomNewsList;
        }
        else
        {
            Debug.Log("No random news in I2Loc!");
        }
    }

    /// <summary>
    /// An editor context-menu helper that is not called during startup.
    /// </summary>
    [ContextMenu("UpdateDnaList")]
    public void UpdateDnaList()
    {
        var listCount = System.Enum.GetNames(typeof(TG_DnaType)).Length;
        // Adds entries only for enum values past the current count, assuming existing entries
        // follow enum order. With 5 entries and 8 enum values, it adds types 5, 6 and 7, named
        // after the enum.
        for (int i = dnaUpgradeList.dnaList.Count; i < listCount; i++)
        {
            TG_Dna.DNA d = new TG_Dna.DNA();
            d.dnaType = (TG_DnaType)i;
            d.dnaName = ((TG_DnaType)i).ToString();
            dnaUpgradeList.dnaList.Add(d);
        }
    }


}

[System.Serializable]
public class TG_ResourceReward
{
    /// <summary>
    /// The min and max fields form ranges for each resource; infectionPoint is a single value.
    /// </summary>
    public TG_ResourceRewardType type;
    public int minMoney;
    public int maxMoney;
    public int minDNA;
    public int maxDNA;
    public int minWorldPoint;
    public int maxWorldPoint;
    public int minNeutralZombie;
    public int maxNeutralZombie;
    public int infectionPoint;

}
