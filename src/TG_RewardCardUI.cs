/*
 * Shows one face-down reward card that flips to reveal an icon and value. OnEnable resets it to
 * closed each time it appears, and SetUI fills the face. OpenCard turns the card edge-on, swaps in
 * the open face, then turns it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TG_RewardCardUI : MonoBehaviour
{
    #region Unity Editor Property Atributes
    [SerializeField]
    Sprite closedCardSprite;

    [SerializeField]
    Sprite openedCardSprite;

    public Button cardButton;

    [SerializeField]
    Image iconImage;

    [SerializeField]
    Text valueText;
    #endregion

    Image cardImage;

    void OnEnable()
    {
        if(!cardImage)
            cardImage = GetComponent<Image>();

        cardButton.interactable = true;
        cardImage.sprite = closedCardSprite;
        iconImage.gameObject.SetActive(false);
        valueText.gameObject.SetActive(false);
    }

    public void OpenCard()
    {
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioCardFlip();

        //Start coroutine for open card from perspective
        StartCoroutine(DoOpenCard());
    }

    IEnumerator DoOpenCard()
    {
        RectTransform myRectTransform = GetComponent<RectTransform>();
        yield return null;

        // A zero-duration tween snaps the card to 90° on Y so the sprite swap happens while it is
        // edge-on.
        yield return myRectTransform.DOLocalRotate(new Vector3(0f, 90f, 0f), 0f).WaitForCompletion();

        cardImage.sprite = openedCardSprite;
        iconImage.gameObject.SetActive(true);
        valueText.gameObject.SetActive(true);
        // Disabling the button marks the card as opened; TG_RewardScreenManager skips
        // non-interactable cards.
        cardButton.interactable = false;

        yield return myRectTransform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.2f).WaitForCompletion();
    }
    public void SetUI(Sprite icon, string value)
    {
        iconImage.sprite = icon;
        iconImage.SetNativeSize();
        valueText.text = value;
    }
}
