/*
 * Serializable level object tag: None (0) is the default, Car is 1.
 */
using UnityEngine;

[System.Serializable]
public enum TG_LevelObjectTag{

  None,
  Car
}
