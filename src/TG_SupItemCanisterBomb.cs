/*
 * Infection bomb: after the use is recorded, it spawns one explosion at the mouse with the
 * configured damage and infectionChance, with infection turned on and friendly fire off.
 */
using UnityEngine;

public class TG_SupItemCanisterBomb : TG_InGameSupportItem
{
    [Header("Canister Stats")]
    [SerializeField]
    private float infectionChance;

    private float explosionRadius;
    [SerializeField]
    private float explosionRadiusInTile = 3;

    protected override void Awake()
    {
        base.Awake();

        explosionRadius = explosionRadiusInTile * TG_Static.TILE_SIZE;
        // radius exposes the blast reach, which is explosionRadiusInTile tiles times TILE_SIZE.
        this.radius = explosionRadius;
    }

    public override void UseItem()
    {
        base.UseItem();

        var spawnPos = GetMousePosition();

        var infect = true;

        TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnExplosion(TG_SupportItemType.Canister.ToString(), explosionRadius, damage, spawnPos, true, false, infectionChance, infect, 200);
    }
}
