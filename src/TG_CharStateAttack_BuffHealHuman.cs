/*
 * Heals every human within radiusBuff tiles by passing statsMultiplier to the buff manager's
 * AddHeal, then ends the attack and returns to idle at once. No duration is passed, unlike the
 * timed buffs.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "NewCharSate", menuName = "CharState/TG_CharStateAttack_BuffHealHuman", order = 1)]
public class TG_CharStateAttack_BuffHealHuman : TG_CharStateAttack
{
    [SerializeField] private float radiusBuff = 1f;

    [Range(0f, 10f)] [SerializeField] private float statsMultiplier = 0.5f;

    protected override void AttackOnStart()
    {
        Heal();
        character.OnAttackDone();
        ChangeToIdleState();
    }

    private void Heal()
    {
        float rangeInPixel = radiusBuff * TG_Static.TILE_SIZE;

        foreach (TG_CharacterHuman value in TG_GenericSingleton<TG_GameManager>.Instance.charaManager.humanList)
        {
            if (character.DoLookAt(value.transform) <= rangeInPixel)
            {
                TG_GenericSingleton<TG_GameManager>.Instance.buffManager.AddHeal(value, statsMultiplier);
            }
        }
    }
    
    /// <summary>
    /// Reports the heal radius, scaled by TILE_SIZE, as this state's attack range.
    /// </summary>
    public override float GetAttackRange()
    {
        float rangeInPixel = radiusBuff * TG_Static.TILE_SIZE;
        return (rangeInPixel);
    }
}
