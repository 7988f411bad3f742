/*
 * Base for zombie characters. Init reads the zombie data and the saved level to set health,
 * lifespan, infection power, speed, damage and view range, adds the human list as enemies, and
 * enters the spawn or idle state. Each default update drains the lifespan and calls Die once it
 * reaches zero. Attacks on characters and on level objects both start DoAttack, which subclasses
 * override; here it only waits a frame. Only destructible level objects are interactable, and they
 * map to the normal attack state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TG_CharacterZombie : TG_CharacterBase
{
	[HideInInspector]
	public TG_SO_ZombieData zombieData;

	protected float lifeSpan;

	protected float maxLifeSpan;

	protected float infectionPower;

	protected float maxInfectionPower;

	public override void Init(bool runSpawnState = true)
	{
		base.Init(runSpawnState);
		// The cast needs characterData to be a TG_SO_ZombieData and throws otherwise.
		zombieData = (TG_SO_ZombieData)characterData;
		SetHasSeenViolence();
		// Range, speed and view distance are given in tiles and scaled by TILE_SIZE; each current
		// value starts equal to its max.
		attackRange = (maxAttackRange = zombieData.initAttackRange * TG_Static.TILE_SIZE);
		int level = TG_Static.gameData.zombieSaveDataList[zombieData.zombieType].level;
		TG_StatsModifier.ZOMBIE_STATS zombieStats = TG_StatsModifier.CalculateZombieStats(zombieData, level);
		health = (maxHealth = zombieStats.health);
		// Adds a random amount between -1 and 1, e.g. a stat of 30 gives a lifespan between 29 and
		// 31.
		lifeSpan = (maxLifeSpan = zombieStats.lifeSpan + Random.Range(-1f, 1f));
		// Zero or negative infection chances become 0.
		if (zombieStats.infectionChance <= 0f)
		{
			infectionPower = (maxInfectionPower = 0f);
		}
		else
		{
			infectionPower = (maxInfectionPower = zombieStats.infectionChance);
		}
		moveSpeed = (maxMoveSpeed = zombieStats.moveSpeed * TG_Static.TILE_SIZE);
		attackDamage = (maxAttackDamage = (int)zombieStats.attackDamage);
		ViewDistance = (maxViewDistance = zombieStats.viewDistance * TG_Static.TILE_SIZE);
		// This writes into zombieData itself, not into a field of this zombie.
		zombieData.minIdleTime = 0.1f;
		zombieData.maxIdleTime = 0.1f;
		listOfEnemies.Add(TG_GenericSingleton<TG_GameManager>.Instance.charaManager.humanList);
		if (zombieData.GetSpawnState != null && runSpawnState)
		{
			ChangeState(zombieData.GetSpawnState, false, true);
		}
		else
		{
			ChangeState(zombieData.GetIdleState, false, true);
		}
	}

	public virtual void InitLabAnim(bool isLocked)
	{
	}

	public float InfectionPower => infectionPower;

	public void AddInfectionPower(float value)
	{
		infectionPower += value;
	}

	public float LifeSpan { get => lifeSpan; set => lifeSpan = value; }

	public float LifeSpanMax => maxLifeSpan;

	public void AddLifeSpan(float value)
	{
		// Keeps the remaining fraction: 5 left of 10, plus 10, gives 10 left of 20.
		float lifeSpanRatio = lifeSpan / maxLifeSpan;
		maxLifeSpan += value;
		lifeSpan = maxLifeSpan * lifeSpanRatio;
	}

	protected override bool UpdateDefault(float elapsedTime)
	{
		base.UpdateDefault(elapsedTime);
		// Drains one unit per second of elapsedTime, after the base update.
		lifeSpan -= elapsedTime;
		if (lifeSpan <= 0f)
		{
			Die("lifeSpan", 0f, true, null);
		}
		// Returns true whatever the base update returned.
		return true;
	}

	protected override void AttackCharacterOverride(TG_CharacterBase target)
	{
		base.AttackCharacterOverride(target);
		StartCoroutine(DoAttack(target, isTargetingCharacter: true));
	}

	protected override void AttackLevelObjectOverride(TG_LevelObject target)
	{
		base.AttackLevelObjectOverride(target);
		StartCoroutine(DoAttack(target, isTargetingCharacter: false));
	}

	protected virtual IEnumerator DoAttack(TG_AttackableObject target, bool isTargetingCharacter)
	{
		yield return null;
	}

	protected override bool CheckInteractionToLevelObject(TG_LevelObject levelObject)
	{
		return levelObject.IsDestructable;
	}

	public override TG_CharStateBaseScriptableObject GetStateInteractionToLevelObject(TG_LevelObject levelObject)
	{
		if (levelObject.IsDestructable)
		{
			// The state is looked up by the attack state's name, so stateDictionary must already
			// hold that key.
			return stateDictionary[characterData.GetAttackNormalState.name];
		}
		return null;
	}
}
