/*
 * Moves a shot along a direction fixed at initialisation, slows it by a constant deceleration and
 * counts down its lifetime each frame, and pushes hit characters back with a force. Init must run
 * before UpdateDefault, because it sets the direction, speed and lifetime. The virtual methods can
 * be overridden to change these steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TG_BulletController : MonoBehaviour
{
    public enum Type { Projectile ,Parabolic,Puke, Fireball, Cocain, Debris, Pea, Blood, BodyPart}
    public Type type;
    protected string spawnedFrom;
    protected int damage;
    protected Vector3 direction;
    protected float speed;
    protected float deceleration;
    protected int knockbackPower;
    protected List<string> enemyTag;
    [HideInInspector]
    public float lifeTime;
    public bool destroyBullet;
    protected SpriteRenderer spriteRenderer;

    public virtual void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public virtual void Init(string spawnedFrom,Quaternion rotation, float speed, float deceleration, int damage, int knockback, List<string> enemy,Sprite sprite = null, Vector3 targetPos = new Vector3(), float lifeTime = 1.0f, bool destroyBullet = true, bool updateBulletRotation = true)
    {
        this.spawnedFrom = spawnedFrom;
        if (updateBulletRotation) {
            transform.rotation = rotation;
        }
        this.speed = speed;
        this.deceleration = deceleration;
        this.knockbackPower = knockback;
        // The direction comes from the given rotation even when updateBulletRotation leaves the
        // transform unturned, so the sprite can face one way while the shot moves another.
        direction = (rotation * Vector3.up).normalized;
        if (sprite)
        {
            spriteRenderer.sprite = sprite;
            if (GetComponent<BoxCollider2D>() != null)
            {
                // The collider is resized to the new sprite's bounds so that the hit area follows
                // the sprite that was swapped in.
                GetComponent<BoxCollider2D>().size = sprite.bounds.size;
            }
        }
        this.lifeTime = lifeTime;
        this.damage = damage;
        this.destroyBullet = destroyBullet;
        this.enemyTag = enemy;
    }

    public virtual void UpdateDefault(float elapsedTime)
    {
        transform.position += direction  * speed * elapsedTime;
        speed -= deceleration * elapsedTime;
        // Once speed reaches zero the shot expires. For example, speed 2, deceleration 10 and
        // elapsed 0.5 give speed -3, which is clamped to 0, and lifeTime ends at -1.5.
        if (speed <= 0)
        {
            speed = 0;
            lifeTime = -1;
        }
        lifeTime -= elapsedTime;
    }

    protected virtual void OnHitTarget(TG_CharacterBase target, Quaternion rotation)
    {
        if (target != null)
        {
            // Knockback uses the rotation passed in, not the stored direction, and its magnitude
            // equals knockbackPower.
            Vector2 knockbackVector = (rotation * Vector3.up).normalized * knockbackPower;
            target.GetComponent<Rigidbody2D>().AddForce(knockbackVector);
        }
    }

    protected virtual void OnBulletDestroy()
    {

    }
}
