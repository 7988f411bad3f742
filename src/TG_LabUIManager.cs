/*
 * Runs the lab screen: it switches the visible panel and its navigation tab, covers locked panels
 * with a lock layer that unlocks them for coins, and keeps the coin and DNA totals and the info
 * panel's buy button in step with saved game data. Awake wires every button once game data is
 * initialized. navigationButtons and labPanels are indexed in parallel, and tabs 0 to 3 are tied
 * to fixed notification checks. Purchases go through BuySomething, which spends money and
 * refreshes the display; in normal play it also records the spend and may open mission completion,
 * whose callback refreshes everything again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using DG.Tweening;

//Lab UI
public class TG_LabUIManager : MonoBehaviour
{
    [Header("Resource UI")]
    public Text moneyText;
    public Text dnaText;

    [Header("Navigation UI")]
    public TG_LabNavigationButton[] navigationButtons;
    public TG_LabPanel[] labPanels;
    public Sprite navigationActiveSprite;
    public Sprite navigatinNonactiveSprite;
    public Color navigatinActiveTextColor;
    public Color navigatinNonactiveTextColor;
    /// <summary>
    /// Index of the panel on screen; unlocking, the info buttons and the mission refresh all act on
    /// this panel.
    /// </summary>
    public int currentLabPanelIndex = 0;

    [Header("Other UI Pref")]
    public TG_InfoPanelController infoPanel;
    public TG_LabLockLayer lockLayer;

    [SerializeField] private Button backButton;
    [SerializeField] private TG_AutoShowLabButtonController autoShowLabButton;

    public GameObject tutorialPrefab;
    public GameObject infoPanelObject;

    [SerializeField] private bool showTutorial = false;
    public Canvas updatingCanvas;

    [Space(5)]
    [Header("Floating Text Animation")]
    [SerializeField] private float posYTextMove = 35;
    [SerializeField] private float animationTime = 1;
    [SerializeField] private float delayFadeOutText = 0.5f;
    [SerializeField] private float textChangeTime = 0.25f;

    /// <summary>
    /// When false, panels 1 and 2 start unlocked on a new save.
    /// </summary>
    public bool lockLabPanels = true;

    private void Awake()
    {
        // When game data isn't initialized, none of the listeners below are added.
        if (TG_Static.CheckInitialized())
        {
            this.CheckLabUnlock();
            for (int i = navigationButtons.Length - 1; i >= 0; i--)
            {
                // Copied on each pass because the lambda would otherwise capture the shared loop
                // variable, and every button would see its final value of -1.
                int index = i;
                navigationButtons[i].button.onClick.AddListener(delegate
                {
                    this.ButtonPanelDown(index);
                    TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
                });
            }

			for (int i = labPanels.Length - 1; i >= 0; i--)
			{
                // Set before the first ButtonPanelDown so that panels already have their manager
                // when opened.
                labPanels[i].labManager = this;
			}

            this.ButtonPanelDown(0);

            infoPanel.buyButton.onClick.AddListener(InfoBuyButtonDownFunction);
            infoPanel.equipButton.onClick.AddListener(InfoEquipButtonDownFunction);
            infoPanel.Reset(true);

            backButton.onClick.AddListener(_GoToWorldMapScene);

            autoShowLabButton.GetComponent<Button>().onClick.AddListener(AutoShowLabButtonDown);
            autoShowLabButton.SetButtton(TG_Static.gameData.isAutoShowLab);

            lockLayer.Hide();
            lockLayer.button.onClick.AddListener(UnlockCurrenLab);
        }
    }

    private void Start()
    {
        // Fills the totals instantly with a change of 0, so they appear without the scramble or a
        // floating text.
        UpdateMoneyText(0, true);
        UpdateDnaText(0, true);

        if (showTutorial)
        {
            CreateTutorial();
        }

		this.CheckBuyableNotification();
        ResizeZombieTransform();
    }

    private void ResizeZombieTransform()
    {
        int scrWidth = Screen.width;
        int scrHeight = Screen.height;

        Canvas canvas = GetComponent<Canvas>();
        // 480 by 320 is the base size, and these integer divisions give whole multiples of it; for
        // example, a 1000 by 700 screen gives 2 and 2.
        int width = 480;
        int height = 320;

        float logWidth = scrWidth / width;
        float logHeight = scrHeight / height;

        if (logWidth > 1)
        {
            int check = scrWidth / (int)logWidth;
            if (check <= width)
            {
                logWidth = (int)logWidth;
            }
        }

        if (logHeight > 1)
        {
            int check = scrHeight / (int)logHeight;
            if (check <= height)
            {
                logHeight = (int)logHeight;
            }
        }

        // Applies only when one side is at multiple 1. The ratio is divided by 6/4.5, so 1 and 1
        // give 0.75 and 2 and 1 give 1.5, and the preview's height and scale and the ingredients'
        // scale are multiplied by that value.
        if (logWidth == 1 || logHeight == 1)
        {
            float correctionValue = (logWidth / logHeight) / ((float)6 / 4.5f);

            infoPanel.zombiePreviewContainer.transform.localPosition = new Vector2(infoPanel.zombiePreviewContainer.transform.localPosition.x,
                infoPanel.zombiePreviewContainer.transform.localPosition.y * correctionValue);

            infoPanel.zombiePreviewContainer.transform.localScale *= correctionValue;
            infoPanel.zombieIngredientsContainer.transform.localScale *= correctionValue;
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape acts as Back only in normal play, with the back button visible and no mission
            // completion, pop-up, level-up pop-up or screen transition showing.
            if ((TG_Static.tutorialState == TG_Static.TutorialState.NORMAL) && !TG_GenericSingleton<TG_MissionCompletionManagerUI>.Instance.isActiveAndEnabled &&
               backButton.gameObject.activeInHierarchy && !TG_GenericSingleton<TG_PopUpManager>.Instance.gameObject.activeSelf &&
               !infoPanel.levelUpPopup.gameObject.activeSelf && !TG_GenericSingleton<TG_ChangeScreen>.Instance.transitionController.gameObject.activeSelf)
            {
                backButton.onClick.Invoke();
            }
        }
    }

    private void CreateTutorial()
    {
        bool statsUpgradeTutorial = TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_STATS_UPGRADE);
        bool zombieEquipTutorial = TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP);
        bool dnaTutorial = TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_DNA);
        bool supportTutorial = TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_SUPPORT);
        // Instantiates the lab tutorial if any one of the four lab tutorials is still unseen.
        if (!statsUpgradeTutorial || !zombieEquipTutorial || !dnaTutorial || !supportTutorial)
        {
            GameObject newTuto = Instantiate(this.tutorialPrefab, this.transform);
            newTuto.GetComponent<TG_TutorialLabManager>().Init(this);
        }
    }

    private void CheckLabUnlock()
    {
        // A missing or empty list means a fresh save. It gets one entry per navigation button, and
        // there must be at least four; panels 0 and 3 always start unlocked.
        if (TG_Static.gameData.labUnlockList == null || TG_Static.gameData.labUnlockList.Length <= 0)
        {
            TG_Static.gameData.labUnlockList = new bool[this.navigationButtons.Length];
            TG_Static.gameData.labUnlockList[0] = true;
            TG_Static.gameData.labUnlockList[3] = true;

            // Panels 1 and 2 also start open when locking is off or when the new game plus
            // TUTORIAL_STATUS feature is not active.
            if (!lockLabPanels)
            {
                TG_Static.gameData.labUnlockList[1] = true;
                TG_Static.gameData.labUnlockList[2] = true;
            }
            else if (!TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.TUTORIAL_STATUS))
            {
                TG_Static.gameData.labUnlockList[1] = true;
                TG_Static.gameData.labUnlockList[2] = true;
            }
        }

        // Clears every lock and notification icon, so CheckBuyableNotification must run afterwards
        // to restore the notification icons.
        for (int i = navigationButtons.Length - 1; i >= 0; i--)
        {
            navigationButtons[i].lockIcon.gameObject.SetActive(false);
            navigationButtons[i].notifIcon.gameObject.SetActive(false);
        }
    }

    //Navigation Click
    private void ButtonPanelDown(int index)
    {
        // Loops over labPanels but also indexes navigationButtons, so there must be a button for
        // every panel. Every panel is hidden, shrunk to 0.8 and refreshed before the chosen one is
        // shown.
        for (int i = this.labPanels.Length - 1; i >= 0; i--)
        {
            navigationButtons[i].GetComponent<Image>().sprite = navigatinNonactiveSprite;
            navigationButtons[i].label.color = navigatinNonactiveTextColor;
            navigationButtons[i].SetDeselected();

            this.labPanels[i].gameObject.SetActive(false);
            this.labPanels[i].transform.localScale = new Vector3(0.8f, 0.8f, 1);
            this.labPanels[i].UpdateOnMoneyChange();
        }

        // The panel opens either way; a locked panel is told so through Open and is covered by the
        // lock layer.
        bool unlocked = TG_Static.gameData.labUnlockList[index];

        navigationButtons[index].GetComponent<Image>().sprite = navigationActiveSprite;
        navigationButtons[index].label.color = navigatinActiveTextColor;
        navigationButtons[index].SetSelected();

        infoPanel.Reset(true);

        this.labPanels[index].gameObject.SetActive(true);
        this.labPanels[index].transform.localScale = new Vector3(1, 1, 1);
        this.labPanels[index].Open(unlocked);

        this.currentLabPanelIndex = index;

        if (unlocked)
        {
            lockLayer.Hide();

            // The check uses the GameObject name, so renaming the panel in the scene changes which
            // music plays.
            if (labPanels[index].name == "SpecialZombiePanel")
            {
                TG_GenericSingleton<TG_AudioManager>.Instance.PlayBubbleLabBgm(true);
            }
            else
            {
                TG_GenericSingleton<TG_AudioManager>.Instance.PlayBubbleLabBgm(false);
            }
        }
        else
        {
            string notYetAvailableText = TG_Static.localizer.DirectLocalization("labUI/notYetAvailable");
            lockLayer.Show(notYetAvailableText);
        }
    }

    public void UnlockCurrenLab()
    {
        // The price comes from LAB_UNLOCK_PRICE at the current panel index; when money is short,
        // nothing happens.
        int cost = TG_Static.LAB_UNLOCK_PRICE[currentLabPanelIndex];
        if (TG_Static.gameData.GetRemainingMoney() >= cost)
        {
            TG_Static.gameData.labUnlockList[currentLabPanelIndex] = true;

            BuySomething(cost);
            lockLayer.Hide();
            CheckLabUnlock();
            this.labPanels[currentLabPanelIndex].Open(true);
            this.CheckBuyableNotification();
        }
    }

    public void BuySomething(int cost)
    {
        TG_Static.gameData.UseMoney(cost);
        // Passing the cost shows it as a floating "-cost" under the money total.
        this.UpdateMoneyText(cost);
        if (TG_Static.tutorialState == TG_Static.TutorialState.NORMAL)
        {
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.SPEND_COIN), cost);
            this.CheckMissionProgress(true);
        }
    }

    public void CheckMissionProgress(bool updateBuyButton)
    {
        // Nothing refreshes here unless a global or unique-zombie mission has just completed; the
        // refresh runs when the completion UI calls back.
        if (TG_Static.temp.missionProgress.CheckGlobalMissionCompletion() || TG_Static.temp.missionProgress.CheckUniqueZombieMissionCompletion())
        {
            TG_GenericSingleton<TG_MissionCompletionManagerUI>.Instance.Show(false, () =>
            {
                this.UpdateMoneyText(0, false);
                this.labPanels[currentLabPanelIndex].UpdateOnMoneyChange();

                if (updateBuyButton)
                {
                    int moneyBuyPrice;
                    // Reads the price back from the info panel's text; a price that doesn't parse
                    // disables the buy button.
                    if (int.TryParse(this.infoPanel.moneyText.text, out moneyBuyPrice))
                    {
                        this.infoPanel.buyButton.interactable = TG_Static.gameData.GetRemainingMoney() >= moneyBuyPrice;
                    }
                    else
                    {
                        this.infoPanel.buyButton.interactable = false;
                    }
                }

                this.CheckBuyableNotification();
            });
        }
    }

    /// <summary>
    /// Shows or hides this screen's canvas and the updating canvas together.
    /// </summary>
    public void ToggleOverlayCanvas(bool show)
    {
        this.GetComponent<Canvas>().enabled = show;
        this.updatingCanvas.enabled = show;
    }

    public void UpdateMoneyText(int changedValue = 0, bool instant = false)
    {
        // Instant mode writes the total at once. Otherwise DOTween scrambles numerals into the new
        // value over textChangeTime, after a 0.2 second delay.
        if (instant)
        {
            moneyText.text = TG_Static.gameData.GetRemainingMoney().ToString();
       
        }
        else
		{
			moneyText.DOText(TG_Static.gameData.GetRemainingMoney().ToString(), textChangeTime, true, ScrambleMode.Numerals).SetDelay(0.2f);
        }

        // Runs only while a coin price is showing, and that text must hold a whole number. The
        // button is enabled and the coin icon white when money covers the price; otherwise the
        // button is disabled and the icon grey.
        if (infoPanel.moneyText.isActiveAndEnabled)
        {
            int price = System.Convert.ToInt32(this.infoPanel.moneyText.text);
            bool sufficient = TG_Static.gameData.GetRemainingMoney() >= price;
            infoPanel.buyButton.interactable = sufficient;
            infoPanel.moneyIcon.GetComponent<Image>().color = (!sufficient) ? Color.grey : Color.white;
        }

        // The stats upgrade panel, found by its GameObject name, refreshes its own upgrade
        // buttons.
        if (labPanels[currentLabPanelIndex].name == "StatsUpgradePanel")
        {
            labPanels[currentLabPanelIndex].GetComponent<TG_StatsUpgradePanel>().SetInteractableUpgradeButton(); 
        }
        this.StartCoroutine(FloatingTextAnimation(moneyText, changedValue));
    }

    public void AddMoney(int money)
    {
        TG_Static.gameData.AddMoney(money);
        // Called with no change, so adding money never shows a floating text;
        // FloatingTextAnimation always prefixes a minus sign.
        this.UpdateMoneyText();
    }

    public void AddDNA(int DNA)
    {
        TG_Static.gameData.AddDNA(DNA);

        // Mirrors the coin check for a DNA price: the button is enabled and the icon white when
        // DNA covers the price.
        if (this.infoPanel.dnaText.IsActive())
        {
            int price = System.Convert.ToInt32(this.infoPanel.dnaText.text);
            if (TG_Static.gameData.GetRemainingDNA() >= price)
            {
                this.infoPanel.buyButton.interactable = true;
                this.infoPanel.dnaIcon.GetComponent<Image>().color = Color.white;
            }
            else
            {
                this.infoPanel.buyButton.interactable = false;
                this.infoPanel.dnaIcon.GetComponent<Image>().color = Color.grey;
            }
        }

        this.UpdateDnaText();
    }

    private IEnumerator FloatingTextAnimation(Text prefabText, int changedValue)
    {
        // Only positive changes float. A copy of the total's text is placed under its nearest
        // parent Image and moved to local y -posYTextMove. It fades after delayFadeOutText and is
        // destroyed when the fade ends; for example, a 1 second fade with a 0.5 second delay ends
        // after 1.5 seconds.
        if (changedValue > 0)
        {
            Text floatingText = Instantiate(prefabText, prefabText.GetComponentInParent<Image>().transform);
            floatingText.text = "-" + changedValue;

            Vector2 pos = floatingText.transform.position;
            floatingText.transform.DOLocalMoveY(-posYTextMove, animationTime);
            yield return floatingText.DOFade(0f, animationTime).SetDelay(delayFadeOutText).WaitForCompletion();

            Destroy(floatingText.gameObject);
        }
    }

    public void UpdateDnaText(int valuedChange = 0, bool instant = false)
    {
        if (instant)
        {
            dnaText.text = TG_Static.gameData.GetRemainingDNA().ToString();
        }
        else
		{
			dnaText.DOText(TG_Static.gameData.GetRemainingDNA().ToString(), textChangeTime, true, ScrambleMode.Numerals).SetDelay(0.2f);
        }

        this.StartCoroutine(FloatingTextAnimation(dnaText, valuedChange));
    }

	/// <summary>
	/// The info panel's buttons are wired once in Awake, so they route here to whichever panel is
	/// current.
	/// </summary>
	public void InfoBuyButtonDownFunction()
	{
		this.labPanels[currentLabPanelIndex].InfoBuyButtonDownFunction();
	}

	public void InfoEquipButtonDownFunction()
	{
		this.labPanels[currentLabPanelIndex].InfoEquipButtonDownFunction();
	}

    public void _GoToWorldMapScene()
    {
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
        TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen("TG_WorldMapScene", true, true);
    }

    //Autoshow Lab Button
    public void AutoShowLabButtonDown()
    {
        // Flips the saved auto-show flag and redraws the button to match.
        TG_Static.gameData.isAutoShowLab = !TG_Static.gameData.isAutoShowLab;
        this.autoShowLabButton.SetButtton(TG_Static.gameData.isAutoShowLab);
    }

    public void CheckBuyableNotification()
    {
        // Tabs are tied by index: 0 is stats upgrade, 1 DNA upgrade, 2 zombie craft and 3 support
        // items.
        this.navigationButtons[0].notifIcon.gameObject.SetActive(TG_BuyNotificationManager.CheckStatsUpgradeNotification());
        this.navigationButtons[2].notifIcon.gameObject.SetActive(TG_BuyNotificationManager.CheckZombieCraftNotification());
        this.navigationButtons[1].notifIcon.gameObject.SetActive(TG_BuyNotificationManager.CheckDNAUpradeNotification());
		this.navigationButtons[3].notifIcon.gameObject.SetActive(TG_BuyNotificationManager.CheckSupportItemNotification());
    }
}
