/*
 * Moves a zombie toward the nearest level object or character, or to a random waypoint if it has
 * neither, and attacks a target that is in range with a clear line. UpdateState calls
 * updateFunction, which waits for the path request and then walks. Every 0.3 s the walk step
 * rescans through GetAndSetEnemy, which subclasses override to change the search. An optional walk
 * particle is attached under the character on start.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TG_CharStateMove_Zombie", menuName = "CharState/TG_CharStateMove_Zombie", order = 1)]
public class TG_CharStateMove_Zombie : TG_CharStateMove
{
    public delegate void UpdateFunction(float elapsedTime);
    private float initCounter;
    private float counter;

    public UpdateFunction updateFunction;

    [SerializeField]
    private GameObject walkEffectParticlePrefab;

    private GameObject walkPrticle;

    public override void StartState(TG_CharacterBase chara)
    {
        base.StartState(chara);
        character.myAnimator.SetBool("isMoving", true);
        initCounter = counter = 0.3f;

        if (!character.IsRequestingPath)
        {
            if (character.NearestTargetLevelObject != null || character.NearestTargetCharacter != null)
            {
                character.DoFindPathToNearestTarget();
            }
            else
            {
                character.DoFindRandomMoveWaypoint();
            }
        }
        
        //Walk Particle Effect
        if (walkEffectParticlePrefab != null)
        {
            // The particle is created once per asset instance and reused on later starts of this
            // state; EndState leaves it in place.
            if (walkPrticle == null)
            {
                walkPrticle = Instantiate(walkEffectParticlePrefab, character.transform);
                walkPrticle.transform.localPosition = new Vector3(0f, 0.05f, -0.1f);
            }
        }

        updateFunction = UpdateWaitingForPath;
    }

    public override void UpdateState(float elapsedTime)
    {
        updateFunction(elapsedTime);
    }

    void UpdateWaitingForPath(float elapsedTime)
    {
        if (character.IsRequestingPath == false)
        {
            updateFunction = UpdateMove;
        }
    }

    void UpdateMove(float elapsedTime)
    {
        if (character.moveDirection != Vector3.zero)
        {
            character.aimDirection = character.moveDirection;
        }

        counter -= elapsedTime;
        // Rescans every 0.3 s, carrying any overshoot below zero into the next period.
        if (counter <= 0f)
        {
            counter += initCounter;

            TG_CharacterBase nearestTarget = GetAndSetEnemy();
            if (nearestTarget)
            {
                float distanceToTarget = character.DoLookAtNearestTarget();
                if (distanceToTarget <= character.currentAttackState.GetAttackRange())
                {
                    // When the target is in range but the raycast check fails, the zombie keeps
                    // pathing toward it instead of attacking.
                    if (character.currentAttackState.CheckRaycastToTarget(character.NearestTarget.transform, distanceToTarget))
                    {
                        character.ChangeState(character.currentAttackState, false, true);
                        return;
                    }
                    else
                    {
                        character.DoFindPathToNearestTarget();
                    }
                }
                else
                {
                    character.DoFindPathToNearestTarget();
                }
            }
            else if (character.lastTargetPathfindingPositionIsValid)
            {
                if (character.CheckIfLastMapVersionIsTheNewest() == false)
                {
                    character.DoFindPath(character.lastTargetPathfindingPosition);
                }
            }
            else
            {
                // No enemy and no valid goal ends the move.
                character.ChangeState(character.characterData.GetIdleState, false, true);
                return;
            }
        }


        if (character.DoGetNextWaypoint())
        {
            character.DoMoveToWaypoint(elapsedTime);
        }
        else
        {
            // Reaching the end of the path hands over to the level object's interaction state when
            // there is one, and otherwise to idle.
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


    public override void EndState()
    {
        base.EndState();
    }

    /// <summary>
    /// Passes false as the second argument; the sonar variant overrides this with true.
    /// </summary>
    protected virtual TG_CharacterBase GetAndSetEnemy()
    {
        TG_CharacterBase nearestTarget = character.GetAndSetNearestTargetCharacter(true, false);
        return nearestTarget;
    }
}
