/*
 * Zombie-side debuff that slows every human within radiusBuff tiles for buffTime, with
 * statsMultiplier limited to 0..1. One area particle effect is parented to the caster, with its
 * shape radius matched to the debuff radius. Each slowed human also gets a short effect of its
 * own, which destroys itself. EndState schedules the area effect for removal after buffTime.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "NewCharSate", menuName = "CharState/TG_CharStateAttack_BuffSpeedDownHuman", order = 1)]
public class TG_CharStateAttack_BuffSpeedDownHuman : TG_CharStateAttack_ZombieNormal
{
    [SerializeField] GameObject particleAreaEffectPrefab;
    [SerializeField] GameObject particleEffectPrefab;
    GameObject particle;

    [SerializeField] private float radiusBuff = 1f;
    [SerializeField] private float buffTime = 1f;

    [Range(0f, 1f)] [SerializeField] private float statsMultiplier = 0.5f;

    [SerializeField] float delayDestroyTime = 0.5f;

    protected override void AttackOnStart()
    {
        float rangeInPixel = radiusBuff * TG_Static.TILE_SIZE;

        // The area effect is created only when the field holds no live one, so repeated attacks
        // reuse it.
        if (particleAreaEffectPrefab != null && particle == null)
        {
            particle = GameObject.Instantiate(particleAreaEffectPrefab, character.transform);
            var particleShape = particle.GetComponent<ParticleSystem>().shape;
            // The shape radius is set to the same scaled range used for the distance check.
            particleShape.radius = rangeInPixel;
        }

        foreach (TG_CharacterHuman value in TG_GenericSingleton<TG_GameManager>.Instance.charaManager.humanList)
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

    void GiftDeBuff(TG_CharacterHuman human)
    {
        TG_GenericSingleton<TG_GameManager>.Instance.buffManager.AddSpeedDown(human, buffTime, statsMultiplier);
        if (particleEffectPrefab != null)
        {
            // This local shadows the field. The per-human effect is destroyed after the prefab's
            // main duration plus delayDestroyTime.
            var particle = GameObject.Instantiate(particleEffectPrefab, human.transform);
            GameObject.Destroy(particle, particleEffectPrefab.GetComponent<ParticleSystem>().main.duration + delayDestroyTime);
        }
    }

    public override float GetAttackRange()
    {
        float rangeInPixel = radiusBuff * TG_Static.TILE_SIZE;
        return (rangeInPixel);
    }

    public override void EndState()
    {
        base.EndState();
        if (particle != null)
        {
            // Removal of the area effect waits buffTime seconds.
            GameObject.Destroy(particle, buffTime);
        }
    }
}
