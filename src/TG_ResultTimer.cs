/*
 * Blinks a colon in the text label: every half second the label alternates between empty and ":",
 * starting with empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class TG_ResultTimer : MonoBehaviour
{

    public Text text;
    string strTime;
    float timeCounter;
    bool isOn;

    // Use this for initialization
    void Start()
    {
        timeCounter = .5f;
        isOn = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Time past zero is dropped when the counter resets to 0.5, so late frames stretch the
        // period slightly.
        if (timeCounter > 0)
        {
            timeCounter -= Time.deltaTime;
        }
        else if (timeCounter <= 0)
        {
            text.text = updateTimeLabel();
            timeCounter = .5f;
        }


    }

    string updateTimeLabel()
    {
        if (isOn)
        {
            isOn = false;
            strTime = string.Empty;
            return strTime;
        }
        else
        {
            isOn = true;
            strTime = ":";
            return strTime;
        }


    }
}
