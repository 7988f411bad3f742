/*
 * Bullet asset from the asset menu with sprite, damage and speed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewBullet", menuName = "BulletData", order = 1)]
public class TG_BulletData : ScriptableObject
{
	private Sprite sprite;
	private int damage;
	private int speed;
}
