/*
 * Stat events that last for a number of days through TG_SO_EventDuration. Each concrete type
 * changes one stat on every human or zombie passed to its spawn hook, but only while
 * CheckIfAreaAffected is true. For humans the stats are coin drop, confuse time, health, move
 * speed and view distance. For zombies they are health, infection power, life span, move speed and
 * view distance. Each type reports its own TG_EventType, which is the key LoadEvent uses to
 * rebuild it from save data.
 */
using UnityEngine;

/// <summary>
/// The sealed override means no stat event can take part in in-game updates. Their effects apply
/// only through the spawn hooks.
/// </summary>
public abstract class TG_SO_EventAddStats : TG_SO_EventDuration
{
    public override sealed bool IsIngameUpdateEvent => false;
}

[System.Serializable]
[CreateAssetMenu(fileName = "TG_SO_EventAddStatsHuman_CoinDrop", menuName = "Event/TG_SO_EventAddStatsHuman_CoinDrop", order = 1)]
public class TG_SO_EventAddStatsHuman_CoinDrop : TG_SO_EventAddStats
{
    /// <summary>
    /// Passed unchanged to ChangeCoinDrop. How it combines with the human's current coin drop is up
    /// to that method.
    /// </summary>
    public float coinDropMultiplier;

    public override TG_EventType GetEventType => TG_EventType.TG_SO_EventAddStatsHuman_CoinDrop;

    public override void SpawnHumanFunction(TG_CharacterHuman human)
    {
        // A global event changes every spawned human. A local one changes only humans spawned
        // while the current city lies on the continent recorded at start.
        if (CheckIfAreaAffected())
        {
            human.ChangeCoinDrop(coinDropMultiplier);
        }
    }
}

[System.Serializable]
[CreateAssetMenu(fileName = "TG_SO_EventAddStatsHuman_ConfuseTime", menuName = "Event/TG_SO_EventAddStatsHuman_ConfuseTime", order = 1)]
public class TG_SO_EventAddStatsHuman_ConfuseTime : TG_SO_EventAddStats
{
    public float confuseTime;
    public override TG_EventType GetEventType => TG_EventType.TG_SO_EventAddStatsHuman_ConfuseTime;

    public override void SpawnHumanFunction(TG_CharacterHuman human)
    {
        if (CheckIfAreaAffected())
        {
            human.AddConfuseTime(confuseTime);
        }
    }
}

[System.Serializable]
[CreateAssetMenu(fileName = "TG_SO_EventAddStatsHuman_Health", menuName = "Event/TG_SO_EventAddStatsHuman_Health", order = 1)]
public class TG_SO_EventAddStatsHuman_Health : TG_SO_EventAddStats
{
    /// <summary>
    /// An int, unlike the float stats, because AddMaxHealth takes a whole-number amount.
    /// </summary>
    public int health;
    public override TG_EventType GetEventType => TG_EventType.TG_SO_EventAddStatsHuman_Health;

    public override void SpawnHumanFunction(TG_CharacterHuman human)
    {
        if (CheckIfAreaAffected())
        {
            human.AddMaxHealth(health);
        }
    }
}

[System.Serializable]
[CreateAssetMenu(fileName = "TG_SO_EventAddStatsHuman_MoveSpeed", menuName = "Event/TG_SO_EventAddStatsHuman_MoveSpeed", order = 1)]
public class TG_SO_EventAddStatsHuman_MoveSpeed : TG_SO_EventAddStats
{
    public float moveSpeed;
    public override TG_EventType GetEventType => TG_EventType.TG_SO_EventAddStatsHuman_MoveSpeed;

    public override void SpawnHumanFunction(TG_CharacterHuman human)
    {
        if (CheckIfAreaAffected())
        {
            human.AddMoveSpeed(moveSpeed);
        }
    }
}

[System.Serializable]
[CreateAssetMenu(fileName = "TG_SO_EventAddStatsHuman_ViewDistance", menuName = "Event/TG_SO_EventAddStatsHuman_ViewDistance", order = 1)]
public class TG_SO_EventAddStatsHuman_ViewDistance : TG_SO_EventAddStats
{
    public float viewDistance;
    public override TG_EventType GetEventType => TG_EventType.TG_SO_EventAddStatsHuman_ViewDistance;

