/*
 * Saved per-continent panic and zombie-resource counters, plus static threshold tables used to
 * turn infection points into resources and panic. Both static arrays must be assigned before the
 * calculators run, and both are scanned from the highest index down, so they are expected in
 * ascending order.
 */
using UnityEngine;
using System;

[Serializable]
public class TG_ContinentSaveData
{
	public int panicLevel;
	public float pointToIncreasePanicLevel;

	//check for zombie resource
	public float	zombieResourceDayCounter;
	public float 	infectionPointForZombieResource;

	public const float	DAY_TO_GET_ZOMBIE_RESOURCE = 3f;

	public static int[]	INFECTION_POINT_FOR_ZOMBIE_RESOURCE_THRESHOLD_LIST;

	public static TG_PanicPointThreshold[] PANIC_POINT_THRESHOLD_LIST;

	/// <summary>
	/// The first threshold met, scanning from the top, gives resource i + 1 and the points to
	/// subtract. For example, with thresholds 10, 20, 30 and 25 points, the result is 2 resources
	/// and 20 points. Below the first threshold, both outputs are 0.
	/// </summary>
	public static void CalculateZombieResourceForContinent(TG_ContinentSaveData continentSaveData, out int totalZombieResource, out int continentInfectionPointToDecrease)
	{
		totalZombieResource = 0;
		continentInfectionPointToDecrease = 0;
		for (int i = INFECTION_POINT_FOR_ZOMBIE_RESOURCE_THRESHOLD_LIST.Length-1; i >= 0; --i)
		{
			if(continentSaveData.infectionPointForZombieResource >= INFECTION_POINT_FOR_ZOMBIE_RESOURCE_THRESHOLD_LIST[i])
			{
				totalZombieResource = i + 1;
				continentInfectionPointToDecrease = INFECTION_POINT_FOR_ZOMBIE_RESOURCE_THRESHOLD_LIST [i];
				break;
			}
		}
	}

	/// <summary>
	/// Returns the value of the highest threshold reached, or 0 below all of them.
	/// </summary>
	public static float CalculatePanicPoint(int totalContinentInfectionPoint)
	{
		for(int i = PANIC_POINT_THRESHOLD_LIST.Length-1; i >= 0; --i)
		{
			if(totalContinentInfectionPoint >= PANIC_POINT_THRESHOLD_LIST[i].infectionPointThreshold)
			{
				return PANIC_POINT_THRESHOLD_LIST[i].value;
			}
		}

		return 0f;
	}

	public bool isBossMapDestroyed;

	public int continentUnlockOrder;

    public TG_ContinentSaveData()
	{

	}
}
