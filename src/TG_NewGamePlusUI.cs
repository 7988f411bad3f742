/*
 * Screen for new-game-plus features. Init resets the temporary activation data. On the first call
 * it wires each feature button's click to FeatureButtonDown. On later calls it refreshes each
 * button's appearance and activation instead. Selecting a feature shows its icon, its name and
 * either its description or its unlock level, along with the player's level, experience and coins.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TG_NewGamePlusUI : MonoBehaviour
{
    public Button backButton;
    [SerializeField] private Button continueButton;

    [Header("Features")]
    [SerializeField] private List<TG_NewGamePlusButton> featureButtonList = new List<TG_NewGamePlusButton>();

    [Header("Feature Information")]
    [SerializeField] private Image featureIconImage;
    [SerializeField] private Text featureNameText;
    [SerializeField] private Text featureDescriptionText;

    [Header("Player Information")]
    [SerializeField] private Text levelText;
    [SerializeField] private Text expText;
    [SerializeField] private Image expBarFill;
    [SerializeField] private Text coinText;

    /// <summary>
    /// Stops a second Init from adding click handlers to the buttons again.
    /// </summary>
    private bool isInitialized;

    public void Init()
    {
        TG_NewGamePlusManager.ResetTempActivationData();

        for (int i = 0; i < featureButtonList.Count; i++)
        {
            TG_NewGamePlusButton featureButton = featureButtonList[i];
            if (isInitialized)
            {
                featureButton.SetFeatureButtonAppearance();
                featureButton._SetFeatureActivation(TG_NewGamePlusManager.GetFeatureActivationStatus(featureButton.featureType, false));
            }
            else
            {
                // featureButton is declared inside the loop, so each lambda keeps its own button's
                // feature type.
                featureButton.Init(() => FeatureButtonDown(featureButton.featureType));
            }
        }
        isInitialized = true;

        // The first feature in the list is shown by default.
        if (featureButtonList.Count > 0)
        {
            ShowFeatureInformation(featureButtonList[0].featureType);
        }
    }

    public void UpdateDefault()
    {
        // Updates the coin text only while the screen is visible.
        if (gameObject.activeInHierarchy)
        {
            coinText.text = TG_NewGamePlusManager.GetTokenAmount().ToString();
        }
    }

    public void AssignContinueButtonFunction(UnityAction action)
    {
        // Listeners are added, not replaced, so calling this twice runs the action twice.
        continueButton.onClick.AddListener(action);
    }

    public void AssignBackButtonFunction(UnityAction action)
    {
        backButton.onClick.AddListener(action);
    }

    // A click may have bought the feature with biohazard coins, so every buy button follows the coins left
    // and the main data is saved at once.
    private void FeatureButtonDown(TG_NewGamePlusType featureType)
    {
        featureButtonList.ForEach(button => button.SetBuyButtonAppearance());
        ShowFeatureInformation(featureType);
        TG_SaveLoadManager.SaveMainData();
    }

    private void ShowFeatureInformation(TG_NewGamePlusType featureType)
    {
        TG_NewGamePlusLibrary library = TG_Static.newGamePlusLibrary;
        featureIconImage.sprite = library.GetFeatureIcon(featureType);
        featureNameText.text = library.GetFeatureName(featureType);
        // A locked feature shows its unlock level in place of its description.
        if (TG_NewGamePlusManager.GetFeatureUnlockStatus(featureType))
        {
            featureDescriptionText.text = library.GetFeatureDescription(featureType);
        }
        else
        {
            featureDescriptionText.text = TG_Static.localizer.DirectLocalization("newGamePlusUI/unlockAtLevel").Replace("[VAL]", library.GetUnlockLevel(featureType).ToString());
        }
        UpdatePlayerInformation();
    }

    private void UpdatePlayerInformation()
    {
        int playerLevel = TG_NewGamePlusManager.GetPlayerLevel();
        // Experience shown is what was earned past the total needed for the current level.
        // Example: 250 earned, 200 needed to reach level 3 and 100 more for level 4 gives "50 /
        // 100" and a half-full bar.
        int expInLevel = TG_NewGamePlusManager.GetAllExpHad() - TG_NewGamePlusManager.GetTotalExpNeededForLevel(playerLevel);
        int expNeeded = TG_NewGamePlusManager.GetExpNeededForLevel(playerLevel + 1);

        levelText.text = playerLevel.ToString();
        expText.text = expInLevel + " / " + expNeeded;
        // The cast keeps the division from being integer, which would show an empty bar until the
        // level is full.
        expBarFill.fillAmount = (float)expInLevel / expNeeded;
        coinText.text = TG_NewGamePlusManager.GetTokenAmount().ToString();
    }
}
