/*
 * A serializable pair linking an infection point threshold to a panic value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class TG_PanicPointThreshold
{
    public int infectionPointThreshold;
    public float value;
}
