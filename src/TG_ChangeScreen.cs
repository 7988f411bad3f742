/*
 * Singleton that drives scene changes. Each public entry stops ambient audio and starts a
 * coroutine. That coroutine plays the transition-in, switches the scene, picks background music by
 * scene name, waits until the scene reports loaded and then plays the transition-out. ChangeScreen
 * loads synchronously through LoadScene, except for the result scene, which saves game data and
 * loads asynchronously with no transitions; going to the menu first resets temporary data.
 * ChangeScreenAsync instead activates an AsyncOperation started by the caller. A loading bar with
 * animated dots can be shown, filled and hidden around these changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class TG_ChangeScreen : TG_GenericSingleton<TG_ChangeScreen>
{
	[SerializeField]	private		float			transitionTime		=	2.0f;
    [SerializeField] public TG_TransitionController transitionController;
    [SerializeField] public GameObject loadingBar;
    [SerializeField] public Image loadingBarFill;
    [SerializeField] public Text loadingBarText;
    private Coroutine textLoadingCoroutine;
    float targetValue;

    public override void Awake()
    {
        base.Awake();
    }

    public void ChangeScreen(string sceneName, bool withTransitionIn = true, bool destroyScene = true)
    {
        TG_AudioManager.Instance.StopAllAmbientSource();

        if (sceneName == "TG_ResultScene")
            StartCoroutine(DoChangeScreenToResultFromGameplay());
        else
        {
            if (sceneName == "TG_Menu")
            {   
                TG_Static.MakeNewTemporaryData();
            }
            // destroyScene is passed as DoChangeScreen's withTransitionOut argument, so it decides
            // whether the transition-out and HideLoadingBar run.
            StartCoroutine(DoChangeScreen(sceneName, withTransitionIn, destroyScene));
        }
    }

    public void ChangeScreenAsync(AsyncOperation asyncScene, string sceneName, bool withTransitionIn = true, bool withTransitionOut = true)
    {
        // Only the async path records the scene being left.
        TG_Static.lastSceneName =  SceneManager.GetActiveScene().name;
        TG_AudioManager.Instance.StopAllAmbientSource();

        StartCoroutine(DoChangeScreenAsync(asyncScene, sceneName, withTransitionIn, withTransitionOut));
    }

    IEnumerator DoChangeScreenAsync(AsyncOperation asyncScene, string sceneName, bool withTransitionIn, bool withTransitionOut)
    {
        if (withTransitionIn)
        {
            // Yielding on the nested coroutine waits for the transition-in to finish, so the scene
            // is not activated under a visible screen.
            yield return StartCoroutine(transitionController.StartTransitionIn());
        }
        TG_Static.DeactiveCurrentUpdater();

        TG_Static.currentSceneName = sceneName;
        // This releases a load that was held back. The isLoaded loop below then waits for it to
        // complete before the transition-out.
        asyncScene.allowSceneActivation = true;

        // Every scene except the two gameplay scenes switches the cursor to MENU here; the
        // gameplay scenes are left unchanged by this method.
        if (sceneName != "TG_GameScene" && sceneName != "TG_GameTutorialScene")
        {   
            TG_CursorManager.Instance.ChangeCursorState(TG_CursorManager.CursorState.MENU);
        }
        TG_AudioManager audioManager = TG_AudioManager.Instance;
        // The gameplay scene crossfades to the pre-infection clips. Other scenes get menu music
        // only when no editor map is set and they are not the splash, cutscene or trailer scene;
        // those get no music change here.
        if (sceneName == "TG_GameScene")
        {
            audioManager.CrossFadeBgm(transitionTime, transitionTime, true, true, audioManager.beforeInfectionClips);
            audioManager.PlayAudioScreenTransition();
        }
        else if(TG_Static.editorMap == null && sceneName != "TG_SplashScene" && sceneName != "TG_CutScene" && sceneName != "TG_IdleTrailer")
        {
            audioManager.PlayMenuBgm(sceneName);
            audioManager.PlayAudioScreenTransition();
        }

        while (!SceneManager.GetSceneByName(sceneName).isLoaded)
		{
			yield	return	null;
		}

        if (withTransitionOut)
        {
            HideLoadingBar();
            yield return StartCoroutine(transitionController.StartTransitionOut());
        }
    }

    IEnumerator DoChangeScreenToResultFromGameplay()
    {
        // Game data is saved before the gameplay scene is left. This path has no transitions and
        // ends once the async load completes.
        TG_SaveLoadManager.SaveCurrentGameData();
        
        TG_Static.currentSceneName = "TG_ResultScene";
        TG_CursorManager.Instance.ChangeCursorState(TG_CursorManager.CursorState.MENU);
        AsyncOperation async = SceneManager.LoadSceneAsync("TG_ResultScene");
        TG_AudioManager.Instance.PlayMenuBgm("TG_ResultScene");

        yield return async;
    }

    IEnumerator DoChangeScreen(string sceneName, bool withTransitionIn = true, bool withTransitionOut = false)
    {
        if (withTransitionIn)
        {
            yield return StartCoroutine(transitionController.StartTransitionIn());
        }

        // SceneManager.LoadScene finishes loading on a later frame, so the loop below polls
        // isLoaded before the transition-out.
        LoadScene(sceneName);

        TG_AudioManager audioManager = TG_AudioManager.Instance;
        if (sceneName == "TG_GameScene") 
        {
            audioManager.CrossFadeBgm(transitionTime, transitionTime, true, true, audioManager.beforeInfectionClips);
            audioManager.PlayAudioScreenTransition();
        }
        else if (TG_Static.editorMap == null && sceneName != "TG_SplashScene" && sceneName != "TG_CutScene" && sceneName != "TG_IdleTrailer")
        {
            audioManager.PlayMenuBgm(sceneName);
            audioManager.PlayAudioScreenTransition();
        }

        while (!SceneManager.GetSceneByName(sceneName).isLoaded)
        {
            yield return null;
        }

        if (withTransitionOut)
        {
            HideLoadingBar();
            yield return StartCoroutine(transitionController.StartTransitionOut());
        }
    }

    private void LoadScene(string sceneName)
    {
        // Data is saved when leaving the result or lab scene. This check reads currentSceneName
        // before it is overwritten two lines later, so the order matters.
        if (TG_Static.currentSceneName == "TG_ResultScene" || TG_Static.currentSceneName == "TG_LabScene")
        {
            TG_SaveLoadManager.SaveCurrentGameData();
        }
        TG_Static.DeactiveCurrentUpdater();
        TG_Static.currentSceneName = sceneName;
        SceneManager.LoadScene(sceneName);

        if (sceneName != "TG_GameScene" && sceneName != "TG_GameTutorialScene")
        {
            TG_CursorManager.Instance.ChangeCursorState(TG_CursorManager.CursorState.MENU);
        }        
    }

    private string GetSceneName()
    {
        return SceneManager.GetActiveScene().name;
    }

    /// <summary>
    /// Lets a caller that skipped the transition-out play it later, after its own loading work.
    /// </summary>
    public IEnumerator ManualOutTransition()
    {
        HideLoadingBar();
        yield return StartCoroutine(transitionController.StartTransitionOut());
    }

    public void ShowLoadingBar()
    {
        // The fill is reset to 0 so the text routine's loop, which runs until the fill reaches 1,
        // does not end immediately.
        loadingBarFill.fillAmount = 0;
        loadingBar.SetActive(true);
        textLoadingCoroutine = StartCoroutine(TextLoadingRoutine());
    }

    public void HideLoadingBar()
    {
        // Stopping the routine leaves the text on its last value; it is not cleared.
        if (textLoadingCoroutine != null)
            StopCoroutine(textLoadingCoroutine);
        loadingBar.SetActive(false);
    }

    public void FillLoadingBar(float value)
    {
        loadingBarFill.fillAmount = value;
    }

    public IEnumerator TextLoadingRoutine()
    {

        int dotAmount = 0;
        float counter = 0;
        float timeEachUpdate = 0.5f;

        // The loop ends when FillLoadingBar reaches 1 or HideLoadingBar stops it. Every 0.5 s
        // dotAmount cycles 1, 2, 0 and gets dotAmount + 1 dots, giving "LOADING..", "LOADING...",
        // "LOADING." in turn.
        while (loadingBarFill.fillAmount < 1)
        {
            counter += Time.deltaTime;
            if (counter > timeEachUpdate)
            {
                counter = 0;
                dotAmount++;
                if (dotAmount > 2) dotAmount = 0;
                string content = "LOADING";
                for (int i = 0; i <= dotAmount; i++)
                {
                    content += ".";
                }
                loadingBarText.text = content;
            }
            yield return null;
        }
    }

    
}
