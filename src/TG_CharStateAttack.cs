/*
 * Abstract base for character attack states. Entering the state stops the walk animation and runs
 * AttackOnStart once, and subclasses override it with their own effect. The default attack turns
 * the character toward its nearest target and asks the character's current attack state about
 * range and line of sight. Whenever no attack starts, the character falls back to idle.
 */
using UnityEngine;

public abstract class TG_CharStateAttack : TG_CharStateBaseScriptableObject
{
    public sealed override void StartState(TG_CharacterBase character)
    {
        base.StartState(character);
        character.myAnimator.SetBool("isMoving", false);

        AttackOnStart();
    }

    public virtual void PrepareAttack(TG_CharacterBase character)
    {
        this.character = character;
    }

    protected virtual void AttackOnStart()
    {
        // Reads nearestTargetTransform before any check, so a target transform must already be set
        // when the state starts.
        Vector3 target = character.nearestTargetTransform.position - character.transform.position;
        character.moveDirection = target;
        character.aimDirection = target;

        bool isAttacking = false;
        if (character.AvaiableToAttack())
        {
            var nearestTarget = character.GetAndSetNearestTargetCharacter(true);
            if (nearestTarget || character.NearestTargetLevelObject)
            {
                // A target within reach is still refused while the character cannot attack or is
                // panicking.
                if (!character.CanAttack || character.IsPanic)
                {
                    character.ChangeState(character.characterData.GetIdleState);
                    return;
                }
                
                float distance = character.DoLookAtNearestTarget();

                // Range and line of sight come from currentAttackState, and the distance is the
                // value DoLookAtNearestTarget returns.
                if (distance <= character.currentAttackState.GetAttackRange() && character.currentAttackState.CheckRaycastToTarget(character.nearestTargetTransform, distance))
                {
                    if (character.DoAttackNearestTarget())
                    {
                        isAttacking = true;
                    }
                }
            }
        }

        if (!isAttacking)
        {
            ChangeToIdleState();
        }
    }

    public virtual float GetAttackRange()
    {
        return character.AttackRange;
    }

    protected virtual void ChangeToIdleState()
    {
        // Also clears any targeted level object so that the next target search starts fresh.
        character.ChangeState(character.characterData.GetIdleState);
        character.ResetNearestTargetLevelObject();
    }

    /// <summary>
    /// The default check looks only at range; subclasses may add an obstacle test.
    /// </summary>
    public virtual bool CheckRaycastToTarget(Transform nearestTargetTransform, float distance)
    {
        if (GetAttackRange() >= distance)
        {
            return true;
        }
        return false;
    }
}
