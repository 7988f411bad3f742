using UnityEngine;
using UnityEngine.UI;

public class TG_WorldmapUIManager : MonoBehaviour
{
    public TG_ResultScreenManager resultScreenManager;
    public TG_PanicUI panicUI;
    public TG_BossPanel bossPanel;
    public TG_CityPanelUI cityPanel;
    public Button labButton;

    public void Init() { throw new System.NotImplementedException(); }
    public void AnimateProgressUI() { throw new System.NotImplementedException(); }
    public void ChangeRealtimeMenuVisibility(bool visible) { throw new System.NotImplementedException(); }
    public bool CheckIfBackButtonIsActive() { throw new System.NotImplementedException(); }
    public void _Back() { throw new System.NotImplementedException(); }
    public void CheckLabNotification() { throw new System.NotImplementedException(); }
    public void ShowChooseStartingContinentUI() { throw new System.NotImplementedException(); }
    public void HideChooseStartingContinentUI() { throw new System.NotImplementedException(); }
    public void MoveDnaToDnaIcon(GameObject dnaIcon) { throw new System.NotImplementedException(); }
    public void ShakeWorldMap() { throw new System.NotImplementedException(); }
    public void ShowHideBackButton(bool show) { throw new System.NotImplementedException(); }
    public void ShowHideCityBackButton(bool show) { throw new System.NotImplementedException(); }
    public void ShowHideFooter() { throw new System.NotImplementedException(); }
    public void ToogleFooter(bool show) { throw new System.NotImplementedException(); }
    public void ShowHideMenu(bool show) { throw new System.NotImplementedException(); }
    public void ToggleDisablerPanel(bool show) { throw new System.NotImplementedException(); }
    public void UpdateDayBar(float normalized) { throw new System.NotImplementedException(); }
    public void UpdateDayText(int day) { throw new System.NotImplementedException(); }
    public void _RealtimePauseButtonDown() { throw new System.NotImplementedException(); }
    public void _RealtimeSpeedButtonDown() { throw new System.NotImplementedException(); }
}
