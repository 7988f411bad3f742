/*
 * Drives the world-map HUD: Init wires the buttons to their handlers, and other code then calls
 * the public methods to refresh the money, DNA and cure readouts and to show or hide back buttons,
 * footer, menus and overlays. Pause, speed and panel handlers change flags on the TG_WorldMap
 * singleton to stop or restart realtime play. The statistic and setting panels open through
 * OpenPanel, which stops realtime, disables the map and stashes the back-button states, and close
 * through ClosePanel, which restores them, so the two must come in pairs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TG_WorldmapUIManager : MonoBehaviour
{
    public TG_ResultScreenManager resultScreenManager;
    public TG_PanicUI panicUI;
    public TG_BossPanel bossPanel;
    public TG_CityPanelUI cityPanel;
    public Button labButton;

    [Header("Resources")]
    [SerializeField] private Text moneyText;
    [SerializeField] private Text dnaText;
    [SerializeField] private Image cureBar;
    [SerializeField] private Text cureText;
    [SerializeField] private RectTransform dnaIconTarget;
    [SerializeField] private GameObject labNotificationIcon;
    /// <summary>
    /// Duration in seconds used both for the cure-bar fill tween and for the DNA icon's flight in
    /// MoveDnaToDnaIcon.
    /// </summary>
    [SerializeField] private float progressAnimTime = 0.5f;

    [Header("Realtime Menu")]
    [SerializeField] private GameObject realtimeMenu;
    [SerializeField] private Image dayBar;
    [SerializeField] private Text dayText;
    [SerializeField] private Button pauseButton;
    [SerializeField] private Button speedButton;
    [SerializeField] private Text pauseText;
    [SerializeField] private Text speedText;

    [Header("Navigation")]
    [SerializeField] private Button backButton;
    [SerializeField] private Button cityBackButton;
    [SerializeField] private GameObject footer;
    [SerializeField] private Button menuButton;
    [SerializeField] private GameObject menu;
    [SerializeField] private Button statisticButton;
    [SerializeField] private Button settingButton;
    [SerializeField] private Button newsButton;
    [SerializeField] private TG_StatisticMenu statisticMenu;
    [SerializeField] private TG_SettingMenu settingMenu;

    [Header("Others")]
    [SerializeField] private GameObject chooseStartingContinentUI;
    [SerializeField] private GameObject disablerPanel;
    [SerializeField] private Transform shakeTarget;

    /// <summary>
    /// Own active flags of the two back buttons, saved by OpenPanel before it hides them and put
    /// back by ClosePanel.
    /// </summary>
    private bool backButtonWasActive;
    private bool cityBackButtonWasActive;

    private TG_WorldMap WorldMap
    {
        get { return TG_GenericSingleton<TG_WorldMap>.Instance; }
    }

    public void Init()
    {
        panicUI.Init();
        labButton.onClick.AddListener(_GoToLab);
        backButton.onClick.AddListener(_Back);
        cityBackButton.onClick.AddListener(_Back);
        pauseButton.onClick.AddListener(_RealtimePauseButtonDown);
        speedButton.onClick.AddListener(_RealtimeSpeedButtonDown);
        menuButton.onClick.AddListener(_ToggleMenu);
        statisticButton.onClick.AddListener(_ShowStatistic);
        settingButton.onClick.AddListener(_ShowSetting);
        newsButton.onClick.AddListener(_ShowCurrentNews);

        statisticMenu.Init();
        statisticMenu.backButton.onClick.AddListener(_HideStatistic);
        statisticMenu.gameObject.SetActive(false);
        settingMenu.backButton.onClick.AddListener(_HideSetting);
        settingMenu.quitButton.onClick.AddListener(_QuitToMainMenu);
        settingMenu.gameObject.SetActive(false);

        UpdateDayText(0);
        UpdateDayBar(0f);
        UpdateRealtimeText();
        CheckLabNotification();
    }

    public void AnimateProgressUI()
    {
        moneyText.text = TG_Static.gameData.GetRemainingMoney().ToString();
        dnaText.text = TG_Static.gameData.GetRemainingDNA().ToString();

        // GetCure is divided by 1000 and capped at 1: a cure of 437 gives 0.437, so the bar tweens
        // to 0.437 and the text reads 43%, and any value of 1000 or more shows 100%.
        float cure = Mathf.Min(1f, TG_Static.gameData.GetCure() / 1000f);
        // Stops a fill tween still running from an earlier call, so the new one starts from the
        // bar's current fill instead of competing with it.
        cureBar.DOKill();
        cureBar.DOFillAmount(cure, progressAnimTime);
        // The text jumps to the final percentage at once while the bar is still animating;
        // FloorToInt keeps 0.999 at 99% until the cure is complete.
        cureText.text = Mathf.FloorToInt(cure * 100f) + "%";

        // News can be opened only while the random event manager holds a current event container.
        newsButton.interactable = WorldMap.randomEventManager.currentEventContainer != null;
    }

    public void ChangeRealtimeMenuVisibility(bool visible)
    {
        realtimeMenu.SetActive(visible);
    }

    public bool CheckIfBackButtonIsActive()
    {
        // activeInHierarchy is false when a parent is inactive, so a button hidden through its
        // parent counts as inactive here.
        return backButton.gameObject.activeInHierarchy || cityBackButton.gameObject.activeInHierarchy;
    }

    public void _Back()
    {
        TG_WorldMap worldMap = WorldMap;

        // Ignored during a zoom and in any state other than CONTINENT or AREA, such as the
        // STATISTIC or SETTING states that OpenPanel sets.
        if (worldMap.isZooming || (worldMap.state != TG_WorldMap.MapState.CONTINENT && worldMap.state != TG_WorldMap.MapState.AREA))
        {
            return;
        }

        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
        worldMap.BackToPrevious();
    }

    public void CheckLabNotification()
    {
        labNotificationIcon.SetActive(TG_BuyNotificationManager.CheckAllBuyableNotification());
    }

    public void ShowChooseStartingContinentUI()
    {
        chooseStartingContinentUI.SetActive(true);
    }

    public void HideChooseStartingContinentUI()
    {
        chooseStartingContinentUI.SetActive(false);
    }

    public void MoveDnaToDnaIcon(GameObject dnaIcon)
    {
        // The icon eases in toward dnaIconTarget over progressAnimTime. It is hidden and the
        // counters are refreshed only when it arrives, so the DNA number changes as the icon
        // lands.
        dnaIcon.transform.DOMove(dnaIconTarget.position, progressAnimTime).SetEase(Ease.InQuad).OnComplete(() =>
        {
            dnaIcon.SetActive(false);
            AnimateProgressUI();
        });
    }

    public void ShakeWorldMap()
    {
        shakeTarget.DOShakeRotation(0.5f, new Vector3(0f, 0f, 5f));
    }

    public void ShowHideBackButton(bool show)
    {
        backButton.gameObject.SetActive(show);
    }

    public void ShowHideCityBackButton(bool show)
    {
        cityBackButton.gameObject.SetActive(show);
    }

    public void ShowHideFooter()
    {
        // Flips the footer's own active flag; ToogleFooter below works on the city panel's footer
        // instead.
        footer.SetActive(!footer.activeSelf);
    }

    public void ToogleFooter(bool show)
    {
        if (show)
        {
            cityPanel.ShowCityFooter();
        }
        else
        {
            cityPanel.HideCityFooter();
        }
    }

    public void ShowHideMenu(bool show)
    {
        // The guard keeps the open/close sound from playing when the menu is already in the
        // requested state.
        if (menu.activeSelf != show)
        {
            menu.SetActive(show);
            TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioOpenCloseMenu(show);
        }
    }

    public void ToggleDisablerPanel(bool show)
    {
        disablerPanel.SetActive(show);
    }

    public void UpdateDayBar(float normalized)
    {
        dayBar.fillAmount = normalized;
    }

    public void UpdateDayText(int day)
    {
        dayText.text = TG_Static.gameData.day.ToString();
    }

    public void _RealtimePauseButtonDown()
    {
        TG_WorldMap worldMap = WorldMap;
        worldMap.isPausedFromInput = !worldMap.isPausedFromInput;

        // Pausing always stops realtime. Unpausing restarts it only while the disabler panel is
        // hidden; otherwise the flag clears but time stays stopped.
        if (worldMap.isPausedFromInput)
        {
            worldMap.realtimeRun = false;
        }
        else if (!disablerPanel.activeSelf)
        {
            worldMap.realtimeRun = true;
        }

        UpdateRealtimeText();
    }

    public void _RealtimeSpeedButtonDown()
    {
        WorldMap.realtimeDoubleSpeed = !WorldMap.realtimeDoubleSpeed;
        UpdateRealtimeText();
    }

    private void UpdateRealtimeText()
    {
        pauseText.text = WorldMap.isPausedFromInput ? "||" : ">";
        speedText.text = WorldMap.realtimeDoubleSpeed ? "x2" : "x1";
    }

    private void _ToggleMenu()
    {
        ShowHideMenu(!menu.activeSelf);
    }

    private void _GoToLab()
    {
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
        // Saved to a static field, which outlives the scene change started on the next line.
        TG_Static.isWorldMapPausedWhenEnteringLab = WorldMap.isPausedFromInput;
        TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen(TG_Static.SCENE_LABORATORY, true, true);
    }

    private void _ShowCurrentNews()
    {
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
        WorldMap.ShowCurrentRandomEventNews();
    }

    /// <summary>
    /// Must be followed by ClosePanel. A second OpenPanel in between would save false for both back
    /// buttons, since they are already hidden, and ClosePanel would then leave both hidden.
    /// </summary>
    private void OpenPanel(TG_WorldMap.MapState panelState)
    {
        TG_WorldMap worldMap = WorldMap;
        worldMap.SetState(panelState);
        worldMap.realtimeRun = false;
        worldMap.DisableAllMap();

        // activeSelf records each button's own flag, so ClosePanel can restore it exactly even if
        // a parent was inactive at the time.
        backButtonWasActive = backButton.gameObject.activeSelf;
        cityBackButtonWasActive = cityBackButton.gameObject.activeSelf;
        ShowHideBackButton(false);
        ShowHideCityBackButton(false);

        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
    }

    private void ClosePanel()
    {
        TG_WorldMap worldMap = WorldMap;
        // Relies on prevState being the state that was current before OpenPanel's SetState call.
        worldMap.SetState(worldMap.prevState);
        worldMap.EnableAllMap();

        // Same rule as the pause button: realtime resumes only if the player has not paused and
        // the disabler panel is hidden.
        if (!worldMap.isPausedFromInput && !disablerPanel.activeSelf)
        {
            worldMap.realtimeRun = true;
        }

        ShowHideBackButton(backButtonWasActive);
        ShowHideCityBackButton(cityBackButtonWasActive);

        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
    }

    private void _ShowStatistic()
    {
        OpenPanel(TG_WorldMap.MapState.STATISTIC);
        statisticMenu.Open();
    }

    private void _HideStatistic()
    {
        statisticMenu.gameObject.SetActive(false);
        ClosePanel();
    }

    private void _ShowSetting()
    {
        OpenPanel(TG_WorldMap.MapState.SETTING);
        settingMenu.gameObject.SetActive(true);
    }

    private void _HideSetting()
    {
        settingMenu.gameObject.SetActive(false);
        ClosePanel();
    }

    private void _QuitToMainMenu()
    {
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
        TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen(TG_Static.SCENE_MAIN_MENU, true, true);
    }
}
