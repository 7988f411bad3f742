/*
 * Runs a human's attack as a state. AttackOnStart turns the character toward its nearest target
 * and starts an attack only when the target is in range and, for a ranged weapon, not behind a
 * wall; otherwise the character returns to idle. UpdateState waits for the animation's hit signal,
 * fires the weapon once per signal, and returns to idle once animation and attack have both
 * stopped. characterHuman is cached in AttackOnStart, so UpdateState depends on AttackOnStart
 * having run first.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TG_CharStateAttack_HumanNormal", menuName = "CharState/TG_CharStateAttack_HumanNormal", order = 1)]
public class TG_CharStateAttack_HumanNormal : TG_CharStateAttack {
	protected TG_CharacterHumanCommon characterHuman;

	protected override void AttackOnStart () {
		characterHuman = (TG_CharacterHumanCommon)character;
		Vector3 direction = character.nearestTargetTransform.position - character.transform.position;
		character.moveDirection = direction;
		character.aimDirection = direction;
		bool isAnimating = false;
		if (character.AvaiableToAttack ()) {
            TG_CharacterBase nearestTarget = character.GetAndSetNearestTargetCharacter(true, false);
            if (nearestTarget || character.NearestTargetLevelObject)
            {
                // Here the state is left through ChangeState and the method returns early, so the
                // idle fallback at the end is skipped.
                if (!character.CanAttack || character.IsPanic) {
                    character.ChangeState(character.characterData.GetIdleState, false, true);
                    return;
                }
                float distance = character.DoLookAtNearestTarget();
                if (distance <= character.currentAttackState.GetAttackRange()) {
					// Only a non-melee weapon needs a clear line to the target; a melee weapon, or
					// no weapon at all, attacks directly.
					if (characterHuman.weapon && !characterHuman.weapon.isMeele) {
						if (CheckRaycastToTarget(character.NearestTarget.transform, distance)) {
							if (character.DoAttackNearestTarget ()) {
								isAnimating = true;
							}
						}
					} else {
						if (character.DoAttackNearestTarget ()) {
							isAnimating = true;
						}
					}
				}
			}
		}

		// Reached when any check above failed or DoAttackNearestTarget returned false.
		if (!isAnimating) {
			ChangeToIdleState ();
		}
	}

	public override void UpdateState (float elapsedTime) {
		UpdateAnimationSpeed();
		if(character.IsPanic == true) {
			character.OnAttackDone();		
			ChangeToIdleState();
			return;
		}

		// GetAndResetIsAttackAnimationHit clears the flag as it reads it, so each hit event fires
		// the weapon only once.
		if(characterHuman.GetAndResetIsAttackAnimationHit() && characterHuman.weapon) {
			if(characterHuman.NearestTarget && !characterHuman.NearestTarget.isDead) {
				Vector3 attackDirection = character.nearestTargetTransform.position - character.transform.position;
				// Zeroing z keeps the rotation flat, measured from Vector3.up.
				attackDirection.z = 0;
				Quaternion rot = Quaternion.FromToRotation (Vector3.up, attackDirection);
				characterHuman.weapon.Attack (characterHuman.armRenderer.transform.position, rot, characterHuman.gameObject.name, characterHuman.NearestTarget, null);
				characterHuman.AnimateEndAttack ();
			}
			else {
				ChangeToIdleState ();
				return;
			}
		}

		if(!characterHuman.isAnimating && !characterHuman.isAttacking)
			ChangeToIdleState();
	}

	/// <summary>
	/// Casts a 0.15 by 0.15 box from the character toward the target, as far as distance, on the
	/// obstacle wall layer. Only a collider tagged "wall" blocks the shot; any other hit, or no
	/// hit, returns true.
	/// </summary>
	public override bool CheckRaycastToTarget(Transform nearestTargetTransform, float distance) {
		Vector2 direction = (nearestTargetTransform.position - character.transform.position).normalized;
		Vector2 raySize = new Vector2(0.15f, 0.15f);
		RaycastHit2D raycastHit = Physics2D.BoxCast (character.transform.position, raySize, 0, direction, distance, TG_Static.LAYER_OBSTACLE_WALL);
		if (raycastHit.collider != null) {
			if (raycastHit.collider.tag == "wall") {
				return false;
			} else {
				return true;
			}
		} else {
			return true;
		}
	}
}
