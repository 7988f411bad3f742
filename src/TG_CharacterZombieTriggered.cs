/*
 * Swaps a zombie between a normal and a triggered animator by its health ratio, showing a
 * one-second transformation effect on each swap. Every hit runs the check, and below half health
 * every hit also calls BersekerBlood. The swap, the effect and the stat reset happen only when the
 * current controller differs from the target, so they run once per change of mode.
 */
using UnityEngine;

public class TG_CharacterZombieTriggered : TG_CharacterZombieBerserk 
{

	[SerializeField] private RuntimeAnimatorController normalAnimation;
	[SerializeField] private RuntimeAnimatorController triggeredAnimation;
	[SerializeField] private GameObject transformationGfx;
	
	private GameObject spawnedTrasformationGfx;

	protected override void DamageTakenEffect (float healthDamage)
	{
		TransformZombieTrigger (healthDamage);
	}


	private void TransformZombieTrigger (float healthDamage)
	{
		float healthPercent = health / maxHealth;
		// if less than 50% berserk mode
		if (healthPercent < 0.5f) 
		{
			BersekerBlood (healthDamage);
			if (myAnimator.runtimeAnimatorController != triggeredAnimation) 
			{
				TransformGfx ();
				myAnimator.runtimeAnimatorController = triggeredAnimation;
				OnAttackDone ();
			}
		} 
		// if not berserk mode
		else 
		{
			if (myAnimator.runtimeAnimatorController != normalAnimation) 
			{
				TransformGfx ();

				// Leaving berserk restores speed, damage and normal-attack cooldown before
				// swapping back.
				moveSpeed = maxMoveSpeed;
				attackDamage = maxAttackDamage;
				attackNormalCooldownInit = zombieData.initAttackNormalCooldown;

				myAnimator.runtimeAnimatorController = normalAnimation;
				OnAttackDone ();
			}
		}
	}

	private void TransformGfx ()
	{
		if (spawnedTrasformationGfx == null) 
		{
			spawnedTrasformationGfx = Instantiate (transformationGfx);
			spawnedTrasformationGfx.transform.SetParent (transform, false);
		} 
		else 
		{
			spawnedTrasformationGfx.SetActive (true);
		}

		Invoke ("DisableTransformGfx", 1.0f);
	}

	void DisableTransformGfx ()
	{
		spawnedTrasformationGfx.gameObject.SetActive (false);
	}
}
