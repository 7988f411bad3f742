/*
 * Straight bullet that, instead of dealing direct damage, spawns a 0.5-radius explosion with its
 * damage and knockback 200. This happens both on hitting an enemy and when a wall, destructible
 * object or closed door stops it.
 */
using UnityEngine;

public class TG_BulletControllerFireball : TG_BulletControllerStraight
{
    protected override void OnHitTarget(TG_CharacterBase target, Quaternion rotation)
    {
        TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnExplosion(spawnedFrom, 0.5f, damage, transform.position, true, false, 0f, false, 200);
    }

    protected override void OnBulletDestroy()
    {
        base.OnBulletDestroy();
        TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnExplosion(spawnedFrom, 0.5f, damage, transform.position, true, false, 0f, false, 200);
    }
}
