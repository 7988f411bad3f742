/*
 * Makes a zombie's normal attack steal life. After the base damage, the zombie regains
 * lifeStealRatio of its AttackDamage as health and lifeSpanRecoveredRatio of LifeSpanMax as life
 * span, both capped at their maximums. The amount healed is shown on the HP bar, and a particle
 * effect is played at the zombie.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "TG_CharStateAttack_Vampiric", menuName = "CharState/TG_CharStateAttack_Vampiric", order = 1)]
public class TG_CharStateAttack_Vampiric : TG_CharStateAttack_ZombieNormal {
	[SerializeField]
	protected GameObject lifeStealParticlePrefab;
	[SerializeField]
	[Range(0, 1)]
	protected float lifeStealRatio = 0.2f;
	[SerializeField]
	[Range(0, 1)]
	protected float lifeSpanRecoveredRatio = 0.1f;

	public override void DamageEnemy() {
		base.DamageEnemy ();

		// With AttackDamage 25 and ratio 0.2, 25 × 0.2 = 5 health is restored.
		int lifeRecovered = Mathf.RoundToInt (characterZombie.AttackDamage * lifeStealRatio);
		float lifeTmp = characterZombie.CurrentHealth;
		lifeTmp += lifeRecovered;
		if (lifeTmp > characterZombie.MaxHealth) {
			lifeTmp = characterZombie.MaxHealth;
		}
		characterZombie.CurrentHealth = lifeTmp;

		// With LifeSpanMax 60 and ratio 0.1, the life span grows by 6.
		float lifeSpanRecovered = characterZombie.LifeSpanMax * lifeSpanRecoveredRatio;
		float lifeSpanTmp = characterZombie.LifeSpan;
		lifeSpanTmp += lifeSpanRecovered;
		if (lifeSpanTmp > characterZombie.LifeSpanMax) {
			lifeSpanTmp = characterZombie.LifeSpanMax;
		}
		characterZombie.LifeSpan = lifeSpanTmp;
		TG_GenericSingleton<TG_GameManager>.Instance.charaManager.ShowHpBar (characterZombie, lifeRecovered);

		GameObject particle = Object.Instantiate (lifeStealParticlePrefab, characterZombie.transform);
		// Moving the effect up one level means it stops following the zombie; it is destroyed when
		// its duration ends.
		particle.transform.parent = particle.transform.parent.parent;
		Object.Destroy (particle, particle.GetComponent<ParticleSystem>().main.duration);
	}
}
