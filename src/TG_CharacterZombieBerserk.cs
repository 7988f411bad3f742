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
		float num = GetBersekerStats(maxMoveSpeed, healthDamage);
		int num2 = Mathf.RoundToInt(GetBersekerStats(maxAttackDamage, healthDamage));
		float num3 = healthDamage / maxHealth * (1f - 1f / berserkMultiplier) * zombieData.initAttackNormalCooldown;
		moveSpeed += num;
		attackDamage += num2;
		attackNormalCooldownInit -= num3;
	}

	protected float GetBersekerStats(float initStats, float healthDamage)
	{
		float num = healthDamage / maxHealth;
		float num2 = (berserkMultiplier - 1f) * initStats;
		return num * num2;
	}
}
