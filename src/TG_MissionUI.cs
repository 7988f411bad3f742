/*
 * A static mission row used by TG_MissionPanel that shows a description, a check sprite, a reward
 * icon, a fill bar and a progress label. Each setter updates its widget directly, with no
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// This is a generic mission UI, it purpose is to create mutiple mission UI typies.
/// NOTE: This waits for the ProgressBar AND/OR Checked images transformation.
/// </summary>
public class TG_MissionUI : MonoBehaviour
{    
    [SerializeField]
    private Image checkImage;
    [SerializeField]
    private Sprite onCheckSprite;
    [SerializeField]
    private Sprite offCheckSprite;

    [Space(5)]
    [SerializeField]
    private Text descText;

    [Space(5)]
    [SerializeField]
    private Image rewardIcon;
    [SerializeField]
    private Sprite rewardIconMoney;
    [SerializeField]
    private Sprite rewardIconDNA;

    [SerializeField]
    private Image fillBar;
    [SerializeField]
    private Text progressValue;
    
    /// <summary>
    /// Completion is shown by swapping the check sprite, not by hiding the image.
    /// </summary>
    public void SetCheck(bool isComplete)
    {
        if (isComplete)
            checkImage.sprite = onCheckSprite;
        else checkImage.sprite = offCheckSprite;
    }

    public void SetDesc(string text)
    {
        descText.text = text;
    }

	public void SetReward(TG_ResourceType type)
	{
        if (type == TG_ResourceType.Money)
            rewardIcon.sprite = rewardIconMoney;
        else rewardIcon.sprite = rewardIconDNA;
        rewardIcon.SetNativeSize();
    }

    /// <summary>
    /// The zombie reward uses the zombie's first front head sprite and makes sure the icon is
    /// visible.
    /// </summary>
    public void SetReward(TG_CharacterZombieType zombieType) {
        rewardIcon.sprite = TG_Static.GetZombieByType(zombieType).headFrontNormalSprites[0];
        rewardIcon.SetNativeSize();
        rewardIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fill is current/target, so 3 of 10 gives 0.3. A current value of 0 sets 0 without dividing.
    /// </summary>
    public void SetFillBar(float currentValue, float targetValue)
	{
        if (currentValue == 0) {
            fillBar.fillAmount = 0;
        }else
        {
            float fillValue = currentValue / targetValue;
            fillBar.fillAmount = fillValue;
        }       
    }

    /// <summary>
    /// Writes plain "current/target" text; for example, 3 and 10 give "3/10".
    /// </summary>
    public void SetProgressValue(float currentValue, float targetValue)
    {
        progressValue.text = currentValue.ToString() + "/" + targetValue.ToString();
    }
}
