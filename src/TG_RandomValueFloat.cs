/*
 * Each read of randomResult returns a fresh float between min and max, both inclusive.
 */
using UnityEngine;

[System.Serializable]
public class TG_RandomValueFloat {

	public float min;
	public float max;

	public float randomResult {
        get {
            return UnityEngine.Random.Range(min, max);
        }
    }
}
