/*
 * Hits every enemy character and every destructible level object within attack range on each
 * animation hit event. Enemies take AttackDamage and are pushed away from the slammer with
 * forcePower, while objects take damage only. Subclasses change the effect on each enemy by
 * overriding AttackEffect.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenuAttribute(fileName = "TG_CharStateAttack_ShockSlam", menuName = "CharState/TG_CharStateAttack_ShockSlam", order = 1)]
public class TG_CharStateAttack_ShockSlam : TG_CharStateAttack {
	[SerializeField]
	private int forcePower = 250; 

	public override void UpdateState(float elapsedTime) {
		UpdateAnimationSpeed();
		if(character.GetAndResetIsAttackAnimationHit()) {
			DamageEnemy();
			DamageObject();
			character.OnAttackDone();
		}

		if(!character.isAnimating && !character.isAttacking)
			ChangeToIdleState();
	}

	/// <summary>
	/// An attack left mid-animation is still marked done before the base state ends.
	/// </summary>
	public override void EndState () {
		if (character.isAnimating) {
			character.OnAttackDone ();
		}
		base.EndState ();
	}

	private void DamageEnemy () {
		Vector3 pos = character.transform.position;
		// listOfEnemies is a list of lists; both are walked from the end, and null entries are
		// skipped.
		for (int i = character.listOfEnemies.Count-1; i >= 0; i--) {
			List<TG_CharacterBase> listOfEnemy = character.listOfEnemies[i];
			for (int j = listOfEnemy.Count-1; j >= 0; j--) {
				TG_CharacterBase enemy = listOfEnemy[j];
				if (enemy != null) {
					Vector3 distance = enemy.transform.position - pos;
					// The range comes from the character's current attack state, not from this
					// asset.
					if (distance.magnitude < character.currentAttackState.GetAttackRange()) {
						AttackEffect (enemy, distance);
					}
				}
			}
		}
	}

	protected virtual void AttackEffect (TG_CharacterBase enemy, Vector3 distance) {
		enemy.Damage(character.AttackDamage, 0, null, character.characterName);
		// For an enemy 2 units to the right, distance.normalized is (1,0,0), so the force is 250
		// along x with the default forcePower.
		enemy.GetComponent<Rigidbody2D> ().AddForce (distance.normalized * forcePower);
	}

	private void DamageObject () {
		Vector3 pos = character.transform.position;
		Vector3 distance;
		List<TG_LevelObject> destructables = TG_GenericSingleton<TG_GameManager>.Instance.mapManager.levelObjectInteractableList;
		// Only objects whose IsDestructable is true are hit, and they get an empty attacker name.
		for (int i = destructables.Count - 1; i >= 0; i--) {
			TG_LevelObject levelObject = destructables[i];
			if (levelObject.IsDestructable) {
				distance = levelObject.transform.position - pos;
				if (distance.magnitude < character.currentAttackState.GetAttackRange()) { 
					levelObject.Damage(character.AttackDamage, 0, null, string.Empty);
				}
			}
		}
	}
}
