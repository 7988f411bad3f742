/*
 * Plays the publisher clip and then the developer clip, while the idle-trailer scene loads in the
 * background with activation held back. When both clips end, the pending load goes to
 * TG_ChangeScreen to switch scenes. Awake assigns the first clip, and Start launches the
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

[RequireComponent(typeof(VideoPlayer))]
public class TG_SplashScene : MonoBehaviour {
	[SerializeField]
	private VideoClip publisherVideo;
	[SerializeField]
	private VideoClip developerVideo;

	private VideoPlayer videoPlayer;
	
	// Use this for initialization
	void Awake () {
		videoPlayer = GetComponent<VideoPlayer>();
		videoPlayer.clip = publisherVideo;
	}
	
	private void Start()
	{
		StartCoroutine(LoadInitScene());
	}
	
	IEnumerator LoadInitScene()
	{
		AsyncOperation loadScene = SceneManager.LoadSceneAsync(TG_Static.SCENE_IDLE_TRAILER);
		// Holding activation stops the loaded scene from replacing the splash before both videos
		// have played.
		loadScene.allowSceneActivation = false;
		// Rounding the playhead up ends the wait within a second of the clip end. At 9.2 s into a
		// 10 s clip, Ceil gives 10, which is not below 10, so the loop exits.
		while(Mathf.Ceil((float)videoPlayer.time) < videoPlayer.clip.length)
		{
			yield return null;
		}
		
		videoPlayer.Stop();
		videoPlayer.clip = developerVideo;
		videoPlayer.Play();
		
		while(Mathf.Ceil((float)videoPlayer.time) < videoPlayer.clip.length)
		{
			yield return null;
		}
		
		TG_ChangeScreen.Instance.ChangeScreenAsync(loadScene,TG_Static.SCENE_IDLE_TRAILER, false, withTransitionOut: false);
	}
}
