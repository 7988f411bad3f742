/*
 * Flies a bullet toward targetPos along the same faked-height arc as debris, with bounces that
 * halve lift and speed. After its last contact it slides to a stop and, once its lifetime is below
 * zero, calls OnGround. By default OnGround spawns an explosion at the landing point; subclasses
 * replace it with other landing effects.
 */
using UnityEngine;
using System.Collections.Generic;

public class TG_BulletControllerParabolic : TG_BulletController
{
    public int initNumOfBounce;
    protected int numOfBounce;
    public float radiusExplosion = 0.5f;

    protected float gravity = TG_Static.GRAVITY;
    protected float distanceToTarget;
    protected float initUpSpeed;
    protected float upSpeed;
    protected Vector3 upVector;
    protected bool isOnGround;

    /// <summary>
    /// Invoke to start bullet
    /// </summary>
    /// <param name="spawnedFrom"></param>
    /// <param name="rotation"></param>
    /// <param name="speed"></param>
    /// <param name="damage"></param>
    /// <param name="knockback"></param>
    /// <param name="enemy"></param>
    /// <param name="targetPos"></param>
    /// <param name="destroyBullet"></param>
    /// <param name="sprite"></param>
    public override void Init(string spawnedFrom, Quaternion rotation, float speed, float deceleration, int damage, int knockback, List<string> enemy, Sprite sprite, Vector3 targetPos = new Vector3(), float timer = 0.3f, bool destroyBullet = false, bool updateBulletRotation = true)
    {
        gravity = TG_Static.GRAVITY;

        Vector3 pos = transform.position;
        // z starts at ground level so the arc and distance begin from there.
        pos.z = 0f;
        transform.position = pos;

        // The base always receives true for destroyBullet and for rotation update, whatever the
        // caller passes. The caller's destroyBullet is written to the field only after the base
        // returns.
        base.Init(spawnedFrom, rotation, speed, deceleration, damage, knockback, enemy, sprite, targetPos, timer, true, true);
        numOfBounce = initNumOfBounce;

        Vector3 distance = transform.position - targetPos;
        distanceToTarget = distance.magnitude;
        upVector = new Vector3(0, 1, 1);

        // Example: distance 4 at speed 8 gives a half time of 0.25, upSpeed -6 and gravity 24. The
        // bullet peaks 0.75 above ground at 0.25 s and lands at 0.5 s.
        float moveTime = distanceToTarget / speed;
        float halfMoveTime = moveTime * 0.5f;

        initUpSpeed = upSpeed = -1.5f / halfMoveTime;
        gravity = -upSpeed / halfMoveTime;

        isOnGround = false;
        this.destroyBullet = destroyBullet;
    }

    // Update is called once per frame
    public override void UpdateDefault(float elapsedTime)
    {
        Vector3 pos = transform.position;

        pos += direction * speed * elapsedTime;

        if (!isOnGround)
        {
            pos.z = pos.z + upSpeed * elapsedTime;
            // Part of the vertical rate is also applied to y, so a rising bullet moves up the
            // screen.
            pos.y = pos.y - upSpeed * 0.65f * elapsedTime;
            transform.position = pos;

            upSpeed += gravity * elapsedTime;

            // Height enlarges the sprite: scale is 1 on the ground and 1.45 at the peak.
            float scale = 1f - pos.z * 0.6f;

            if (transform.position.z > 0f)
            {
                if (numOfBounce > 0)
                {
                    pos = transform.position;
                    // Kept just above ground so the next frame does not register another landing
                    // straight away.
                    pos.z = -0.01f;
                    transform.position = pos;
                    // Each bounce halves launch speed, which cuts peak height to a quarter, and
                    // halves forward speed.
                    initUpSpeed *= 0.5f;
                    upSpeed = initUpSpeed;
                    speed *= 0.5f;

                    numOfBounce--;
                }
                else
                {
                    pos = transform.position;
                    pos.z = -0.01f;
                    transform.position = pos;

                    isOnGround = true;
                }
            }

            transform.localScale = new Vector3(scale, scale, scale);
        }
        else
        {
            if (speed > 0)
            {
                speed -= deceleration * elapsedTime;
            }
            else
            {
                speed = 0;
            }

            // The lifetime counts down only after the final landing.
            lifeTime -= elapsedTime;
            if (lifeTime < 0)
            {
                OnGround();
            }
        }
    }

    protected virtual void OnGround()
    {
        // The explosion hits humans if enemyTag lists "human" and zombies if it lists "zombie". It
        // uses radiusExplosion (0.5 by default) and the bullet's knockback.
        TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnExplosion(spawnedFrom, radiusExplosion, damage, transform.position, enemyTag.Contains("human"), enemyTag.Contains("zombie"), 0f, false, knockbackPower);
    }

    public bool IsOnGround()
    {
        return isOnGround;
    }
}
