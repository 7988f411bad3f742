/*
 * Drives an upgrade panel whose values are pushed in by a caller. UpdateZombieLevelUpUI makes the
 * panel visible, writes the level and decides whether the upgrade button is usable.
 * ShowLevelupProgress and ShowMaxLevelUI switch between the progress group and the maximum-level
 * label, which starts hidden in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TG_SpecialZombieLevelupUi : MonoBehaviour
{
    // Inspector

    [SerializeField]
    Text levelMaxText;

    [SerializeField]
    public GameObject levelUpProgress;

    [SerializeField]
    Text levelText;

    [SerializeField]
    Image fillImage;

    [SerializeField]
    Text progressText;

    [SerializeField]
    public Button levelUpButton;

    [SerializeField]
    Text levelUpButtonText;

    [SerializeField]
    Color activeTextColor;

    [SerializeField]
    Color disabledTextColor;

    // Methods

    void Awake()
    {
        levelMaxText.gameObject.SetActive(false);
    }

    public void UpdateZombieLevelUpUI(
        int level, 
        int currentZombie, 
        int zombieToLevelUp, 
        bool isLock)
    {
        // Re-shows the panel after Hide, so each refresh makes it visible again.
        gameObject.SetActive(true);

        UpdateLevelText(level);

        // This does not change which group is shown; the caller picks the progress group or the
        // max label separately.
        UpdateProgress(
            currentZombie, 
            zombieToLevelUp, 
            isLock);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void AssignLevelUpButtonFuction(Action action)
    {
        // Each call adds one more listener and none are removed, so repeated calls make one press
        // run every supplied action.
        levelUpButton.onClick.AddListener(() => {
            action();
        });
    }

    public void ShowLevelupProgress()
    {
        levelMaxText.gameObject.SetActive(false);

        levelUpProgress.SetActive(true);
    }

    public void ShowMaxLevelUI(int level)
    {
        levelMaxText.gameObject.SetActive(true);

        levelMaxText.text = "    Lv." + level.ToString();

        levelUpProgress.SetActive(false);
    }


    // Private Methods

    void UpdateLevelText(int level)
    {
        levelText.text = "    Lv." + level.ToString();
    }

    void UpdateProgress(
        int currentZombie, 
        int zombieToLevelUp, 
        bool isLock)
    {
        float current = (float)currentZombie;
        float next = (float)zombieToLevelUp;

        // For example, 3 of 5 gives 0.6 and the button stays disabled; 5 of 5 gives 1.0 and
        // enables it unless locked.
        float progress = current / next;

        fillImage.fillAmount = progress;

        if (progress < 1 || isLock)
        {
            DisableLevelUpButton();
        }
        else
        {
            EnableLevelUpButton();
        }

        progressText.text = currentZombie.ToString() + "/" + zombieToLevelUp.ToString();
    }

    void EnableLevelUpButton()
    {
        levelUpButton.interactable = true;
        levelUpButtonText.color = activeTextColor;
    }

    void DisableLevelUpButton()
    {
        levelUpButton.interactable = false;
        levelUpButtonText.color = disabledTextColor;
    }
}
