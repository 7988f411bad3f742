/*
 * Zombie move state that requests a path on start like the walking zombie but never steps along
 * it. After the path request finishes, UpdateMove only updates the aim direction and, every 0.3 s,
 * rescans for an enemy and calls DoLookAtNearestTarget on it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TG_CharStateMove_Zombie_Static", menuName = "CharState/TG_CharStateMove_Zombie_Static", order = 1)]
public class TG_CharStateMove_Zombie_Static : TG_CharStateMove
{
    public delegate void UpdateFunction(float elapsedTime);
    private float initCounter;
    private float counter;

    public UpdateFunction updateFunction;

    public override void StartState(TG_CharacterBase chara)
    {
        // Unlike the other move states, no isMoving animator flag is set here.
        base.StartState(chara);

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
        if (counter <= 0f)
        {
            // Overshoot below zero is carried into the next period, as in the other move states.
            counter += initCounter;

            TG_CharacterBase nearestTarget = GetAndSetEnemy();
            if (nearestTarget)
            {
                float distanceToTarget = character.DoLookAtNearestTarget();
                if (distanceToTarget <= character.currentAttackState.GetAttackRange())
                {
                    return;
                }
            }
        }
    }

    public override void EndState()
    {
        base.EndState();
    }

    /// <summary>
    /// Overridable enemy search; the base version passes false as the second argument.
    /// </summary>
    protected virtual TG_CharacterBase GetAndSetEnemy()
    {
        TG_CharacterBase nearestTarget = character.GetAndSetNearestTargetCharacter(true, false);
        return nearestTarget;
    }
}
