/*
 * Idle behaviour for characters. While resting it cycles a 3.2 s idle animation and a 3.2 s pause,
 * polls for the nearest target every 0.3 s (or at once when damaged), and starts wandering when
 * its idle timer runs out. A found target leads to the curious state if the character has not seen
 * violence, a flee move if it cannot attack or is panicking, the attack state if it is in range
 * with a clear raycast, and otherwise a move along a path to the target. Everything pauses while a
 * path request is pending.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewCharSate", menuName = "CharState/TG_CharStateIdle", order = 1)]
public class TG_CharStateIdle : TG_CharStateBaseScriptableObject
{
	public TG_CharStateCurious stateCurious;

	/// <summary>
	/// Seconds between target polls. counter counts down to the next poll, and idleTimer counts
	/// down to the end of the rest.
	/// </summary>
	protected float initCounter;
	protected float counter;
	protected float idleTimer;

	private const float initIdleAnimationTimer = 3.2f;
	private const float initRestIdleAnimationTimer = 3.2f;
	private float idleAnimationTimer;
	private float restIdleAnimationTimer;

	public override void StartState(TG_CharacterBase chara)
	{
		chara.myAnimator.SetBool("isMoving", false);
		base.StartState(chara);
		initCounter = 0.3f;
		// The counter starts at zero, so the first update already polls for a target.
		counter = TG_Static.ZERO;
		// Characters with no leader, or whose leader is dead, rest a random time between min and
		// max. Followers end the rest after 0.1 s.
		if (chara.myLeader == null || (chara.myLeader != null && chara.myLeader.IsDead))
		{
			idleTimer = Random.Range(chara.characterData.minIdleTime , chara.characterData.maxIdleTime);
		}
		else
		{
			idleTimer = 0.1f;
		}
		if (chara.hasNotSeenViolence)
		{
			chara.DoIdleAnimation();
		}

		idleAnimationTimer = initIdleAnimationTimer;
		restIdleAnimationTimer = initRestIdleAnimationTimer;
	}
	public override void UpdateState(float elapsedTime)
	{
		if (!character.IsRequestingPath)
		{
			// The idle animation plays for 3.2 s, then pauses for 3.2 s before both timers reset.
			// It restarts only for characters that have not seen violence.
			idleAnimationTimer -= elapsedTime;
			if (idleAnimationTimer < 0)
			{
				character.StopIdleAnimation();
				restIdleAnimationTimer -= elapsedTime;
				if (restIdleAnimationTimer < 0)
				{
					idleAnimationTimer = initIdleAnimationTimer;
					restIdleAnimationTimer = initRestIdleAnimationTimer;
					if (character.hasNotSeenViolence)
					{
						character.DoIdleAnimation();
					}
				}
			}

			counter -= elapsedTime;
			idleTimer -= elapsedTime;
			// Polls when the interval elapses, or at once when damaged. Using += keeps the
			// cadence, e.g. a counter of -0.05 becomes 0.25.
			if (counter <= TG_Static.ZERO || character.isDamaged) 
 			{
 				counter += initCounter;
 				var prevTargetChara = character.NearestTargetCharacter;
 				var nearestTargetCharacter = character.GetAndSetNearestTargetCharacter();
 				if (nearestTargetCharacter)
 				{
                    if (character.hasNotSeenViolence)
                    {
                        character.ChangeState(stateCurious, false, true);
                        return;
                    }

                    // Spotting a target ends any static hold.
                    character.isStatic = false;
                    if (character.CanAttack == false || character.IsPanic)
                    {
                        character.DoFindFleePath(nearestTargetCharacter.transform.position);
						character.ChangeState(character.characterData.GetMoveState, false, true);
						return;
                    }

                    var distance = character.DoLookAtNearestTarget();
                    if (distance <= character.currentAttackState.GetAttackRange())
                    {
                        if (character.currentAttackState.CheckRaycastToTarget(character.nearestTargetTransform,
                            distance))
                        {
                            character.ChangeState(character.currentAttackState, false, true);
                            return;
                        }

                        character.DoFindPathToNearestTarget();
                        character.ChangeState(character.characterData.GetMoveState, false, true);
						return;
                    }
                    else
                    {
                        character.DoFindPathToNearestTarget();
                        character.ChangeState(character.characterData.GetMoveState, false, true);
						return;
                    }
                }
			}
 			else if (idleTimer <= TG_Static.ZERO)
			{
				// Reached only on frames without a poll, once the rest has run out. The same
				// target checks run; with no target, static characters keep idling and recheck on
				// each such frame.
				var prevTargetChara = character.NearestTargetCharacter;
				var nearestTargetCharacter = character.GetAndSetNearestTargetCharacter();
				if (nearestTargetCharacter != null)
				{
					if (character.hasNotSeenViolence)
					{
						character.ChangeState(stateCurious, false, true);
						return;
					}
					if (character.CanAttack == false || character.IsPanic)
					{
						character.DoFindFleePath(nearestTargetCharacter.transform.position);
						character.ChangeState(character.characterData.GetMoveState, false, true);
					}
					else
					{
						var distance = character.DoLookAtNearestTarget();
						if (distance <= character.currentAttackState.GetAttackRange())
						{
							if (character.currentAttackState.CheckRaycastToTarget(nearestTargetCharacter.transform,
								distance))
							{
								character.ChangeState(character.currentAttackState, false, true);
								return;
							}
							else
							{
								character.DoFindPathToNearestTarget();
								character.ChangeState(character.characterData.GetMoveState, false, true);
							}
						}
						else
						{
							character.DoFindPathToNearestTarget();
							character.ChangeState(character.characterData.GetMoveState, false, true);
						}
					}
					character.isStatic = false;
				}
				else if (!character.isStatic)
				{
					// Without a living leader, a found level object is stored as the target before
					// moving, and a random waypoint is chosen if there is none. Followers always
					// take a random waypoint.
					if (character.myLeader == null || (character.myLeader != null && character.myLeader.IsDead))
					{
						var nearestLevelObject = character.GetAndSetNearestLevelObject();
						if (nearestLevelObject != null)
						{
							character.ChangeState(character.characterData.GetMoveState, false, true);
						}
						else
						{
							character.DoFindRandomMoveWaypoint();
							character.ChangeState(character.characterData.GetMoveState, false, true);
						}
					}
					else
					{
						character.DoFindRandomMoveWaypoint();
						character.ChangeState(character.characterData.GetMoveState, false, true);
					}
				}
			}
		}
	}
	public override void EndState()
	{
		// Stops any idle animation on exit, whichever branch caused it.
		character.StopIdleAnimation();
	}
}
