/*
 * Shows a text balloon for a character. Show stores the character, pops the balloon from zero
 * scale back to the scale saved in Awake, sets the timer and registers itself on the character.
 * UpdatePos tracks the character at z -1, and Hide unregisters it.
 */
using UnityEngine;
using DG.Tweening;

public class TG_ChatBallonController : MonoBehaviour {
    public UnityEngine.UI.Text text;
    public float timer;

    public TG_CharacterBase character;
    private Vector3 initialScale;
    private Vector3 tempPos;

    void Awake() {
        initialScale = this.transform.localScale;
    }

    public void UpdatePos() {
        tempPos = character.transform.position;
        tempPos.z = -1f;
        this.transform.position = tempPos;
    }

    public void Show(TG_CharacterBase character, string dialog, float timerDialog) {
        this.character = character;
        text.text = dialog;
        gameObject.SetActive(true);

        transform.localScale = Vector3.zero;
        transform.DOScale(initialScale, 0.2f).SetEase(Ease.OutBack);

        timer = timerDialog;
        character.chatBallon = this;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        // Hide reads character, so it needs a prior Show.
        character.chatBallon = null;
        character = null;
    }
}
