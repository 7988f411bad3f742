/*
 * Plays a level-up popup for one zombie type. AnimateLevelUp stores the completion action,
 * activates the popup, starts DoAnimate and wires the continue button. DoAnimate reads the saved
 * level and costs, scales the panel in, and drains the counter bar while DoUpdateCounterBar
 * recounts the text each frame. It then shows the level-up image, raises the shown level, displays
 * the next cost or "MAX" along with the new-level stats, and finally reveals continue. The
 * continue press runs finishAction, hides the popup, calls onContinue if it is set and plays a
 * sound.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TG_ZombieLevelupPopup : MonoBehaviour
{
	public GameObject panel;
	public Image bg;
	public Text nameText;
	public Image zombie;
	public Image counterBar;
	public Text counterText;
	public Text levelText;
	public Image levelupImage;
	public Text statsNameText;
	public Text statsNumberText;
	public Button continueButton;

    public delegate void OnContinue();
    public OnContinue onContinue;

    /// <summary>
    /// Called without a null check on continue, so callers must pass a non-null action.
    /// </summary>
    System.Action finishAction;

	public void AnimateLevelUp(TG_SO_ZombieData zombieSO, System.Action finishAction)
	{
        this.finishAction = finishAction;
        gameObject.SetActive(true);
		StartCoroutine(DoAnimate(zombieSO));
        // Clearing listeners first stops repeated popups from stacking several handlers on the
        // button.
        continueButton.onClick.RemoveAllListeners();
		continueButton.onClick.AddListener(_ContinueButtonDown);
	}

	IEnumerator DoAnimate(TG_SO_ZombieData zombieSO)
	{
		TG_ZombieSaveData zombieSaveData = TG_Static.gameData.GetZombieSaveData(zombieSO.zombieType);
		int zombieCostToLevelupNext = 0;
		int zombieCostToLevelupCurrent = 0;
		zombieCostToLevelupCurrent = TG_ZombieLevelUpManager.GetZombieCostToLevelup(zombieSO, zombieSaveData.level);
		// A next cost of 0 later acts as the marker for showing "MAX".
		if (zombieSaveData.level + 1 == TG_ZombieLevelUpManager.ZombieMaxLevel)
		{
			zombieCostToLevelupNext = 0;
		}
		else
		{
			zombieCostToLevelupNext = TG_ZombieLevelUpManager.GetZombieCostToLevelup(zombieSO, zombieSaveData.level + 1);
		}

		bg.color = new Color(1f, 1f, 1f, 0.5f);
		bg.DOColor(new Color(1f, 1f, 1f, 1f), 0.5f);
		nameText.text = zombieSO.zombieName;
		levelText.text = "LEVEL " + (zombieSaveData.level + 1);
		levelupImage.gameObject.SetActive(false);
		levelupImage.color = Color.white;
		counterBar.fillAmount = 1;
		statsNameText.transform.parent.gameObject.SetActive(false);
		zombie.sprite = zombieSO.headFrontNormalSprites[0];
		zombie.SetNativeSize();
		zombie.transform.localScale = new Vector3(3, 3, 3);
		continueButton.gameObject.SetActive(false);
		string statContent = string.Empty;
		string statNameContent = string.Empty;
		TG_StatsModifier.ZOMBIE_STATS zombieStats = new TG_StatsModifier.ZOMBIE_STATS();
		counterText.text = TG_ZombieLevelUpManager.GetZombieCurrentCount(zombieSO) + "/" + zombieCostToLevelupCurrent;
		TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioPopUpLevelUp();

		panel.transform.localScale = new Vector3(.5f, .3f, 1);
		yield return panel.transform.DOScale(1, .5f).SetEase(Ease.OutBack).WaitForCompletion();
		bg.DOColor(new Color(0f, 0f, 0f, 0.6f), 1f);

		yield return new WaitForSeconds(0.2f);
		// update counter bar
		counterBar.DOFillAmount(0, 0.5f).SetEase(Ease.InOutQuad);
		yield return StartCoroutine(DoUpdateCounterBar(TG_ZombieLevelUpManager.GetZombieCurrentCount(zombieSO), zombieCostToLevelupCurrent));
		// present levelup text
		levelupImage.transform.localPosition = Vector3.zero;
		levelupImage.gameObject.SetActive(true);
		levelupImage.transform.DOLocalMoveY(20f, .5f).SetEase(Ease.OutQuad);
		levelupImage.DOFade(0f, .2f).SetDelay(0.3f).WaitForCompletion();
		yield return new WaitForSeconds(0.25f);
		// reset bar
		levelText.text = "LEVEL " + (zombieSaveData.level + 2);
		// With the fill at 0, the full current cost is subtracted; owning 12 at a cost of 10
		// leaves 2, shown as "2/" plus the next cost.
		int currentNumZombie = TG_ZombieLevelUpManager.GetZombieCurrentCount(zombieSO) - Mathf.CeilToInt(zombieCostToLevelupCurrent * (1 - counterBar.fillAmount));
		if (zombieCostToLevelupNext == 0)
		{
			counterText.text = "MAX";
		}
		else
		{
			counterText.text = currentNumZombie + "/" + zombieCostToLevelupNext;
		}
		// update stats
		zombieStats = TG_StatsModifier.CalculateZombieStats(zombieSO, zombieSaveData.level + 1);
		// Names and values are built line by line into two parallel strings, so the two Text
		// columns line up row for row.
		statNameContent = TG_Static.localizer.DirectLocalization("popUpZombieLevelUp/lifespanName") + "\n";
		statContent = System.Math.Round(zombieStats.lifeSpan, 2) + "s\n";
		statNameContent += TG_Static.localizer.DirectLocalization("popUpZombieLevelUp/speedName") + "\n";
		statContent += System.Math.Round(zombieStats.moveSpeed, 2) + "\n";
		statNameContent += TG_Static.localizer.DirectLocalization("popUpZombieLevelUp/damageResistanceName") + "\n";
		statContent += System.Math.Round(zombieStats.health, 2) + "\n";
		statNameContent += TG_Static.localizer.DirectLocalization("popUpZombieLevelUp/attackName") + "\n";
		statContent += System.Math.Round(zombieStats.attackDamage, 2) + "\n";
		statNameContent += TG_Static.localizer.DirectLocalization("popUpZombieLevelUp/infectionName") + "\n";
		// A non-positive chance shows "0%"; otherwise the chance is scaled to a percentage and
		// rounded to 2 places, so 0.125 shows "12.5%".
		if (zombieStats.infectionChance <= 0)
		{
			statContent += 0 + "%\n";
		}
		else
		{
			statContent += System.Math.Round(zombieStats.infectionChance * 100f, 2) + "%\n";
		}
		statsNameText.text = statNameContent;
		statsNumberText.text = statContent;
		statsNameText.transform.parent.gameObject.SetActive(true);
		yield return new WaitForSeconds(.5f);
		continueButton.gameObject.SetActive(true);
	}

	IEnumerator DoUpdateCounterBar(int totalZombie, int zombieCost)
	{
		TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioZombieLevelUp();
		do
		{
			// For 12 zombies, a cost of 10 and a fill of 0.35, the code computes 12 - ceil(6.5) =
			// 5 and shows "5/10".
			int currentNumZombie = totalZombie - Mathf.CeilToInt(zombieCost * (1 - counterBar.fillAmount));
			counterText.text = currentNumZombie + "/" + zombieCost;
			yield return null;
		} while (counterBar.fillAmount > 0);
		yield return null;
		TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioPerfect();
	}

	void _ContinueButtonDown()
	{
        finishAction();
        gameObject.SetActive(false);
        if (onContinue != null)
        {
            onContinue();

        }
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
	}
}
