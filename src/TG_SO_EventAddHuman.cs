/*
 * Adds extra humans of one type, armed when weaponType is not None, inside the affected area. With
 * a delay of zero or less, IngameStartFunction spawns them at once on random waypoint tiles and
 * removes itself from the in-game event list. With a positive delay, the event stays in that list,
 * and IngameUpdateFunction queues the humans near one random spawn position once the timer reaches
 * the delay.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "TG_SO_EventAddHuman", menuName = "Event/TG_SO_EventAddHuman", order = 1)]
public class TG_SO_EventAddHuman : TG_SO_Event
{
    [SerializeField] public TG_CharacterHumanType humanType;
    public TG_WeaponType weaponType;
    [SerializeField] public int quantity = 1;
    [SerializeField] public float delay = 4;

    public override TG_EventType GetEventType => TG_EventType.TG_SO_EventAddHuman;

    public override bool IsIngameUpdateEvent => true;

    public override void IngameStartFunction()
    {
        if (CheckIfAreaAffected())
        {
            // A positive delay skips this block and leaves the event in listIngameEvent so the
            // update hook can handle it later.
            if (delay <= 0)
            {
                var spawnTilePosList = TG_GameManager.Instance.mapManager.GetWaypointsInTilePos(humanType.ToString());

                // Runs `quantity` times. Each human picks its own random waypoint, so two humans
                // may share a tile. A quantity of 0 spawns nobody, but the event is still removed.
                for (int i = quantity - 1; i >= 0; i -= 1)
                {
                    var randomIndex = UnityEngine.Random.Range(0, spawnTilePosList.Count);
                    var posToSpawn = spawnTilePosList[randomIndex] * TG_Static.TILE_SIZE;

                    var humanSpawned = TG_GameManager.Instance.charaManager.SpawnHumanByType(humanType, posToSpawn);
                    if (weaponType != TG_WeaponType.None)
                    {
                        humanSpawned.EquipWeapon(weaponType);
                    }
                }
                TG_GameManager.Instance.listIngameEvent.Remove(this);
            }
        }
        else
        {
            // Outside the affected area, the event is dropped from the in-game list so it never
            // updates.
            TG_GameManager.Instance.listIngameEvent.Remove(this);
        }
    }

    public override bool IngameUpdateFunction(float ingameTimer)
    {
        if (ingameTimer >= delay)
        {
            // One spawn point is chosen for the whole batch. Each human is then offset by up to
            // 0.1 in x and in y from that point.
            var pos = TG_GameManager.Instance.mapManager.spawnPosition[UnityEngine.Random.Range(0, TG_GameManager.Instance.mapManager.spawnPosition.Length)];
            for (int i = quantity - 1; i >= 0; i -= 1)
            {
                TG_GameManager.Instance.charaManager.AddIncomingHuman(humanType, weaponType, new Vector3(pos.x + UnityEngine.Random.Range(-0.1f, 0.1f), pos.y + UnityEngine.Random.Range(-0.1f, 0.1f)));
            }
            // Returns true while waiting and false once the humans are queued. With a delay of 4,
            // a timer of 3.5 gives true and a timer of 4.0 gives false.
            return false;
        }
        return true;
    }
}
