/*
 * Fires numOfBullets projectiles at once, each turned a random amount up to deviationAngle degrees
 * either way around z, with one shot sound per bullet and a single muzzle flash.
 */
using System.Collections.Generic;
using UnityEngine;

public class TG_WeaponShotgun : TG_WeaponBase
{
	public int numOfBullets;
	public float deviationAngle;

	public override void Attack(Vector3 position, Quaternion rotation, string attackerName, TG_AttackableObject target = null, List<string> enemyTag = null)
	{
		if (enemyTag == null)
			enemyTag = new List<string>() { "zombie" };
		
		if (!enemyTag.Contains("human") && TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.FRIENDLY_FIRE))
		{
			enemyTag.Add("human");
		}

		Vector3 angle;
		Quaternion newRotation;
		for (int i = 0; i < numOfBullets; i++)
		{
			newRotation = rotation;
			angle = rotation.eulerAngles;
			// Random.Range(0, 2) yields 0 or 1 and picks the sign; e.g. deviationAngle 10, a draw
			// of 4 and a negative sign turn a 90° aim into 86°.
			angle.z += Random.Range(0, deviationAngle) * (Random.Range(0, 2) != 0 ? 1 : -1);
			newRotation.eulerAngles = angle;
			TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnBullet(attackerName, TG_BulletController.Type.Projectile, position, newRotation, bulletSpeed, bulletDeceleration, damage, knockbackPower, enemyTag, target.transform.position, GetRandomBulletSprite());
			TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioGunshot(chosenShotSound);
		}

		if (isActiveAndEnabled)
			StartCoroutine(DoMuzzleFlash());
	}
}
