/*
 * A serializable pair of a reference orthographic size and pixels per unit.
 */
using UnityEngine;

[System.Serializable]
public class PerfectOverride
{
    public int referenceOrthographicSize;
    public float referencePixelsPerUnit;
}
