/*
 * Plays a cutscene video through the game's music source and shows a continue prompt once playback
 * passes videoSkippableTime. It changes scene when the video ends, or when a key is pressed after
 * that point. From the cutscene scene the next screen is the victory screen. From the idle trailer
 * the next scene is the menu if the auto-FPS key is stored, otherwise the auto-FPS scene; that
 * scene is preloaded at Start and activated on change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class TG_CutSceneManager : MonoBehaviour
{
    [SerializeField]
    private VideoPlayer videoPlayer;
    [SerializeField]
    private GameObject uiClikToContinue;

    [SerializeField]
    private float videoSkippableTime = 2f;

    private bool readyToCheckChangeScreen = false;
    private bool isChangeScreen = false;

    private AsyncOperation loadScene;

    void Awake()
    {
        videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
        videoPlayer.EnableAudioTrack(0, true);
        

        var bgms = TG_GenericSingleton<TG_AudioManager>.Instance.normalBgmSource.ToArray();
        var bgm = (AudioSource)null;

        // When music is enabled, the first source already playing at a nonzero volume is reused
        // for the video's audio.
        if (TG_Static.bgmVolume > 0)
        {
            for (int i = 0; i < bgms.Length; i++)
            {
                if (bgms[i].volume > 0)
                {
                    bgm = bgms[i];
                    break;
                }
            }
        }


        // If no source is audible, the first one is taken and set to the stored music volume.
        if (bgm == null)
        {
            bgm = bgms[0];
            bgm.volume = TG_Static.bgmVolume;
        }


        // Emptying the clip leaves the source to play only the video's routed audio track.
        bgm.clip = null;
        videoPlayer.SetTargetAudioSource(0, bgm);

        videoPlayer.Play();

        bgm.Play();
    }

    void Start()
    {
        videoPlayer.loopPointReached += ChangeSceneFromVideo;

        if (SceneManager.GetActiveScene().name == "TG_IdleTrailer")
            LoadNextSceneAsync();
    }

    // Update is called once per frame
    void Update()
    {
        if (videoPlayer.time >= videoSkippableTime && !readyToCheckChangeScreen)
        {
            uiClikToContinue.SetActive(true);
            readyToCheckChangeScreen = true;
        }

        if (readyToCheckChangeScreen && !isChangeScreen)
        {
            // isChangeScreen keeps this from firing again on later frames, and the end-of-video
            // event can also call ChangeSceneFromVideo.
            if(videoPlayer.time >= videoPlayer.clip.length || Input.anyKeyDown)
            {
                ChangeSceneFromVideo();
            }
        }
    }

    public void ChangeSceneFromVideo(VideoPlayer vp = null)
    {
        if (isChangeScreen)
            return;
        isChangeScreen = true;

        TG_GenericSingleton<TG_AudioManager>.Instance.SetBgmVolume(TG_Static.bgmVolume);

        Scene curScene = SceneManager.GetActiveScene();
        if (curScene.name == "TG_CutScene")
        {
            TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreen("TG_VictoryScene", true, true);
        }
        else if (SceneManager.GetActiveScene().name == "TG_IdleTrailer")
        {
            string changeToScene;

            if (PlayerPrefs.HasKey("hasSetAutoFPS"))
            {
                changeToScene = "TG_Menu";
                TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreenAsync(loadScene, changeToScene, true, true);
            }
            else
            {
                changeToScene = "TG_AutoFPS";
                TG_GenericSingleton<TG_ChangeScreen>.Instance.ChangeScreenAsync(loadScene, changeToScene, true, false);
            }
        }
    }

    public void LoadNextSceneAsync()
    {
        string changeToScene;

        if (PlayerPrefs.HasKey("hasSetAutoFPS"))
        {
            changeToScene = "TG_Menu";
        }
        else
        {
            changeToScene = "TG_AutoFPS";
        }

        loadScene = SceneManager.LoadSceneAsync(changeToScene);
        // The scene loads in the background but stays inactive until ChangeSceneFromVideo hands
        // this operation to the screen changer.
        loadScene.allowSceneActivation = false;
    }
}
