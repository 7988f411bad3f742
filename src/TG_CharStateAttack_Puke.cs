/*
 * Fires one puke bullet at the nearest target and returns to idle straight away. The serialized
 * enemyTarget entries are turned into the tag list given to SpawnBullet, and "human" is added when
 * New Game Plus friendly fire is on. GetAttackRange turns a range measured in tiles into world
 * units.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "TG_CharStateAttack_Puke", menuName = "CharState/TG_CharStateAttack_Puke", order = 1)]
public class TG_CharStateAttack_Puke : TG_CharStateAttack {
	[SerializeField]
	private List<Target> enemyTarget;
	[SerializeField]
	private float bulletSpeed;
	[SerializeField]
	private float attackRange;

	public enum Target { human, zombie }

	protected override void AttackOnStart () {
		if (character.AvaiableToAttack ()) {
			Quaternion rot = Quaternion.FromToRotation (Vector3.up, character.nearestTargetTransform.position - character.transform.position);
			List<string> ignoreTags = new List<string> ();
			// An entry that appears twice in enemyTarget adds its tag twice; the friendly-fire
			// check below looks only at whether "human" is present.
			foreach (Target t in enemyTarget) {
				switch (t) {
				case Target.human:
					ignoreTags.Add ("human");
					break;
				case Target.zombie:
					ignoreTags.Add ("zombie");
					break;
				default:
					ignoreTags.Add ("human");
					break;
				}
			}
			if (!ignoreTags.Contains ("human") && TG_NewGamePlusManager.GetFeatureActivationStatus (TG_NewGamePlusType.FRIENDLY_FIRE))
				ignoreTags.Add ("human");
			TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnBullet (character.characterName, TG_BulletController.Type.Puke, character.transform.position, 
				rot, bulletSpeed, 0, character.AttackDamage, 0, ignoreTags, character.NearestTarget.transform.position, null, 0f);
			// OnAttackDone runs only when a bullet was spawned; the idle change below happens in
			// both cases.
			character.OnAttackDone ();
		}
		ChangeToIdleState ();
	}

    public override float GetAttackRange()
    {
        // attackRange is counted in tiles, so a value of 3 gives three times TILE_SIZE.
        return attackRange * TG_Static.TILE_SIZE;
    }
}
