using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Set up the boss panel that shown when another boss is selected
/// </summary>
public class TG_BossPanel : MonoBehaviour
{
    /// <summary>
    /// To communicate what parameter is needed to set up the boss panel
    /// </summary>
    [System.Serializable]
    public class BossPanelParameter
    {
        public bool isDefeated;
        public bool isSecret;
        public Sprite icon;
        public string continentName;
        public string bossName;
        public int currentInfection;
        public int InfectionToUnlock;
        public System.Action buttonFunction;
    }

    #region Variables
    #region Boss description
    /// <summary>
    /// Image for the icon of the boss that is stationed in continent
    /// </summary>
    [Header("Boss Description")]
    [SerializeField]
    Image bossIcon;

    /// <summary>
    /// Saving the text component to update the text of boss descripton
    /// </summary>
    [SerializeField]
    Text bossDescriptionText;
    #endregion

    #region Infection Progress
    /// <summary>
    /// Panel game object that should be displayed or hidden depending if the boss is
    /// already defeated or not
    /// </summary>
    [Header("Infection Progress")]
    [SerializeField]
    GameObject infectionPanel;
    /// <summary>
    /// Saving the image component that contains the fill amount that represents the infection progress
    /// </summary>
    [SerializeField]
    Image infectionProgressBar;

    /// <summary>
    /// Text that indicates how many infection to unlock the boss
    /// </summary>
    [SerializeField]
    Text infectionProgressText;

    /// <summary>
    /// Thingies that should appear if boss is already defeated
    /// </summary>
    [SerializeField]
    Text defeatedText;

    /// <summary>
    /// Infection text that is toggled together with the defeated text
    /// </summary>
    [SerializeField]
    Text infectionText;
    #endregion

    #region Fight Button

    /// <summary>
    /// To hold the reference to the fight button that should be disabled if the infection is not enough
    /// </summary>
    [Header("Fight Button")]
    [SerializeField]
    Button fightButton;

    [SerializeField]
    Text fightText;

    [SerializeField]
    Color disabledTextColor = Color.white;
    [SerializeField]
    Color enabledTextColor = Color.white;

    #endregion
    #endregion
    /// <summary>
    /// Setup the boss panel
    /// </summary>
    /// <param name="parameter"></param>
    public void SetupBossPanel(BossPanelParameter parameter)
    {
        ChangeIcon(parameter.icon, parameter.isSecret);

        ChangeBossDescription(parameter.continentName, parameter.bossName, parameter.isSecret);

        UpdateInfectionProgress(parameter.currentInfection, parameter.InfectionToUnlock);

        AssignButtonFunction(parameter.buttonFunction);

        // Disable fight button if the infection is not reached
        if (parameter.currentInfection < parameter.InfectionToUnlock)
        {
            DisableFightButton();
        }
        else
        {
            EnableFightButton();
        }

        // If defeated, hides the infection progress, fight button and show defeated text
        // else shows the fight button and infection progress
        if (parameter.isDefeated == true)
        {
            HideFightButton();
            EnableDefeatedText();
            DisableInfectionProgress();
        }
        else
        {
            ShowFightButton();
            DisableDefeatedText();
            EnableInfectionProgress();
        }
    }

    /// <summary>
    /// To change the icon image according to the boss icon and the status if the boss is secret
    /// or not
    /// </summary>
    /// <param name="icon"></param>
    /// <param name="isSecret"></param>
    public void ChangeIcon(Sprite icon, bool isSecret)
    {
        bossIcon.sprite = icon;
        if (isSecret == true)
        {
            bossIcon.color = Color.black;
        }
        else
        {
            bossIcon.color = Color.white;
        }

        bossIcon.SetNativeSize();
    }

    /// <summary>
    /// To change the description panel according to the boss name, boss status if secret or not and the
    /// continent name
    /// </summary>
    /// <param name="continentName"></param>
    /// <param name="bossName"></param>
    /// <param name="isSecret"></param>
    public void ChangeBossDescription(string continentName, string bossName, bool isSecret)
    {
        //change boss name
        string bossName_;
        if (isSecret == true)
        {
            bossName_ = "?????";
        }
        else
        {
            bossName_ = bossName;
        }

        string continentName_ = TG_Static.localizer.ContinentLocalization(continentName);

        bossDescriptionText.text = "<size=8><color=#FFFFFF>" + continentName_ + "</color></size>" + "\n" + bossName_.ToUpper();
    }

    /// <summary>
    /// Enable the infection progress of the panel
    /// </summary>
    public void EnableInfectionProgress()
    {
        infectionPanel.SetActive(true);
    }

    /// <summary>
    /// Disable the infection progress of the panel
    /// </summary>
    public void DisableInfectionProgress()
    {
        infectionPanel.SetActive(false);
    }

    /// <summary>
    /// To update the the infection progress UI based on the current infection of the boss
    /// </summary>
    /// <param name="currentInfection"></param>
    /// <param name="InfectionToUnlock"></param>
    public void UpdateInfectionProgress(int currentInfection, int InfectionToUnlock)
    {
        float current = currentInfection;
        float total = InfectionToUnlock;

        float div = current / total;

        infectionProgressBar.fillAmount = div;
        infectionProgressText.text = "<size=10><color=#DA2F2CFF>" + currentInfection.ToString() + "</color></size>" + "/" + InfectionToUnlock.ToString();
    }

    /// <summary>
    /// Assign button functions to the fight button
    /// </summary>
    /// <param name="act"></param>
    public void AssignButtonFunction(System.Action act)
    {
        fightButton.onClick.RemoveAllListeners();
        fightButton.onClick.AddListener(() =>
        {
            act();
        });
    }

    /// <summary>
    /// Enable the fight button so that it would be interactable
    /// </summary>
    public void EnableFightButton()
    {
        fightButton.interactable = true;
        fightText.color = enabledTextColor;
    }

    /// <summary>
    /// Disable the fight button so that it would be uninteractable
    /// </summary>
    public void DisableFightButton()
    {
        fightButton.interactable = false;
        fightText.color = disabledTextColor;
    }

    /// <summary>
    /// Displays the fight button
    /// </summary>
    public void ShowFightButton()
    {
        fightButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the fight button so it should not be visible
    /// </summary>
    public void HideFightButton()
    {
        fightButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the defeated text together with the infection text
    /// </summary>
    public void EnableDefeatedText()
    {
        defeatedText.gameObject.SetActive(true);
        infectionText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the defeated text together with the infection text
    /// </summary>
    public void DisableDefeatedText()
    {
        defeatedText.gameObject.SetActive(false);
        infectionText.gameObject.SetActive(false);
    }

}
