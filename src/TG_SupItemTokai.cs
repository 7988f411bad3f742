/*
 * Scatters tokai traps around the cursor that burst and slow characters who touch them. SpawnMines
 * places trapCount traps, each at a position from GetRandomSpawnPos. That method samples random
 * points in a square around the cursor and keeps one only if it is passable and more than one trap
 * diameter from the trap placed before it. Each frame UpdateDefault tests every live trap against
 * the humans or zombies it targets. Within tokaiRadius it calls SpawnExplosionTokai with the
 * explosion, power and slow settings, then returns the trap to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class TG_SupItemTokai : TG_SupItemTrap
{
    float spawnRadius;
    float explosionRadius;
    float tokaiRadius;

    [SerializeField]
    int explosionPower;

    [Header("Mine Stats")]
    [SerializeField]
    float spawnRadiusInTile = 3;
    [SerializeField]
    int trapCount = 3;
    [SerializeField]
    float explosionRadiusInTile = 2;

    /// <summary>
    /// Caps the retries in GetRandomSpawnPos; after 100 rejected samples the cursor position itself
    /// is used.
    /// </summary>
    const int MAX_SPAWN_TRIES = 100;

    /// <summary>
    /// lastTrapPos keeps the last accepted spawn point across uses, and its far-off starting value
    /// lets the first sample pass the spacing check.
    /// </summary>
    private Vector3 currentTrapPos;
    private Vector3 lastTrapPos = new Vector3(1000,1000);

    /// <summary>
    /// slowTime and slowMultiplier are passed to SpawnExplosionTokai along with explosionPower.
    /// </summary>
    [SerializeField]
    float slowTime = 1;
    [SerializeField]
    float slowMultiplier = 0.9f;

    protected override void Awake()
    {
        base.Awake();

        // The trigger radius is the larger side of the item sprite at 75%, the same rule the mine
        // uses.
        Vector3 spriteSize = trapPrefab.GetComponent<TG_SupportItemSpriteManager>().itemSpriteRenderer.bounds.size * 0.75f;

        tokaiRadius = (spriteSize.x > spriteSize.y) ? spriteSize.x : spriteSize.y;
        explosionRadius = explosionRadiusInTile * TG_Static.TILE_SIZE;
        spawnRadius = spawnRadiusInTile * TG_Static.TILE_SIZE;

        radius = spawnRadius;
    }

    public override void UseItem()
    {
        base.UseItem();

        SpawnMines();
    }

    public override void UpdateDefault()
    {
        base.UpdateDefault();

        if (spawnedTrap.Count > 0)
        {
            List<TG_CharacterBase> humanList = TG_GenericSingleton<TG_GameManager>.Instance.charaManager.humanList;
            List<TG_CharacterBase> zombieList = TG_GenericSingleton<TG_GameManager>.Instance.charaManager.zombieList;

            for (int i = spawnedTrap.Count - 1; i >= 0; --i)
            {
                var trap = spawnedTrap[i];
                var damagingZombie = trap.isDamagingZombie;
                var trapObj = trap.trapObject;
                var trapPos = trapObj.transform.position;

                // SpawnMines spawns traps with isDamagingZombie false, so these traps take the
                // human branch.
                if (damagingZombie)
                {
                    for (int j = zombieList.Count - 1; j >= 0; --j)
                    {
                        var zombie = zombieList[j];
                        var zombiePos = zombie.transform.position;
                        Vector3 mineDistance = trapPos - zombiePos;
                        float distance = mineDistance.magnitude;

                        if (distance <= tokaiRadius)
                        {
                            TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnExplosionTokai(
                                                                                                TG_SupportItemType.Tokai.ToString(),
                                                                                                explosionRadius,
                                                                                                damage,
                                                                                                trapPos,
                                                                                                !damagingZombie,
                                                                                                damagingZombie,
                                                                                                0f,
                                                                                                false,
                                                                                                explosionPower,
                                                                                                true,
                                                                                                slowTime,
                                                                                                slowMultiplier);

                            ReturnTrapToPool(trap);
                        }
                    }
                }
                else
                {
                    for (int j = humanList.Count - 1; j >= 0; --j)
                    {
                        var human = humanList[j];
                        var humanPos = human.transform.position;
                        Vector3 mineDistance = trapPos - humanPos;
                        float distance = mineDistance.magnitude;

                        // The first human in range sets the trap off, and the break ends the scan
                        // for this trap.
                        if (distance <= tokaiRadius)
                        {
                            TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnExplosionTokai(
                                                                                                TG_SupportItemType.Tokai.ToString(),
                                                                                                explosionRadius,
                                                                                                damage,
                                                                                                trapPos,
                                                                                                !damagingZombie,
                                                                                                damagingZombie,
                                                                                                0f,
                                                                                                false,
                                                                                                explosionPower,
                                                                                                true, 
                                                                                                slowTime, 
                                                                                                slowMultiplier);

                            ReturnTrapToPool(trap);
                            break;
                        }
                    }
                }
            }
        }
    }

    void SpawnMines()
    {

        // Each trap gets its own random position. Spacing is checked only against the trap placed
        // just before it, not against all of them.
        for(int i = 0; i < trapCount;i++)
        {
            currentTrapPos = GetRandomSpawnPos();
            SpawnTrap(currentTrapPos, 0f);
        }
    }

    /// <summary>
    /// Recursive sampler: tries counts rejected samples, and the cursor position is read again on
    /// every attempt.
    /// </summary>
    Vector3 GetRandomSpawnPos(int tries = 0)
    {
        Vector3 spawnPos = GetMousePosition();
        if (tries >= MAX_SPAWN_TRIES) return spawnPos;
        
        float minX = spawnPos.x - spawnRadius;
        float minY = spawnPos.y - spawnRadius;
        float maxX = spawnPos.x + spawnRadius;
        float maxY = spawnPos.y + spawnRadius;
        // The sample is uniform over the square, not a circle, so corners up to spawnRadius times
        // the square root of 2 away can come up; with a 3-tile radius that is about 4.2 tiles.
        float xPosCheck = Random.Range(minX, maxX);
        float yPosCheck = Random.Range(minY, maxY);

        Vector3 posCheck = new Vector3(xPosCheck, yPosCheck, 0);
        
        var diagonal = posCheck - lastTrapPos;
        float diagonalMagnitude = diagonal.magnitude;
        float tokaiDiameter = tokaiRadius * 2;


        // Only points farther than one full diameter from the last trap are accepted. For example,
        // a tokaiRadius of 0.75 needs more than 1.5 units of separation.
        if (diagonalMagnitude > tokaiDiameter)
        {
            var isWalkable = TG_GenericSingleton<TG_GameManager>.Instance.mapManager.CheckIfTilePosIsUnpassable(TG_MapManager.ConvertMapPosToTilePos(posCheck)) == false;
            if (isWalkable == true)
            {
                lastTrapPos = posCheck;
                return lastTrapPos;
            }
            else
            {
                return GetRandomSpawnPos(tries + 1);
            }
        }
        else
        {
            // The point is too close to the last trap, and both outcomes below retry, so
            // passability does not change the result here.
            diagonalMagnitude += tokaiDiameter;
            var isWalkable = TG_GenericSingleton<TG_GameManager>.Instance.mapManager.CheckIfTilePosIsUnpassable(posCheck) == false;
            if (isWalkable == true)
            {
                return GetRandomSpawnPos(tries + 1);
            }
            else
            {
                return GetRandomSpawnPos(tries + 1);
            }

        }
    }
}
