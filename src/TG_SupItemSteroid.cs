/*
 * Buffs nearby zombies. On use it gives every living zombie closer than effectRadius to the cursor
 * both a speed boost and an attack boost of buffMultiplier for buffTime.
 */
using UnityEngine;

public class TG_SupItemSteroid : TG_InGameSupportItem
{
    float effectRadius;

    [SerializeField]
    float effectRadiusInTile = 3;
    [SerializeField]
    float buffMultiplier;
    [SerializeField]
    float buffTime;

    protected override void Awake()
    {
        base.Awake();

        effectRadius = effectRadiusInTile * TG_Static.TILE_SIZE;
        radius = effectRadius;
    }

    public override void UseItem()
    {
        base.UseItem();

        Vector3 spawnPos = GetMousePosition();

        var zombieList = TG_GenericSingleton<TG_GameManager>.Instance.charaManager.zombieList;

        for(int i = zombieList.Count - 1; i >= 0; --i) {
            var zombie = zombieList[i] as TG_CharacterZombie;
            bool isInRange = true;

            // A distance equal to the radius counts as out of range, so with a 3-tile radius a
            // zombie exactly 3 tiles away gets no buff.
            if(Vector3.Distance(spawnPos, zombie.transform.position) >= radius) {
                isInRange = false;
            }

            if(isInRange && !zombie.IsDead) {
                TG_GenericSingleton<TG_GameManager>.Instance.buffManager.AddSpeedUp(zombie, buffTime, buffMultiplier);
                TG_GenericSingleton<TG_GameManager>.Instance.buffManager.AddAttackUp(zombie, buffTime, buffMultiplier);
            }
        }
    }
}
