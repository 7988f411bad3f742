/*
 * Drives the in-game HUD: speed toggle, timer, money, death and countdown labels, mission overlay
 * and panel, pause menu, and the virus tool button. Init must run first; it wires every button
 * listener, selects the virus tool by default, shows the main mission overlay unless the current
 * city has a boss to spawn, fills the mission panel and initialises the item, zombie and
 * notification sub-panels. UpdateDefault is not a Unity message, so it only runs when called from
 * elsewhere; it refreshes the timer, clears the click flag, disables the virus button once no
 * virus is left, and routes Escape to the mission back button. The virus button and the two
 * support panels share one selection: picking any one unpicks the others, and the cancel button's
 * visibility follows whether something is picked. PauseGame and ResumeGame are a pair that swap
 * the HUD holder for the menu panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TG_InGameScreen : MonoBehaviour
{
    public InGameUI inGameUI;                                       // UI references

    [SerializeField]
    private TG_SettingMenu settingMenu = null;
    public TG_InGameItemUI supportItemUI = null;
    public TG_InGameZombieUI supportZombieUI = null;

    [SerializeField]
    private TG_MissionNotificationManager notificationManager = null;
    [SerializeField]
    private TG_MissionPanel missionPanel = null;

    public TG_CursorManager cursorController = null;
    public Button cancelButton;

    /// <summary>
    /// Set by PickVirus to its argument; UpdateDefault clears it once the mouse button is released,
    /// or with touch input once no finger remains on screen.
    /// </summary>
    [HideInInspector]
    public bool isAnyUIClicked;

    public GameObject menuPanel;                                    // in-game menu panel

    /// <summary>
    /// Title keys; PauseGame activates the setting menu itself only when its title equals SETTING
    /// exactly.
    /// </summary>
    public const string MISSION = "MISSION";
    public const string SETTING = "SETTING";

    //mission button
    [SerializeField]
    private Button missionBackButton;

    public void Init()
    {
        // Runs before any listener is wired, so the virus tool starts selected if its button is
        // interactable.
        PickVirus(true);

        CancleButtonInit();
        inGameUI.menuButton.onClick.AddListener(_ShowSettingMenu);
        inGameUI.fastForwardButton.onClick.AddListener(_FastForward);
        inGameUI.missionButton.onClick.AddListener(_ShowMissionPanel);
        InitVirusButton();

        // With no current city the overlay is still activated, but ShowMainMissionOverlay leaves
        // its text unchanged because it has no city mission to read.
        if (TG_Static.temp.currentCity != null)
        {
            TG_CityData currentCity = TG_Static.temp.currentCity;
            if (currentCity.bossToSpawn == null)
            {
                ShowMainMissionOverlay();
            }
        }
        else
        {
            ShowMainMissionOverlay();
        }

        InitMissionPanel();

        //rect transform for the game setting!
        RectTransform rt = settingMenu.GetComponent<RectTransform>();
        // Anchors spanning 0 to 1 with zero position and size delta stretch the setting menu to
        // fill its parent exactly.
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.anchoredPosition = Vector2.zero;
        rt.sizeDelta = Vector2.zero;
        settingMenu.inGameButtonPanelGo.SetActive(true);

        settingMenu.quitButton.onClick.AddListener(QuitGame);

        supportItemUI.Init();
        supportZombieUI.Init();
        notificationManager.Init();
    }

    private void Start()
    {
        UpdateMoney(0);
        UpdateFastForwardText();
    }

    public void UpdateDefault()
    {
        // Once the game is over the timer label stops updating and keeps its last value.
        if (TG_GenericSingleton<TG_GameManager>.Instance.gameState != GameState.GAMEOVER)
        {
            DisplayTimer();
        }

        if (isAnyUIClicked)
        {
            if ((Input.GetMouseButtonUp(0)) || (TG_Static.inputType == TG_InputType.Touch && Input.touchCount <= 0))
            {
                isAnyUIClicked = false;
            }
        }

        int avaiableVirus = TG_GenericSingleton<TG_GameManager>.Instance.virusManager.avaiableVirus;

        // The interactable check makes this run once per depletion; it also waits until
        // TG_CursorManager.canClick is true, and dims the button to half alpha.
        if(avaiableVirus <= 0 && inGameUI.virusButton.interactable &&TG_CursorManager.canClick)
        {
            UnpickVirus();
            inGameUI.virusButton.interactable = false;
            inGameUI.virusButton.GetComponent<CanvasGroup>().alpha = 0.5f;
            TG_GenericSingleton<TG_GameManager>.Instance.ui.UpdateCloseButtonVisibility(false);
        }

        // Escape acts like clicking the mission back button, but only while that button is active
        // in the hierarchy.
        if(Input.GetKeyDown(KeyCode.Escape) && missionBackButton != null && missionBackButton.gameObject.activeInHierarchy)
        {
            missionBackButton.onClick.Invoke();
        }
    }

    public void InitVirusButton()
    {
        // The label shows the key name looked up in TG_HotkeyNameLibrary.keyNames with the game
        // manager's virus hotkey.
        inGameUI.virusButton.GetComponentInChildren<Text>(true).text = TG_HotkeyNameLibrary.keyNames[TG_GenericSingleton<TG_GameManager>.Instance.virusHotkeys];
        inGameUI.virusButton.onClick.AddListener(() => { PickVirus(); });
    }

    /// <summary>
    /// Does nothing when the button is not interactable, for example after UpdateDefault disabled
    /// it. UnpickVirus hides the cancel button, so the later call that shows it must stay after
    /// that step.
    /// </summary>
    public void PickVirus(bool isClicked = true)
    {
        if (inGameUI.virusButton.interactable)
        {
            supportZombieUI.UnpickAllButton();
            supportItemUI.UnpickAllButton();
            UnpickVirus();
            inGameUI.virusButton.GetComponent<Image>().sprite = TG_GenericSingleton<TG_GameManager>.Instance.selectedButtonSprite;
            TG_GenericSingleton<TG_CursorManager>.Instance.ChangeImageDescriptionCursor(TG_GenericSingleton<TG_GameManager>.Instance.virusIcon, true);
            isAnyUIClicked = isClicked;
            TG_GenericSingleton<TG_GameManager>.Instance.ui.UpdateCloseButtonVisibility(true);
            TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
        }
    }

    public void CancleButtonInit()
    {
        // The label joins the primary and alternate cancel key names with " / ".
        cancelButton.GetComponentInChildren<Text>().text = TG_HotkeyNameLibrary.keyNames[TG_GenericSingleton<TG_GameManager>.Instance.cancelHotkeys] + " / " + TG_HotkeyNameLibrary.keyNames[TG_GenericSingleton<TG_GameManager>.Instance.cancelAltHotkeys];

        cancelButton.onClick.AddListener(CancleButton);
    }

    public void CancleButton()
    {
        // Ignored while the cancel button is hidden, so a cancel hotkey has no effect when nothing
        // is picked.
        if (cancelButton.gameObject.activeSelf)
        {
            supportItemUI.UnpickAllButton();
            supportZombieUI.UnpickAllButton();
            UnpickVirus();
            TG_GenericSingleton<TG_GameManager>.Instance.ui.UpdateCloseButtonVisibility(false);
        }
    }

    public void UnpickVirus()
    {
        // Resets the sprite, clears the cursor image and hides the cancel button; PickVirus also
        // calls it before applying the new selection.
        inGameUI.virusButton.GetComponent<Image>().sprite = TG_GenericSingleton<TG_GameManager>.Instance.unselectedButtonSprite;
        TG_GenericSingleton<TG_CursorManager>.Instance.ChangeImageDescriptionCursor(null, true);
        TG_GenericSingleton<TG_GameManager>.Instance.ui.UpdateCloseButtonVisibility(false);
    }
    #region Animations
    private void DisplayTimer()
    {
        // Seconds are truncated by the int cast: 3 minutes and 7.9 seconds display as "03:07".
        inGameUI.timerText.text = string.Format("{0:00}:{1:00}", TG_GenericSingleton<TG_GameManager>.Instance.timerMinute, (int)TG_GenericSingleton<TG_GameManager>.Instance.timerSecond);
    }
    #endregion

    #region Button Behavior
    // in-game menu behavior
    // pause the game and display in-game menu panel
    private void PauseGame(string title)
    {
        // The given title is written to the setting menu's title text, even when the mission panel
        // is the one being opened.
        TG_GenericSingleton<TG_GameManager>.Instance.PauseGame();
        menuPanel.SetActive(true);
        if(title == SETTING)
        {
            settingMenu.gameObject.SetActive(true);
        }
        settingMenu.titleText.text = title;

        inGameUI.uIHolder.SetActive(false);
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();        
    }

    // resume game from pausing and hide in-game menu panel
    private void ResumeGame()
    {
        // Removing every back-button listener here stops repeated _ShowSettingMenu calls from
        // stacking duplicate _HideSettingMenu handlers.
        TG_GenericSingleton<TG_GameManager>.Instance.ResumeGame();
        menuPanel.SetActive(false);
        settingMenu.gameObject.SetActive(false);
        if (missionPanel)
        {
            missionPanel.gameObject.SetActive(false);
        }

        inGameUI.uIHolder.SetActive(true);
        settingMenu.backButton.onClick.RemoveAllListeners();
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
    }

    public void _ShowSettingMenu()
    {
        PauseGame(TG_Static.localizer.DirectLocalization("generalUI/setting"));
        // Added after PauseGame; ResumeGame removes it again.
        settingMenu.backButton.onClick.AddListener(_HideSettingMenu);
        settingMenu.gameObject.SetActive(true);
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
    }

    private void _HideSettingMenu()
    {
        ResumeGame();
        settingMenu.gameObject.SetActive(false);
        UpdateFastForwardText();
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
    }

    public void InitMissionPanel()
    {
        // Without a current city the panel is neither reset nor filled.
        if (TG_Static.temp.currentCity == null)
        {
            return;
        }
        missionPanel.Reset();

        int count = TG_Static.temp.missionProgress.globalMissionProgressList.Count;

        for(int a = 0; a < count; a++)
        {
            TG_GlobalMissionProgressData missionProgress = TG_Static.temp.missionProgress.globalMissionProgressList[a];

            // Missions are added in list order, each with its description and completion flag.
            missionPanel.AddNewMission(missionProgress.missionData.GetDesc(), missionProgress.isComplete);
        }
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
    }

    public void _ShowMissionPanel()
    {
        PauseGame(TG_Static.localizer.DirectLocalization("generalUI/mission"));
        missionBackButton.gameObject.SetActive(true);
        // ResumeGame clears only the setting menu's back button, so removing before adding keeps
        // exactly one HideMissionPanel listener across repeated opens.
        missionBackButton.onClick.RemoveListener(HideMissionPanel);
        missionBackButton.onClick.AddListener(HideMissionPanel);
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();

        TG_GenericSingleton<TG_MissionCompletionManagerUI>.Instance.ShowInGame();
    }

    public void HideMissionPanel()
    {
        ResumeGame();
        TG_GenericSingleton<TG_MissionCompletionManagerUI>.Instance.Hide();
        missionBackButton.gameObject.SetActive(false);
    }

    // quit game
    public void QuitGame()
    {
        // Restores the cursor, time scale and HUD before leaving, whichever exit path is taken
        // below.
        TG_GenericSingleton<TG_CursorManager>.Instance.ChangeImageDescriptionCursor(null, true);
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
        // reset timescale
        Time.timeScale = 1f;

        // make in-game UI visible again
        inGameUI.uIHolder.SetActive(true);

        // deactivate menu panel
        menuPanel.gameObject.SetActive(false);

        // With an editor map loaded, quitting returns to the MapEditor scene. Otherwise the main
        // game scene switches to GAMEOVER and the tutorial scene goes to the menu; any other scene
        // only gets the reset above.
        if (TG_Static.editorMap == null)
        {
            string sceneName = SceneManager.GetActiveScene().name;

            if (sceneName == "TG_GameScene")
            {
                TG_GenericSingleton<TG_GameManager>.Instance.ChangeState(GameState.GAMEOVER);
            }
            else if (sceneName == "TG_GameTutorialScene")
            {
                TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen("TG_Menu", true, true);
            }
        }
        else
        {
            SceneManager.LoadScene("MapEditor");
        }
    }
    #endregion

    #region In-Game UI Behavior
    public void _FastForward()
    {
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
        bool fastForward = TG_GenericSingleton<TG_GameManager>.Instance.fastForward;
        TG_GenericSingleton<TG_GameManager>.Instance.fastForward = !fastForward;
        UpdateFastForwardText();
    }

    public void UpdateFastForwardText()
    {
        if (TG_GenericSingleton<TG_GameManager>.Instance.fastForward == true)
        {
            // The speed multiplier is appended in red, size-12 rich text after the localized speed
            // label.
            inGameUI.fastForwardText.text = TG_Static.localizer.DirectLocalization("generalUI/speed")
                + " " + "<color=#b71c1c>" + "<size=12>" + " X2 " + "</size>" + "</color>";

            inGameUI.fastIcon.sprite = inGameUI.fastSprite;
        }
        else
        {
            inGameUI.fastForwardText.text = TG_Static.localizer.DirectLocalization("generalUI/speed")
                + " " + "<color=#b71c1c>" + "<size=12>" + " X1 " + "</size>" + "</color>";

            inGameUI.fastIcon.sprite = inGameUI.normalSprite;
        }

        // Resizes the icon to match the newly assigned sprite.
        inGameUI.fastIcon.SetNativeSize();
    }

    public void UpdateMoney(int val)
    {
        // For example, 150 is shown as "150G".
        inGameUI.coinText.text = val.ToString() + "G";
    }

    public void UpdateDeathCounter(int death, int population)
    {
        // For example, 12 deaths in a population of 300 are shown as "12/300".
        inGameUI.deadCounterText.text = death + "/" + population;
    }

    public void ShowClosingCounter()
    {
        // The closing and event counters share counterTimerPanel, so hiding either one also hides
        // the panel while the other is shown.
        inGameUI.counterTimerPanel.SetActive(true);
        inGameUI.closingCounterText.gameObject.SetActive(true);
    }

    public void HideClosingCounter()
    {
        inGameUI.counterTimerPanel.SetActive(false);
        inGameUI.closingCounterText.gameObject.SetActive(false);
    }

    public void UpdateClosingCounter(float time = 0f, string closingText = "")
    {
        // The time is rounded up before replacing [VAL]: 2.1 becomes "3". The result goes on a new
        // line after closingText.
        string span = "\n" + TG_Static.localizer.DirectLocalization("generalUI/closing").Replace("[VAL]", Mathf.Ceil(time).ToString());

        inGameUI.closingCounterText.text = closingText + span;
    }

    public void UpdateEventCounter(float time = 0f, string eventText = "")
    {
        // Same rounding and [VAL] substitution as the closing counter, using the "comingIn" text.
        string span = "\n" + TG_Static.localizer.DirectLocalization("generalUI/comingIn").Replace("[VAL]", Mathf.Ceil(time).ToString());

        inGameUI.eventTimeCounterText.text = eventText + span;
    }

    public void ShowEventCounter()
    {
        inGameUI.counterTimerPanel.SetActive(true);
        inGameUI.eventTimeCounterText.gameObject.SetActive(true);
    }

    public void HideEventCounter()
    {
        inGameUI.counterTimerPanel.SetActive(false);
        inGameUI.eventTimeCounterText.gameObject.SetActive(false);
    }

    public void ShowMainMissionOverlay(string text ="")
    {
        inGameUI.mainMissionText.transform.parent.gameObject.SetActive(true);
        // An empty text means the city's main mission description is used; if there is no city,
        // the existing text is kept.
        if(text == "")
        {
            if(TG_Static.temp.currentCity != null)
            {
                inGameUI.mainMissionText.text = TG_Static.temp.currentCity.mainMission.GetDesc();
            }
        }
        else
        {
            inGameUI.mainMissionText.text = text;
        }
    }

    public void RemoveMainMissionOverlay()
    {
        // Unity's null check makes repeated calls harmless after the first call destroys the
        // overlay and clears the reference.
        if (inGameUI.mainMissionText)
        {
            Destroy(inGameUI.mainMissionText.transform.parent.gameObject);
            inGameUI.mainMissionText = null;
        }
    }

    public void UpdateCloseButtonVisibility(bool visibility)
    {
        cancelButton.gameObject.SetActive(visibility);
        // Mirrors the visibility into the game manager's showCancelButton so other code can read
        // it.
        TG_GenericSingleton<TG_GameManager>.Instance.showCancelButton = visibility;
    }

    public void HideAllUi()
    {
        inGameUI.uIHolder.SetActive(false);
        inGameUI.updatingCanvasHolder.SetActive(false);
    }

    public void ShowAllUi()
    {
        inGameUI.uIHolder.SetActive(true);
        inGameUI.updatingCanvasHolder.SetActive(true);
    }

    public void HideBossDialogue()
    {
        inGameUI.bossDialogue.HideDialogue();
    }
    #endregion
}
