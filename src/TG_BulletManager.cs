/*
 * Spawns pooled bullets and one-off explosion objects, and advances live bullets each frame.
 * Flying debris travels as bullets too. Awake builds one TG_PoolManager per bullet type, keyed by
 * the Type on each prefab's TG_BulletController. SpawnBullet takes an object from that pool,
 * initialises it, tracks it in bulletList and activates it. UpdateDefault is called with a frame
 * delta, updates every tracked bullet and returns expired ones to their pool. Explosions are
 * instantiated fresh under this transform and are not pooled here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class TG_BulletManager : MonoBehaviour
{
    //pool
    public Dictionary<TG_BulletController.Type, TG_PoolManager> bulletPool;

    //List of Bullet Prefab
    public GameObject[] bulletPrefab;
    /// <summary>
    /// Each explosion prefab must have a TG_ExplosionController on its root, because every Spawn
    /// method fetches it with GetComponent and calls Init.
    /// </summary>
    public GameObject explosionPrefab;
    public GameObject explosionNuclearPrefab;
    public GameObject explosionCocainPrefab;
    public GameObject explosionTokaiPrefab;

    //List controller
    public List<TG_BulletController> bulletList;

    /// <summary>
    /// Awake must finish before any SpawnBullet call, since both bulletList and bulletPool are
    /// created here.
    /// </summary>
    private void Awake() {
        bulletList = new List<TG_BulletController>();

        bulletPool = new Dictionary<TG_BulletController.Type, TG_PoolManager>();
        for(int i = 0; i < bulletPrefab.Length; i++)
        {
            TG_BulletController bullet = bulletPrefab[i].GetComponent<TG_BulletController>();
            // Indexer assignment means two prefabs with the same type do not throw; the later
            // prefab in the array replaces the earlier pool.
            bulletPool[bullet.type] = new TG_PoolManager(20, 20, bulletPrefab[i], this.transform);
        }
    }

    /// <summary>
    /// The type must have a pool built in Awake, or the dictionary lookup throws. targetPos
    /// defaults to the zero vector when omitted.
    /// </summary>
    public void SpawnBullet(string spawnedFrom,TG_BulletController.Type type, Vector3 startPos, Quaternion rotation, float speed, 
        float deceleration, int damage, int knockback, List<string> enemyTag, Vector3 targetPos = new Vector3(), Sprite sprite = null, float lifeTime = 1f, bool destroyBullet = true, bool updateBulletRotation = true){
        
        TG_BulletController bullet = bulletPool[type].GetObject().GetComponent<TG_BulletController> (); 
        bullet.transform.position = startPos;
        bullet.Init(spawnedFrom,rotation, speed, deceleration, damage, knockback, enemyTag, sprite, targetPos, lifeTime, destroyBullet, updateBulletRotation);
        bulletList.Add (bullet);
        // Activation comes last, so the bullet is already positioned, initialised and tracked when
        // it becomes active.
        bullet.gameObject.SetActive (true);
    }

    /// <summary>
    /// Plays the explosion sound after setup; the nuclear variant below differs only in its prefab.
    /// </summary>
    public void SpawnExplosion(string spawnedFrom, float radius, int damage, Vector3 spawnPos, bool isDamagingHuman = true, bool isDamagingZombie = true, float infectionChance = 0f, bool isCanister = false, int forcePower = 200)
    {
        GameObject spawnedExplosion = Instantiate(explosionPrefab, this.transform);
        spawnedExplosion.transform.position = spawnPos;

        TG_ExplosionController exp = spawnedExplosion.GetComponent<TG_ExplosionController>();
        exp.Init(spawnedFrom, radius, damage, isDamagingHuman, isDamagingZombie, infectionChance, isCanister, forcePower);

        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioExplosion();
    }

    public void SpawnNuclearExplosion(string spawnedFrom, float radius, int damage, Vector3 spawnPos, bool isDamagingHuman = true, bool isDamagingZombie = true, float infectionChance = 0f, bool isCanister = false, int forcePower = 200)
    {
        GameObject spawnedExplosion = Instantiate(explosionNuclearPrefab, this.transform);
        spawnedExplosion.transform.position = spawnPos;

        TG_ExplosionController exp = spawnedExplosion.GetComponent<TG_ExplosionController>();
        exp.Init(spawnedFrom, radius, damage, isDamagingHuman, isDamagingZombie, infectionChance, isCanister, forcePower);

        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioExplosion();
    }

    /// <summary>
    /// Each debris piece picks a random sprite and a random target inside a square of half-width
    /// 0.5 around pos. For example, pos (2,3) gives a target x in 1.5 to 2.5 and a target y in 2.5
    /// to 3.5. The piece then fires toward that target at speed 1, with no deceleration, damage or
    /// knockback. spriteList must be non-empty, since index 0 is read even when it has no elements.
    /// </summary>
    public void SpawnFlyingDebris(Vector3 pos,Sprite[] spriteList, float debrisLifetime = 5f, int debrisCount = 5, TG_BulletController.Type type = TG_BulletController.Type.Debris, bool destroyDebris = true, bool makeRotate = true, List<string> enemyTag = null)
    {
        float range = 0.5f;
        float randX; float randY;
        Sprite sprite = null;
        int index;
        // When no tag list is given, a new list is created with "human" as the only entry.
        if (enemyTag == null)
            enemyTag = new List<string>() { "human" };
        for(int i = 0; i < debrisCount; i++)
        {
            index = UnityEngine.Random.Range(0, spriteList.Length);
            sprite = spriteList[index];
            randX = UnityEngine.Random.Range(pos.x-range, pos.x +range);
            randY = UnityEngine.Random.Range(pos.y-range, pos.y +range);

            Vector3 targetPos = new Vector3(randX, randY, 0);                      
            // Rotates the bullet's up axis to point from pos toward its random target.
            Quaternion spawnRot = Quaternion.FromToRotation(Vector3.up, targetPos-pos);

            SpawnBullet(string.Empty,type,pos,spawnRot,1,0,0,0,enemyTag, targetPos, sprite, debrisLifetime, destroyDebris,makeRotate);
        }
    }

    /// <summary>
    /// Unlike the other explosions, this one always passes a force of zero, plays no sound, and
    /// adds a stun effect afterwards.
    /// </summary>
    public void SpawnExplosionCocain(string spawnedFrom, float radius, int damage, Vector3 pos, bool isDamagingHuman = true, bool isDamagingZombie = true, float infectionChance = 0f, bool isCanister = false,bool isStun = true,float stunTime = 0.5f)
    {
        GameObject spawnedExplosion = Instantiate(explosionCocainPrefab, this.transform);
        spawnedExplosion.transform.position = pos;

        TG_ExplosionController exp = spawnedExplosion.GetComponent<TG_ExplosionController>();
        exp.Init(spawnedFrom, radius, damage, isDamagingHuman, isDamagingZombie, infectionChance, isCanister, 0);
        exp.InitStunEffect(isStun,stunTime);
    }
    /// <summary>
    /// Same setup as SpawnExplosion but without a sound, and it adds a slow effect with the given
    /// duration and multiplier.
    /// </summary>
    public void SpawnExplosionTokai(string spawnedFrom,float radius, int damage, Vector3 pos, bool isDamagingHuman = true, bool isDamagingZombie = true, float infectionChance = 0f, bool isCanister = false,int forcePower = 200, bool isSlow = true, float slowTime = 1f, float slowMultiplier = 0.9f)
    {
        GameObject spawnedExplosion = Instantiate(explosionTokaiPrefab, this.transform);
        spawnedExplosion.transform.position = pos;

        TG_ExplosionController exp = spawnedExplosion.GetComponent<TG_ExplosionController>();
        exp.Init(spawnedFrom, radius, damage,isDamagingHuman, isDamagingZombie, infectionChance, isCanister, forcePower);
        exp.InitSlowEffect(isSlow, slowTime, slowMultiplier);
    }
    
    
    public void UpdateDefault(float deltaTime){
        // Iterates from the end so that RemoveAt does not shift bullets that are still to be
        // visited.
        for (int i = bulletList.Count - 1, iMax = 0; i >= iMax; i--) {
			TG_BulletController bullet = bulletList [i];
            bullet.UpdateDefault (deltaTime);
            // A bullet leaves the list only when its lifetime is below zero and destroyBullet is
            // set. Bullets created with destroyBullet false keep being updated after their
            // lifetime runs out.
            if (bullet.lifeTime < 0 && bullet.destroyBullet) {
                bulletPool[bullet.type].ReturnObject(bullet.gameObject);
                bulletList.RemoveAt (i);
            }
		}
    }
}
