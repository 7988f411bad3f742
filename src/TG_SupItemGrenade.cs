/*
 * Makes an explosion at the cursor. On use it asks the bullet manager for a blast with a radius of
 * explosionRadiusInTile tiles and this item's damage. It passes true as the fifth argument and the
 * New Game Plus friendly-fire setting as the last.
 */
using UnityEngine;

public class TG_SupItemGrenade : TG_InGameSupportItem
{
    float explosionRadius;

    [SerializeField]
    float explosionRadiusInTile = 3;

    protected override void Awake()
    {
        base.Awake();

        explosionRadius = explosionRadiusInTile * TG_Static.TILE_SIZE;
        radius = explosionRadius;
    }

    public override void UseItem()
    {
        base.UseItem();

        Vector3 spawnPos = GetMousePosition();
        bool friendlyFire = false;

        if(TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.FRIENDLY_FIRE))
        {
            friendlyFire = true;
        }

        TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnExplosion(
            TG_SupportItemType.Grenade.ToString(),
            radius,
            damage,
            spawnPos,
            true,
            friendlyFire);
    }
}
