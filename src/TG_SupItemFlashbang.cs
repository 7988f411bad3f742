/*
 * Stun grenade: after the use is recorded, it waits one frame, then stuns every living non-boss
 * human within radius of the mouse point for stunTime seconds; zombies are untouched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TG_SupItemFlashbang : TG_InGameSupportItem {
    private float explosionRadius;
    [SerializeField]
    private float explosionRadiusInTile = 3;
    [SerializeField]
    private float stunTime = 1;

    protected override void Awake()
    {
        base.Awake();

        explosionRadius = explosionRadiusInTile * TG_Static.TILE_SIZE;
        // radius, which the stun check reads, is explosionRadiusInTile tiles times TILE_SIZE.
        this.radius = explosionRadius;
    }

    public override void UseItem()
    {
        base.UseItem();
        StartCoroutine(DoUseItem());
    }

    IEnumerator DoUseItem()
    {
        yield return null;

        var spawnPos = GetMousePosition();

        List<TG_CharacterBase> humanList = TG_GenericSingleton<TG_GameManager>.Instance.charaManager.humanList;

        for (int i = humanList.Count - 1; i >= 0; i--)
        {
            TG_CharacterHuman human = (TG_CharacterHuman)humanList[i];

            // The check uses strict less-than, so a human exactly at radius is not stunned.
            if (Vector3.Distance(spawnPos, human.transform.position) < radius && !human.IsDead && !human.humanData.isBoss)
            {
                TG_GenericSingleton<TG_GameManager>.Instance.buffManager.AddStun(human, stunTime);
            }
        }
    }
}
