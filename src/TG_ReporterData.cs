/*
 * Inspector settings for one reporter, published to TG_Static.reporterList at startup.
 */
using UnityEngine;

[System.Serializable]
public class TG_ReporterData
{
    public TG_ReporterType reporterType;
    public GameObject ReporterPrefab;
    public string reporterName;
    public bool initialUnlock;
    public TG_Static.Gender gender;
    public Sprite reporterPopUpSprite;
    public string localizationTextTag;
}
