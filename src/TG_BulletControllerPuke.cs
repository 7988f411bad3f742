/*
 * On landing, fetches the Goo support item and places its trap at the landing point with the goo's
 * own lifetime.
 */
using UnityEngine;

public class TG_BulletControllerPuke : TG_BulletControllerParabolic
{
    protected override void OnGround()
    {
        TG_SupItemGoo goo = (TG_SupItemGoo)TG_GenericSingleton<TG_GameManager>.Instance.supportItemManager.GetItemByType(TG_SupportItemType.Goo);
        goo.SpawnTrap(transform.position, goo.GetGooLifeTime(), false);
    }
}
