/*
 * Pairs a human type name with a list of area points.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TG_MapHumanAreaData {
    [SerializeField]
    public string humanTypeString;
    [SerializeField]
    public List<Vector3> areaPointList;
}
