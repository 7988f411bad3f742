/*
 * Sets the grid's constraint count from the screen size, recomputing only when the width or height
 * has changed since the last check.
 */
using UnityEngine;
using UnityEngine.UI;

public class TG_SpecialZombieContentAdjuster : MonoBehaviour
{
    public GridLayoutGroup zombieContentHolder;

    private int screenWidth, screenHeight;

    // Start is called before the first frame update
    void Start()
    {
        SetRowConstraintCount();
    }

    // Update is called once per frame
    void Update()
    {
        if (screenWidth != Screen.width || screenHeight != Screen.height)
        {
            SetRowConstraintCount();
        }
    }

    private void SetRowConstraintCount()
    {
        this.screenHeight = Screen.height;
        this.screenWidth = Screen.width;

        // Only an exact 480 by 320 screen gets a count of 1; every other size, larger or smaller,
        // gets 2.
        if (screenWidth == 480 && screenHeight == 320)
        {
            zombieContentHolder.constraintCount = 1;
        }
        else
        {
            zombieContentHolder.constraintCount = 2;
        }
    }
}
