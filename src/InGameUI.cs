/*
 * Groups the in-game HUD references (menu, fast-forward, mission and virus buttons, timer, coin,
 * death and event counters, coin particle effect, speed icon sprites, counter panel and boss
 * dialogue) into one serializable class, so the component holding it can expose and assign them
 * together in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

[System.Serializable]
public class InGameUI{
    public GameObject uIHolder;
    public Button menuButton;
    public Button fastForwardButton;
    public Button missionButton;
    public Button virusButton;
    public Text fastForwardText;
    public GameObject updatingCanvasHolder;
    public Text timerText;
    public Text coinText;
    public ParticleSystem coinEffect;
    public Text deadCounterText;
    public Text closingCounterText;
    public Text eventTimeCounterText;
    public Text mainMissionText;
    public Image fastIcon;
    public Sprite fastSprite;
    public Sprite normalSprite;
    public GameObject counterTimerPanel;
    public TG_BossDialogueUI bossDialogue;
}
