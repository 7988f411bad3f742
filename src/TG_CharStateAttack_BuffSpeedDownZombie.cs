/*
 * Slows every zombie within radiusBuff tiles of the caster through the buff manager, using
 * statsMultiplier limited to 0..1 and lasting buffTime. It then finishes the attack and goes idle
 * in the same call, without the base targeting checks.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "NewCharSate", menuName = "CharState/TG_CharStateAttack_BuffSpeedDownZombie", order = 1)]
public class TG_CharStateAttack_BuffSpeedDownZombie : TG_CharStateAttack
{
    [SerializeField] private float radiusBuff = 1f;
    [SerializeField] private float buffTime = 1f;

    [Range(0f, 1f)] [SerializeField] private float statsMultiplier = 0.5f;

    protected override void AttackOnStart()
    {
        // Radius in tiles scaled by TILE_SIZE. With a TILE_SIZE of 32, a radiusBuff of 2 reaches
        // zombies up to 64 away by the distance DoLookAt returns.
        float rangeInPixel = radiusBuff * TG_Static.TILE_SIZE;

        foreach (TG_CharacterZombie value in TG_GenericSingleton<TG_GameManager>.Instance.charaManager.zombieList)
        {
            if (character.DoLookAt(value.transform) <= rangeInPixel)
            {
                GiftDeBuff(value);
            }
        }

        character.OnAttackDone();
        ChangeToIdleState();
    }
    public override void UpdateState(float elapsedTime)
    {
        base.UpdateState(elapsedTime);
    }
    
    void GiftDeBuff(TG_CharacterZombie zombie)
    {
        TG_GenericSingleton<TG_GameManager>.Instance.buffManager.AddSpeedDown(zombie, buffTime, statsMultiplier);
    }

    public override float GetAttackRange()
    {
        float rangeInPixel = radiusBuff * TG_Static.TILE_SIZE;
        return (rangeInPixel);
    }
}
