/*
 * Shows sliding mission notifications, each at most once per session. Init sizes one shown flag
 * per global mission and must run before UpdateDefault. Each UpdateDefault call checks the main
 * mission's activation and any newly completed global missions, and queues their descriptions.
 * AddNotification reuses the first free row for vertical placement, slides the panel in, holds it
 * and slides it out, then NotificationComplete frees the row and destroys the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TG_MissionNotificationManager : MonoBehaviour {
    [SerializeField] private GameObject missionNotificationPrefab;

    bool hasShownMainMissionNotif;
    bool[] hasShownGlobalMissionNotifList;

    List<TG_MissionUI> notificationList = new List<TG_MissionUI>();

    public void Init() {
        hasShownMainMissionNotif = false;
        // The flags match globalMissionProgressList by index, so Init must run after that list has
        // its final size.
        hasShownGlobalMissionNotifList = new bool[TG_Static.temp.missionProgress.globalMissionProgressList.Count];
        for (int i = hasShownGlobalMissionNotifList.Length-1; i >= 0; i--) {
            hasShownGlobalMissionNotifList[i] = false;
        }
    }

    public void UpdateDefault(float elapsedTime) {

        // With no current city nothing is checked, so notifications wait until a city is set.
        if (TG_Static.temp.currentCity == null) return;

        // Activation is checked against the progress value as a string, and the flag limits this
        // to one notice.
        if (TG_Static.temp.currentCity.mainMission.CheckActivation(TG_Static.temp.missionProgress.mainMissionProgress.ToString()) && !hasShownMainMissionNotif) {
            hasShownMainMissionNotif = true;
            AddNotification(TG_Static.temp.currentCity.mainMission.GetDesc());
        }

        TG_GlobalMissionProgressData globalMissionProgress;
        TG_MissionData missionData = TG_Static.temp.currentCity.mainMission;

        // The per-mission scan runs only when CheckGlobalMissionCompletion reports true.
        if (TG_Static.temp.missionProgress.CheckGlobalMissionCompletion()) {
            // i holds the count while j walks from 0 to count minus 1.
            for (int i = TG_Static.temp.missionProgress.globalMissionProgressList.Count, j = 0; j < i; j++) {
                if (!hasShownGlobalMissionNotifList[j] && TG_Static.temp.missionProgress.globalMissionProgressList[j].isComplete) {
                    hasShownGlobalMissionNotifList[j] = true;
                    globalMissionProgress = TG_Static.temp.missionProgress.globalMissionProgressList[j];
                    missionData = globalMissionProgress.missionData;
                    AddNotification(missionData.GetDesc());
                }
            }
        }
    }

    public void AddNotification(string desc) {
        int notificationListCount = notificationList.Count;

        TG_MissionUI notification = Instantiate(missionNotificationPrefab, this.transform, false).GetComponent<TG_MissionUI>();
        notification.SetDesc(desc);

        // i ends at the first null row or at the list count, and it doubles as the row number. For
        // example, with rows 0 and 2 busy and row 1 freed, i is 1.
        int i = 0;
        for (; i < notificationListCount; i++) {
            if (notificationList[i] == null) {
                notificationList[i] = notification;
                break;
            }
        }
        if (i >= notificationListCount) {
            notificationList.Add(notification);
        }

        RectTransform rectTransform = notification.GetComponent<RectTransform>();

        // The start x sits one panel width plus 10 left of the anchor, and y steps down 24 per row
        // from -50, so row 2 sits at -98.
        Vector2 posEnd = new Vector2(-rectTransform.sizeDelta.x - 10, -50 - (i * 24));
        rectTransform.anchoredPosition = posEnd;

        Sequence seq = DOTween.Sequence();
        // Slides in over 0.6 s, holds for 2.5 s, then moves 40 past the start x over 0.8 s.
        seq.Append(rectTransform.DOMoveX(-1, .6f).SetEase(Ease.OutQuad));
        seq.AppendInterval(2.5f);
        seq.Append(rectTransform.DOMoveX(posEnd.x-40, .8f).SetEase(Ease.InQuart));
        seq.OnComplete(()=> {
            NotificationComplete(notification);
        });

    }

    /// <summary>
    /// Nulling the row instead of removing it keeps other rows' indices stable, so live
    /// notifications don't jump and the freed row is reused.
    /// </summary>
    void NotificationComplete(TG_MissionUI notification) {
        for (int i = notificationList.Count - 1; i >= 0; i--) {
            if (notificationList[i] == notification) {
                notificationList[i] = null;
                Destroy(notification.gameObject);
                break;
            }
        }
    }

}
