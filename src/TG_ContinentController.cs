/*
 * Holds a continent's cities, neighbours, boss settings, bonus and maps, and totals its cities'
 * infection from save data looked up by city name. InitContinent caches the RectTransform and
 * initialises the boss setting, while InitBossData sets up the boss city data separately.
 */
using UnityEngine;

public class TG_ContinentController : MonoBehaviour
{
    #region Serialize Field

    [Header("Continent Info")]
    public string locTextTag;
    [TextArea]
    public string conrinentDesc;
    [HideInInspector] public RectTransform myRectTransform;

    #endregion

    public TG_CityController[] cities;
    public TG_ContinentController[] continentNeighbour;

    public TG_ContinentBossSetting bossSetting;
    public TG_ContinetBonus continentBonus;

    [SerializeField]
    public TG_MapData[] maps;

    public int lastPanicIncrease, lastZombieIncrease;

    #region Core Method(s)

    public void InitContinent()
    {
        myRectTransform = GetComponent<RectTransform>();
        bossSetting.Init();
    }

    public void InitBossData()
    {
        bossSetting.InitBossCityData();
    }

    #endregion    

    /// <summary>
    /// Walks the cities backwards, which does not change the sum; with no cities it returns 0.
    /// </summary>
    public int GetTotalInfection()
    {
        TG_CitySaveData cityData;

        int totalInfection = 0;
        for (int i = cities.Length-1; i >=0; i--)
        {
            string cityName = cities[i].cityData.cityName;
            cityData = TG_Static.GetCitySaveData(cityName);
            int curInfection = cityData.GetCurrentTotalInfectionProgress();
            totalInfection += curInfection;
        }
        return totalInfection;
    }

    public bool CheckIfHasBeenInfected()
    {
        // Returns true at the first city with progress above zero; with no cities it returns
        // false.
        for (int i = cities.Length-1; i >=0; i--)
        {
            string cityName = cities[i].cityData.cityName;
            if (TG_Static.GetCitySaveData(cityName).GetCurrentTotalInfectionProgress() > 0)
                return true;
        }
        return false;
    }
}
