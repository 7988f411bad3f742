/*
 * A floating reward label that shows "+amount", for example "+150", plays a coin sound, and rises
 * to half its own height over 0.5 s. It then fades out and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class TG_MissionRewardContainerUI : MonoBehaviour {

    public Image rewardImage;
    public Text rewardText;

    public void ShowRewardGetAnimation(int rewardAmount) {        
        rewardText.text = "+" + rewardAmount;
        StartCoroutine(RewardGetAnimation());
    }

    private IEnumerator RewardGetAnimation() {
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioCoinReward();
        yield return GetComponent<RectTransform>().DOAnchorPosY((GetComponent<RectTransform>().sizeDelta.y / 2), 0.5f).SetEase(Ease.OutQuad).WaitForCompletion();
        // The image fade runs at the same time as the text fade. Only the 1 s text fade is awaited
        // before the object is destroyed.
        rewardImage.DOFade(0, 0.9f).SetEase(Ease.OutQuad);
        yield return rewardText.DOFade(0, 1f).SetEase(Ease.OutQuad).WaitForCompletion();
        Destroy(gameObject);
    }
}
