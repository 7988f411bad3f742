/*
 * Moves a radar line across the screen in step with the day timer and pays a zombie bonus when the
 * line passes chosen city dots. InitRadarBonus picks the dots by weighted random draw among
 * infected cities of unlocked continents, weighting each city by its current infection progress.
 * UpdateRadar places the radar. For each chosen dot within offset of the radar's x, it marks the
 * dot paid, credits zombies and plays a pooled radar-point animation, then has the map resource
 * manager show the zombie icon. Init must run first to cache the camera and radar transform and
 * build the pool.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(TG_WorldMap))]
public class TG_RadarManager : MonoBehaviour
{
	#region radar bonus
	/// <summary>
	/// One candidate dot and the half-open range [minChance, maxChance) it holds on the cumulative
	/// weight scale; bonusGiven stops the radar from paying the same dot twice.
	/// </summary>
	[System.Serializable]
	public class CityDotChance
	{
		public TG_CityDot cityDot;
		public TG_CityController city;
		public int minChance;
		public int maxChance;
		public bool bonusGiven;

		public CityDotChance(TG_CityDot cityDot, TG_CityController city, int minChance, int maxChance)
		{
			this.cityDot = cityDot;
			this.city = city;
			this.minChance = minChance;
			this.maxChance = maxChance;
		}
	}

	/// <summary>
	/// Half-width, in world units, of the x window around a dot in which the radar triggers it.
	/// </summary>
	private const float offset = .1f;

	[Header("Radar Bonus Setting")]
	[SerializeField] private TG_CharacterZombieType zombieBonusType;
	[SerializeField][Range(1, 3)] private int zombieBonusValue;
	[SerializeField][Range(0, 4)] private int minZombieBonusCount;
	[SerializeField][Range(5, 10)] private int maxZombieBonusCount;
	[SerializeField] private bool debugMode;
	private List<CityDotChance> choosenCityDotList = new List<CityDotChance>();
	#endregion

	private const int poolAmount = 10;
	[Header("Radar Animation Setting")]
	[SerializeField] private GameObject radar;
	private Transform radarTransform;
	private Vector3 radarLastPos;
	private Vector2 radarNewPos;
	[SerializeField] private GameObject radarPointPrefab;
	[SerializeField] private Transform radarPointHolder;
	private TG_PoolManager pooledRadarPoint;

	private Camera camMain;

	public void Init()
	{
		camMain = Camera.main;
		radarTransform = radar.transform;
		pooledRadarPoint = new TG_PoolManager(poolAmount, 20, radarPointPrefab, radarPointHolder);
	}

	public void InitRadarBonus(TG_ContinentController[] continentList)
	{
		if ((choosenCityDotList.Count > 0) || (choosenCityDotList != null))
		{
			choosenCityDotList.Clear();
		}

		// Each call replaces the previous selection, so bonusGiven flags from an earlier selection
		// go with it.
		choosenCityDotList = GetCityDotsForBonus(continentList);
	}

	public void UpdateRadar(float timerDay, float timerDayMax)
	{
		AnimateRadar(timerDay, timerDayMax);

		// Read after AnimateRadar so the comparison uses the radar's new position.
		float radarXpos = radarTransform.position.x;

		if ((choosenCityDotList.Count > 0) || (choosenCityDotList != null))
		{
			for(int i = 0; i < choosenCityDotList.Count; i++)
			{

				// A dot's pos is local to its city and is turned into world space before the x
				// comparison; e.g. radar x 2.05 against dot x 2.0 lies inside the 0.1 window, so
				// the dot pays once.
				Vector3 cityDotPos = choosenCityDotList[i].city.transform.TransformPoint(choosenCityDotList[i].cityDot.pos);
				if((radarXpos > cityDotPos.x - offset) && (radarXpos < cityDotPos.x + offset) && !choosenCityDotList[i].bonusGiven)
				{
					choosenCityDotList[i].bonusGiven = true;
					GiveCityDotBonus(choosenCityDotList[i].city.continent, cityDotPos);
				}
			}
		}
	}

	public void StopRadar()
	{
		if(radar.activeInHierarchy)
		{
			radar.SetActive(false);
		}
	}

	private void GiveCityDotBonus(TG_ContinentController continent, Vector3 cityDotPos)
	{
		StartCoroutine(DoGiveCityDotBonus(continent, cityDotPos));
	}

	private IEnumerator DoGiveCityDotBonus(TG_ContinentController continent, Vector3 cityDotPos)
	{
		// Zombies are credited immediately; the icon shown after the animation only displays them.
		TG_Static.gameData.zombieSaveDataList[zombieBonusType].counter += zombieBonusValue;

		GameObject radarPoint = AnimateRadarPoint(continent, cityDotPos);
		Animator radarPointAnimator = radarPoint.GetComponent<Animator>();
		// Waits for the length of the animator's current layer-0 state so the zombie icon appears
		// after the radar-point animation.
		float animationLength = radarPointAnimator.GetCurrentAnimatorStateInfo(0).length;
		yield return new WaitForSeconds(animationLength);
		TG_GenericSingleton<TG_WorldMap>.Instance.mapResourceManager.AnimateZombieResource(zombieBonusValue, zombieBonusType, continent, cityDotPos);
	}

	private List<CityDotChance> GetCityDotsForBonus(TG_ContinentController[] continentList)
	{
		int totalChance;
		List<CityDotChance> avaiableCityDotCityList = GetAvaiableCityDots(continentList, out totalChance);
		int bonusCount = 0;

		if (debugMode)
		{
			// Debug mode always takes maxZombieBonusCount and then the first candidates in list
			// order, with no random draw.
			bonusCount = maxZombieBonusCount;
		}
		else
		{
			// Int Random.Range excludes its upper bound, so with bounds 0 and 10 the count is 0 to
			// 9.
			bonusCount = Random.Range(minZombieBonusCount, maxZombieBonusCount);
		}

		List<CityDotChance> result = new List<CityDotChance>();
		// Capping at the candidate count lets the redraw loop finish, since each candidate has a
		// positive weight and can still be drawn.
		if (bonusCount > avaiableCityDotCityList.Count) bonusCount = avaiableCityDotCityList.Count;
		for (int i = 0; i < bonusCount; i++)
		{
			if (debugMode)
			{
				result.Add(avaiableCityDotCityList[i]);
			}
			else
			{
				// Draws a point on the cumulative scale and takes the dot whose range holds it,
				// and a repeat decrements i so that slot is drawn again; e.g. weights 30 and 10
				// give [0,30) and [30,40), and a draw of 35 picks the second dot.
				int randomValue = Random.Range(0, totalChance);

				for (int j = 0; j < avaiableCityDotCityList.Count; j++)
				{
					if (randomValue >= avaiableCityDotCityList[j].minChance && randomValue < avaiableCityDotCityList[j].maxChance)
					{
						if (result.Contains(avaiableCityDotCityList[j])) i--;
						else result.Add(avaiableCityDotCityList[j]);
						break;
					}
				}
			}
		}

		return result;
	}

	private List<CityDotChance> GetAvaiableCityDots(TG_ContinentController[] continentList, out int totalChance)
	{
		List<CityDotChance> list = new List<CityDotChance>();
		totalChance = 0;

		for (int i = 0; i < continentList.Length; i++)
		{
			TG_ContinentController continent = continentList[i];
			bool isUnlocked = TG_Static.CheckIfContinentUnlocked(continent.name);
			if (isUnlocked)
			{
				for (int j = 0; j < continent.cities.Length; j++)
				{
					TG_CityController city = continent.cities[j];
					TG_CitySaveData citySave = TG_Static.gameData.citySaveDataDictionary[city.cityData.cityName];
					// Only cities with positive infection progress become candidates, and that
					// progress is their weight.
					int value = citySave.GetCurrentTotalInfectionProgress();

					if (value > 0)
					{
						TG_CityDot[] cityDots = city.cityDots;
						// One random dot stands for each city, so a city pays at most one bonus
						// per selection.
						int index = Random.Range(0, cityDots.Length);
						var s = city.cityDots[index];

						// Each range starts where the previous one ended, so the ranges tile [0,
						// totalChance) with no gaps or overlap.
						int minChance = totalChance;
						totalChance += value;
						int maxChance = totalChance;

						CityDotChance chance = new CityDotChance(s, city, minChance, maxChance);
						list.Add(chance);
					}
				}
			}
		}

		return list;
	}

	#region radar animation
	private void AnimateRadar(float timerDay, float timerDayMax)
	{
		if(!radar.activeInHierarchy)
		{
			radar.SetActive(true);
		}
		// Maps the elapsed fraction of the day to a screen x; e.g. halfway through on a
		// 1080-pixel-wide screen gives 540. Only x is replaced before converting back, and since
		// radarNewPos is a Vector2 the assigned world z is 0.
		float animatedRadarX = timerDay / timerDayMax * Screen.width;
		radarLastPos = camMain.WorldToScreenPoint(radarTransform.position);
		radarLastPos.x = animatedRadarX;
		radarNewPos = camMain.ScreenToWorldPoint(radarLastPos);
		radarTransform.position = radarNewPos;
	}

	private GameObject AnimateRadarPoint(TG_ContinentController continent, Vector3 cityDotPos)
	{
		var radarPoint = pooledRadarPoint.GetObject();
		// Parented under the continent's parent and then given the dot's world position.
		radarPoint.transform.SetParent(continent.transform.parent, false);
		radarPoint.transform.position = cityDotPos;
		radarPoint.SetActive(true);
		return radarPoint;
	}

	private void DestroyRadarPoint(GameObject go)
	{
		pooledRadarPoint.ReturnObject(go);
		go.transform.SetParent(radarPointHolder);
	}
	#endregion
}
