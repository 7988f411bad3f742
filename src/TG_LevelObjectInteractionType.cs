/*
 * Lists level object interaction types; Stare is the only one.
 */
using UnityEngine;

public enum TG_LevelObjectInteractionType{

  Stare
}
