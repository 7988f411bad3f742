/*
 * max+1 makes max reachable: min 1 and max 3 yield 1, 2 or 3.
 */
using UnityEngine;

[System.Serializable]
public class TG_RandomValueInt {

	public int min;
	public int max;

	public int randomResult {
        get {
            return UnityEngine.Random.Range(min, max+1);
        }
    }
}
