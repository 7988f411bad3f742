/*
 * Places one new research lab when the event starts, then removes the event from the list so it
 * acts only once. The preferred continents are locked, not destroyed and without a lab. If there
 * are none, any continent that is not destroyed and has a city at panic level 4 or lower
 * qualifies. A random city on the chosen continent that is below level 4 and has no lab then
 * receives new lab data.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "TG_SO_EventAddResearchLab", menuName = "Event/TG_SO_EventAddResearchLab", order = 1)]
public class TG_SO_EventAddResearchLab : TG_SO_Event
{
    public override TG_EventType GetEventType => TG_EventType.TG_SO_EventAddResearchLab;
    public override bool IsIngameUpdateEvent => false;

    protected override void StartEventFunctionOverride()
    {
        List<string> continentRandomList = new List<string>();

        //Search for locked, not destroyed continent without a lab
        foreach (var item in TG_Static.temp.listContinent)
        {
            if (!TG_Static.CheckIfContinentUnlocked(item.Key) && !TG_Static.CheckIfContinentHasLab(item.Key) && !TG_Static.CheckIfContinentDestroyed(item.Key))
            {
                continentRandomList.Add(item.Key);
            }
        }

        //none found, search for not destroyed continent with a low panic level city
        if (continentRandomList.Count <= 0)
        {
            foreach (var continent in TG_Static.temp.listContinent)
            {
                if (!TG_Static.CheckIfContinentDestroyed(continent.Key))
                {
                    for (var i = continent.Value.Count - 1; i >= 0; i--)
                    {
                        var city = continent.Value[i];
                        // Breaking after the first match adds each continent at most once. Every
                        // candidate continent therefore has the same chance, however many of its
                        // cities qualify.
                        if (city.panicLevel <= 4)
                        {
                            continentRandomList.Add(continent.Key);
                            break;
                        }
                    }
                }
            }
        }

        // When no continent qualifies, no lab is placed, but the event is still removed below.
        if (continentRandomList.Count > 0)
        {
            this.AddLabOnContinent(continentRandomList[UnityEngine.Random.Range(0, continentRandomList.Count)]);
        }

        TG_Static.temp.listEvent.Remove(this);
    }

    private void AddLabOnContinent(string continentName)
    {
        var cityList = TG_Static.temp.listContinent[continentName];
        var cityListWithNoResearchLab = new List<TG_CitySaveData>();

        for (var i = cityList.Count - 1; i >= 0; i--)
        {
            var city = cityList[i];
            // Skipping cities that already have a key keeps the Dictionary.Add below from throwing
            // on a duplicate. If no city passes this check, nothing is added.
            if (!TG_Static.gameData.researchLabCityList.ContainsKey(city.cityName) && city.cityLevel < 4)
            {
                cityListWithNoResearchLab.Add(city);
            }
        }

        if (cityListWithNoResearchLab.Count > 0)
        {
            var randomIndex = UnityEngine.Random.Range(0, cityListWithNoResearchLab.Count);
            var researchLabData = new TG_ResearchLabData(0, false, 0);
            TG_Static.gameData.researchLabCityList.Add(cityListWithNoResearchLab[randomIndex].cityName, researchLabData);
            // The ID is set after the Add call, so it equals the new size of the dictionary. With
            // two labs already present, the new lab gets 3.
            researchLabData.spawnID = TG_Static.gameData.researchLabCityList.Count;

            int spawnID = researchLabData.spawnID;
            int eventSpawnDay = TG_Static.gameData.day;

            TG_AnalyticsManager.Instance.RegisterLabAppearTime(spawnID, eventSpawnDay);
        }
    }
}
