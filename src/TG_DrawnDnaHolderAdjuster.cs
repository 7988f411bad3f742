/*
 * Sets the drawn-DNA row's layout spacing to 4 on a screen of exactly 480 by 320 and to 10 on any
 * other size, applying it at Start and again whenever Update sees the screen size change.
 */
using UnityEngine.UI;
using UnityEngine;

public class TG_DrawnDnaHolderAdjuster : MonoBehaviour
{
    public HorizontalLayoutGroup drawnDnaHolder;

    int screenWidth;
    int screenHeight;

    void Start ()
    {
        setSpacing();
    }

    void Update()
    {
        if (screenWidth != Screen.width || screenHeight!= Screen.height)
        {
            setSpacing();
        }
    }

	void setSpacing()
    {
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        if (screenWidth == 480 && screenHeight == 320)
        {
            drawnDnaHolder.spacing = 4;
        }
        else
        {
            drawnDnaHolder.spacing = 10;
        }
    }
}
