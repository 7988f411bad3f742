/*
 * Throws a projectile set up entirely in the asset: bullet type, sprite, speed, deceleration,
 * damage, knockback and lifetime. forHuman picks which single tag goes into the bullet's tag list,
 * and "human" is added under friendly fire when it is missing. The character returns to idle as
 * soon as the bullet is spawned or the attack is found unavailable.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "TG_CharStateAttack_Throw", menuName = "CharState/TG_CharStateAttack_Throw", order = 1)]
public class TG_CharStateAttack_Throw : TG_CharStateAttack {
	[SerializeField]
	private float bulletSpeed;
	[SerializeField]
	private float attackRange;
	[SerializeField]
	private Sprite buletSprite;
	[SerializeField]
	private TG_BulletController.Type bulletType;
	[SerializeField]
	private int knockBack;
	[SerializeField]
	private int deceleration;
	[SerializeField]
	private int damage;
	[SerializeField]
	private int lifeTime;
	[SerializeField]
	private bool forHuman = true;

	protected override void AttackOnStart () {
		if (character.AvaiableToAttack ()) {
			Quaternion rot = Quaternion.FromToRotation (Vector3.up, character.nearestTargetTransform.position - character.transform.position);
			// When forHuman is true the list starts as "zombie"; when false it starts as "human".
			string oppositeTag = forHuman ? "zombie" : "human";
			List<string> ignoreTags = new List<string> ();
			ignoreTags.Add (oppositeTag);
			// With forHuman false the list already holds "human", so this check adds nothing.
			if (!ignoreTags.Contains ("human") && TG_NewGamePlusManager.GetFeatureActivationStatus (TG_NewGamePlusType.FRIENDLY_FIRE))
				ignoreTags.Add ("human");
			TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnBullet (character.characterName, bulletType, character.transform.position, 
				rot, bulletSpeed, deceleration, damage, knockBack, ignoreTags, character.NearestTarget.transform.position, buletSprite, lifeTime);
			character.OnAttackDone ();
		}
		ChangeToIdleState ();
	}

    public override float GetAttackRange()
    {
        // attackRange in tiles times TILE_SIZE gives the range in world units.
        return attackRange * TG_Static.TILE_SIZE;
    }
}
