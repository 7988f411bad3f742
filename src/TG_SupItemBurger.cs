/*
 * Bait trap placed at the mouse with initButgerHp lives. Every frame, UpdateDefault checks each
 * placed trap. While a trap has life, it lures either zombies or humans, according to its
 * isDamagingZombie flag, from within the attraction radius and with no wall in between. It kills
 * those that reach the burger itself, spending one life per kill, and a trap with no life left is
 * returned to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class TG_SupItemBurger : TG_SupItemTrap
{
    [Header("Burger Stats")]
    [SerializeField]
    private float attractionRadiusInTile = 4;
    [SerializeField]
    private int initButgerHp = 10;

    private float attractionRadius;
    private float burgerRadius;

    /// <summary>
    /// hitTimerCounter is one counter shared by all traps and targets. It counts down once per
    /// frame for every character inside a burger radius, so several characters at once bring the
    /// next kill sooner.
    /// </summary>
    const float hitTimer = 0.1f;
    private float hitTimerCounter;

    protected override void Awake()
    {
        base.Awake();

        // Burger reach is the larger side of 75% of the trap sprite: bounds of 0.8 by 0.6 become
        // 0.6 by 0.45, giving 0.6.
        var sprtSize = trapPrefab.GetComponent<TG_SupportItemSpriteManager>().itemSpriteRenderer.bounds.size * 0.75f;
        burgerRadius = (sprtSize.x > sprtSize.y) ? sprtSize.x : sprtSize.y;
        attractionRadius = attractionRadiusInTile * TG_Static.TILE_SIZE;

        // radius publishes the attraction reach, not the burger reach.
        this.radius = attractionRadius;
    }

    public override void UseItem()
    {
        base.UseItem();
        var mousePos = GetMousePosition();

        SpawnTrap(mousePos, initButgerHp, false);
    }

    public override void UpdateDefault()
    {
        base.UpdateDefault();

        if(spawnedTrap.Count > 0)
        {
            // Walking from the end keeps the loop valid if returning a trap removes it from
            // spawnedTrap.
            for (int i = spawnedTrap.Count - 1; i >= 0; i--)
            {
                var trap = spawnedTrap[i];
                bool targetZombie = trap.isDamagingZombie;

                var curTrap = trap.trapObject;
                var pos = curTrap.transform.position;

                if (trap.life > 0)
                {
                    if (targetZombie)
                    {
                        DamageZombie(pos, trap);
                    }
                    else
                    {
                        DamageHuman(pos, trap);
                    }
                }
                else
                {
                    // This is reached only on a later frame, once kills have used up the trap's
                    // life.
                    ReturnTrapToPool(trap);
                }
            }
        }
    }
   
    protected void DamageHuman(Vector3 trapPos, Trap trap)
    {
        List<TG_CharacterBase> humanList = TG_GenericSingleton<TG_GameManager>.Instance.charaManager.humanList;

        for (int i = humanList.Count - 1; i >= 0; i--)
        {
            TG_CharacterHuman human = (TG_CharacterHuman)humanList[i];

            var humanPos = human.transform.position;
            var diff = trapPos - humanPos;
            var dist = diff.magnitude;

            if (dist <= attractionRadius)
            {
                if (!human.humanData.isBoss)
                {
                    // Only humans with a wall-free straight line to the trap are lured.
                    RaycastHit2D hit = Physics2D.Linecast(humanPos, trapPos, TG_Static.LAYER_OBSTACLE_WALL);

                    if (hit.collider == null)
                    {
                        human.isStatic = false;

                        // A new path is requested only when the target changes, not every frame.
                        if (human.lastTargetPos != trapPos)
                        {
                            human.lastTargetPos = trapPos;
                            human.DoFindPath(human.lastTargetPos);
                        }

                        if (dist <= burgerRadius)
                        {
                            hitTimerCounter -= Time.deltaTime;

                            if (hitTimerCounter <= 0)
                            {
                                hitTimerCounter = hitTimer;

                                // Each kill spends one life, and dead humans are skipped so they
                                // cannot use one up.
                                if (!human.IsDead)
                                {
                                    human.Die(TG_SupportItemType.Burger.ToString(), 1, true, null);
                                    trap.life--;
                                }
                            }
                        }
                    }
                }
            }
        }   
    }

    /// <summary>
    /// Zombies are lured and killed the same way as humans, but with no boss exemption.
    /// </summary>
    protected void DamageZombie(Vector3 trapPos, Trap trap)
    {
        List<TG_CharacterBase> zombieList = TG_GenericSingleton<TG_GameManager>.Instance.charaManager.zombieList;

        for (int i = zombieList.Count - 1; i >= 0; i--)
        {
            TG_CharacterBase zombie = zombieList[i];

            var zombiePos = zombie.transform.position;
            var diff = trapPos - zombiePos;
            var dist = diff.magnitude;

            if (dist <= attractionRadius)
            {
                RaycastHit2D hit = Physics2D.Linecast(zombiePos, trapPos, TG_Static.LAYER_OBSTACLE_WALL);

                if (hit.collider == null)
                {
                    zombie.isStatic = false;

                    if (zombie.lastTargetPos != trapPos)
                    {
                        Debug.Log("fffffff");
                        zombie.lastTargetPos = trapPos;
                        zombie.DoFindPath(zombie.lastTargetPos);
                    }

                    if (dist <= burgerRadius)
                    {
                        hitTimerCounter -= Time.deltaTime;

                        if (hitTimerCounter <= 0)
                        {
                            hitTimerCounter = hitTimer;

                            if (!zombie.IsDead)
                            {
                                zombie.Die(TG_SupportItemType.Burger.ToString(), 0, true, null);
                                trap.life--;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the configured starting life, not any trap's remaining life.
    /// </summary>
    public int GetBurgerHp()
    {
        return initButgerHp;
    }
}
