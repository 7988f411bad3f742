/*
 * A common zombie that, when damaged, fires one puke-type bullet at a random point near itself.
 * The bullet targets only characters tagged human and deals this zombie's attack damage. Firing
 * then waits out a cooldown before it can happen again. The cooldown counts down only during
 * default updates.
 */
using System.Collections.Generic;
using UnityEngine;

public class TG_CharacterZombieAcidBlood : TG_CharacterZombieCommon
{
	[SerializeField]
	private float bloodParticleSpeed = 1f;

	[SerializeField]
	private float bloodDropRadius = 1f;

	[SerializeField]
	private float bloodDropCooldown = 1f;

	private float bloodDropRadiusInTile;

	private float bloodDropCooldownCounter;

	private bool inCooldown;

	public override void Init(bool runSpawnState = true)
	{
		base.Init(runSpawnState);
		// The radius is in tiles; e.g. 1.5 becomes 1.5 * TILE_SIZE world units.
		bloodDropRadiusInTile = bloodDropRadius * TG_Static.TILE_SIZE;
		bloodDropCooldownCounter = bloodDropCooldown;
	}

	protected override bool UpdateDefault(float elapsedTime)
	{
		CountingBloodDropCooldown(elapsedTime);
		return base.UpdateDefault(elapsedTime);
	}

	public override void Damage(float val, float infectionChance = 0f, TG_CharStateBaseScriptableObject dieState = null, string damageFrom = "")
	{
		base.Damage(val, infectionChance, dieState, damageFrom);
		// The first hit starts the cooldown. Later hits before it ends still deal damage but drop
		// nothing.
		if (!inCooldown)
		{
			inCooldown = true;
			Vector3 dropPosition = GetRandomDropPosition();
			// Turns the bullet's up axis toward the drop point from the zombie.
			Quaternion rot = Quaternion.FromToRotation(Vector3.up, dropPosition - base.transform.position);
			List<string> enemyTags = new List<string>();
			enemyTags.Add("human");
			TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnBullet(damageFrom, TG_BulletController.Type.Puke, base.transform.position, rot, bloodParticleSpeed, 0f, AttackDamage, 0, enemyTags, dropPosition, null, 0f, true, true);
		}
	}

	private void CountingBloodDropCooldown(float elapsedTime)
	{
		if (inCooldown)
		{
			bloodDropCooldownCounter -= elapsedTime;
			// The counter is refilled on expiry, so each cooldown lasts bloodDropCooldown.
			if (bloodDropCooldownCounter <= 0f)
			{
				bloodDropCooldownCounter = bloodDropCooldown;
				inCooldown = false;
			}
		}
	}

	private Vector3 GetRandomDropPosition()
	{
		Vector3 position = base.transform.position;
		float minX = position.x - bloodDropRadiusInTile;
		float minY = position.y - bloodDropRadiusInTile;
		float maxX = position.x + bloodDropRadiusInTile;
		float maxY = position.y + bloodDropRadiusInTile;
		// x and y are drawn separately, so the point lies in a square of side twice the radius
		// rather than a circle; z is 0.
		float x = Random.Range(minX, maxX);
		float y = Random.Range(minY, maxY);
		return new Vector3(x, y, 0f);
	}
}
