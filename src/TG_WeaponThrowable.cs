/*
 * Throws a single parabolic bullet at the target's position, adding human targets under new game
 * plus friendly fire; unlike the other weapons shown, it plays no sound or muzzle flash.
 */
using System.Collections.Generic;
using UnityEngine;

public class TG_WeaponThrowable : TG_WeaponBase
{
	public override void Attack(Vector3 position, Quaternion rotation, string attackerName, TG_AttackableObject target = null, List<string> enemyTag = null)
	{
		if (enemyTag == null)
			enemyTag = new List<string>() { "zombie" };
		
		if (!enemyTag.Contains("human") && TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.FRIENDLY_FIRE))
		{
			enemyTag.Add("human");
		}

		TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnBullet(attackerName, TG_BulletController.Type.Parabolic, position, rotation, bulletSpeed, bulletDeceleration, damage, knockbackPower, enemyTag, target.transform.position, GetRandomBulletSprite());
	}
}
