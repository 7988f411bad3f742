/*
 * Handles trigger contacts for a straight bullet. An enemy whose tag is in enemyTag takes the hit
 * while the bullet is live; walls, destructible level objects and closed doors end it through
 * OnBulletDestroy. Destructible objects are also damaged. Setting lifeTime to -1 marks the bullet
 * spent, and the enemy and wall branches check lifeTime so a spent bullet does not hit again.
 */
using UnityEngine;

public class TG_BulletControllerStraight : TG_BulletController
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (enemyTag.Contains(collision.tag))
        {
            // The object named spawnedFrom is the shooter and is never hit.
            if (collision.gameObject.name != spawnedFrom)
            {
                TG_CharacterBase enemy = collision.GetComponent<TG_CharacterBase>();
                // Dead enemies do not stop the bullet.
                if (!enemy.IsDead && lifeTime >= 0)
                {
                    OnHitTarget(enemy, transform.rotation);
                    lifeTime = -1f; 
                }
            }
        }
        else if (collision.tag == "wall" && lifeTime >= 0)
        {
            OnBulletDestroy();
            lifeTime = -1f;
        }
        else if (collision.tag == "levelObjectMapCollider")
        {
            TG_LevelObject levelObject = collision.GetComponentInParent<TG_LevelObject>();
            // Only objects with destructableData stop the bullet; other level objects let it pass.
            if (levelObject.destructableData != null)
            {
                levelObject.Damage(damage, 0f, null, spawnedFrom);
                OnBulletDestroy();
                lifeTime = -1f;
            }
        }
        else if (collision.tag == "levelObject")
        {
            if (collision.GetComponentInParent<TG_LevelObjectPlayerInteractionDoor>() != null)
            {
                TG_LevelObjectPlayerInteractionDoor door = collision.GetComponentInParent<TG_LevelObjectPlayerInteractionDoor>();
                // An open door lets the bullet through.
                if (door.isClosed)
                {
                    OnBulletDestroy();
                    lifeTime = -1f;
                }
            }
        }
    }

    protected override void OnHitTarget(TG_CharacterBase target, Quaternion rotation)
    {
        // Deals the bullet's damage directly, with no death state and an empty attacker name.
        target.Damage(damage, 0f, null, string.Empty);
    }
}
