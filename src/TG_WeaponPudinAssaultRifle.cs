/*
 * Fires a burst of projectile bullets at the target, one every burstDelay seconds, with a shot
 * sound and muzzle flash each time. The count field holds the bullets left in the current burst,
 * and each Attack resets it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TG_WeaponPudinAssaultRifle : TG_WeaponBase
{
	public int numOfBullets;
	public float burstDelay;

	int count;

	public override void Attack(Vector3 position, Quaternion rotation, string attackerName, TG_AttackableObject target = null, List<string> enemyTag = null)
	{
		if (enemyTag == null)
			enemyTag = new List<string>() { "zombie" };

		// Under new game plus friendly fire, humans are added to the targets once, never
		// duplicating an existing tag.
		if (!enemyTag.Contains("human") && TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.FRIENDLY_FIRE))
		{
			enemyTag.Add("human");
		}
		count = numOfBullets;

		// Coroutines can't start on an inactive object, so the burst is skipped unless the weapon
		// is active and enabled.
		if (isActiveAndEnabled)
			StartCoroutine(DoBurstFire(position, rotation, attackerName, target, enemyTag, 0));
    }

	private IEnumerator DoBurstFire(Vector3 pos, Quaternion rotation, string attackerName, TG_AttackableObject target, List<string> enemyTag, int type)
	{
		while (count > 0)
		{
			TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnBullet(attackerName, TG_BulletController.Type.Projectile, pos, rotation, bulletSpeed, bulletDeceleration, damage, knockbackPower, enemyTag, target.transform.position, GetRandomBulletSprite());
			TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioGunshot(chosenShotSound);
			StartCoroutine(DoMuzzleFlash());

			count--;
			yield return new WaitForSeconds(burstDelay);
		}

        // After the burst, the first child is hidden each frame until the base class reports the
        // muzzle animation done.
        while(!animatingMuzzleDone)
        {
			transform.GetChild(0).gameObject.SetActive(false);
			yield return null;
		}
	}
}
