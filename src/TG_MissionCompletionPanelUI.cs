/*
 * A single mission row on the completion screen, holding a description, a reward icon with text, a
 * check mark and a fill bar. It animates progress and can swap itself to a new mission.
 * AddNewMission runs one sequence: fill the bar, pulse the check, flash, play particles, fire the
 * reward callback, slide out left, replace the content, and slide back in from the right.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System;

/// <summary>
/// This is a generic mission UI, it purpose is to create multiple mission UI instances.
/// NOTE: This waits for the ProgressBar AND/OR Checked images transformation.
/// </summary>
public class TG_MissionCompletionPanelUI : MonoBehaviour
{

    [SerializeField]
    private Image checkedImage;
    [SerializeField]
    private Image uncheckedImage;
    [SerializeField]
    private Sprite onCheckSprite;
    [SerializeField]
    private Sprite offCheckSprite;

    [Space(5)]
    [SerializeField]
    private Text descText;

    [Space(5)]
    [SerializeField]
    public Image rewardIcon;
    [SerializeField]
    private Text rewardText;
    [SerializeField]
    private Sprite rewardIconMoney;
    [SerializeField]
    private Sprite rewardIconDNA;

    [Space(5)]
    [SerializeField]
    private Image flashSprite;

    [Space(5)]
    [SerializeField]
    private Image fillBar;

    [Space(5)]
    [Header("Mission Animation")]
    [SerializeField] private RectTransform UIGroup;
    [SerializeField] private ParticleSystem particle;
    [SerializeField] private System.Action getRewardAction = null;

    /// <summary>
    /// Completion is shown by enabling or disabling checkedImage; the check sprites are not
    /// swapped.
    /// </summary>
    public void SetCheck(bool isComplete)
    {
        if (isComplete)
            checkedImage.gameObject.SetActive(true);
        else checkedImage.gameObject.SetActive(false);
    }

    public void SetDesc(string text)
    {
        descText.text = text;
    }

    /// <summary>
    /// The amount is not displayed. The icon becomes the zombie's first front head sprite and the
    /// text is blanked.
    /// </summary>
    public void SetReward(TG_CharacterZombieType zombieType, int amount)
    {
        rewardIcon.sprite = TG_Static.GetZombieByType(zombieType).headFrontNormalSprites[0];
        rewardIcon.SetNativeSize();
        rewardText.text = string.Empty;
    }

    /// <summary>
    /// Any type other than Money falls back to the DNA icon.
    /// </summary>
    public void SetReward(TG_ResourceType type, int amount)
	{
        if (type == TG_ResourceType.Money)
            rewardIcon.sprite = rewardIconMoney;
        else rewardIcon.sprite = rewardIconDNA;

        rewardIcon.SetNativeSize();
        rewardText.text = amount.ToString();
    }

    /// <summary>
    /// Resets the bar to empty and then fills it to current/target, either instantly or over 0.5 s.
    /// For example, 3 and 10 give 0.3. A current value of 0 fills to 0 without dividing.
    /// </summary>
    public void SetFillBar(float currentValue, float targetValue, bool fillInstant = false)
	{
        fillBar.fillAmount = 0f;
        float missionFillValue = 0f;
        
        if (currentValue == 0) {
            missionFillValue = 0;
        }else
            missionFillValue = currentValue / targetValue;

        if (!fillInstant)
            StartCoroutine(FillBarAnimation(missionFillValue));
        else
            fillBar.fillAmount = missionFillValue;        
    }

    /// <summary>
    /// Stores the callback so GroupToLeftAnimation can invoke it mid-sequence, after the flash and
    /// before the slide.
    /// </summary>
    public void AddNewMission(string desc, int amount, System.Action GetRewardAction = null)
    {
        this.getRewardAction = GetRewardAction;
        StartCoroutine(GroupToLeftAnimation(desc, amount));
    }

    #region Animation
    public void AnimateEffectFadeIn()
    {
        StartCoroutine(FlashEffectFadeInAnimation());
    }

    public void AnimateEffectFadeOut()
    {
        StartCoroutine(FlashEffectFadeOutAnimation());
    }

    /// <summary>
    /// Plays the level-up sound only when there is progress to show.
    /// </summary>
    private IEnumerator FillBarAnimation(float targetFillValue)
    {
        if (targetFillValue > 0f) {
            TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioZombieLevelUp();
        }
        yield return fillBar.DOFillAmount(targetFillValue, 0.5f);
    }

    private IEnumerator FlashEffectFadeInAnimation()
    {
        yield return flashSprite.GetComponent<CanvasGroup>().DOFade(1, 1).SetEase(Ease.OutQuad).WaitForCompletion();
    }

    private IEnumerator FlashEffectFadeOutAnimation()
    {
        yield return flashSprite.GetComponent<CanvasGroup>().DOFade(0, 1).SetEase(Ease.OutQuad).WaitForCompletion();
    }    

    /// <summary>
    /// Places the group one panel width to the right and slides it back to 0 over 0.5 s. It waits a
    /// frame first so the RectTransform size can be read.
    /// </summary>
    private IEnumerator InitialAnimation()
    {
        yield return new WaitForEndOfFrame();         
        UIGroup.localPosition = new Vector3(GetComponent<RectTransform>().sizeDelta.x, UIGroup.localPosition.y, UIGroup.localPosition.z);
        yield return UIGroup.DOAnchorPosX(0f, 0.5f).WaitForCompletion();        
    }

    private IEnumerator GroupToLeftAnimation(string desc, int amount)
    {
        yield return new WaitForEndOfFrame();
        // Each step is awaited, so the bar fills, then the check pulses 2.5×, then the flash
        // plays, strictly in sequence.
        yield return fillBar.DOFillAmount(1f, 0.5f).WaitForCompletion();
        yield return checkedImage.transform.DOScale(2.5f, 0.15f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo).WaitForCompletion();
        yield return flashSprite.DOFade(1f, 0.15f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo).WaitForCompletion();        

        particle.Play();

        if (getRewardAction != null)
            getRewardAction();

        // The bar is emptied before the slide so the new mission appears with no progress.
        fillBar.fillAmount = 0f;

        yield return new WaitForSeconds(1f);
        // Slides out left by the panel width, then jumps to the same distance on the right. The
        // content is replaced while off-screen, and the group slides back to 0. The new mission
        // always shows a Money reward and starts unchecked.
        yield return UIGroup.DOAnchorPosX(-GetComponent<RectTransform>().sizeDelta.x, 0.25f).SetEase(Ease.OutQuad).WaitForCompletion();
        UIGroup.localPosition = new Vector3(GetComponent<RectTransform>().sizeDelta.x, UIGroup.localPosition.y, UIGroup.localPosition.z);
        SetDesc(desc);
        SetReward(TG_ResourceType.Money, amount);
        SetCheck(false);
        yield return UIGroup.DOAnchorPosX(0f, 0.25f).SetEase(Ease.OutQuad).WaitForCompletion();
    }

    #endregion
}
