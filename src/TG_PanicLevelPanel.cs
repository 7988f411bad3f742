/*
 * Draws a row of bars showing a chaos level against its maximum and marks the next threshold above
 * it. Init destroys bars and markers from an earlier call, sets the label and creates one bar per
 * level up to the last setting's chaosLevel. InitMarker runs a frame later as a coroutine and
 * parents one marker to the bar of the first setting above currentLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TG_PanicLevelPanel : MonoBehaviour {
    public Text labelText;
    public GameObject barContainer;
    public GameObject barPrefab;
    public Sprite fillBarSprite;
    public Sprite emptyBarSprite;
    public GameObject markerPanicEvent;
    public List<Image> bars;
    public List<Image> markerPanicEventArr;

    public void Init(string label, TG_ChaosSetting[] chaosSetting, int currentLevel)
    {
        if (bars != null)
        {
            for (int i = bars.Count - 1; i >= 0; i--)
            {
                Destroy(bars[i].gameObject);
                bars.RemoveAt(i);
            }
        }

        if (markerPanicEventArr != null)
        {
            for (int i = markerPanicEventArr.Count - 1; i >= 0; i--)
            {
                Destroy(markerPanicEventArr[i].gameObject);
                markerPanicEventArr.RemoveAt(i);
            }
        }
        labelText.text = label;


        // The last entry's chaosLevel is taken as the maximum, so settings are expected in
        // ascending order; levels 2, 5, 8 give eight bars.
        int maxChaosLevel = chaosSetting[chaosSetting.Length - 1].chaosLevel;
        for (int i = 0; i < maxChaosLevel; i++)
        {
            var bar = Instantiate(barPrefab, barContainer.transform, false).GetComponent<Image>();
            // With currentLevel 3, bars 0 to 2 are filled and the rest empty.
            if (i >= currentLevel)
            {
                bar.sprite = emptyBarSprite;
            }
            else
            {
                bar.sprite = fillBarSprite;
            }
            bars.Add(bar);
        }

        StartCoroutine(InitMarker(currentLevel, chaosSetting));
    }

    IEnumerator InitMarker(int currentLevel, TG_ChaosSetting[] chaosSetting)
    {
        yield return null;

        int chaosSettingLength = chaosSetting.Length;
        for (int i = 0; i < chaosSettingLength; i++)
        {
            if (chaosSetting[i].chaosLevel > currentLevel)
            {
                // Level L maps to bar index L - 1; the break leaves only the first higher
                // threshold marked.
                GameObject marker = Instantiate(markerPanicEvent, bars[chaosSetting[i].chaosLevel - 1].transform, false);
                Image markerImage = marker.GetComponent<Image>();
                markerPanicEventArr.Add(markerImage);// add in array
                break;
            }
        }
    }
} //end of TG_PanicLevelPanel class
