/*
 * Slides this object rightward across the screen at 0.5 world units per second, starting margin
 * units beyond the left edge and ending once past the right edge plus margin, then waits waitTime
 * seconds before the next pass.
 */
using UnityEngine;

public class TG_SatelliteAnimation : MonoBehaviour
{
    Vector3 screenSize;
    float waitCounter = 0;
    float count = 0;
    float margin = 2;
    float waitTime = 60;

    void Start()
    {
        // The first pass also waits the full waitTime, because the counter starts loaded.
        waitCounter = waitTime;

        screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        transform.localPosition = new Vector3(-screenSize.x - margin, transform.localPosition.y, transform.localPosition.z);
    }

    void Update()
    {
        if (waitCounter > 0)
        {
            waitCounter -= Time.deltaTime;
        }
        else
        {
            // count 0 marks the start of a pass, so the screen edge is measured again before
            // placing the object on the left.
            if (count == 0)
            {
                screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
                transform.localPosition = new Vector3(-screenSize.x - margin, transform.localPosition.y, transform.localPosition.z);
                count = 1;
            }

            if (count == 1)
            {
                 transform.Translate(Vector3.right * 0.5f * Time.deltaTime);

                if (transform.position.x > screenSize.x + margin)
                {
                    waitCounter = waitTime;
                    count = 0;
                }
            }
        }
    }
}
