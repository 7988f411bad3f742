/*
 * Base weapon. A melee attack directly damages a living target. A ranged attack spawns a
 * projectile through the bullet manager with a random sprite, plays a random shot sound and
 * flashes the muzzle. The muzzle is the first child object, and animatingMuzzleDone is false while
 * its flash is showing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TG_WeaponBase : MonoBehaviour
{
    public TG_WeaponType weaponType;
    public float coolDown;
    public bool isMeele;
    public float range;

    [SerializeField] protected float bulletSpeed;
    [SerializeField] protected float bulletDeceleration;
    [SerializeField] protected int damage;
    [SerializeField] protected int knockbackPower;
    [SerializeField] protected List<AudioClip> shotSounds;
    [SerializeField] protected List<Sprite> bulletSprites;
    [SerializeField] protected float muzzleFlashTime = 0.05f;

    protected bool animatingMuzzleDone = true;

    protected AudioClip chosenShotSound
    {
        get
        {
            // Returns null when no shot sounds are set.
            if (shotSounds == null || shotSounds.Count == 0)
            {
                return null;
            }
            // The integer Random.Range excludes its upper bound, so every index can be picked.
            return shotSounds[Random.Range(0, shotSounds.Count)];
        }
    }

    public virtual void Attack(Vector3 position, Quaternion rotation, string attackerName, TG_AttackableObject target = null, List<string> enemyTag = null)
    {
        if (isMeele)
        {
            // Melee hits pass an infection chance of 0 and return before any projectile or sound.
            if (target != null && !target.isDead)
            {
                target.Damage(damage, 0f, null, attackerName);
            }
            return;
        }

        // With no tags given, bullets target "zombie".
        if (enemyTag == null)
            enemyTag = new List<string>() { "zombie" };

        // Without a target, the weapon aims one unit along the rotated up direction from the
        // muzzle position.
        Vector3 targetPos = target != null ? target.transform.position : position + rotation * Vector3.up;
        TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnBullet(attackerName, TG_BulletController.Type.Projectile, position, rotation, bulletSpeed, bulletDeceleration, damage, knockbackPower, enemyTag, targetPos, GetRandomBulletSprite());
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioGunshot(chosenShotSound);

        // StartCoroutine cannot run on an inactive object, so the flash is skipped in that case.
        if (isActiveAndEnabled)
            StartCoroutine(DoMuzzleFlash());
    }

    protected Sprite GetRandomBulletSprite()
    {
        if (bulletSprites == null || bulletSprites.Count == 0)
        {
            return null;
        }
        return bulletSprites[Random.Range(0, bulletSprites.Count)];
    }

    protected IEnumerator DoMuzzleFlash()
    {
        // A weapon with no child objects has no muzzle to flash.
        if (transform.childCount == 0)
        {
            yield break;
        }
        animatingMuzzleDone = false;
        GameObject muzzle = transform.GetChild(0).gameObject;
        muzzle.SetActive(true);
        yield return new WaitForSeconds(muzzleFlashTime);
        muzzle.SetActive(false);
        animatingMuzzleDone = true;
    }
}
