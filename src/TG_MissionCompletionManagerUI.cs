/*
 * Shows the mission-completion screen, which first presents global missions and then unique-zombie
 * missions, and applies their rewards as it goes. Show or ContinueButtonDown picks a branch. Each
 * branch builds one TG_MissionCompletionPanelUI per mission under the vertical layout, then starts
 * a coroutine that animates progress. That coroutine grants money, advances mission levels, or
 * unlocks zombies. Unique-zombie completions then chain popups through TG_PopUpManager. The panel
 * list, reward images, popup queue and hideAction are shared state, and ClearUI and Hide reset
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
//此类负责处理CompletedMissionUI
public class TG_MissionCompletionManagerUI: TG_GenericSingleton<TG_MissionCompletionManagerUI>
{
    public GameObject missionCompletionPanelUIPrefab;

    /// <summary>
    /// Panels in creation order; index i matches global mission i or the i-th completed unique
    /// mission. It is null after ClearUI.
    /// </summary>
    private List<TG_MissionCompletionPanelUI> missionCompletionPanelUIList;

    public VerticalLayoutGroup missionPanelContainerVerticalLayout;

    /// <summary>
    /// Callback stored by InitShow and run once by Hide, after which it is cleared.
    /// </summary>
    private System.Action hideAction = null;

    public Button continueButton;

    public GameObject missionCompletionPanelContainer;

    public Image missionBackgroundImage;

    public GameObject missionRewardImageObjectPrefab;

    /// <summary>
    /// Floating reward objects spawned by ShowRewardGetAnimation, kept so ClearUI can destroy any
    /// still animating.
    /// </summary>
    private List<GameObject> missionRewardImageList = new List<GameObject>();

    /// <summary>
    /// Zombie-unlock popups queued by InitShowUniqueZombieMission and consumed in order by
    /// ShowZombiePopUp.
    /// </summary>
    public List<TG_PopUpManager.PopupData> popUpDataList;

    /// <summary>
    /// Next popup to show; reset to 0 before the chain starts.
    /// </summary>
    private int popUpDataListIndex = 0;

    /// <summary>
    /// The screen starts hidden, and the Continue listener is registered once here rather than on
    /// each Show.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        gameObject.SetActive(false);
        continueButton.onClick.AddListener(ContinueButtonDown);
    }

    #region Mission show hide

    /// <summary>
    /// Shows the screen only if there is something to present; otherwise it passes control straight
    /// to hideAction.
    /// </summary>
    public void Show(bool animateGlobalMission, System.Action hideAction = null)
    {
        continueButton.gameObject.SetActive(true);
        missionBackgroundImage.gameObject.SetActive(true);

        // Global missions take priority, so unique-zombie missions are reached from here only when
        // no global mission is pending; otherwise they come through ContinueButtonDown.
        if (animateGlobalMission || TG_Static.temp.missionProgress.CheckIfThereIsGlobalMissionCompleted())
        {
            InitShow(hideAction);
            InitShowGlobalMission();
        }
        else if (TG_Static.temp.missionProgress.CheckUniqueZombieMissionCompletion())
        {
            InitShow(hideAction);
            InitShowUniqueZombieMission();
        }
        else if (hideAction != null) {
            // In this path the screen is never activated and hideAction is not stored, so Hide
            // will not run it again.
            hideAction();
        }
    }

    /// <summary>
    /// Read-only progress view: panels with instantly set fill bars, no background, no Continue
    /// button. No coroutine runs and no reward is granted.
    /// </summary>
    public void ShowInGame()
    {
        gameObject.SetActive(true);
        missionBackgroundImage.gameObject.SetActive(false);

        missionCompletionPanelUIList = new List<TG_MissionCompletionPanelUI>();
        missionPanelContainerVerticalLayout.enabled = true;
        continueButton.gameObject.SetActive(false);

        int numMission = TG_Static.temp.missionProgress.globalMissionProgressList.Count;
        TG_MissionCompletionPanelUI missionCompletionpanelUI;
        for (int i = 0; i < numMission; i++){
            TG_GlobalMissionProgressData currentGlobalMissionProgressData;
            int missionReward;
            GetGlobalMissionData(i, out currentGlobalMissionProgressData, out missionReward);

            missionCompletionpanelUI = CreateMissionCompletionPanel(currentGlobalMissionProgressData.missionData.GetDesc());
            missionCompletionpanelUI.SetReward(TG_ResourceType.Money, missionReward);
            missionCompletionPanelUIList.Add(missionCompletionpanelUI);

            TG_MissionData mission = currentGlobalMissionProgressData.missionData;
            float missionCurrentValue = 0f;
            float missionTargetValue = 1f;

            missionCurrentValue = currentGlobalMissionProgressData.globalMissionSaveData.missionProgress;
            // The target is stored as text and parsed to serve as the fill bar's denominator.
            float.TryParse(mission.TargetVarValue, out missionTargetValue);

            missionCompletionPanelUIList[i].SetFillBar(missionCurrentValue, missionTargetValue, true);
        }
    }
    
    /// <summary>
    /// Common activation step for both animated branches; it stores the callback that Hide will
    /// later run.
    /// </summary>
    private void InitShow(System.Action hideAction = null)
    {
        // Points the canvas at the current main camera, which may differ from the one present when
        // the screen was last shown.
        GetComponent<Canvas>().worldCamera = Camera.main;
        this.hideAction = hideAction;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds one panel per global mission with its computed money reward, then pulses the
    /// container and fades in the background before the progress coroutine runs.
    /// </summary>
    private void InitShowGlobalMission() {
        missionCompletionPanelUIList = new List<TG_MissionCompletionPanelUI>();
        missionPanelContainerVerticalLayout.enabled = true;

        int numMission = TG_Static.temp.missionProgress.globalMissionProgressList.Count;
        TG_MissionCompletionPanelUI missionCompletionpanelUI;
        for (int i = 0; i < numMission; i++)
        {
            TG_GlobalMissionProgressData currentGlobalMissionProgressData;
            int missionReward;
            GetGlobalMissionData(i, out currentGlobalMissionProgressData, out missionReward);

            missionCompletionpanelUI = CreateMissionCompletionPanel(currentGlobalMissionProgressData.missionData.GetDesc());
            missionCompletionpanelUI.SetReward(TG_ResourceType.Money, missionReward);
            missionCompletionPanelUIList.Add(missionCompletionpanelUI);
        }

        // Scale to 1.3 over 0.1 s, then back, using a two-loop yoyo, as a brief pop.
        missionCompletionPanelContainer.transform.DOScale(1.3f, 0.1f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo);
        missionBackgroundImage.DOFade(1, 0.2f);
        StartCoroutine(DoAnimateGlobalMissionProgress());
    }
    
    /// <summary>
    /// Builds panels only for completed unique-zombie missions and applies their unlocks
    /// immediately. The animation that follows is purely visual.
    /// </summary>
    public void InitShowUniqueZombieMission()
    {
        // Reached after the global panels were shown, so those panels are destroyed first.
        if (missionCompletionPanelUIList != null)
        {
            ClearUI();        
        }
        missionCompletionPanelUIList = new List<TG_MissionCompletionPanelUI>();
        missionPanelContainerVerticalLayout.enabled = true;

        TG_MissionCompletionPanelUI missionCompletionpanelUI;
        int numMission = TG_Static.temp.missionProgress.uniqueZombieMissionProgressList.Count;
        TG_UniqueZombieMissionProgressData uniqueZombieMissionProgressData;
        List<TG_UniqueZombieMissionProgressData> completedUniqueZombieMissionList = new List<TG_UniqueZombieMissionProgressData>();

        popUpDataList = new List<TG_PopUpManager.PopupData>();
        for (int i = 0; i < numMission; i++)
        {
            uniqueZombieMissionProgressData = TG_Static.temp.missionProgress.uniqueZombieMissionProgressList[i];
            if (uniqueZombieMissionProgressData.isComplete)
            {
                missionCompletionpanelUI = CreateMissionCompletionPanel(uniqueZombieMissionProgressData.uniqueZombieMissionData.GetDesc());
                // The zombie overload shows the zombie's head as the reward and leaves the reward
                // text blank.
                missionCompletionpanelUI.SetReward(uniqueZombieMissionProgressData.uniqueZombieMissionData.targetZombie, 1);
                missionCompletionPanelUIList.Add(missionCompletionpanelUI);

                TG_SO_ZombieData zombieData = TG_Static.GetZombieByType(uniqueZombieMissionProgressData.uniqueZombieMissionData.targetZombie);
                string titleText = TG_Static.localizer.DirectLocalization("generalUI/zombieUnlocked");
                popUpDataList.Add(new TG_PopUpManager.PopupData(titleText, zombieData.headFrontNormalSprites[0], zombieData.zombieName, zombieData.description));

                // Records each zombie unlocked here; several can be appended in one pass.
                TG_Static.lastUnlockedZombieType.Add(zombieData.zombieType);

                // The save entry is fetched before UnlockZombie, and its counter is then
                // incremented on that same entry.
                TG_ZombieSaveData saveData = TG_Static.gameData.zombieSaveDataList[zombieData.zombieType];
                TG_Static.gameData.UnlockZombie(zombieData.zombieType);
                saveData.counter++;

                // Appended in step with the panel, so index i matches in the coroutine.
                completedUniqueZombieMissionList.Add(uniqueZombieMissionProgressData);
            }
        }

        // The completed missions leave the progress list here. The local list still holds them for
        // the coroutine to read.
        TG_Static.temp.missionProgress.RemoveCompletedUniqueZombieMission();

        missionCompletionPanelContainer.transform.DOScale(1.3f, 0.1f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo);        
        missionBackgroundImage.DOFade(1, 0.2f);
        StartCoroutine(DoAnimateUniqueMissionProgress(completedUniqueZombieMissionList));
    }

    /// <summary>
    /// Panels are parented to the layout group so they stack vertically, and each starts unchecked.
    /// </summary>
    private TG_MissionCompletionPanelUI CreateMissionCompletionPanel(string desc) {
        TG_MissionCompletionPanelUI result = Instantiate(missionCompletionPanelUIPrefab, missionPanelContainerVerticalLayout.transform).GetComponent<TG_MissionCompletionPanelUI>();
        result.SetDesc(desc);
        result.SetCheck(false);

        return result;
    }
    
    private void UpdateMissionCompletionPanel(TG_MissionCompletionPanelUI targetPanel)
    {
        targetPanel.SetCheck(true);
    }

    /// <summary>
    /// The old reward is captured for the floating "+N" callback, so the player sees the amount
    /// just earned while the panel switches to the new mission's reward.
    /// </summary>
    private void ChangeMission(TG_MissionCompletionPanelUI targetPanel, string desc, int oldMissionReward, int newMissionReward)
    {
        targetPanel.AddNewMission(desc, newMissionReward, ()=> ShowRewardGetAnimation(oldMissionReward));
    }

    /// <summary>
    /// Handles global missions one by one after a 0.5 s delay. A complete mission is rewarded,
    /// checked and replaced with the next one, with a 0.5 s pause per completion. An incomplete one
    /// only has its bar animated.
    /// </summary>
    private IEnumerator DoAnimateGlobalMissionProgress() {
        int numMission = TG_Static.temp.missionProgress.globalMissionProgressList.Count;
        yield return new WaitForSeconds(0.5f);
        TG_GlobalMissionProgressData oldGlobalMissionProgressData;
        int missionReward = 0;
        for (int i = 0; i < numMission; i++){
            GetGlobalMissionData(i, out oldGlobalMissionProgressData, out missionReward);
            if (oldGlobalMissionProgressData.isComplete){
                // Each completed global mission adds 1 to the challenges-completed statistic.
                TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.CHALLENGES_COMPLETED, ""), 1);                                
                UpdateMissionCompletionPanel(missionCompletionPanelUIList[i]);                

                TG_Static.gameData.AddMoney(missionReward);

                // Advances the level and wraps it to the checkpoint at the end of the container.
                // For example, with 5 missions in the container, level 4 becomes 5, and 5 ≥ 5
                // resets it to IndexCheckPoint.
                oldGlobalMissionProgressData.globalMissionSaveData.missionLevel++;
                if (oldGlobalMissionProgressData.globalMissionSaveData.missionLevel >= TG_Static.missionLibrary.GetNumGlobalMissionAt(oldGlobalMissionProgressData.globalMissionSaveData.missionContainerIndex))
                {
                    oldGlobalMissionProgressData.globalMissionSaveData.missionLevel = TG_Static.missionLibrary.IndexCheckPoint;
                }

                // Replaces slot i with a new mission. The slot is then re-read through
                // GetGlobalMissionData so the reward reflects the new level.
                TG_GlobalMissionProgressData newGlobalMissionProgressData = TG_Static.temp.missionProgress.AddNewGlobalMissionAt(i);
                int newMissionReward;
                GetGlobalMissionData(i, out newGlobalMissionProgressData, out newMissionReward);
                ChangeMission(missionCompletionPanelUIList[i], newGlobalMissionProgressData.missionData.GetDesc(), missionReward, newMissionReward);
                yield return new WaitForSeconds(0.5f);                
            }else{
                TG_MissionData mission = oldGlobalMissionProgressData.missionData;
                float missionCurrentValue = 0f;
                float missionTargetValue = 1f;

                missionCurrentValue = oldGlobalMissionProgressData.globalMissionSaveData.missionProgress;
                float.TryParse(mission.TargetVarValue, out missionTargetValue);
                // Guards the index in case the mission list holds more entries than panels were
                // built for.
                if (i < missionCompletionPanelUIList.Count)
                    missionCompletionPanelUIList[i].SetFillBar(missionCurrentValue, missionTargetValue);
            }
        }
    }

    /// <summary>
    /// Applies the same statistic, money and level steps as the coroutine, without animation, to
    /// every global mission still flagged complete when Continue is pressed.
    /// </summary>
    private void CheckGlobalMissionProgress()
    {
        int numMission = TG_Static.temp.missionProgress.globalMissionProgressList.Count;
        TG_GlobalMissionProgressData oldGlobalMissionProgressData, newGlobalMissionProgressData;
        int missionReward = 0;
        for (int i = 0; i < numMission; i++)
        {
            GetGlobalMissionData(i, out oldGlobalMissionProgressData, out missionReward);
            if (oldGlobalMissionProgressData.isComplete)
            {
                TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.CHALLENGES_COMPLETED, ""), 1);
                TG_Static.gameData.AddMoney(missionReward);

                oldGlobalMissionProgressData.globalMissionSaveData.missionLevel++;
                if (oldGlobalMissionProgressData.globalMissionSaveData.missionLevel >= TG_Static.missionLibrary.GetNumGlobalMissionAt(oldGlobalMissionProgressData.globalMissionSaveData.missionContainerIndex))
                {
                    oldGlobalMissionProgressData.globalMissionSaveData.missionLevel = TG_Static.missionLibrary.IndexCheckPoint;
                }

                newGlobalMissionProgressData = TG_Static.temp.missionProgress.AddNewGlobalMissionAt(i);
                int newMissionReward;
                GetGlobalMissionData(i, out newGlobalMissionProgressData, out newMissionReward);
            }
        }
    }
       
    /// <summary>
    /// Animates each completed unique mission's bar, waits 0.5 s, checks it, and waits 0.2 s more.
    /// After that, Continue is hidden until the popup chain ends.
    /// </summary>
    private IEnumerator DoAnimateUniqueMissionProgress(List<TG_UniqueZombieMissionProgressData> completedUniqueZombieMissionList) {
        // The panel count drives the loop, which relies on the panels and
        // completedUniqueZombieMissionList being built together.
        int numMission = missionCompletionPanelUIList.Count;
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < numMission; i++){
            missionCompletionPanelUIList[i].SetFillBar(completedUniqueZombieMissionList[i].uniqueZombieMissionSaveData.CurrentProgress, completedUniqueZombieMissionList[i].uniqueZombieMissionData.TargetVarValue);

            yield return new WaitForSeconds(0.5f);
            UpdateMissionCompletionPanel(missionCompletionPanelUIList[i]);            
            yield return new WaitForSeconds(0.2f);
        }

        continueButton.gameObject.SetActive(false);
        popUpDataListIndex = 0;
        ShowZombiePopUp();
    }

    /// <summary>
    /// Recursive popup chain: each popup gets this method as its close callback. Once the index
    /// passes the end, the popup manager is hidden and Continue returns. An empty queue goes
    /// straight to that end state.
    /// </summary>
    private void ShowZombiePopUp()
    {
        if (popUpDataListIndex >= popUpDataList.Count)
        {
            TG_GenericSingleton<TG_PopUpManager>.Instance.Hide();
            continueButton.gameObject.SetActive(true);
        }
        else {
            TG_GenericSingleton<TG_PopUpManager>.Instance.ShowPopUpZombie(popUpDataList[popUpDataListIndex++], ShowZombiePopUp);
        }
    }

    /// <summary>
    /// Computes the money reward for global mission i from its level, scaled by the iteration count
    /// when that count is positive.
    /// </summary>
    private void GetGlobalMissionData(int globalMissionIndex, out TG_GlobalMissionProgressData globalMissionProgressData, out int missionReward) {

        globalMissionProgressData = TG_Static.temp.missionProgress.globalMissionProgressList[globalMissionIndex];
        int globalMissionLevel = globalMissionProgressData.globalMissionSaveData.missionLevel;
        missionReward = TG_Static.missionLibrary.GetGlobalMissionReward(globalMissionLevel);
        
        // Iteration 0 keeps the level's base reward. Iteration 2 gives base × 2 ×
        // MISSION_REWARD_MULTIPLIER.
        if (globalMissionProgressData.globalMissionSaveData.currentIteration > 0 )
        {
            missionReward = missionReward * (globalMissionProgressData.globalMissionSaveData.currentIteration * TG_MissionLibrary.MISSION_REWARD_MULTIPLIER);
        }        
    }

    #endregion

    /// <summary>
    /// Destroys every panel and any remaining floating reward objects. A null panel list means
    /// there is nothing to clear, so the reward images are left alone as well.
    /// </summary>
    private void ClearUI(){        
        if (missionCompletionPanelUIList != null)
        {
            for (int i = missionCompletionPanelUIList.Count-1; i >= 0; i--)
            {                
                Destroy(missionCompletionPanelUIList[i].gameObject);
                missionCompletionPanelUIList[i] = null;
            }
            missionCompletionPanelUIList = null;

            // Reward objects destroy themselves after animating, so entries may already compare as
            // null under Unity's destroyed-object check.
            foreach (GameObject rewardImage in missionRewardImageList)
            {
                if (rewardImage != null){
                    Destroy(rewardImage);
                }
            }
            missionRewardImageList.Clear();
        }        
    }

    /// <summary>
    /// Clears and deactivates the screen, which also stops its coroutines, then runs the stored
    /// callback.
    /// </summary>
    public void Hide()
    {
        ClearUI();
        gameObject.SetActive(false);
        if (hideAction != null)
        {
            hideAction();
            // Clearing the callback makes sure it runs only once per InitShow.
            hideAction = null;
        }
    }

    /// <summary>
    /// Spawns a floating reward object on this canvas and tracks it so ClearUI can remove it early.
    /// </summary>
    public void ShowRewardGetAnimation(int reward) {
        GameObject rewardImageObject = Instantiate(missionRewardImageObjectPrefab, transform);
        missionRewardImageList.Add(rewardImageObject);

        rewardImageObject.GetComponent<TG_MissionRewardContainerUI>().ShowRewardGetAnimation(reward);
    }

    #region UI BUTTON
    /// <summary>
    /// Finalises any global missions still complete, then moves on to unique-zombie missions if one
    /// is done, or else closes the screen.
    /// </summary>
    private void ContinueButtonDown()
    {
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();

        CheckGlobalMissionProgress();

        if (TG_Static.temp.missionProgress.CheckUniqueZombieMissionCompletion())
        {
            InitShowUniqueZombieMission();
        }
        else
            Hide();
    }
    #endregion
}
