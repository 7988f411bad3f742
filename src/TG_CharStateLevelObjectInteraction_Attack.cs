/*
 * Makes a character attack a level object. It keeps hitting while the object is alive, in attack
 * range and reachable by raycast, and returns to idle, clearing the target, once any of these
 * fails. Only a character that cannot attack or is panicking leaves at once; the other exits wait
 * until it is no longer animating.
 */
using UnityEngine;

public class TG_CharStateLevelObjectInteraction_Attack : TG_CharStateLevelObjectInteraction
{
	protected float initCounter;
	protected float counter;

	public override void StartState(TG_CharacterBase chara)
	{
		// Registers the interaction with a timer of 3 instead of the default 50.
		InitStateInteraction(chara, chara.NearestTargetLevelObject.gameObject.name, 3);
		initCounter = counter = 1f;
		character.myAnimator.SetBool("isMoving", false);
	}
	public override void UpdateState(float elapsedTime)
	{
		// The animator runs at double speed when fast-forward is on but not done through the time
		// scale, and at normal speed otherwise.
		if (TG_GenericSingleton<TG_GameManager>.Instance.fastForward &&
		    !TG_GenericSingleton<TG_GameManager>.Instance.useTimeScaleToFastForward)
		{
			character.myAnimator.speed = 2f;
		}
		else
		{
			character.myAnimator.speed = 1f;
		}
		var nearestTargetLevelObject = character.NearestTargetLevelObject;
		if (nearestTargetLevelObject && !nearestTargetLevelObject.isDead)
		{
			if (character.CanAttack == false || character.IsPanic)
			{
				character.ChangeState(character.characterData.GetIdleState, false, true);
				character.ResetNearestTargetLevelObject();
				return;
			}
			else
			{
				var distance = character.DoLookAtNearestTarget();
				if (distance <= character.currentAttackState.GetAttackRange())
				{
					if (character.currentAttackState.CheckRaycastToTarget(nearestTargetLevelObject.transform, distance))
					{
						character.DoAttackNearestTarget();
					}
					else
					{
						if (!character.isAnimating)
						{
							character.ChangeState(character.characterData.GetIdleState, false, true);
							character.ResetNearestTargetLevelObject();
							return;
						}
					}
				}
				else
				{
					if (!character.isAnimating)
					{
						character.ChangeState(character.characterData.GetIdleState, false, true);
						character.ResetNearestTargetLevelObject();
						return;
					}
				}
			}
		}
		else
		{
			if (!character.isAnimating)
			{
				character.ChangeState(character.characterData.GetIdleState, false, true);
				character.ResetNearestTargetLevelObject();
				return;
			}
		}
	}
}