    public override void SpawnHumanFunction(TG_CharacterHuman human)
    {
        if (CheckIfAreaAffected())
        {
            // The view distance is added directly to the property. A value of 2 turns a view
            // distance of 5 into 7, and a negative value lowers it.
            human.ViewDistance += viewDistance;
        }
    }
}

[System.Serializable]
[CreateAssetMenu(fileName = "TG_SO_EventAddStatsZombie_Health", menuName = "Event/TG_SO_EventAddStatsZombie_Health", order = 1)]
public class TG_SO_EventAddStatsZombie_Health : TG_SO_EventAddStats
{
    public int health;
    public override TG_EventType GetEventType => TG_EventType.TG_SO_EventAddStatsZombie_Health;

    /// <summary>
    /// This is the zombie counterpart of the human hooks. It has the same area rule, with the bonus
    /// applied at spawn.
    /// </summary>
    public override void SpawnZombieFunction(TG_CharacterZombie zombie)
    {
        if (CheckIfAreaAffected())
        {
            zombie.AddMaxHealth(health);
        }
    }
}

[System.Serializable]
[CreateAssetMenu(fileName = "TG_SO_EventAddStatsZombie_InfectionPower", menuName = "Event/TG_SO_EventAddStatsZombie_InfectionPower", order = 1)]
public class TG_SO_EventAddStatsZombie_InfectionPower : TG_SO_EventAddStats
{
    public float infectionPower;
    public override TG_EventType GetEventType => TG_EventType.TG_SO_EventAddStatsZombie_InfectionPower;

    public override void SpawnZombieFunction(TG_CharacterZombie zombie)
    {
        if (CheckIfAreaAffected())
        {
            zombie.AddInfectionPower(infectionPower);
        }
    }
}

[System.Serializable]
[CreateAssetMenu(fileName = "TG_SO_EventAddStatsZombie_LifeSpan", menuName = "Event/TG_SO_EventAddStatsZombie_LifeSpan", order = 1)]
public class TG_SO_EventAddStatsZombie_LifeSpan : TG_SO_EventAddStats
{
    /// <summary>
    /// Handed to AddLifeSpan for each zombie spawned in the affected area.
    /// </summary>
    public float lifeSpan;
    public override TG_EventType GetEventType => TG_EventType.TG_SO_EventAddStatsZombie_LifeSpan;

    public override void SpawnZombieFunction(TG_CharacterZombie zombie)
    {
        if (CheckIfAreaAffected())
        {
            zombie.AddLifeSpan(lifeSpan);
        }
    }
}

[System.Serializable]
[CreateAssetMenu(fileName = "TG_SO_EventAddStatsZombie_MoveSpeed", menuName = "Event/TG_SO_EventAddStatsZombie_MoveSpeed", order = 1)]
public class TG_SO_EventAddStatsZombie_MoveSpeed : TG_SO_EventAddStats
{
    public float moveSpeed;
    public override TG_EventType GetEventType => TG_EventType.TG_SO_EventAddStatsZombie_MoveSpeed;

    public override void SpawnZombieFunction(TG_CharacterZombie zombie)
    {
        if (CheckIfAreaAffected())
        {
            zombie.AddMoveSpeed(moveSpeed);
        }
    }
}

[CreateAssetMenu(fileName = "TG_SO_EventAddStatsZombie_ViewDistance", menuName = "Event/TG_SO_EventAddStatsZombie_ViewDistance", order = 1)]
[System.Serializable]
public class TG_SO_EventAddStatsZombie_ViewDistance : TG_SO_EventAddStats
{
    public float viewDistance;
    public override TG_EventType GetEventType => TG_EventType.TG_SO_EventAddStatsZombie_ViewDistance;

    public override void SpawnZombieFunction(TG_CharacterZombie zombie)
    {
        if (CheckIfAreaAffected())
        {
            // The value is added straight to the zombie's property, as in the human view distance
            // event.
            zombie.ViewDistance += viewDistance;
        }
    }
}
