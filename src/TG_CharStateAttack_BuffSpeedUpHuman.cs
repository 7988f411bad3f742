/*
 * Speeds up every human within radiusBuff tiles of the caster by statsMultiplier for buffTime,
 * then finishes the attack and returns to idle at once. It ignores the base class's availability
 * and target checks.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "NewCharSate", menuName = "CharState/TG_CharStateAttack_BuffSpeedUpHuman", order = 1)]
public class TG_CharStateAttack_BuffSpeedUpHuman : TG_CharStateAttack
{
    [SerializeField] private float radiusBuff = 1f;
    [SerializeField] private float buffTime = 1f;

    [Range(0f, 10f)] [SerializeField] private float statsMultiplier = 2f;

    protected override void AttackOnStart()
    {
        // Radius in tiles scaled by TILE_SIZE. With a TILE_SIZE of 32, the default radius of 1
        // covers humans up to 32 away by the distance DoLookAt returns.
        float rangeInPixel = radiusBuff * TG_Static.TILE_SIZE;

        foreach (TG_CharacterHuman value in TG_GenericSingleton<TG_GameManager>.Instance.charaManager.humanList)
        {
            if (character.DoLookAt(value.transform) <= rangeInPixel)
            {
                GiftBuff(value);
            }
        }

        character.OnAttackDone();
        ChangeToIdleState();
    }
    public override void UpdateState(float elapsedTime)
    {
        base.UpdateState(elapsedTime);
    }

    protected void GiftBuff(TG_CharacterHuman human)
    {
        TG_GenericSingleton<TG_GameManager>.Instance.buffManager.AddSpeedUp(human, buffTime, statsMultiplier);
    }

    public override float GetAttackRange()
    {
        float rangeInPixel = radiusBuff * TG_Static.TILE_SIZE;
        return (rangeInPixel);
    }
}
