/*
 * A singleton component whose serialized timer, playtime and UI fields configure nothing at
 * runtime. Awake destroys the owning GameObject right away, and OnDestroy is empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TG_ExpoBuild : TG_GenericSingleton<TG_ExpoBuild> {

    [Header("Timer Setting")]
    [SerializeField]
    private float idleTimer;
    private float idleTimerCounter;
    [SerializeField]
    private float confirmationTimer;
    private float confirmationTimerCounter;

    [Header("Playtime Setting")]
    [SerializeField]
    private int maxPlaytime = 5;
    private int maxPlaytimeCounter;

    [Header("UI Reference")]
    [SerializeField]
    private GameObject notificationUI;
    [SerializeField]
    private Text notificationText;
    [SerializeField]
    private Button confirmationButton;

    [Header("Others")]
    private Vector3 lastMousePos;

    public override void Awake()
    {
        // Runs in place of the base singleton Awake, which is never called. Any scene object that
        // carries this component is removed as soon as it wakes.
        Destroy(this.gameObject);
    }

    private void OnDestroy()
    {
    }
}
