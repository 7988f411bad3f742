/*
 * Spreads a cluster of goo traps around the cursor and hurts characters standing in them. UseItem
 * plays the spread sound and calls SpawnGoos, which places one goo at the cursor and the rest on
 * passable grid points around it through the pooled SpawnTrap of TG_SupItemTrap. Each frame
 * UpdateDefault counts down every goo's life and, while it lasts, damages humans or zombies within
 * gooRadius. When life runs out it stops the animation, fades the sprite over a quarter second and
 * then returns the goo to the pool. One hit timer is shared by all goos and all targets.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

public class TG_SupItemGoo : TG_SupItemTrap
{
    float spawnRadius;
    float gooRadius;

    const float hitTimer = 1f;
    /// <summary>
    /// hitTimerCounter is one cooldown for the whole item, not one per goo or per target; it starts
    /// at 0, so the first contact hits at once.
    /// </summary>
    float hitTimerCounter;

    [Header("Goo Stats")]
    [SerializeField]
    float spawnRadiusInTile = 3;
    [SerializeField]
    int gooCount = 3;
    [SerializeField]
    float gooLifeTime = 10;
    [SerializeField]
    float infectionChance = 50;

    protected override void Awake()
    {
        base.Awake();

        // The hit radius is the larger side of the prefab sprite's bounds scaled to 75%, so a 1 by
        // 0.8 sprite gives 0.75.
        Vector3 spriteSize = trapPrefab.GetComponent<SpriteRenderer>().bounds.size * 0.75f;

        gooRadius = (spriteSize.x > spriteSize.y) ? spriteSize.x : spriteSize.y;
        spawnRadius = spawnRadiusInTile * TG_Static.TILE_SIZE;

        // radius is the base field the support item manager doubles to size the cursor circle.
        radius = spawnRadius;
        hitTimerCounter = 0;
    }

    public override void UseItem()
    {
        base.UseItem();

        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioGooSpread();

        SpawnGoos();
    }

    public override void UpdateDefault()
    {
        base.UpdateDefault();

        if(spawnedTrap.Count > 0) {
            for(int i = spawnedTrap.Count - 1; i >= 0; --i) {
                var trap = spawnedTrap[i];
                GameObject trapObj = trap.trapObject;
                var damagingZombie = trap.isDamagingZombie;
                var trapPos = trapObj.transform.position;

                // The isDone check stops a goo that has started fading from dealing damage while
                // the fade runs.
                if(trap.life > 0 && !trap.isDone) {
                    trap.life -= Time.deltaTime;
                    if(damagingZombie) {
                        DamageZombie(trapPos);
                    }
                    else {
                        DamageHuman(trapPos);
                    }
                }
                else {
                    trap.life = 0;
                    var animator = trapObj.GetComponent<Animator>();
                    var spriteRenderer = trapObj.GetComponent<SpriteRenderer>();

                    animator.enabled = false;
                    // isDone makes sure the fade starts only once. The goo leaves spawnedTrap only
                    // when the tween completes, so this branch runs again every frame until then.
                    if(!trap.isDone) {
                        trap.isDone = true;
                        spriteRenderer.DOFade(0, 0.25f).OnComplete(delegate {
                            ReturnTrapToPool(trap);
                        });
                    }
                }

            }
        }
    }

    protected void DamageHuman(Vector3 trapPos)
    {
        var humanList = TG_GenericSingleton<TG_GameManager>.Instance.charaManager.humanList;

        for(int i = humanList.Count - 1; i >= 0; --i) {
            var human = humanList[i];
            var humanPos = human.transform.position;
            Vector3 gooDistance = trapPos - humanPos;
            float distance = gooDistance.magnitude;

            if(distance <= gooRadius) {
                // Each human in range subtracts one frame's time from the shared counter, so two
                // humans in goo drain it twice as fast. When it reaches zero one hit lands and the
                // counter resets to one second.
                hitTimerCounter -= Time.deltaTime;
                if(hitTimerCounter <= 0) {
                    hitTimerCounter = hitTimer;
                    human.Damage(damage, infectionChance, null, TG_SupportItemType.Goo.ToString());
                }
            }
        }
    }
    /// <summary>
    /// Mirrors DamageHuman against the zombie list and shares the same counter.
    /// </summary>
    protected void DamageZombie(Vector3 trapPos)
    {
        var zombieList = TG_GenericSingleton<TG_GameManager>.Instance.charaManager.zombieList;

        for(int i = zombieList.Count - 1; i >= 0; --i) {
            var zombie = zombieList[i];
            var zombiePos = zombie.transform.position;
            Vector3 gooDistance = trapPos - zombiePos;
            float distance = gooDistance.magnitude;

            if(distance <= gooRadius) {
                hitTimerCounter -= Time.deltaTime;
                if(hitTimerCounter <= 0) {
                    hitTimerCounter = hitTimer;
                    zombie.Damage(damage, infectionChance, null, TG_SupportItemType.Goo.ToString());
                }
            }
        }
    }
    void SpawnGoos()
    {
        // The cursor goo always comes first, so a gooCount of 3 gives it plus two spread goos.
        // Candidates are drawn without repeats, and once they run out, the extra goos stack near
        // the cursor.
        Vector3 spawnPos = GetMousePosition();

        SpawnTrap(new Vector3(spawnPos.x, spawnPos.y, 0), gooLifeTime, false);

        int goosSpawned = 1;

        List<Vector3> posList = GetSpawnPosList(spawnPos);

        for(; goosSpawned < gooCount; goosSpawned++) {
            Vector3 posToSpawn;
            if(posList.Count > 0) {
                int posIndex = Random.Range(0, posList.Count);
                posToSpawn = posList[posIndex];
                posList.RemoveAt(posIndex);
            }
            else {
                posToSpawn = spawnPos;
            }

            // Each spread goo is shifted by up to TILE_SIZE_6 on each axis, so goos do not sit
            // exactly on the grid.
            posToSpawn.x += Random.Range(-TG_Static.TILE_SIZE_6, TG_Static.TILE_SIZE_6);
            posToSpawn.y += Random.Range(-TG_Static.TILE_SIZE_6, TG_Static.TILE_SIZE_6);

            SpawnTrap(posToSpawn, gooLifeTime, false);
        }
    }

    /// <summary>
    /// Places goos the same way as the private SpawnGoos, but from a given point and count; a count
    /// of 1 or less places only the centre goo.
    /// </summary>
    public void SpawnGoos(Vector3 initSpawnPos, int gooToSpawn)
    {
        SpawnTrap(new Vector3(initSpawnPos.x, initSpawnPos.y, 0), gooLifeTime, false);

        int goosSpawned = 1;

        List<Vector3> posList = GetSpawnPosList(initSpawnPos);

        for(; goosSpawned < gooToSpawn; goosSpawned++) {
            Vector3 posToSpawn;
            if(posList.Count > 0) {
                int posIndex = Random.Range(0, posList.Count);
                posToSpawn = posList[posIndex];
                posList.RemoveAt(posIndex);
            }
            else {
                posToSpawn = initSpawnPos;
            }

            posToSpawn.x += Random.Range(-TG_Static.TILE_SIZE_6, TG_Static.TILE_SIZE_6);
            posToSpawn.y += Random.Range(-TG_Static.TILE_SIZE_6, TG_Static.TILE_SIZE_6);

            SpawnTrap(posToSpawn, gooLifeTime, false);
        }
    }

    public float GetGooLifeTime()
    {
        return gooLifeTime;
    }

    /// <summary>
    /// Walks a square of points one tile apart, starting from the lower-left corner. It keeps the
    /// points inside the circle that are off the start tile and on passable tiles. With
    /// spawnRadiusInTile 3 it samples about 7 by 7 points.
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
