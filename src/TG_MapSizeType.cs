/*
 * Three map sizes numbered in order: Small, Medium and Big.
 */
using UnityEngine;

public enum TG_MapSizeType{

  Small,
  Medium,
  Big
}
