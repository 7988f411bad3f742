/*
 * Changes the shock slam so that each enemy it hits can heal the attacking zombie. When the
 * zombie's health ratio is below one half after the base damage and push, it regains a share of
 * AttackDamage as health and a share of LifeSpanMax as life span, both capped at their maximums.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "TG_CharStateAttack_ShockSlamVamipric", menuName = "CharState/TG_CharStateAttack_ShockSlamVamipric", order = 1)]
public class TG_CharStateAttack_ShockSlamVamipric : TG_CharStateAttack_ShockSlam {
	private TG_CharacterZombie characterZombie;
	[SerializeField]
	[Range(0, 1)]
	private float lifeStealRatio = 0.05f;
	[SerializeField]
	[Range(0, 1)]
	private float lifeSpanRecoveredRatio = 0.025f;

	protected override void AttackEffect (TG_CharacterBase enemy, Vector3 distance) {
		// The cast is done once and cached, on the first enemy hit.
		if (characterZombie == null) {
			characterZombie = (TG_CharacterZombie)character;
		}
		base.AttackEffect (enemy, distance);
		float currentHealth = characterZombie.CurrentHealth / characterZombie.MaxHealth;
		// This runs once per enemy in range, so three enemies hit at low health give three heals.
		if (currentHealth < 0.5f) {
			LifeSteal ();
		}
	}

	private void LifeSteal () {
		// With AttackDamage 40 and a ratio of 0.05, 40 × 0.05 = 2 health is restored.
		int lifeRecovered = Mathf.RoundToInt (characterZombie.AttackDamage * lifeStealRatio);
		float lifeTmp = characterZombie.CurrentHealth;
		lifeTmp += lifeRecovered;
		if (lifeTmp > characterZombie.MaxHealth) {
			lifeTmp = characterZombie.MaxHealth;
		}
		characterZombie.CurrentHealth = lifeTmp;

		// With LifeSpanMax 100 and a ratio of 0.025, the life span grows by 2.5.
		float lifeSpanRecovered = characterZombie.LifeSpanMax * lifeSpanRecoveredRatio;
		float lifeSpanTmp = characterZombie.LifeSpan;
		lifeSpanTmp += lifeSpanRecovered;
		if (lifeSpanTmp > characterZombie.LifeSpanMax) {
			lifeSpanTmp = characterZombie.LifeSpanMax;
		}
		characterZombie.LifeSpan = lifeSpanTmp;
		TG_GenericSingleton<TG_GameManager>.Instance.charaManager.ShowHpBar (characterZombie, lifeRecovered);
	}
}
