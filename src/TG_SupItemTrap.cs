/*
 * Keeps a pool of trap objects for support items that leave things on the map. SpawnTrap makes
 * sure the pool holds at least one instance. GetTrapFromPool then resets that instance, places it
 * and moves it to spawnedTrap, and ReturnTrapToPool hides it and moves it back. Subclasses walk
 * spawnedTrap each frame and return traps when they trigger or expire.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for trap support item, ex : goo, land mine
/// </summary>
public abstract class TG_SupItemTrap : TG_InGameSupportItem
{
    [SerializeField]
    protected GameObject trapPrefab;

    protected List<Trap> spawnedTrap = new List<Trap>();
    protected List<Trap> pooledTrap = new List<Trap>();

    protected TG_SupItemTrap(){}

    /// <summary>
    /// Subclasses read life and isDone, and isDamagingZombie picks which side the trap acts on.
    /// </summary>
    [System.Serializable]
    public class Trap
    {
        public GameObject trapObject;
        public float life;
        public bool isDamagingZombie;
        public bool isDone;
    }

    public virtual Trap SpawnTrap(Vector3 spawnPos, float life, bool isDamagingZombie = false)
    {
        Trap trap = new Trap();

        if(pooledTrap.Count <= 0) {
            PoolTrap(life, isDamagingZombie);
        }

        trap = GetTrapFromPool(spawnPos, life, isDamagingZombie);

        return trap;
    }

    protected virtual Trap PoolTrap(float life, bool isDamagingZombie)
    {
        Trap trap = new Trap();

        // Pooled instances are children of this item and stay inactive until taken from the pool.
        GameObject spawnedTrap = Instantiate(trapPrefab);
        Transform trapTransform = spawnedTrap.GetComponent<Transform>();

        trapTransform.SetParent(transform, false);

        spawnedTrap.SetActive(false);

        trap.trapObject = spawnedTrap;
        trap.life = life;
        trap.isDamagingZombie = isDamagingZombie;

        pooledTrap.Add(trap);

        return trap;
    }

    protected virtual Trap GetTrapFromPool(Vector3 spawnPos, float life, bool isDamagingZombie)
    {
        Trap trap = new Trap();

        trap = pooledTrap[0];
        GameObject gameObj = trap.trapObject;

        trap.life = life;
        trap.isDamagingZombie = isDamagingZombie;
        trap.isDone = false;

        gameObj.SetActive(true);
        // The color is reset to opaque white, undoing a fade such as the goo's, on either the root
        // renderer or the one held by TG_SupportItemSpriteManager.
        if (gameObj.GetComponent<SpriteRenderer>() != null)
        {
            gameObj.GetComponent<SpriteRenderer>().color = Color.white;
        }
        else
        {
            gameObj.GetComponent<TG_SupportItemSpriteManager>().itemSpriteRenderer.color = Color.white;
        }
        Transform trns = gameObj.GetComponent<Transform>();
        trns.position = spawnPos;

        Animator anim = gameObj.GetComponent<Animator>();
        if(anim) {
            anim.enabled = true;
        }

        spawnedTrap.Add(trap);
        pooledTrap.Remove(trap);

        return trap;
    }

    protected virtual void ReturnTrapToPool(Trap trap)
    {
        // Traps not in the active list are ignored, so returning the same trap twice cannot add it
        // to the pool twice.
        if(!spawnedTrap.Remove(trap)) {
            return;
        }

        trap.trapObject.SetActive(false);
        trap.life = 0;
        trap.isDone = true;

        pooledTrap.Add(trap);
    }
}
