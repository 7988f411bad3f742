/*
 * Makes every human within radiusDrop tiles (3 by default) drop a coin, shows one particle effect
 * on the caster, then finishes the attack and goes idle at once. EndState clears the field before
 * scheduling the effect's destruction, so the next attack creates a fresh effect instead of
 * reusing one that is about to be destroyed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TG_CharStateAttack_DropCoin", menuName = "CharState/TG_CharStateAttack_DropCoin", order = 1)]
public class TG_CharStateAttack_DropCoin : TG_CharStateAttack
{
    [SerializeField] private GameObject particleEffectPrefab;
    GameObject particle;
    [SerializeField] float delayDestroyTime;

    [SerializeField] float radiusDrop = 3f;

    protected override void AttackOnStart()
    {
        if (particleEffectPrefab != null && particle == null)
        {
            particle = GameObject.Instantiate(particleEffectPrefab, character.transform);
        }

        // With a TILE_SIZE of 32, the default radiusDrop of 3 reaches humans up to 96 away.
        float rangeInPixel = radiusDrop * TG_Static.TILE_SIZE;

        foreach (TG_CharacterHuman value in TG_GenericSingleton<TG_GameManager>.Instance.charaManager.humanList)
        {
            if (character.DoLookAt(value.transform) <= rangeInPixel)
            {
                value.DropCoin();
            }
        }

        character.OnAttackDone();
        ChangeToIdleState();
    }
    public override void UpdateState(float elapsedTime)
    {
        base.UpdateState(elapsedTime);
    }

    public override float GetAttackRange()
    {
        float rangeInPixel = radiusDrop * TG_Static.TILE_SIZE;
        return (rangeInPixel);
    }

    public override void EndState()
    {
        base.EndState();
        if (particle != null)
        {
            var currentParticle = particle;
            particle = null;
            // Destroyed after the effect's main duration plus delayDestroyTime, so it can finish
            // playing.
            GameObject.Destroy(currentParticle, currentParticle.GetComponent<ParticleSystem>().main.duration + delayDestroyTime);
        }
    }
}
