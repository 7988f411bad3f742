/*
 * A brute that grows stronger as it is hurt. Each hit adds speed and attack damage and shortens
 * the attack cooldown, in proportion to the hit's share of max health.
 */
using UnityEngine;

public class TG_CharacterZombieBerserk : TG_CharacterZombieBrute
{
	[SerializeField]
	protected float berserkMultiplier = 4f;

	public override void Damage(float val, float infectionChance = 0f, TG_CharStateBaseScriptableObject dieState = null, string damageFrom = "")
	{
		base.Damage(val, infectionChance, dieState, damageFrom);
		DamageTakenEffect(val);
	}

	protected virtual void DamageTakenEffect(float healthDamage)
	{
		BersekerBlood(healthDamage);
	}

	protected void BersekerBlood(float healthDamage)
	{
		// With multiplier 4 and a hit of 25 of 100 max health, speed gains 0.25 * 3 *
		// maxMoveSpeed. Losing 100 health in total adds three times the base stats, and the
		// cooldown loses three quarters of zombieData's initial cooldown.
		float moveSpeedBonus = GetBersekerStats(maxMoveSpeed, healthDamage);
		int attackDamageBonus = Mathf.RoundToInt(GetBersekerStats(maxAttackDamage, healthDamage));
		float attackCooldownReduction = healthDamage / maxHealth * (1f - 1f / berserkMultiplier) * zombieData.initAttackNormalCooldown;
		moveSpeed += moveSpeedBonus;
		attackDamage += attackDamageBonus;
		attackNormalCooldownInit -= attackCooldownReduction;
	}

	protected float GetBersekerStats(float initStats, float healthDamage)
	{
		float damageRatio = healthDamage / maxHealth;
		float maxStatsBonus = (berserkMultiplier - 1f) * initStats;
		return damageRatio * maxStatsBonus;
	}
}
