/*
 * One row of the stats upgrade panel. It shows a stat's name and icon, its level as text and a
 * fill bar, and its price until the stat is maxed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TG_StatsUpgradeBar : MonoBehaviour
{
    public Button upgradeButton;
    public Button selectButton;

    [SerializeField] private Image iconImage;
    [SerializeField] private Text nameText;
    [SerializeField] private Text levelText;
    [SerializeField] private Image levelFillImage;
    [SerializeField] private Text priceText;

    public void SetStat(TG_StatsUpgrade statsUpgrade)
    {
        nameText.text = statsUpgrade.name;
        iconImage.sprite = statsUpgrade.icon;
    }

    public void UpdateLevel(int level, int maxLevel, int price)
    {
        levelText.text = level + "/" + maxLevel;
        // Level 3 of 5, for example, shows "3/5" with a fill of 0.6. At the maximum level the
        // price text is blank.
        levelFillImage.fillAmount = (float)level / maxLevel;
        priceText.text = level < maxLevel ? price.ToString() : string.Empty;
    }
}
