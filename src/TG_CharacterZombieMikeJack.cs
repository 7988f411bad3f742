/*
 * A common zombie that leads a group dance. AddMinion faces each minion down-right and stores it.
 * After the end of a frame, EpicDance runs several rounds in which the leader and every minion
 * face down-left, flip their body scale and flap their arms. Rounds are spaced in real time.
 * Afterwards every dancer returns to idle and the game manager resumes. PlayDanceMusic crossfades
 * the background music to the dance track and marks the panic song as played. Waits use real time,
 * so the dance runs even when Time.timeScale is 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TG_CharacterZombieMikeJack : TG_CharacterZombieCommon
{
	[SerializeField]
	private AudioClip danceMusic;

	[SerializeField]
	private int danceSquenceCount = 4;

	[SerializeField]
	private float danceSquenceDelay = 0.1f;

	[SerializeField]
	private float moveDelay = 0.05f;

	private List<TG_CharacterZombieCommon> minions = new List<TG_CharacterZombieCommon>();

	public void AddMinion(TG_CharacterZombieCommon minion)
	{
		// The minion faces (1, -1, 0), which also becomes its moveDirection, and
		// CheckAimDirection(0) applies it at once.
		minion.aimDirection = Vector3.zero;
		minion.aimDirection.x += 1f;
		minion.aimDirection.y -= 1f;
		minion.moveDirection = minion.aimDirection;
		minion.CheckAimDirection(0f);
		minions.Add(minion);
	}

	public void EpicDance()
	{
		StartCoroutine(DoEpicDance());
	}

	private IEnumerator DoEpicDance()
	{
		yield return new WaitForEndOfFrame();
		List<TG_CharacterZombieCommon> dancerList = new List<TG_CharacterZombieCommon>();
		dancerList.Add(this);
		dancerList.AddRange(minions);
		// A new round starts every danceSquenceDelay without waiting for the last one. Each
		// DanceSequence lasts 4 * moveDelay (0.2 s by default), so rounds overlap at the 0.1 s
		// default. Each round flips every body once, so an odd count leaves dancers mirrored.
		for (int dance = 0; dance < danceSquenceCount; dance++)
		{
			for (int a = 0; a < dancerList.Count; a++)
			{
				dancerList[a].aimDirection = Vector3.zero;
				dancerList[a].aimDirection.x -= 1f;
				dancerList[a].aimDirection.y -= 1f;
				dancerList[a].moveDirection = dancerList[a].aimDirection;
				dancerList[a].CheckAimDirection(0f);
				Transform bodyTransform = dancerList[a].transform;
				Transform leftArmTransform = dancerList[a].armLeftRenderer.transform;
				Transform rightArmTransform = dancerList[a].armRightRenderer.transform;
				StartCoroutine(DanceSequence(bodyTransform, leftArmTransform, rightArmTransform));
			}
			yield return new WaitForSecondsRealtime(danceSquenceDelay);
		}
		for (int b = 0; b < dancerList.Count; b++)
		{
			// Idle is set after the last round's delay, while that round's sequences may still be
			// moving arms.
			dancerList[b].ChangeState(dancerList[b].characterData.GetIdleState, false, true);
		}
		TG_GenericSingleton<TG_GameManager>.Instance.ResumeGame();
	}

	public void PlayDanceMusic()
	{
		List<AudioClip> clips = new List<AudioClip>();
		clips.Add(danceMusic);
		TG_GenericSingleton<TG_AudioManager>.Instance.CrossFadeBgm(0f, 0f, true, true, clips);
		TG_GenericSingleton<TG_GameManager>.Instance.panicSongPlayed = true;
	}

	private IEnumerator DanceSequence(Transform bodyTransform, Transform leftArmTransform, Transform rightArmTransform)
	{
		FlipDanceDirection(bodyTransform);
		yield return new WaitForSecondsRealtime(moveDelay);
		yield return StartCoroutine(MakeArmDancing(leftArmTransform, rightArmTransform));
		yield return new WaitForSecondsRealtime(moveDelay * 0.5f);
		yield return StartCoroutine(MakeArmDancing(leftArmTransform, rightArmTransform));
		yield return new WaitForSecondsRealtime(moveDelay);
	}

	/// <summary>
	/// Negating x scale mirrors the whole character; two calls restore it.
	/// </summary>
	private void FlipDanceDirection(Transform bodyTransform)
	{
		Vector3 localScale = bodyTransform.localScale;
		localScale.x *= -1f;
		bodyTransform.localScale = localScale;
	}

	private IEnumerator MakeArmDancing(Transform leftArmTransform, Transform rightArmTransform)
	{
		// Each flap has three steps of a quarter moveDelay, 0.0125 s at the default 0.05.
		float handMoveDuration = moveDelay * 0.25f;
		leftArmTransform.localRotation = Quaternion.Euler(0f, 0f, -25f);
		rightArmTransform.localRotation = Quaternion.Euler(0f, 0f, -25f);
		yield return new WaitForSecondsRealtime(handMoveDuration);
		// The middle pose spreads the arms to opposite angles; the first and last poses tilt both
		// arms the same way.
		leftArmTransform.localRotation = Quaternion.Euler(0f, 0f, -45f);
		rightArmTransform.localRotation = Quaternion.Euler(0f, 0f, 45f);
		yield return new WaitForSecondsRealtime(handMoveDuration);
		leftArmTransform.localRotation = Quaternion.Euler(0f, 0f, -25f);
		rightArmTransform.localRotation = Quaternion.Euler(0f, 0f, -25f);
		yield return new WaitForSecondsRealtime(handMoveDuration);
	}
}
