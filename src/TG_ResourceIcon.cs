/*
 * Shows a resource sprite and count. An unaffordable resource turns red and pulses endlessly
 * toward pale red, and a locked one shows black.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TG_ResourceIcon : MonoBehaviour
{
    public Image icon;
    public Text numText;

    public virtual void Init(Sprite iconSprite, int num, bool enabled, bool unlocked = true)
    {
        this.icon.sprite = iconSprite;
        this.numText.text = num.ToString();
        if (!enabled)
        {
            this.icon.color = new Color(1, 0, 0);
            this.numText.color = Color.red;

            icon.DOColor(new Color(1, 0.6f, 0.6f), 0.7f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        }

        // Runs after the red tint, so a locked icon starts black.
        if (!unlocked)
        {
            icon.DOKill();
            this.icon.color = Color.black;
        }
    }
}
