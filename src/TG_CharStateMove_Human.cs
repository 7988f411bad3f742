/*
 * Drives a human character's movement. On start it requests a path toward the nearest level
 * object, or to a random waypoint if there is none. UpdateState then runs whichever step
 * updateFunction points at: it waits for the path request to finish, then follows waypoints.
 * Meanwhile CheckSurrounding rescans for characters every half second and can send the character
 * into a curious, flee, attack or idle response. When the path runs out, control passes to the
 * level object's interaction state or to idle.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "NewCharSate", menuName = "CharState/TG_CharStateMove_Human", order = 1)]
public class TG_CharStateMove_Human : TG_CharStateMove
{
    public delegate void UpdateFunction(float elapsedTime);
    private float initCounter;
    private float counter;

    public TG_CharStateCurious stateCurious;

    public UpdateFunction updateFunction;

    public override void StartState(TG_CharacterBase chara)
    {
        chara.myAnimator.SetBool("isMoving", true);

        base.StartState(chara);

        // Scan timer in seconds: counter counts down to zero, and initCounter is the period added
        // back each time it does.
        initCounter = counter = 0.5f;

        if (!character.IsRequestingPath)
        {
            if (character.NearestTargetLevelObject != null)
            {
                character.DoFindPathToNearestTarget();
            }
            else
            {
                character.DoFindRandomMoveWaypoint();
            }
        }

        updateFunction = UpdateWaitingForPath;
    }

    public override void UpdateState(float elapsedTime)
    {
        updateFunction(elapsedTime);
    }

    /// <summary>
    /// Scans for threats even while the path is still being computed, so the character can react
    /// before it starts walking.
    /// </summary>
    void UpdateWaitingForPath(float elapsedTime)
    {
        if (character.IsRequestingPath == false)
        {
            updateFunction = UpdateMove;
        }
        else
        {
            CheckSurrounding(elapsedTime);
        }
    }

    void UpdateMove(float elapsedTime)
    {
        if (character.moveDirection != Vector3.zero)
        {
            character.aimDirection = character.moveDirection;
        }

        // A true result means the state changed or a new path was requested, so this frame's
        // waypoint step is skipped.
        if (CheckSurrounding(elapsedTime))
            return;


        if (character.DoGetNextWaypoint())
        {
            // Panicking near a target moves faster by stretching the time step: 0.02 s becomes
            // 0.026 s of movement.
            if (character.NearestTargetCharacter && character.IsPanic)
            {
                elapsedTime *= 1.3f;
            }

            character.DoMoveToWaypoint(elapsedTime);
        }
        else
        {
            if (character.NearestTargetLevelObject != null)
            {
                TG_CharStateBaseScriptableObject stateInteraction = character.GetStateInteractionToLevelObject(character.NearestTargetLevelObject);
                if (stateInteraction == null)
                {
                    character.ChangeState(character.characterData.GetIdleState, false, true);
                }
                else
                {
                    character.ChangeState(stateInteraction, false, true);
                }
            }
            else
            {
                character.ChangeState(character.characterData.GetIdleState, false, true);
            }
            return;
        }
    }

    /// <summary>
    /// Runs its scan at most once per initCounter period. With 0.1 s frames the counter goes 0.5,
    /// 0.4 … 0.0, scans, then becomes 0.5 again, and any overshoot below zero is kept. Returns true
    /// when the caller should stop its own update for this frame.
    /// </summary>
    protected virtual bool CheckSurrounding(float elapsedTime)
    {
        counter -= elapsedTime;
        if (counter <= 0f)
        {
            counter += initCounter;
            // Captured before the rescan so the flee branch can tell whether the nearest target
            // just changed.
            TG_CharacterBase nearestTarget = character.NearestTargetCharacter;
            TG_CharacterBase target = character.GetAndSetNearestTargetCharacter(true, false);
            if (target)
            {
                if (character.hasNotSeenViolence)
                {
                    character.ChangeState(stateCurious, false, true);
                    return true;
                }

                if (character.CanAttack == false || character.IsPanic)
                {//Flee from enemy
                    // A flee path is only requested when the threat differs from the previous one;
                    // the same threat falls through to the path checks below.
                    if (nearestTarget != target)
                    {
                        character.DoFindFleePath(target.transform.position);
                        return true;
                    }
                }
                else
                {//Attack target
                    
                    float distanceToTarget = character.DoLookAtNearestTarget();
                    if (distanceToTarget <= character.currentAttackState.GetAttackRange())
                    {
                        if (character.currentAttackState.CheckRaycastToTarget(character.NearestTarget.transform, distanceToTarget))
                        {
                            character.ChangeState(character.currentAttackState, false, true);
                            return true;
                        }
                    }
                    else
                    {
                        character.DoFindPathToNearestTarget();
                        return true;
                    }
                }               
            }

            if (character.lastTargetPathfindingPositionIsValid)
            {
                // If the map changed since the last path was computed, the same goal is re-pathed,
                // but false is returned so movement still continues this frame.
                if (character.CheckIfLastMapVersionIsTheNewest() == false)
                {
                    character.DoFindPath(character.lastTargetPathfindingPosition);
                    return false;
                }
            }
            else
            {
                // With no valid goal left, the character goes idle.
                character.ChangeState(character.characterData.GetIdleState, false, true);
                return true;
            }


        }

        return false;
    }

    public override void EndState()
    {
        base.EndState();
    }
}
