/*
 * Fills the city info panel for the world map's current city: its name, a localized population
 * density line, a row of infection progress bars with resource markers, the global mission list
 * and the main objective. ShowCityInfo gathers the texts, calls SpawnProgressBar, and then passes
 * every global mission progress entry through CheckMissionProgress into the mission panel.
 * SpawnProgressBar builds the bar row on its first call. On later calls it reuses the bars kept in
 * spawnedBar, adding missing ones, hiding extras and repainting all of them, while the three
 * resource markers sit in their own fields so they are moved rather than spawned again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TG_CityInfoUI : MonoBehaviour
{
    [SerializeField] private Text cityNameText;
    [SerializeField] private Text populationText;
    [SerializeField] private RectTransform infectionProgressParentTrans;
    [SerializeField] private GameObject barPrefab;
    [SerializeField] private Sprite lowInfectionSprite;
    [SerializeField] private Sprite midInfectionSprite;
    [SerializeField] private Sprite highInfectionSprite;
    [SerializeField] private Sprite emptyInfectionSprite;
    [SerializeField] private GameObject lowResourcePrefab;
    [SerializeField] private GameObject medResourcePrefab;
    [SerializeField] private GameObject highResourePrefab;
    [SerializeField] private Text mainObjectiveText;
    private GameObject spawnedLowResource;
    private GameObject spawnedMedResource;
    private GameObject spawnedHighResource;
    public TG_MissionPanel missionPanel;

    /// <summary>
    /// Kept between calls; bars past the currently needed count stay in the list, deactivated, for
    /// reuse.
    /// </summary>
    private List<GameObject> spawnedBar = new List<GameObject>();

    public void ShowCityInfo()
    {
        TG_WorldMap wmInstance = TG_WorldMap.Instance;
        string cityName = wmInstance.currentCityController.cityData.cityName;

        //Set city name
        cityNameText.text = wmInstance.currentCityController.cityData.targetDot.name;

        TG_CityData currCityData = wmInstance.currentCityController.cityData;
        string pDensi = TG_Static.localizer.DirectLocalization("worldMapUI/populationDensity");
        // With a population of 1200 this gives the localized label followed by " :
        // <size=14>1200</size>", and Unity rich text draws the value at size 14.
        populationText.text = pDensi + " : <size=14>" + currCityData.population + "</size>";

        SpawnProgressBar(cityName);

        // Runs before the loop, so the entries added below come only from this call.
        missionPanel.Reset();
        // Every global entry is listed, whatever city is being shown.
        int loop = TG_Static.temp.missionProgress.globalMissionProgressList.Count;
        for (int i = 0; i < loop; i++)
        {
            TG_GlobalMissionProgressData globalMissionProgressData = TG_Static.temp.missionProgress.globalMissionProgressList[i];
            CheckMissionProgress(globalMissionProgressData);
        }

        mainObjectiveText.text = currCityData.mainMission.GetDesc();
    }

    /// <summary>
    /// Completed missions use the overload that takes a completion flag; unfinished ones pass the
    /// saved progress and a maximum parsed from the mission's TargetVarValue. Both pass
    /// TG_ResourceType.Money.
    /// </summary>
    private void CheckMissionProgress(TG_GlobalMissionProgressData globalMissionProgressData)
    {
        if (globalMissionProgressData.isComplete)
        {
            missionPanel.AddNewMission(globalMissionProgressData.missionData.GetDesc(), globalMissionProgressData.isComplete, TG_ResourceType.Money);
        }
        else
        {
            TG_MissionData missionData = globalMissionProgressData.missionData;
            float currProgress = 0;
            float maxProgress = 1;

            currProgress = globalMissionProgressData.globalMissionSaveData.missionProgress;

            // When the text is not a number, TryParse writes 0 into maxProgress, replacing the
            // starting 1.
            float.TryParse(missionData.TargetVarValue, out maxProgress);
            missionPanel.AddNewMission(globalMissionProgressData.missionData.GetDesc(), currProgress, maxProgress, TG_ResourceType.Money);
        }
    }

    /// <summary>
    /// Reads the current city's save data through TG_Static, turns its three tier counts into
    /// cumulative thresholds, and paints one bar per infection step.
    /// </summary>
    private void SpawnProgressBar(string cityName)
    {
        //Get Data
        TG_CitySaveData citySaveData = TG_Static.GetCurrentCitySaveData();
        // Level 3 counts as max level: the row collapses to a single empty bar that carries the
        // high resource marker.
        bool isThisCityMaxLevel = false;
        if (citySaveData.cityLevel == 3)
            isThisCityMaxLevel = true;

        var lowInfBuildingReq = citySaveData.LOW_INFECTION_PROGRESS;
        // Thresholds are cumulative. With LOW 3, MED 2 and HIGH 4 they become 3, 5 and 9, so bars
        // 0–2 get the low sprite, bars 3–4 the mid sprite and bars 5–8 the high one.
        var medInfBuildingReq = citySaveData.LOW_INFECTION_PROGRESS + citySaveData.MED_INFECTION_PROGRESS;
        var highInfBuildingReq = citySaveData.LOW_INFECTION_PROGRESS + citySaveData.MED_INFECTION_PROGRESS + citySaveData.HIGH_INFECTION_PROGRESS;

        int maxBarLvl;
        int currBarLvl;
        if (isThisCityMaxLevel)
        {
            currBarLvl = 0;
            maxBarLvl = 1;
        }
        else
        {
            // currBarLvl is the number of filled bars; maxBarLvl is the total number of bars to
            // show.
            currBarLvl = citySaveData.GetCurrentTotalInfectionProgress();
            maxBarLvl = citySaveData.GetTotalInfection();
        }

        // Takes the larger of the bars already made and the bars needed, so the loop below reaches
        // every bar in either set; with 4 made and 6 needed it runs 6 times.
        float maxLoop = Mathf.Max(spawnedBar.Count, maxBarLvl);
        // First call: build exactly maxBarLvl bars and paint them in the same pass.
        if (spawnedBar.Count == 0)
        {
            for (int i = 0; i < maxBarLvl; i++)
            {
                var t = Instantiate(barPrefab); t.name = barPrefab.name;
                // Passing false keeps the prefab's local layout under the parent instead of its
                // world position.
                t.transform.SetParent(infectionProgressParentTrans, false);
                var img = t.GetComponent<Image>();

                spawnedBar.Add(t);
                // A filled bar at or past highInfBuildingReq matches none of the three tiers and
                // keeps the prefab's sprite.
                if (i < currBarLvl)
                {
                    //Low
                    if (i < lowInfBuildingReq)
                    {
                        img.sprite = lowInfectionSprite;
                    }
                    //Med
                    else if (i >= lowInfBuildingReq && i < medInfBuildingReq)
                    {
                        img.sprite = midInfectionSprite;
                    }
                    //High
                    else if (i >= medInfBuildingReq && i < highInfBuildingReq)
                    {
                        img.sprite = highInfectionSprite;
                    }
                }
                else
                {
                    img.sprite = emptyInfectionSprite;
                }

                // At max level maxBarLvl is 1, so this runs once and puts the marker on the only
                // bar.
                if (isThisCityMaxLevel)
                {
                    var go = Instantiate(highResourePrefab, spawnedBar[0].transform, false); go.name = lowResourcePrefab.name;
                    spawnedHighResource = go;
                }
                else
                {
                    // Each marker sits on the last bar of its tier, at index threshold minus one;
                    // with thresholds 3, 5 and 9 that is bars 2, 4 and 8. If a tier count is 0,
                    // two thresholds are equal and the else-if gives that bar only the earlier
                    // marker.
                    if (i == lowInfBuildingReq - 1)
                    {
                        var go = Instantiate(lowResourcePrefab, t.transform, false); go.name = lowResourcePrefab.name;
                        this.spawnedLowResource = go;
                    }
                    else if (i == medInfBuildingReq - 1)
                    {
                        var go = Instantiate(medResourcePrefab, t.transform, false); go.name = lowResourcePrefab.name;
                        this.spawnedMedResource = go;
                    }
                    else if (i == highInfBuildingReq - 1)
                    {
                        var go = Instantiate(highResourePrefab, t.transform, false); go.name = lowResourcePrefab.name;
                        this.spawnedHighResource = go;
                    }                    
                }
            }
        }
        else if (spawnedBar.Count > 0)
        {
            //Spawn missing bar
            for (int i = 0; i < maxLoop; i++)
            {
                // Later calls: bars past the existing count are appended with the empty sprite,
                // which the repaint pass below then overwrites.
                if (i >= spawnedBar.Count)
                {
                    var go = Instantiate(barPrefab);
                    go.name = barPrefab.name;
                    go.transform.SetParent(infectionProgressParentTrans, false);
                    var img = go.GetComponent<Image>();
                    img.sprite = emptyInfectionSprite;
                    spawnedBar.Add(go);
                }
                else
                {
                    //hide excess bars
                    if (i < maxBarLvl)
                    {                        
                        // Only indices below maxBarLvl stay visible; with 9 bars made and 5
                        // needed, bars 5–8 are hidden.
                        spawnedBar[i].SetActive(true);
                    }
                    else
                    {                        
                        spawnedBar[i].SetActive(false);
                    }
                }
            }

            // The repaint runs over the whole list, hidden bars included, with the same tier rules
            // as the first build.
            for (int i = 0; i < spawnedBar.Count; i++)
            {
                var localGo = spawnedBar[i];
                var img = localGo.GetComponent<Image>();
                if (i < currBarLvl)
                {
                    //Low
                    if (i < lowInfBuildingReq)
                    {
                        img.sprite = lowInfectionSprite;
                    }
                    //Med
                    else if (i >= lowInfBuildingReq && i < medInfBuildingReq)
                    {
                        img.sprite = midInfectionSprite;
                    }
                    //High
                    else if (i >= medInfBuildingReq && i < highInfBuildingReq)
                    {
                        img.sprite = highInfectionSprite;
                    }
                }
                else
                {
                    img.sprite = emptyInfectionSprite;
                }

                // At max level the high marker is moved to bar 0, or spawned there if missing;
                // this repeats for every bar with the same result.
                if (isThisCityMaxLevel)
                {
                    if (spawnedHighResource)
                    {
                        spawnedHighResource.transform.SetParent(spawnedBar[0].transform, false);
                    }
                    else
                    {
                        var go = Instantiate(highResourePrefab, spawnedBar[0].transform, false); go.name = lowResourcePrefab.name;
                        spawnedHighResource = go;
                    }
                }
                else
                {
                    if (i == lowInfBuildingReq - 1)
                    {
                        // A destroyed Unity object tests false here, so a lost marker is spawned
                        // again instead of reparented.
                        if (spawnedLowResource)
                        {
                            spawnedLowResource.transform.SetParent(localGo.transform, false);
                        }
                        else
                        {
                            var go = Instantiate(lowResourcePrefab, localGo.transform, false); go.name = lowResourcePrefab.name;
                            spawnedLowResource = go;
                        }

                    }
                    else if (i == medInfBuildingReq - 1)
                    {
                        if (spawnedMedResource)
                        {
                            spawnedMedResource.transform.SetParent(localGo.transform, false);
                        }
                        else
                        {
                            var go = Instantiate(medResourcePrefab, localGo.transform, false); go.name = medResourcePrefab.name;
                            spawnedMedResource = go;
                        }
                    }
                    else if (i == highInfBuildingReq - 1)
                    {
                        // The high marker moves to whichever bar ends the high tier now, so a
                        // changed threshold relocates it.
                        if (spawnedHighResource)
                        {
                            spawnedHighResource.transform.SetParent(localGo.transform, false);
                        }
                        else
                        {
                            var go = Instantiate(highResourePrefab, localGo.transform, false); go.name = highResourePrefab.name;
                            spawnedHighResource = go;
                        }
                    }
                }
            }
        }
    }
}
