/*
 * Runs the startup scene. Awake loads saved settings first; on the first play a language pop-up is
 * shown, and its completion callback clears the first-play flag before starting the splash,
 * otherwise the splash starts straight away. DoSplash picks the destination: a stored last scene
 * wins; a next scene of "TG_SplashScene", or none at all, waits until TG_Static reports
 * initialisation and then opens TG_SplashScene; any other name is opened directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TG_InitSreen : MonoBehaviour
{
    // scene name for next scene
    [SerializeField]
    private string nextSceneName;

    // animation for fading object
    [Header("UI Animation Setting")]
    [SerializeField] [Range(0.1f, 3f)] private float splashFadeDuration;
    [SerializeField] [Range(0.1f, 3f)] private float splashShowDuration;

    // UI reference for splash screen
    [Header("Splash UI")]
    [SerializeField]
    private GameObject splashPanelGO = null;
    [SerializeField]
    private Image publisherImage = null;
    [SerializeField]
    private Image developerImage = null;

    // UI reference for loading screen
    [Header("Loading UI")]
    [SerializeField]
    private GameObject loadingPanelGO;
    [SerializeField]
    private GameObject titleImageGO = null;
    [SerializeField]
    private GameObject loadingBarGo = null;

    [Header("Pop Up Language Setting")]
    [SerializeField]
    private TG_InitLanguageSettingMenu languageSettingGO = null;

    private void Awake()
    {
        // Loaded in Awake so that isFirstPlay is already known when Start runs.
        TG_SaveLoadManager.LoadSetting();
    }

    private void Start()
    {
        if (TG_Static.isFirstPlay == false)
        {
            Splash();
        }
        else
        {
            ToggleLanguageSetting(true);
        }
    }

    public void ToggleLanguageSetting(bool isShow)
    {
        languageSettingGO.gameObject.SetActive(isShow);
        // FinishChoosingLanguage is passed as the callback that continues the startup flow.
        languageSettingGO.ShowLanguageSetting(FinishChoosingLanguage);
    }

    public void FinishChoosingLanguage()
    {
        TG_SaveLoadManager.SetFirstPlay(false);
        Splash();
    }

    public void Splash()
    {
        StartCoroutine(DoSplash());
    }

    private IEnumerator DoSplash()
    {
        
        // A stored last scene skips the intro entirely and reopens that scene.
        if (TG_Static.lastSceneName != null)
        {
            //if we have last scene, then skip the whole introduction
            TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen(TG_Static.lastSceneName, true, true);
        }
        else if(nextSceneName != null)
        {
            if(nextSceneName == "TG_SplashScene")
            {
                StartCoroutine(WaitForInitialization());
            }
            else
            {
                TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen(nextSceneName, true, true);
            }
        }
        else
        {
            StartCoroutine(WaitForInitialization());
        }

        // This wait happens after the scene change is requested and does not affect which scene is
        // chosen.
        yield return new WaitForSeconds(1f);
    }

    #region Initialization
    IEnumerator WaitForInitialization()
    {
        // Polls once per frame until the global initialisation flag is set.
        while (!TG_Static.haveBeenInitialized)
        {
            yield return null;
        }
        TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen("TG_SplashScene", false, false);
        yield return null;
    }

    #endregion

}
