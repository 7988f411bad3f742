/*
 * Spits a pea bullet at the nearest target and goes straight back to idle. The tag list holds only
 * "human" and is not tied to any friendly-fire setting. The range is set in tiles.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "TG_CharStateAttack_Spitter", menuName = "CharState/TG_CharStateAttack_Spitter", order = 1)]

public class TG_CharStateAttack_Spitter : TG_CharStateAttack {
	[SerializeField]
	private float bulletSpeed;
	[SerializeField]
	private float attackRange;

	protected override void AttackOnStart () {
		if (character.AvaiableToAttack ()) {
			Quaternion rot = Quaternion.FromToRotation (Vector3.up, character.nearestTargetTransform.position - character.transform.position);
			List<string> ignoreTags = new List<string> ();
			ignoreTags.Add ("human");
			TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnBullet (character.characterName, TG_BulletController.Type.Pea, character.transform.position, 
				rot, bulletSpeed, 0, character.AttackDamage, 0, ignoreTags, character.NearestTarget.transform.position, null, 1f);
			// Called only when a shot was fired; the return to idle below happens in both cases.
			character.OnAttackDone ();
		}
		ChangeToIdleState ();
	}

    public override float GetAttackRange()
    {
        // Converts the range in tiles to world units by multiplying by TILE_SIZE.
        return attackRange * TG_Static.TILE_SIZE;
    }
}
