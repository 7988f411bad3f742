/*
 * Runs the body bag reward screen. ShowBodyBag spins the bag in, then the player drags a slider
 * that steps through the bag's sprites like a zipper. Reaching the end of the slider, or releasing
 * it past a threshold, fades to a card holder showing up to CARD_TOTAL reward cards for the
 * current city level, which are then flipped automatically. unopenedCards counts the flips down to
 * reveal the continue button, which runs the stored close callback and hides the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TG_RewardScreenManager : MonoBehaviour
{
    const int CARD_TOTAL = 4;

    #region Unity Editor Property Atributes
    [SerializeField]
    Image maskImage;

    [SerializeField]
    Button rewardContinueButton;

    [SerializeField]
    GameObject cardPrefab;
    [SerializeField]
    RectTransform cardHolderRectTransform;
    [SerializeField]
    List<TG_RewardCardUI> rewardCardUiList;

    [Space(5)]
    [Header("Body Bag")]
    [SerializeField]
    RectTransform bodyBagRectTransform;

    [SerializeField]
    Image bodyBagImage;
    [SerializeField]
    Slider bodyBagSlider;
    [SerializeField]
    Sprite[] bodyBagSpriteState;

    [SerializeField]
    Button btnOpenAllCards;

    /// <summary>
    /// Counts cards not yet flipped; OpenCard decrements it to decide when to hide the open-all
    /// button and show continue.
    /// </summary>
    int unopenedCards;

    System.Action closeFunction;

    int currentCityLevel;
    #endregion

    #region Arrow Animation
    [Space(5)]
    [Header("Arrow Animation")]
    [SerializeField]
    Image arrowImage;
    /// <summary>
    /// Fraction of the slider the player must pass before releasing it spawns the cards.
    /// </summary>
    [SerializeField]
    [Range(0f, 1f)]
    float zipperThreshold = 0.4f;
    [SerializeField]
    float yOffset = -40f;
    [SerializeField]
    float animationTime = 1f;
    [SerializeField]
    Ease effect = Ease.OutQuad;
    #endregion

    /// <summary>
    /// Which group of three bag states last played the zipper sound; -1 lets the first group play.
    /// </summary>
    int lastStateZipperIndex = -1;

    Sequence arrowSequence;

    #region Awake
    // Use this for initialization
    void Awake()
    {
        maskImage.gameObject.SetActive(false);
        maskImage.color = new Color(1f, 1f, 1f, 0f);

        //Set slide value from 0 to bag state count
        bodyBagSlider.minValue = 0;
        // One slider unit per bag sprite, starting at state 0.
        bodyBagSlider.maxValue = bodyBagSpriteState.Length;

        //When sliding pull bag chain
        bodyBagSlider.onValueChanged.AddListener((a) =>
        {
            //spawn card
            SpawnCardsOnValueChanged();
        });

        //When cards spawned continue button down.
        rewardContinueButton.onClick.AddListener(ContinueButtonDown);

        arrowImage.gameObject.SetActive(false);
    }

    #endregion
    #region Public Callback Methods
    public void ShowBodyBag(int currentCityLevel, Vector3 startPosition, System.Action closeFunction)
    {
        this.currentCityLevel = currentCityLevel;

        gameObject.SetActive(true);

        //Start coroutine for play animation bag apear
        StartCoroutine(DoShowBodyBag());

        this.closeFunction = closeFunction;

        TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.COLLECT_BODYBAG, string.Empty), 1);

        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
    }
    #endregion

    #region Callback Methods
    // Coroutine 
    IEnumerator DoShowBodyBag()
    {
        cardHolderRectTransform.gameObject.SetActive(false);
        rewardContinueButton.gameObject.SetActive(false);

        bodyBagSlider.value = 0;
        Quaternion bodyBagRotation = bodyBagRectTransform.localRotation;
        bodyBagSlider.interactable = false;

        bodyBagRectTransform.gameObject.SetActive(false);
        bodyBagRectTransform.localScale = Vector3.zero;
        yield return null;

        bodyBagRectTransform.gameObject.SetActive(true);
        // The scale to 2.25 runs alongside the awaited spin, which turns -1800 degrees, five full
        // turns, in 0.9 s; the bag then settles to scale 2 with a bounce.
        bodyBagRectTransform.DOScale(new Vector3(2.25f, 2.25f, 2.25f), 0.7f).SetEase(Ease.OutQuad);

        yield return bodyBagRectTransform.DOLocalRotate(new Vector3(0f, 0f, -1800f), 0.9f, RotateMode.FastBeyond360)
            .SetEase(Ease.OutQuad).WaitForCompletion();

        yield return bodyBagRectTransform.DOScale(new Vector3(2, 2, 2), 0.3f)
            .SetEase(Ease.OutBounce).WaitForCompletion();

        bodyBagSlider.interactable = true;

        if(arrowImage != null)
        {
            DoAnimationArrow();
        }
    }

    void SpawnCardsOnValueChanged()
    {
        arrowImage.gameObject.SetActive(false);
        if (bodyBagSlider.value < bodyBagSpriteState.Length)
        {
            int stateIndex = Mathf.FloorToInt(bodyBagSlider.value);
            // Plays the zipper once per group of three states. Index 3 sets group 1 and plays, 4
            // and 5 don't, and 6 plays for group 2. Moving back to 3 plays again, since only the
            // last group is remembered.
            if(stateIndex % 3 == 0 && lastStateZipperIndex != stateIndex / 3)
            {
                TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioZipper();
                lastStateZipperIndex = stateIndex / 3;
            }
            bodyBagImage.sprite = bodyBagSpriteState[stateIndex];
        }
        else
        {
            // At its maximum, equal to the sprite count, the slider has no sprite to show and
            // spawns the cards instead.
            StartCoroutine(DoSpawnCards());
        }
    }

    //Spawn cards only on value directly changned by mouse up.
    public void _SpawnCardsOnMouseUp()
    {
        // With 10 bag states and a threshold of 0.4, releasing the slider above 4 spawns the
        // cards.
        if (bodyBagSlider.value > bodyBagSpriteState.Length * zipperThreshold)
        {
            StartCoroutine(DoSpawnCards());
        }
    }

    IEnumerator DoSpawnCards()
    {
        int i = 0;
        yield return null;
        int rewardCount = CARD_TOTAL;

        unopenedCards = rewardCount;

        // With too few cached cards, CARD_TOTAL new hidden instances are appended under the card
        // holder; otherwise the first CARD_TOTAL are hidden for reuse.
        if (rewardCardUiList.Count < rewardCount)
        {
            for (i = 0; i < rewardCount; i++)
            {
                var rewardCard = GameObject.Instantiate<GameObject>(cardPrefab, cardHolderRectTransform, false);

                var rewardCardComponment = rewardCard.GetComponent<TG_RewardCardUI>();
                rewardCard.SetActive(false);
                rewardCardUiList.Add(rewardCardComponment);
            }
        }
        else
        {
            for (i = 0; i < rewardCount; i++)
            {
                rewardCardUiList[i].gameObject.SetActive(false);
            }
        }

        yield return null;
        maskImage.gameObject.SetActive(true);

        yield return null;
        cardHolderRectTransform.gameObject.SetActive(true);
        bodyBagRectTransform.gameObject.SetActive(false);

        // Fades the white mask up over 0.5 s and back out over 0.3 s, a flash over the newly shown
        // cards.
        yield return maskImage.DOFade(1f, 0.5f).WaitForCompletion();
        yield return maskImage.DOFade(0f, 0.3f).WaitForCompletion();

        maskImage.gameObject.SetActive(false);

        for (i = 0; i < rewardCount; i++)
        {
            Sprite rewardIcon;

            string rewardValueString = TG_Static.cityReward.GetRewardValue(currentCityLevel, i, out rewardIcon);

            // A null value leaves that card hidden, so fewer than CARD_TOTAL cards may show.
            if (rewardValueString != null)
            {
                rewardCardUiList[i].SetUI(rewardIcon, rewardValueString);
                rewardCardUiList[i].gameObject.SetActive(true);
            }
        }

        yield return new WaitForSeconds(0.2f);
        for (i = 0; i < rewardCount; i++)
        {
            if (rewardCardUiList[i].gameObject.activeSelf)
            {
                rewardCardUiList[i].GetComponent<RectTransform>().localScale = Vector3.one;
            }
        }

        StartCoroutine(OpenAllCards());
    }

    void OpenCard()
    {
        // Traced for four cards: 4→3, 3→2, then 2→1 hides the open-all button and 1→0 shows
        // continue, so continue appears with the last flip.
        if (unopenedCards > 2)
        {
            unopenedCards--;
        }
        else if (unopenedCards == 2)
        {
            unopenedCards--;
            btnOpenAllCards.gameObject.SetActive(false);
        }
        else if (unopenedCards <= 1)
        {
            unopenedCards--;
            rewardContinueButton.gameObject.SetActive(true);
        }
    }

    IEnumerator OpenAllCards()
    {
        btnOpenAllCards.gameObject.SetActive(false);
        for (int i = 0; i < rewardCardUiList.Count; i++)
        {
            // Only cards still interactable are flipped, 0.2 s apart, each counted by OpenCard
            // before its flip starts.
            if (rewardCardUiList[i].cardButton.interactable)
            {
                OpenCard();
                rewardCardUiList[i].OpenCard();
                yield return new WaitForSeconds(0.2f);
            }
        }
    }

    void ContinueButtonDown()
    {
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
        closeFunction();
        closeFunction = null;
        gameObject.SetActive(false);
    }
    #endregion
    #region Animation

    void DoAnimationArrow()
    {
        arrowImage.gameObject.SetActive(true);
        // Reuses the live sequence on later shows, restarting it rather than stacking a second
        // loop.
        if (arrowSequence != null && arrowSequence.IsActive())
        {
            arrowSequence.Restart();
            return;
        }
        arrowSequence = DOTween.Sequence();
        // From() plays the move from local y yOffset to the arrow's placed y. With -40 and 1 s it
        // slides in over 1 s, then fades over 0.5 s, looping forever.
        arrowSequence.Append(arrowImage.rectTransform.DOLocalMoveY(yOffset, animationTime).From())
            .Append(arrowImage.DOFade(0, animationTime / 2));
        arrowSequence.SetLoops(-1).SetEase(effect);
    }
    #endregion
}
