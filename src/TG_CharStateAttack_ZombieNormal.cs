/*
 * Zombie attack state. When the animation reports a hit, it damages the nearest living target and
 * ends the attack animation. Once the character is neither animating nor attacking, it returns to
 * idle.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TG_CharStateAttack_ZombieNormal", menuName = "CharState/TG_CharStateAttack_ZombieNormal", order = 1)]
public class TG_CharStateAttack_ZombieNormal : TG_CharStateAttack
{
    protected TG_CharacterZombie characterZombie;

    protected override void AttackOnStart()
    {
        characterZombie = (TG_CharacterZombie)character;
        base.AttackOnStart();
    }

    public override void UpdateState(float elapsedTime)
    {
        UpdateAnimationSpeed();
        // Reading the hit flag also clears it, so each reported hit deals damage once.
        if (character.GetAndResetIsAttackAnimationHit())
        {
            TG_AttackableObject target = character.NearestTarget;
            if (target != null && !target.isDead)
            {
                DamageEnemy();
            }
            character.AnimateEndAttack();
        }

        if (!character.isAnimating && !character.isAttacking)
        {
            ChangeToIdleState();
        }
    }

    public virtual void DamageEnemy()
    {
        // Casts again so the method works even when called before AttackOnStart has set the field.
        characterZombie = (TG_CharacterZombie)character;
        character.NearestTarget.Damage(character.AttackDamage, characterZombie.InfectionPower, null, character.characterName);
    }
}
