/*
 * Parabolic bullet that, on landing, resets damage to initDamage and spawns a cocaine explosion.
 * The explosion uses radiusExplosion at the bullet's position and is passed stunTime.
 */
using UnityEngine;

public class TG_BulletControllerCocain : TG_BulletControllerParabolic
{
    public TG_CharStateStun stateStun;
    public float stunTime;
    public int initDamage;

    protected override void OnGround()
    {
        damage = initDamage;
        TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnExplosionCocain(spawnedFrom, radiusExplosion, damage, transform.position, false, true, 0f, false, true, stunTime);
    }
}
