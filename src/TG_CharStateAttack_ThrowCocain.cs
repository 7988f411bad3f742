/*
 * Throws a cocaine bullet at the nearest target with the character's AttackDamage, passing
 * "zombie" in its tag list plus "human" when New Game Plus friendly fire is on, then returns to
 * idle.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "NewCharSate", menuName = "CharState/TG_CharStateAttack_ThrowCocain", order = 1)] 
public class TG_CharStateAttack_ThrowCocain : TG_CharStateAttack {
	[SerializeField] 
	private float bulletSpeed = 1;  

	protected override void AttackOnStart() {
		ThrowCocain ();
	}

	private void ThrowCocain () {
		// When the character cannot attack, nothing is thrown but the character still goes to
		// idle.
		if (character.AvaiableToAttack ()) {
			Quaternion rot = Quaternion.FromToRotation (Vector3.up, character.nearestTargetTransform.position - character.transform.position);
			List<string> ignoreTags = new List<string> ();
			ignoreTags.Add ("zombie");
			// The list only ever holds "zombie" at this point, so the Contains check is always
			// false.
			if (!ignoreTags.Contains ("human") && TG_NewGamePlusManager.GetFeatureActivationStatus (TG_NewGamePlusType.FRIENDLY_FIRE))
				ignoreTags.Add ("human");
			TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnBullet (character.characterName, TG_BulletController.Type.Cocain, character.transform.position, 
				rot, bulletSpeed, 0, character.AttackDamage, 0, ignoreTags, character.NearestTarget.transform.position, null, 0f);
			character.OnAttackDone ();
		}
		ChangeToIdleState ();
	}
}
