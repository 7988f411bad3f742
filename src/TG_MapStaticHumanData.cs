/*
 * One placed human: type name, tile position and two facing flags.
 */
using UnityEngine;

[System.Serializable]
public class TG_MapStaticHumanData {
    public string humanTypeString;
    public Vector2 tilePos;
    public bool isDown;
    public bool isRight;
}
