/*
 * Keeps one world-map lab icon for each city key in TG_Static.gameData.researchLabCityList and
 * ties those icons to the game's cure total. AddResearchLabsOncity walks the lab cities and,
 * through SpawnLabOnCity, either creates an icon or refreshes one already cached in spawnedLab;
 * the other icon methods work only through that cache. A cureProgress of -1 is the shared "lab
 * destroyed" marker: DestroyLabData writes it, and the spawn, show and cure code all check for it.
 * CheckIfCityRecentlyDestroyed takes half of a destroyed lab's progress away from the total,
 * stores the total as it was before, and hands that value to the delayed notification.
 * GetCureWarningEvent hands out each threshold warning at most once.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * So this is the manager that manages the research lab when it been taken over by zombie
 */
public class TG_ResearchLabManager : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// Thresholds for GetCureWarningEvent, which also stores them as the last warning seen, so each
    /// one must be larger than the one before.
    /// </summary>
    private const int WARNING_25 = 25;
    private const int WARNING_50 = 50;
    private const int WARNING_75 = 75;
    private const int WARNING_90 = 90;
    #endregion

    #region Attributes
    // The lab model prefab
    public Sprite labFullSprite;
    /// <summary>
    /// Chosen in SpawnLabOnCity by city level: level 0 uses the full sprite, 1 the light-damage
    /// sprite, and 2 to 4 the heavy-damage sprite.
    /// </summary>
    public Sprite labLightDamageSprite;
    public Sprite labHeavyDamageSprite;
    public Sprite labDestroyedSprite;
    /// <summary>
    /// Its instance must have a TG_LabIcon component, because SpawnLabOnCity uses GetComponent's
    /// result without checking it.
    /// </summary>
    public GameObject labIconPrefab;
    #endregion

    #region Properties
    [SerializeField]
    private TG_LabDestroyedNotif labDestroyedNotif;
    [SerializeField]
    private TG_EventContainer cureWarningEvent25;
    [SerializeField]
    private TG_EventContainer cureWarningEvent50;
    [SerializeField]
    private TG_EventContainer cureWarningEvent75;
    [SerializeField]
    private TG_EventContainer cureWarningEvent90;

    /// <summary>
    /// Holds at most one icon per city name, because SpawnLabOnCity only adds an icon after
    /// GetLabIConByName finds none.
    /// </summary>
    private List<TG_LabIcon> spawnedLab = new List<TG_LabIcon>();

    /// <summary>
    /// Total cure read just before a destroyed lab's deduction, so ShowNotif can show the change;
    /// it stays -1 until a lab is destroyed.
    /// </summary>
    private float curePointBeforeLost = -1;

    #endregion

    #region Methods
    /**
	 * Spawn a LabIcon for every one of the city
	 */
    public IEnumerator AddResearchLabsOncity()
    {
        // The 0.5 s delay happens at most once per call, before the first lab whose isSpawn is
        // still false, even if it is not the first in the list.
        bool isFirstLabIcon = true;
        List<string> researchLabCityNameList = new List<string>();
        int numResearchLab = 0;
        // City names are copied into a list before any yield, so the loop below walks that list
        // instead of enumerating the dictionary across yields.
        foreach (KeyValuePair<string, TG_ResearchLabData> pair in TG_Static.gameData.researchLabCityList)
        {
            researchLabCityNameList.Add(pair.Key);
            numResearchLab++;
        }

        for (int i = 0; i < numResearchLab; i++)
        {
            string cityName = researchLabCityNameList[i];

            TG_ResearchLabData researchLabData = TG_Static.gameData.researchLabCityList[cityName];

            // -1 is the value DestroyLabData writes when a lab is lost.
            bool isCityDestroyed = researchLabData.cureProgress == -1;


            // SpawnLabOnCity reads this controller without a null check, so every lab key must
            // name a city on the world map.
            TG_CityController city = TG_GenericSingleton<TG_WorldMap>.Instance.GetCityByName(cityName);
            if (isFirstLabIcon && !researchLabData.isSpawn)
            {
                //this is to avoid lab icon flicker out on screen after loading
                yield return new WaitForSeconds(0.5f);
                isFirstLabIcon = false;
            }

            //add lab icon to spawned city
            yield return StartCoroutine(SpawnLabOnCity(city, isCityDestroyed));

            // A destroyed lab's city keeps its current map color.
            if (!isCityDestroyed)
            {
                //change city to lab color
                city.ChangeMapColorToLab();
            }

            // The dictionary indexer throws if the city has no save entry.
            TG_CitySaveData citySaveData = TG_Static.gameData.citySaveDataDictionary[city.cityData.cityName];
            if (!citySaveData.unlocked)
            {
                //change unlocked city
                city.ChangeLockedCityColor(false, 0);
            }
        }
    }

    /**
     * This function will check if the city that just level up this turn was previously destroyed
     * if it was destroyed then remove research lab and set it to destroyed in game data.
     */
    public void CheckIfCityRecentlyDestroyed()
    {
        // A null or empty name means no city levelled up, and nothing happens.
        if (TG_Static.gameData.lastLeveledUpCityName != null && TG_Static.gameData.lastLeveledUpCityName != string.Empty)
        {
            string cityName = TG_Static.gameData.lastLeveledUpCityName;
            TG_CityData lastLeveledCityData = TG_GenericSingleton<TG_WorldMap>.Instance.GetCityByName(cityName).cityData;
            // Runs only when the city has no boss waiting to spawn.
            if (lastLeveledCityData.bossToSpawn == null)
            {
                bool isDestroyed = TG_Static.GetCitySaveData(cityName).GetDestroyedStatus();
                if (isDestroyed)
                {
                    // DestroyLab only acts when the city is in researchLabCityList, but the map is
                    // still made infected whether or not it does.
                    DestroyLab(cityName);

                    TG_CityController lastLeveledCity = TG_GenericSingleton<TG_WorldMap>.Instance.GetCityByName(cityName);
                    lastLeveledCity.MakeMapInfected();
                }
            }
        }
    }

    /**
     * Hide all lab icon except the one on the given city
     */
    public void HideOtherLab(string cityName)
    {
        // The chosen city's icon is reactivated and every other icon is hidden.
        if (spawnedLab.Count > 0)
        {
            for (int i = spawnedLab.Count - 1; i >= 0; i--)
            {
                if (spawnedLab[i].cityName != cityName)
                {
                    spawnedLab[i].HideLab();
                }
                else
                {
                    spawnedLab[i].ActivateLabImage();
                }
            }
        }
    }

    /**
     * Show all the lab icon on the continent
     */
    public void ShowAllLabICon()
    {
        if (spawnedLab.Count > 0)
        {
            for (int i = spawnedLab.Count - 1; i >= 0; i--)
            {
                // Each cached city must still be a key in researchLabCityList; destroyed labs (-1)
                // are shown deactivated, not active.
                if (TG_Static.gameData.researchLabCityList[spawnedLab[i].cityName].cureProgress != -1)
                {
                    spawnedLab[i].ActivateLabImage();
                }
                else
                {
                    spawnedLab[i].DeactivateLab();

                }
            }
        }
    }

    /**
     * Shrink lab icon to small size
     */
    public void ShrinkAllLabIcon()
    {
        if (spawnedLab.Count > 0)
        {
            for (int i = spawnedLab.Count - 1; i >= 0; i--)
            {
                // Every cached icon gets ShrinkIcon(0.5f).
                spawnedLab[i].ShrinkIcon(0.5f);
            }
        }
    }

    /**
     * Make all lab icon transparent
     */
    public void MakeAllLabIconTransparent()
    {
        if (spawnedLab.Count > 0)
        {
            for (int i = spawnedLab.Count - 1; i >= 0; i--)
            {
                spawnedLab[i].MakeIconTransparent();
            }
        }
    }

    /**
     * Reset lab icon to opaque and right size 
     */
    public void ResetAllLabIcon()
    {
        if (spawnedLab.Count > 0)
        {
            for (int i = spawnedLab.Count - 1; i >= 0; i--)
            {
                spawnedLab[i].ResetIcon();
            }
        }
    }

    /// <summary>
    /// Returns the warning for the band that cureCompletionInt falls in, but only if the last
    /// warning seen is below that band's threshold; otherwise it returns null. Example: with 60 and
    /// a last-seen value of 25, it returns cureWarningEvent50 and, if saveGameData is true, stores
    /// 50, so a second call with 60 returns null. A jump from 10 to 95 returns only the 90 event.
    /// Passing saveGameData as false checks the warning without using it up.
    /// </summary>
    public TG_EventContainer GetCureWarningEvent(int cureCompletionInt, bool saveGameData)
    {
        if (cureCompletionInt >= WARNING_25 && cureCompletionInt < WARNING_50)
        {
            if (TG_Static.gameData.GetLastCureWarningSeen() < WARNING_25)
            {
                if (saveGameData)
                {
                    TG_Static.gameData.SetLastCureWarningSeen(WARNING_25);
                }
                return cureWarningEvent25;
            }
        }
        else if (cureCompletionInt >= WARNING_50 && cureCompletionInt < WARNING_75)
        {
            if (TG_Static.gameData.GetLastCureWarningSeen() < WARNING_50)
            {
                if (saveGameData)
                {
                    TG_Static.gameData.SetLastCureWarningSeen(WARNING_50);
                }
                return cureWarningEvent50;
            }
        }
        else if (cureCompletionInt >= WARNING_75 && cureCompletionInt < WARNING_90)
        {
            if (TG_Static.gameData.GetLastCureWarningSeen() < WARNING_75)
            {
                if (saveGameData)
                {
                    TG_Static.gameData.SetLastCureWarningSeen(WARNING_75);
                }
                return cureWarningEvent75;
            }
        }
        else if (cureCompletionInt >= WARNING_90)
        {
            if (TG_Static.gameData.GetLastCureWarningSeen() < WARNING_90)
            {
                if (saveGameData)
                {
                    TG_Static.gameData.SetLastCureWarningSeen(WARNING_90);
                }
                return cureWarningEvent90;
            }
        }
        else
        {
            // Values below 25 never produce a warning.
            return null;
        }
        // Reached when the band's warning has already been seen.
        return null;
    }


    /**
     * Check all research lab and add the corresponding cure amount to game data
     */
    public bool AddCureFromLab(bool addCureOnly = false)
    {
        // Has two modes. With addCureOnly true, it adds each active lab's increase to the global
        // cure and to that lab's progress, and it returns false. With false, it changes no data,
        // shows the computed increase on each icon, and returns true if the cure is already maxed.
        bool isCureMaxed = false;
        int numResearchLab = TG_Static.gameData.researchLabCityList.Count;

        List<string> researchLabCityNameList = new List<string>();


        if (numResearchLab > 0)
        {
            foreach (KeyValuePair<string, TG_ResearchLabData> pair in TG_Static.gameData.researchLabCityList)
            {
                researchLabCityNameList.Add(pair.Key);
            }

            // Walks the name snapshot from the end; a break skips the remaining labs.
            for (int i = researchLabCityNameList.Count - 1; i >= 0; i--)
            {
                string cityName = researchLabCityNameList[i];

                TG_ResearchLabData researchLabData = TG_Static.gameData.researchLabCityList[cityName];

                // The multiplication happens first. Example: lab level 5 with city level 1 gives 5
                // - 2 = 3; with city level 3 it gives -1, which is raised to 1 below.
                int cureAmountIncrease = TG_Static.gameData.researchLabLevel - TG_Static.gameData.citySaveDataDictionary[cityName].cityLevel * 2;

                if (cureAmountIncrease < 1)
                {
                    cureAmountIncrease = 1;
                }

                // New Game Plus adds half of the amount, rounded up: 3 becomes 3 + ceil(1.5) = 5,
                // and 1 becomes 1 + 1 = 2.
                if (TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.CURE_PROGRESS))
                {
                    float increase = cureAmountIncrease;
                    int bonusToCureAmount = Mathf.CeilToInt(increase * 0.5f);
                    cureAmountIncrease += bonusToCureAmount;
                }

                // Destroyed labs (-1) add nothing and are not displayed.
                if (researchLabData.cureProgress >= 0)
                {
                    if (addCureOnly)
                    {
                        TG_Static.gameData.AddCure(cureAmountIncrease);
                        researchLabData.cureProgress += cureAmountIncrease;
                    }
                    else
                    {
                        // This is checked before each lab, so once the cure is maxed no more icons
                        // are updated and true is returned.
                        if (TG_Static.gameData.IsCureMaxed())
                        {
                            isCureMaxed = TG_Static.gameData.IsCureMaxed();
                            break;
                        }

                        // This city may not have an icon yet; the Unity object's bool conversion
                        // skips it if so.
                        TG_LabIcon labIconScript = GetLabIConByName(cityName);
                        if (labIconScript)
                        {
                            labIconScript.UpdateProgressText(researchLabData.cureProgress, cureAmountIncrease,
                                                             TG_Static.gameData.GetCure());
                        }

                    }
                }
            }
        }

        return isCureMaxed;
    }


    #endregion

    #region Utilitys
    /**
	 * Spawn lab icon to corresponding city
	 */
    IEnumerator SpawnLabOnCity(TG_CityController city, bool isCityDestroyed)
    {
        string cityName = city.cityData.cityName;
        // This lookup decides whether to build a new icon or refresh the cached one.
        bool isLabSpawned = GetLabIConByName(cityName) != null;
        TG_LabIcon labIconScript = null;
        if (!isLabSpawned)
        {
            //add to continent
            Transform continentContainer = city.continent.transform.parent;

            //create new lab icon from prefab
            GameObject labIconGo = Instantiate(labIconPrefab, continentContainer);
            labIconGo.name = "Lab" + cityName;
            Transform labIconTransform = labIconGo.transform;
            // Placed at the city's world position, with the scale reset after parenting.
            labIconTransform.position = city.transform.position;
            labIconTransform.localScale = Vector3.one;

            labIconScript = labIconGo.GetComponent<TG_LabIcon>();
            int currentCurePoint = TG_Static.gameData.researchLabCityList[cityName].cureProgress;
            int totalCurePoint = TG_Static.gameData.GetCure();
            labIconScript.InitLab(cityName);
            // An increase of 0 shows the current progress with no gain.
            labIconScript.UpdateProgressText(currentCurePoint, 0, totalCurePoint);
            spawnedLab.Add(labIconScript);


            // The jump plays only for a lab that has never spawned. DOLocalJump lands on the same
            // position with a height of 50, one jump, over 0.25 s.
            if (!TG_Static.gameData.researchLabCityList[cityName].isSpawn)
            {
                Vector2 pos = labIconGo.transform.localPosition;
                yield return labIconGo.transform
                                       .DOLocalJump(pos, 50, 1, 0.25f)
                                       .WaitForCompletion();
                // isSpawn is set only after the tween completes, so later loads do not replay the
                // jump.
                TG_Static.gameData.researchLabCityList[cityName].isSpawn = true;
            }
        }
        else
        {
            // An existing icon may have been hidden or deactivated earlier, so it is reactivated
            // before being refreshed.
            labIconScript = GetLabIConByName(cityName);

            int currentCurePoint = TG_Static.gameData.researchLabCityList[cityName].cureProgress;
            int currentTotalCurePoint = TG_Static.gameData.GetCure();

            labIconScript.ActivateLabImage();
            labIconScript.UpdateProgressText(currentCurePoint, 0, currentTotalCurePoint);
        }

        // Levels outside 0 to 4 leave the sprite unchanged.
        int cityLevel = TG_Static.gameData.citySaveDataDictionary[city.cityData.cityName].cityLevel;
        if (cityLevel == 0)
        {
            labIconScript.ChangeLabSprite(labFullSprite);
        }
        else if (cityLevel == 1)
        {
            labIconScript.ChangeLabSprite(labLightDamageSprite);
        }
        else if (cityLevel == 2)
        {
            labIconScript.ChangeLabSprite(labHeavyDamageSprite);
        }
        else if (cityLevel == 3)
        {
            labIconScript.ChangeLabSprite(labHeavyDamageSprite);
        }
        else if (cityLevel == 4)
        {
            labIconScript.ChangeLabSprite(labHeavyDamageSprite);
        }

        // A destroyed lab still gets its sprite set above, then is shown deactivated.
        if (isCityDestroyed)
        {
            labIconScript.DeactivateLab();
        }

        yield return null;
    }

    /**
	 * Called when a city that had a lab was destroyed
	 */
    void DestroyLab(string cityName)
    {
        // All destruction work is delegated to RemoveCureFromDestroyedLab.
        RemoveCureFromDestroyedLab(cityName);
    }

    /**
	 * First, remove half of the cure the destroyed lab have and set lab to destroyed in game data
	 * then activate destroyed lab animation
	 */
    void RemoveCureFromDestroyedLab(string cityName)
    {
        if (TG_Static.gameData.researchLabCityList.ContainsKey(cityName))
        {
            // Stored before the deduction so the notification can show both totals.
            curePointBeforeLost = TG_Static.gameData.GetCure();

            int lostCure = TG_Static.gameData.researchLabCityList[cityName].cureProgress;
            // Half of the lab's progress is rounded and taken from the total. Example: progress 8
            // removes 4, and the lab itself then goes to -1.
            int cureForTotal = Mathf.RoundToInt(lostCure * 0.5f);
            TG_Static.gameData.AddCure(-cureForTotal);
            // This must come after reading cureProgress, because DestroyLabData overwrites it with
            // -1.
            DestroyLabData(cityName);

            AnimateLabDestroyed(cityName); // Animate after call back so we know for sure how much point is loss
        }
    }

    /**
     * Mark the lab as destroyed in game data and register the day it was destroyed
     */
    void DestroyLabData(string cityName)
    {
        // This -1 marker is what the spawn, show and cure methods check for.
        TG_Static.gameData.researchLabCityList[cityName].cureProgress = -1;
        int labSpawnID = TG_Static.gameData.researchLabCityList[cityName].spawnID;
        int currentDay = TG_Static.gameData.day;
        // Sends the lab's spawnID and the current day to analytics.
        TG_GenericSingleton<TG_AnalyticsManager>.Instance.RegisterLabDestroyedTime(labSpawnID, currentDay);
    }

    void AnimateLabDestroyed(string cityName)
    {
        // The city's icon must already be in spawnedLab; the result is used without a null check.
        TG_LabIcon labIconScript = GetLabIConByName(cityName);
        StartCoroutine(labIconScript.PlayDestroyLabAnim());
        StartCoroutine(ShowNotif(cityName));
    }

    IEnumerator ShowNotif(string cityName)
    {
        // The notification starts one second after the destroy animation begins.
        yield return new WaitForSeconds(1f);

        // Scale is zeroed before the object is turned on.
        labDestroyedNotif.gameObject.transform.localScale = Vector3.zero;
        labDestroyedNotif.gameObject.SetActive(true);
        labDestroyedNotif.ShowNotif(curePointBeforeLost, TG_Static.gameData.GetCure(), cityName);
    }

    /**
	 * Get a lab icon by its city name
	 */
    private TG_LabIcon GetLabIConByName(string cityName)
    {
        // A linear search from the end returns the first icon with a matching cityName, or null if
        // there is none.
        if (spawnedLab.Count > 0)
        {
            for (int i = spawnedLab.Count - 1; i >= 0; i--)
            {
                if (spawnedLab[i].cityName == cityName)
                {
                    return spawnedLab[i];
                }
            }
        }
        return null;
    }

    #endregion

}
