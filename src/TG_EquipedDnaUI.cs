/*
 * Shows one equipped DNA slot: an upper-cased name, an icon sprite and an icon animator
 * controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class TG_EquipedDnaUI : MonoBehaviour {
    public Button equipedDnaButton;

    [SerializeField] private Image iconImage;
    [SerializeField] private Animator iconAnimator;
    [SerializeField] private Text nameText;

    public void SetName (string text) {
        nameText.text = text.ToUpper();
    }

    public Image GetIcon() {
        return iconImage;
    }

    public void SetIcon (Sprite iconSprite) {
        iconImage.sprite = iconSprite;
    }

    public void SetIconAnimation (RuntimeAnimatorController animController, bool runAnimation = true) {
        iconAnimator.runtimeAnimatorController = animController;
        // When runAnimation is false, the animator is disabled so the icon stays still.
        iconAnimator.enabled = runAnimation;
    }

    public void RestartAnimation () {
        // Rebind resets the animator so it plays again from its start.
        iconAnimator.Rebind();
    }
}
