/*
 * Shows the check sprite on the icon when the flag is on and the cross sprite when it is off, then
 * plays the shared button sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class TG_AutoShowLabButtonController : MonoBehaviour
{
    public Sprite checkSprite;
    public Sprite crossSprite;
    public Image icon;

    public void SetButtton(bool isOn)
    {
        if (isOn)
        {
            icon.sprite = checkSprite;
        }
        else
        {
            icon.sprite = crossSprite;
        }

        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
    }
}
