/*
 * Moves a character along random waypoints and, every AttackCooldown seconds of walking, switches
 * to its current attack state whether or not a target is near. Once the path request finishes,
 * UpdateMove counts down the cooldown and refreshes the path every 0.3 s if the map changed. It
 * goes idle when the goal is invalid or the waypoints run out.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TG_CharStateMove_Roaming", menuName = "CharState/TG_CharStateMove_Roaming", order = 1)]
public class TG_CharStateMove_Roaming : TG_CharStateMove
{
    public delegate void UpdateFunction(float elapsedTime);
    public UpdateFunction updateFunction;

    private float initCounter;
    private float counter;
    private float attackCooldownCounter;

    public override void StartState(TG_CharacterBase chara)
    {
        base.StartState(chara);
        character.myAnimator.SetBool("isMoving", true);
        initCounter = counter = 0.3f;
        attackCooldownCounter = character.AttackCooldown;

        if (!character.IsRequestingPath)
        {
            character.DoFindRandomMoveWaypoint();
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

    public void UpdateMove(float elapsedTime)
    {
        if (character.moveDirection != Vector3.zero)
        {
            character.aimDirection = character.moveDirection;
        }

        // The cooldown restarts from AttackCooldown in StartState, so each new move state waits a
        // full cooldown before attacking.
        attackCooldownCounter -= elapsedTime;
        if (attackCooldownCounter <= 0f)
        {
            character.ChangeState(character.currentAttackState, false, true);
            attackCooldownCounter = character.AttackCooldown;
            return;
        }
        else
        {
            counter -= elapsedTime;
            if (counter <= 0)
            {
                // Overshoot is kept, so a counter of -0.05 becomes 0.25.
                counter += initCounter;
                if (character.lastTargetPathfindingPositionIsValid)
                {
                    if (character.CheckIfLastMapVersionIsTheNewest() == false)
                    {
                        character.DoFindPath(character.lastTargetPathfindingPosition);
                    }
                }
                else
                {
                    character.ChangeState(character.characterData.GetIdleState, false, true);
                    return;
                }
            }
        }


        // Unlike the other move states, reaching the end of the path always leads to idle, with no
        // level object interaction.
        if (character.DoGetNextWaypoint())
        {
            character.DoMoveToWaypoint(elapsedTime);
        }
        else
        {
            character.ChangeState(character.characterData.GetIdleState, false, true);
            return;
        }
    }

    public override void EndState()
    {
        base.EndState();
    }
}
