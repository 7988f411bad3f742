/*
 * Sends gameplay events to Unity Analytics through a singleton that offers one Register method per
 * event kind. Each method clears one shared parameter dictionary, fills it with snake_case keys
 * and passes it to Analytics.CustomEvent under a camelCase event name. When the active flag is
 * false, the method only writes a fixed debug line and sends no parameters. Awake restores a
 * play-time total from PlayerPrefs before turning the flag on. OnApplicationQuit adds this
 * session's real time to that total, saves it, and then sends a play-time event.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class TG_AnalyticsManager : TG_GenericSingleton<TG_AnalyticsManager>
{
    // boolean aktif atau tidaknya Analytics
    private bool isAnalyticsActive;

    // timer untuk play time
    private float playTimeUntilGameOver;
    /// <summary>
    /// PlayerPrefs key under which the total is stored.
    /// </summary>
    private const string playTimeUntilGameOverSaveName = "playTimeUntilGameOver";

    /// <summary>
    /// One dictionary reused for all events. Each method clears it before filling it, so keys from
    /// an earlier event do not leak into a later one. Without the clear, "coin_gained" from a level
    /// result would be sent along with a following zombieCrafted event.
    /// </summary>
    private Dictionary<string, object> eventParameterDict = new Dictionary<string, object>();

    /// <summary>
    /// Bundle of end-of-game values for RegisterGameResult. The float fields are rounded to whole
    /// numbers when sent.
    /// </summary>
    [Serializable]
    public class GameResultParameter
    {
        public TG_Static.GameResult gameResultType;
        public int dayElapsed;
        public float gameScore;
        public float infectionResult;
        public float cureResult;
        public int coinResult;
    }

    /// <summary>
    /// Override awake method
    /// </summary>
    public override void Awake()
    {
        // The base singleton's Awake runs before any state is loaded.
        base.Awake();

        // The total is loaded before the flag is enabled. If the key has never been saved, the
        // field keeps its default of 0.
        LoadPlayTimeUntilGameOver();
        isAnalyticsActive = true;
    }

    /// <summary>
    /// Sent when an application quit
    /// </summary>
    void OnApplicationQuit()
    {
        // The total is updated and written before the event is sent. For example, a saved 120 s
        // plus a session of 300 s stores 420.
        SavePlayTimeUntilGameOver();
        RegisterPlayTime();
    }

    #region Play Time
    private void SavePlayTimeUntilGameOver()
    {
        // menyimpan play time
        playTimeUntilGameOver += Time.realtimeSinceStartup;
        PlayerPrefs.SetFloat(playTimeUntilGameOverSaveName, playTimeUntilGameOver);
    }

    private void LoadPlayTimeUntilGameOver()
    {
        // melihat apakah ada key playTimeUntilGameOverSaveName, kalau ada meload playTimeUntilGameOver dari key tersebut
        if (PlayerPrefs.HasKey(playTimeUntilGameOverSaveName))
        {
            playTimeUntilGameOver = PlayerPrefs.GetFloat(playTimeUntilGameOverSaveName);
        }
    }

    /// <summary>
    /// Reports only the current session's seconds, not the saved total. For example, 299.6 s is
    /// sent as 300.
    /// </summary>
    public void RegisterPlayTime()
    {
        float currentPlayTime = Time.realtimeSinceStartup;

        if (isAnalyticsActive)
        {
            eventParameterDict.Clear();
            // Mathf.Round returns a float, so the parameter is a whole-valued float, not an int.
            eventParameterDict["play_time_in_second"] = Mathf.Round(currentPlayTime);
            Analytics.CustomEvent("playTime", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Play Time Event");
        }
    }
    #endregion

    #region Level Played & Result
    /// <summary>
    /// Sends the city level and region name when a level starts.
    /// </summary>
    public void RegisterLevelPlayed(int cityLevel, string regionName)
    {
        if (isAnalyticsActive)
        {
            eventParameterDict.Clear();
            eventParameterDict["city_level"] = cityLevel;
            eventParameterDict["region_name"] = regionName;
            Analytics.CustomEvent("levelPlayed", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Level Played Event");
        }
    }

    /// <summary>
    /// Converts the enum result to a lowercase label before sending it with the level file name and
    /// coins gained.
    /// </summary>
    public void RegisterLevelResult(TG_Static.LevelResult levelResultType, string levelFileName, int coinGained)
    {
        if (isAnalyticsActive)
        {
            string _levelResultType;

            switch (levelResultType)
            {
                case TG_Static.LevelResult.FAILED:
                    _levelResultType = "failed";
                    break;
                case TG_Static.LevelResult.COMPLETED:
                    _levelResultType = "completed";
                    break;
                case TG_Static.LevelResult.PERFECT:
                    _levelResultType = "perfect";
                    break;
                // Any enum value other than the three listed is sent as the literal text "null",
                // not a null reference.
                default:
                    _levelResultType = "null";
                    break;
            }

            // Cleared only after the switch, just before the parameters are filled.
            eventParameterDict.Clear();
            eventParameterDict["level_result_type"] = _levelResultType;
            eventParameterDict["level_file_name"] = levelFileName;
            eventParameterDict["coin_gained"] = coinGained;
            Analytics.CustomEvent("levelResult", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Level Result Event");
        }
    }
    #endregion

    #region Zombie Crafted & Deployed
    /// <summary>
    /// Crafting and deploying a zombie use the same "zombie_name" key under different event names,
    /// so each is counted apart.
    /// </summary>
    public void RegisterZombieCrafted(string zombieName)
    {
        if (isAnalyticsActive)
        {
            eventParameterDict.Clear();
            eventParameterDict["zombie_name"] = zombieName;
            Analytics.CustomEvent("zombieCrafted", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Zombie Crafted Event");
        }
    }

    public void RegisterZombieDeployed(string zombieName)
    {
        if (isAnalyticsActive)
        {
            eventParameterDict.Clear();
            eventParameterDict["zombie_name"] = zombieName;
            Analytics.CustomEvent("zombieDeployed", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Zombie Deployed Event");
        }
    }
    #endregion

    #region Support Item Bought & Used
    /// <summary>
    /// Buying and using a support item share the "support_item_name" key but are sent as separate
    /// events.
    /// </summary>
    public void RegisterSupportItemBought(string supportItemName)
    {
        if (isAnalyticsActive)
        {
            eventParameterDict.Clear();
            eventParameterDict["support_item_name"] = supportItemName;
            Analytics.CustomEvent("supportItemBought", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Support Item Bought Event");
        }
    }

    public void RegisterSupportItemUsed(string supportItemName)
    {
        if (isAnalyticsActive)
        {
            eventParameterDict.Clear();
            eventParameterDict["support_item_name"] = supportItemName;
            Analytics.CustomEvent("supportItemUsed", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Support Item used Event");
        }
    }
    #endregion

    #region Mission Completed
    public void RegisterMissionCompleted(string missionName)
    {
        if (isAnalyticsActive)
        {
            eventParameterDict.Clear();
            eventParameterDict["mission_name"] = missionName;
            Analytics.CustomEvent("missionCompleted", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Mission Completed Event");
        }
    }
    #endregion

    #region Continent Panic Gained
    /// <summary>
    /// The day count is sent with the continent name, which lets panic timing be compared per
    /// continent.
    /// </summary>
    public void RegisterContinentPanicGained(string continentName, int dayElapsed)
    {
        if (isAnalyticsActive)
        {
            eventParameterDict.Clear();
            eventParameterDict["continent_name"] = continentName;
            eventParameterDict["day_elapsed"] = dayElapsed;
            Analytics.CustomEvent("continentPanicGained", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Continent Panic Gained Event");
        }
    }
    #endregion

    #region Global Panic Gained
    /// <summary>
    /// Same day_elapsed key as the continent event, with no continent attached.
    /// </summary>
    public void RegisterGlobalPanicGained(int dayElapsed)
    {
        if (isAnalyticsActive)
        {
            eventParameterDict.Clear();
            eventParameterDict["day_elapsed"] = dayElapsed;
            Analytics.CustomEvent("globalPanicGained", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Global Panic Gained Event");
        }
    }
    #endregion

    #region Upgrade Purchased
    /// <summary>
    /// The level is sent with the upgrade name, so each purchase of a higher level is its own
    /// event.
    /// </summary>
    public void RegisterUpgradePurchased(string upgradeName, int upgradeLevel)
    {
        if (isAnalyticsActive)
        {
            eventParameterDict.Clear();
            eventParameterDict["upgrade_name"] = upgradeName;
            eventParameterDict["upgrade_level"] = upgradeLevel;
            Analytics.CustomEvent("upgradePurchased", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Upgrade Purchased Event");
        }
    }
    #endregion

    #region Starting Continent Choosen
    public void RegisterStartingContinentChoosen(string continentName)
    {
        if (isAnalyticsActive)
        {
            eventParameterDict.Clear();
            eventParameterDict["continent_name"] = continentName;
            Analytics.CustomEvent("startingContinentChoosen", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Starting Continent Choosen Event");
        }
    }
    #endregion

    #region Panic Event Triggered
    /// <summary>
    /// Sends the panic event's name, the continent where it fired and the day it happened.
    /// </summary>
    public void RegisterPanicEventTriggered(string panicEventName, string continentName, int dayElapsed)
    {
        if (isAnalyticsActive)
        {
            eventParameterDict.Clear();
            eventParameterDict["panic_event_name"] = panicEventName;
            eventParameterDict["continent_name"] = continentName;
            eventParameterDict["day_elapsed"] = dayElapsed;
            Analytics.CustomEvent("panicEventTriggered", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Panic Event Triggered Event");
        }
    }
    #endregion

    #region Lab Appear Time & Killed Time
    /// <summary>
    /// Appearance and destruction both report the lab number and day, under two event names, so a
    /// lab's lifespan can be found from the pair.
    /// </summary>
    public void RegisterLabAppearTime(int labNumber, int dayElapsed)
    {
        if (isAnalyticsActive)
        {
            eventParameterDict.Clear();
            eventParameterDict["lab_number"] = labNumber;
            eventParameterDict["day_elapsed"] = dayElapsed;
            Analytics.CustomEvent("labAppearTime", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Lab Appear Time Event");
        }
    }

    public void RegisterLabDestroyedTime(int labNumber, int dayElapsed)
    {
        if (isAnalyticsActive)
        {
            eventParameterDict.Clear();
            eventParameterDict["lab_number"] = labNumber;
            eventParameterDict["day_elapsed"] = dayElapsed;
            Analytics.CustomEvent("labDestroyedTime", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Lab Destroyed Time Event");
        }
    }
    #endregion

    #region Boss Result & Killed Time
    /// <summary>
    /// Boss outcomes use their own enum and labels, and unknown values are again sent as the text
    /// "null". The event name is "bossLevelResult", which differs from the method name.
    /// </summary>
    public void RegisterBossResult(string bossName, string continentName, TG_Static.LevelBossResult levelResultType)
    {
        if (isAnalyticsActive)
        {
            string _levelResultType;

            switch (levelResultType)
            {
                case TG_Static.LevelBossResult.FAILED:
                    _levelResultType = "failed";
                    break;
                case TG_Static.LevelBossResult.HALF:
                    _levelResultType = "half";
                    break;
                case TG_Static.LevelBossResult.SUCCESS:
                    _levelResultType = "success";
                    break;
                default:
                    _levelResultType = "null";
                    break;
            }

            eventParameterDict.Clear();
            eventParameterDict["boss_name"] = bossName;
            eventParameterDict["continent_name"] = continentName;
            eventParameterDict["level_result_type"] = _levelResultType;
            Analytics.CustomEvent("bossLevelResult", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Boss Level Result Event");
        }
    }

    /// <summary>
    /// Same boss and continent keys as the result event, plus the day the boss was killed.
    /// </summary>
    public void RegisterBossKilledTime(string bossName, string continentName, int dayElapsed)
    {
        if (isAnalyticsActive)
        {
            eventParameterDict.Clear();
            eventParameterDict["boss_name"] = bossName;
            eventParameterDict["continent_name"] = continentName;
            eventParameterDict["day_elapsed"] = dayElapsed;
            Analytics.CustomEvent("bossKilledTime", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Boss Killed Time Event");
        }
    }
    #endregion

    #region DNA Choosen
    public void RegisterDnaChoosen(string dnaName)
    {
        if (isAnalyticsActive)
        {
            eventParameterDict.Clear();
            eventParameterDict["dna_name"] = dnaName;
            Analytics.CustomEvent("dnaChoosen", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : DNA Choosen Event");
        }
    }
    #endregion

    #region Game Result
    /// <summary>
    /// The parameter object is read only inside the active branch, so a null argument fails there
    /// and not when analytics is off.
    /// </summary>
    public void RegisterGameResult(GameResultParameter gameResultParameter)
    {
        if (isAnalyticsActive)
        {
            // The label is the enum member's name lowercased, so renaming an enum member changes
            // the text that is sent.
            string _gameResultType = gameResultParameter.gameResultType.ToString().ToLower();
            int _dayElapsed = gameResultParameter.dayElapsed;
            // Mathf.RoundToInt rounds to the nearest whole number; a score of 87.6 is sent as 88.
            // The day and coin values are already ints and are copied as they are.
            int _gameScore = Mathf.RoundToInt(gameResultParameter.gameScore);
            int _infectionResult = Mathf.RoundToInt(gameResultParameter.infectionResult);
            int _cureResult = Mathf.RoundToInt(gameResultParameter.cureResult);
            int _coinResult = gameResultParameter.coinResult;

            eventParameterDict.Clear();
            eventParameterDict["game_result_type"] = _gameResultType;
            eventParameterDict["day_elapsed"] = _dayElapsed;
            eventParameterDict["game_score"] = _gameScore;
            eventParameterDict["infection_result"] = _infectionResult;
            eventParameterDict["cure_result"] = _cureResult;
            eventParameterDict["coin_result"] = _coinResult;
            Analytics.CustomEvent("gameResult", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Game Result Event");
        }
    }
    #endregion

    #region Reporter Choosen
    /// <summary>
    /// Records which reporter the player picked.
    /// </summary>
    public void RegisterReporterChoosen(string reporterName)
    {
        if (isAnalyticsActive)
        {
            eventParameterDict.Clear();
            eventParameterDict["reporter_name"] = reporterName;
            Analytics.CustomEvent("reporterChoosen", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Reporter Choosen Event");
        }
    }
    #endregion

    #region Language Choosen
    /// <summary>
    /// Records the language the player picked.
    /// </summary>
    public void RegisterLanguageChoosen(string languageName)
    {
        if (isAnalyticsActive)
        {
            eventParameterDict.Clear();
            eventParameterDict["language_name"] = languageName;
            Analytics.CustomEvent("languageChoosen", eventParameterDict);
        }
        else
        {
            UnityEngine.Debug.Log("Analytics : Language Choosen Event");
        }
    }
    #endregion
}
