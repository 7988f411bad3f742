/*
 * Animation-driven fireball attack. Entering the state runs the default AttackOnStart, and the
 * bullet is spawned later, on the frame the attack animation reports a hit. Each hit flag is read
 * and reset in one call, so one flag gives one bullet. The state goes idle once the character is
 * neither animating nor attacking, and EndState closes an attack that was cut off.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "TG_CharStateAttack_FireballFrame", menuName = "CharState/TG_CharStateAttack_FireballFrame", order = 1)]
public class TG_CharStateAttack_FireballFrame : TG_CharStateAttack
{
    [SerializeField] private float bulletSpeed;
    [SerializeField] private float attackRange;

    public override void UpdateState(float elapsedTime)
    {
        // UpdateState does not call the base version; animation speed is refreshed before the hit
        // check on every update.
        UpdateAnimationSpeed();

        if (character.GetAndResetIsAttackAnimationHit())
        {
            // OnAttackDone still runs when the target or caster transform is gone, so the attack
            // ends without a bullet.
            if (character.nearestTargetTransform != null && character.transform != null)
            {
                Quaternion attackRotation = Quaternion.FromToRotation(Vector3.up, character.nearestTargetTransform.position - character.transform.position);

                List<string> attackIgnoreTag = new List<string>();
                attackIgnoreTag.Add("human");

                TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnBullet(character.characterName, TG_BulletController.Type.Fireball, character.transform.position, attackRotation, bulletSpeed, 0, character.AttackDamage, 0, attackIgnoreTag, character.NearestTarget.transform.position);
            }

            character.OnAttackDone();
        }


        // Both flags must be false before leaving, so idle waits for the attack animation to
        // finish.
        if (!character.isAnimating && !character.isAttacking)
        {
            ChangeToIdleState();
        }
    }

    public override void EndState()
    {
        // An attack cut off mid-animation is closed with OnAttackDone before the base cleanup
        // runs.
        if (character.isAnimating)
        {
            character.OnAttackDone();
        }
        base.EndState();
    }

    public override float GetAttackRange()
    {
        float rangeInPixel = attackRange * TG_Static.TILE_SIZE;
        return (rangeInPixel);
    }


    /// <summary>
    /// Same 0.15 by 0.15 box cast as the instant fireball: only a first hit tagged "wall" blocks
    /// the shot.
    /// </summary>
    public override bool CheckRaycastToTarget(Transform nearestTargetTransform, float distance)
    {
        Vector2 direction = (nearestTargetTransform.position - character.transform.position).normalized;
        Vector2 box = new Vector2(0.15f, 0.15f);
        RaycastHit2D hit = Physics2D.BoxCast(character.transform.position, box, 0, direction, distance, TG_Static.LAYER_OBSTACLE_WALL);
        if (hit.collider != null)
        {
            if (hit.collider.tag == "wall")
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return true;
        }
    }
}
