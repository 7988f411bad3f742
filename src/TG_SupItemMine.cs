/*
 * Lays a small field of land mines around the cursor that explode when a character comes close.
 * SpawnMines puts one mine on the cursor and the rest on passable grid points within the spawn
 * radius, using the pooled traps of TG_SupItemTrap. Each frame UpdateDefault checks every live
 * mine against the character lists. On contact within mineRadius it asks the bullet manager for an
 * explosion of explosionRadius and sends the mine back to the pool. Without friendly fire a mine
 * reacts only to the side it targets; with it, humans are checked first and then zombies.
 */
using UnityEngine;
using System.Collections.Generic;

public class TG_SupItemMine : TG_SupItemTrap
{
    float spawnRadius;
    float explosionRadius;
    float mineRadius;

    /// <summary>
    /// Set once in Start from the New Game Plus friendly-fire setting; it starts false and is only
    /// ever set to true.
    /// </summary>
    bool friendlyFire;

    [Header("Mine Stats")]
    [SerializeField]
    float spawnRadiusInTile = 3;
    [SerializeField]
    int trapCount = 3;
    [SerializeField]
    float explosionRadiusInTile = 2;

    protected override void Awake()
    {
        base.Awake();

        // The trigger radius comes from the item sprite held by TG_SupportItemSpriteManager, not
        // from the root object. It uses the larger side at 75%, so a 1 by 1 sprite triggers at
        // 0.75.
        Vector3 spriteSize = trapPrefab.GetComponent<TG_SupportItemSpriteManager>().itemSpriteRenderer.bounds.size * 0.75f;

        mineRadius = (spriteSize.x > spriteSize.y) ? spriteSize.x : spriteSize.y;
        explosionRadius = explosionRadiusInTile * TG_Static.TILE_SIZE;
        spawnRadius = spawnRadiusInTile * TG_Static.TILE_SIZE;

        radius = spawnRadius;
    }

