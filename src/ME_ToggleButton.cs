/*
 * Flips an on/off flag on each BeenClicked call and tints the button red while on and white while
 * off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ME_ToggleButton : MonoBehaviour {
    public bool ButtonOn = false;
    public Button MyButton;

    public void BeenClicked () {
        this.ButtonOn = !this.ButtonOn;

        if (this.ButtonOn)
            this.MyButton.image.color = Color.red;
        else
            this.MyButton.image.color = Color.white;
    }
}
