/*
 * A zombie built from separate body, head and two arm sprites. Each default update sways both arms
 * sideways on a sine wave, with the right arm's phase running backwards. It also changes arm
 * sprites on a timer and refreshes the head: a back sprite when aiming up, otherwise a random
 * front sprite changed every interval. CheckAimDirection turns armParent toward the aim, mirrors
 * body and head, and reorders the parts so the arms draw over the body when facing down and under
 * it when facing up. InitLabAnim reuses the arm and head motion as a display loop. Attacks swing
 * both arms with tweens and report the hit when done.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class TG_CharacterZombieCommon : TG_CharacterZombie
{
	[Header("Arm Movement")]
	[SerializeField]
	[Range(0f, 500f)]
	private float armMoveSpeed;

	[SerializeField]
	[Range(0f, 0.1f)]
	private float armMoveDistance;

	[SerializeField]
	[Range(0f, 1f)]
	private float initArmCounter;

	/// <summary>
	/// Shared by both arms. The two RandomizeArmMovement calls per update drain it twice as fast,
	/// and each expiry changes the sprite only of the arm whose call crossed zero.
	/// </summary>
	private float armCounter;

	/// <summary>
	/// Running sway angles in degrees, one per arm; they are never wrapped.
	/// </summary>
	private float currDegLeft;

	private float currDegRight;

	private Vector3 armPosLeftStart;

	private Vector3 armPosRightStart;

	[Header("Head Effect")]
	[SerializeField]
	private float initHeadChangeInterval = 0.2f;

	private float headCounter;

	private int headSpriteIndex;

	[Header("Body Parts")]
	[SerializeField]
	private Transform armLeft;

	[SerializeField]
	private Transform armRight;

	public Transform armParent;

	[Header("Renderers")]
	public SpriteRenderer bodyRenderer;

	public SpriteRenderer headRenderer;

	public SpriteRenderer armLeftRenderer;

	public SpriteRenderer armRightRenderer;

	public SpriteRenderer shadowRenderer;

	private bool labArmPositionInitialized;

	protected void BlackifySprite()
	{
		bodyRenderer.color = Color.black;
		headRenderer.color = Color.black;
		armLeftRenderer.color = Color.black;
		armRightRenderer.color = Color.black;
	}

	protected void RestoreSpriteColor()
	{
		bodyRenderer.color = Color.white;
		headRenderer.color = Color.white;
		armLeftRenderer.color = Color.white;
		armRightRenderer.color = Color.white;
	}

	protected virtual void UpdateHead(float elapsedTime)
	{
		// Aiming up shows the back of the head and keeps the timer full. Turning back down shows
		// the last front sprite for a full interval.
		if (aimDirection.y > 0f)
		{
			headRenderer.sprite = zombieData.headBackNormalSprite;
			headCounter = initHeadChangeInterval;
		}
		else
		{
			headCounter -= elapsedTime;
			if (headCounter <= 0f)
			{
				headCounter = initHeadChangeInterval;
				// headSpriteIndex is kept between updates and indexes headFrontNormalSprites, so
				// it must stay below that array's length.
				headSpriteIndex = Random.Range(0, zombieData.headFrontNormalSprites.Length);
			}
			headRenderer.sprite = zombieData.headFrontNormalSprites[headSpriteIndex];
		}
		myAnimator.SetFloat("inputY", aimDirection.y);
	}

	private void RandomizeArmMovement(SpriteRenderer arm, Vector3 startPos, ref float deg, float elapsedTime)
	{
		// elapsedTime may be negative: the right arm gets -elapsedTime, so its angle falls and sin
		// makes it sway mirrored to the left arm. A speed of 360 gives one full cycle per second.
		deg += elapsedTime * armMoveSpeed;
		float radians = Mathf.Deg2Rad * deg;
		Vector3 localPosition = arm.transform.localPosition;
		// Only x moves, within armMoveDistance either side of the start x.
		localPosition.x = startPos.x + Mathf.Sin(radians) * armMoveDistance;
		arm.transform.localPosition = localPosition;
		// Abs keeps the timer counting down for the right arm's negative time.
		armCounter -= Mathf.Abs(elapsedTime);
		if (armCounter <= 0f)
		{
			armCounter = initArmCounter;
			arm.sprite = zombieData.armSpriteFrames[Random.Range(0, zombieData.armSpriteFrames.Length)];
		}
	}

	public override void Init(bool runSpawnState = true)
	{
		base.Init(runSpawnState);
		armCounter = initArmCounter;
		headCounter = initHeadChangeInterval;
		// Start positions are captured before any sway and serve as the centers of the sine
		// offsets.
		armPosLeftStart = armLeft.localPosition;
		armPosRightStart = armRight.localPosition;
		armLeftRenderer.sprite = zombieData.armSpriteFrames[0];
		armRightRenderer.sprite = zombieData.armSpriteFrames[0];
	}

	public override void InitLabAnim(bool isLocked)
	{
		// Sets up only the animator, counters and sprites for the lab display, leaving an empty
		// state dictionary.
		zombieData = (TG_SO_ZombieData)characterData;
		if (myAnimator == null)
		{
			myAnimator = GetComponent<Animator>();
		}
		myAnimator.runtimeAnimatorController = characterData.charaAnimatorController;
		currentState = null;
		stateDictionary = new Dictionary<string, TG_CharStateBaseScriptableObject>();
		myAnimator.SetBool("isMoving", value: true);
		armCounter = initArmCounter;
		headCounter = initHeadChangeInterval;
		// Start positions are captured only on the first call. Each arm's x is then put back to
		// that start, even if it was left mid-sway.
		if (!labArmPositionInitialized)
		{
			labArmPositionInitialized = true;
			armPosLeftStart = armLeftRenderer.transform.localPosition;
			armPosRightStart = armRightRenderer.transform.localPosition;
		}
		Vector3 leftArmPosition = armLeftRenderer.transform.localPosition;
		leftArmPosition.x = armPosLeftStart.x;
		armLeftRenderer.transform.localPosition = leftArmPosition;
		Vector3 rightArmPosition = armRightRenderer.transform.localPosition;
		rightArmPosition.x = armPosRightStart.x;
		armRightRenderer.transform.localPosition = rightArmPosition;
		armLeftRenderer.sprite = zombieData.armSpriteFrames[0];
		armRightRenderer.sprite = zombieData.armSpriteFrames[0];
		// Uses the last chosen headSpriteIndex, which is 0 before any pick.
		headRenderer.sprite = zombieData.headFrontNormalSprites[headSpriteIndex];
		currDegLeft = 0f;
		currDegRight = 0f;
		// LabAnimUpdate, unlike UpdateDefault, does not call the base update, so the lifespan is
		// not drained in this loop.
		updateFunction = LabAnimUpdate;
		if (isLocked)
		{
			BlackifySprite();
		}
		else
		{
			RestoreSpriteColor();
		}
	}

	public bool LabAnimUpdate(float elapsedTime)
	{
		RandomizeArmMovement(armLeftRenderer, armPosLeftStart, ref currDegLeft, elapsedTime);
		RandomizeArmMovement(armRightRenderer, armPosRightStart, ref currDegRight, 0f - elapsedTime);
		UpdateHead(elapsedTime);
		return true;
	}

	protected override bool UpdateDefault(float elapsedTime)
	{
		// The base result is ignored, so the arms and head still animate on a frame where the base
		// update has called Die.
		base.UpdateDefault(elapsedTime);
		RandomizeArmMovement(armLeftRenderer, armPosLeftStart, ref currDegLeft, elapsedTime);
		RandomizeArmMovement(armRightRenderer, armPosRightStart, ref currDegRight, 0f - elapsedTime);
		UpdateHead(elapsedTime);
		return true;
	}

	protected override IEnumerator DoAttack(TG_AttackableObject target, bool isTargetingCharacter)
	{
		// Both arm tweens last 0.1 s. Only the left one is awaited, and because the durations
		// match, both finish together before OnAttackHit.
		armRightRenderer.transform.DOLocalRotate(new Vector3(0f, 0f, 45f), 0.1f);
		yield return armLeftRenderer.transform.DOLocalRotate(new Vector3(0f, 0f, -45f), 0.1f).WaitForCompletion();
		OnAttackHit();
	}

	public override void AnimateEndAttack()
	{
		OnAttackDone();
		// Arm angles are reset only after OnAttackDone has run.
		armLeftRenderer.transform.localEulerAngles = Vector3.zero;
		armRightRenderer.transform.localEulerAngles = Vector3.zero;
	}

	protected override void AdjustHeight()
	{
		base.AdjustHeight();
		headRenderer.transform.rotation = adjustedRotation;
		headRenderer.transform.localScale = adjustedScale;
		bodyRenderer.transform.rotation = adjustedRotation;
		bodyRenderer.transform.localScale = adjustedScale;
	}

	public override void CheckAimDirection(float elapsedTime)
	{
		base.CheckAimDirection(elapsedTime);
		aimDirection.z = -10f;
		// The fixed z of -10 enters the look direction, and the line below adds 90 degrees to the
		// resulting z angle.
		armParent.localRotation = Quaternion.LookRotation(-aimDirection, Vector3.forward);
		armParent.localEulerAngles = new Vector3(0f, 0f, armParent.localEulerAngles.z + 90f);
		if (aimDirection.x >= 0f)
		{
			bodyRenderer.flipX = false;
			headRenderer.flipX = false;
		}
		else
		{
			bodyRenderer.flipX = true;
			headRenderer.flipX = true;
		}
		int zIndex = TG_MapManager.ConvertPosYToZIndex(base.transform.localPosition.y);
		// Facing down, the head and arms draw over the body. Facing up, the body at 4 covers the
		// head and both arms, with the left arm lowest.
		if (aimDirection.y <= 0f)
		{
			headRenderer.sortingOrder = 4 + zIndex;
			armLeftRenderer.sortingOrder = 3 + zIndex;
			armRightRenderer.sortingOrder = 2 + zIndex;
			bodyRenderer.sortingOrder = 1 + zIndex;
			shadowRenderer.sortingOrder = zIndex;
		}
		else
		{
			headRenderer.sortingOrder = 3 + zIndex;
			armLeftRenderer.sortingOrder = 1 + zIndex;
			armRightRenderer.sortingOrder = 2 + zIndex;
			bodyRenderer.sortingOrder = 4 + zIndex;
			shadowRenderer.sortingOrder = zIndex;
		}
	}

	protected override void AimMouseInput(float elapsedTime)
	{
		// Aim is measured from armParent rather than the body; CheckAimDirection later overwrites
		// z.
		Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		aimDirection = position - armParent.position;
	}
}