    public void Start()
    {
        if(TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.FRIENDLY_FIRE))
        {
            friendlyFire = true;
        }
    }

    public override void UseItem()
    {
        base.UseItem();

        SpawnMines();
    }

    public override void UpdateDefault()
    {
        base.UpdateDefault();

        if(spawnedTrap.Count > 0) {
            List<TG_CharacterBase> humanList = TG_GenericSingleton<TG_GameManager>.Instance.charaManager.humanList;
            List<TG_CharacterBase> zombieList = TG_GenericSingleton<TG_GameManager>.Instance.charaManager.zombieList;

            for(int i = spawnedTrap.Count - 1; i >= 0; --i) {
                // ReturnTrapToPool removes entries from spawnedTrap during this loop, so the index
                // and the entry are checked before use.
                if(i >= spawnedTrap.Count || spawnedTrap[i] == null) {
                    continue;
                }
                var trap = spawnedTrap[i];
                var damagingZombie = trap.isDamagingZombie;
                var trapObj = trap.trapObject;
                var trapPos = trapObj.transform.position;

                // SpawnMines places mines with isDamagingZombie false, so in this mode they use
                // the human branch below.
                if(!friendlyFire) {
                    if(damagingZombie) {
                        for(int j = zombieList.Count - 1; j >= 0; --j) {
                            var zombie = zombieList[j];
                            var zombiePos = zombie.transform.position;
                            Vector3 mineDistance = trapPos - zombiePos;
                            float distance = mineDistance.magnitude;

                            // The first target inside mineRadius sets the mine off, and the break
                            // ends the scan, so a mine explodes at most once per frame.
                            if(distance <= mineRadius) {
                                TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnExplosion(
                                    TG_SupportItemType.LandMine.ToString(),
                                    explosionRadius,
                                    damage,
                                    trapPos,
                                    !damagingZombie,
                                    damagingZombie);

                                ReturnTrapToPool(trap);
                                break;
                            }
                        }
                    }
                    else {
                        for(int j = humanList.Count - 1; j >= 0; --j) {
                            var human = humanList[j];
                            var humanPos = human.transform.position;
                            Vector3 mineDistance = trapPos - humanPos;
                            float distance = mineDistance.magnitude;

                            if(distance <= mineRadius) {
                                TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnExplosion(
                                    TG_SupportItemType.LandMine.ToString(),
                                    explosionRadius,
                                    damage,
                                    trapPos,
                                    !damagingZombie,
                                    damagingZombie);

                                ReturnTrapToPool(trap);
                                break;
                            }
                        }
                    }
                }
                else {
                    // With friendly fire either side can set a mine off. trapReturned skips the
                    // zombie scan when a human has already triggered it, so the mine cannot
                    // explode twice.
                    bool trapReturned = false;
                    for(int j = humanList.Count - 1; j >= 0; --j) {
                        var human = humanList[j];
                        var humanPos = human.transform.position;
                        Vector3 mineDistance = trapPos - humanPos;
                        float distance = mineDistance.magnitude;

                        if(distance <= mineRadius) {
                            // Both flags are true here, unlike the one-sided branch, which derives
                            // them from isDamagingZombie.
                            TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnExplosion(
                                TG_SupportItemType.LandMine.ToString(),
                                explosionRadius,
                                damage,
                                trapPos,
                                true,
                                true);

                            ReturnTrapToPool(trap);
                            trapReturned = true;
                            break;
                        }
                    }

                    for(int j = zombieList.Count - 1; j >= 0 && !trapReturned; --j) {
                        var zombie = zombieList[j];
                        var zombiePos = zombie.transform.position;
                        Vector3 mineDistance = trapPos - zombiePos;
                        float distance = mineDistance.magnitude;

                        if(distance <= mineRadius) {
                            TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnExplosion(
                                TG_SupportItemType.LandMine.ToString(),
                                explosionRadius,
                                damage,
                                trapPos,
                                true,
                                true);

                            ReturnTrapToPool(trap);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Life is passed as 0, and nothing in this class reads it; mines are removed only when
    /// triggered.
    /// </summary>
    void SpawnMines()
    {
        Vector3 spawnPos = GetMousePosition();

        SpawnTrap(new Vector3(spawnPos.x, spawnPos.y, 0), 0f);

        int minesSpawned = 1;

        List<Vector3> posList = GetSpawnPosList(spawnPos);

        // A trapCount of 3 gives the cursor mine plus two more from the candidate list. When the
        // list is empty, extra mines fall back to the cursor point plus jitter.
        for(; minesSpawned < trapCount; minesSpawned++) {
            Vector3 posToSpawn;
            if(posList.Count > 0) {
                int posIndex = Random.Range(0, posList.Count);
                posToSpawn = posList[posIndex];
                posList.RemoveAt(posIndex);
            }
            else {
                posToSpawn = spawnPos;
            }

            posToSpawn.x += Random.Range(-TG_Static.TILE_SIZE_6, TG_Static.TILE_SIZE_6);
            posToSpawn.y += Random.Range(-TG_Static.TILE_SIZE_6, TG_Static.TILE_SIZE_6);

            SpawnTrap(posToSpawn, 0f);
        }
    }

    /// <summary>
    /// Uses the same grid search as the goo item: points one tile apart inside spawnRadius,
    /// excluding the start tile and unpassable tiles.
    /// </summary>
    List<Vector3> GetSpawnPosList(Vector3 startPos)
    {
        List<Vector3> spawnPosList = new List<Vector3>();

        float minX = startPos.x - spawnRadius;
        float minY = startPos.y - spawnRadius;
        float maxX = startPos.x + spawnRadius;
        float maxY = startPos.y + spawnRadius;

        float incremental = TG_Static.TILE_SIZE;
        Vector2 startTilePos = TG_MapManager.ConvertMapPosToTilePos(startPos);
        Vector2 tilePosCheck;

        Vector3 posCheck = new Vector3(minX, minY, 0);

        for(; posCheck.y <= maxY; posCheck.y += incremental) {
            for(posCheck.x = minX; posCheck.x <= maxX; posCheck.x += incremental) {
                if((posCheck - startPos).magnitude <= spawnRadius) {
                    tilePosCheck = TG_MapManager.ConvertMapPosToTilePos(posCheck);

                    if(tilePosCheck != startTilePos &&
                        !TG_GenericSingleton<TG_GameManager>.Instance.mapManager.CheckIfTilePosIsUnpassable(tilePosCheck)) {
                        spawnPosList.Add(new Vector3(posCheck.x, posCheck.y));
                    }
                }
            }
        }

        return spawnPosList;
    }
}
