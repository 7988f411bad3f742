/*
 * A zombie drawn with one sprite renderer on rendererTransform plus a shadow. Its attack only sets
 * isAnimating and fires the animator's attack trigger, then ends a frame later. InitLabAnim sets
 * it up as a display icon: it swaps in labIconMaterial, hides the shadow, clears the state, runs
 * the moving animation and paints the sprite black when locked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TG_CharacterZombieBrute : TG_CharacterZombie
{
	public Transform rendererTransform;

	[HideInInspector]
	public SpriteRenderer spriteRenderer;

	[SerializeField]
	private SpriteRenderer shadowRenderer;

	public Material labIconMaterial;

	public override void Init(bool runSpawnState = true)
	{
		base.Init(runSpawnState);
		// spriteRenderer stays unset until base.Init has returned.
		spriteRenderer = rendererTransform.GetComponent<SpriteRenderer>();
	}

	public override void InitLabAnim(bool isLocked)
	{
		spriteRenderer = rendererTransform.GetComponent<SpriteRenderer>();
		spriteRenderer.material = labIconMaterial;
		shadowRenderer.gameObject.SetActive(value: false);
		zombieData = (TG_SO_ZombieData)characterData;
		if (myAnimator == null)
		{
			myAnimator = GetComponent<Animator>();
		}
		myAnimator.runtimeAnimatorController = characterData.charaAnimatorController;
		currentState = null;
		stateDictionary = new Dictionary<string, TG_CharStateBaseScriptableObject>();
		myAnimator.SetBool("isMoving", value: true);
		if (isLocked)
		{
			// A locked entry shows as a black silhouette in the lab icon.
			spriteRenderer.color = Color.black;
		}
		else if (!isLocked)
		{
			spriteRenderer.color = Color.white;
		}
	}

	protected override void AdjustHeight()
	{
		base.AdjustHeight();
		// The base's adjusted rotation and scale go to the sprite child, not the root.
		rendererTransform.rotation = adjustedRotation;
		rendererTransform.localScale = adjustedScale;
	}

	protected override IEnumerator DoAttack(TG_AttackableObject target, bool isTargetingCharacter)
	{
		isAnimating = true;
		myAnimator.SetTrigger("attack");
		yield return null;
	}

	public override void CheckAimDirection(float elapsedTime)
	{
		base.CheckAimDirection(elapsedTime);
		aimDirection.z = -10f;
		myAnimator.SetFloat("inputY", aimDirection.y);
		// An x of exactly 0 counts as facing right.
		if (aimDirection.x >= 0f)
		{
			spriteRenderer.flipX = false;
		}
		else
		{
			spriteRenderer.flipX = true;
		}
		int zIndex = TG_MapManager.ConvertPosYToZIndex(base.transform.localPosition.y);
		shadowRenderer.sortingOrder = zIndex;
		spriteRenderer.sortingOrder = 1 + zIndex;
	}
}
