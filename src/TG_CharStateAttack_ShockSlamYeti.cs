/*
 * A shock slam with a particle effect and a thrown death. On each animation hit it spawns the
 * effect once, then damages every enemy and destructible object within range. An enemy the hit
 * would bring to zero health or below is given a thrown death state aimed along its offset from
 * the yeti; any other enemy is pushed with forcePower and then damaged. EndState hands the
 * particle off for delayed destruction and marks an unfinished attack as done.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "TG_CharStateAttack_ShockSlamYeti", menuName = "CharState/TG_CharStateAttack_ShockSlamYeti", order = 1)]
public class TG_CharStateAttack_ShockSlamYeti : TG_CharStateAttack {
	[SerializeField]
	private GameObject particleEffectPrefab;
	private GameObject particle;
	[SerializeField]
	private int forcePower = 250;
	[SerializeField]
	float delayDestroyTime = 0.2f;

	public override void UpdateState(float elapsedTime) {
		UpdateAnimationSpeed();
		if(character.GetAndResetIsAttackAnimationHit()) {
			CreateParticleEffect(particleEffectPrefab);
			DamageEnemy(elapsedTime);
			DamageObject();

			character.OnAttackDone();
		}

		if(!character.isAnimating && !character.isAttacking)
			ChangeToIdleState();
	}

	public void CreateParticleEffect(GameObject particleEffectPrefab) {
		if (particleEffectPrefab != null && particle == null) {
			// The effect is created under the character, which places it at the character's
			// position, and is then moved to the character's parent so it no longer moves with the
			// character.
			particle = Object.Instantiate(particleEffectPrefab, character.transform);
			particle.transform.parent = character.transform.parent;
		}
	}

	public override void EndState () {
		if(particle != null) {
			// The field is cleared before Destroy, so the next attack can create a new effect
			// while this one keeps playing.
			GameObject currentParticle = particle;
			particle = null;
			// With a duration of 1.0 and delayDestroyTime of 0.2, the effect is removed 1.2
			// seconds later.
			Object.Destroy(currentParticle, currentParticle.GetComponent<ParticleSystem>().main.duration + delayDestroyTime);	
		}

		if (character.isAnimating) {
			character.OnAttackDone ();
		}
		base.EndState ();
	}

	private void DamageEnemy (float elapsedTime) {
		Vector3 pos = character.transform.position;
		for (int i = character.listOfEnemies.Count-1; i >= 0; i--) {
			List<TG_CharacterBase> listOfEnemy = character.listOfEnemies[i];
			for (int j = listOfEnemy.Count-1; j >= 0; j--) {
				TG_CharacterBase enemy = listOfEnemy[j];
				if (enemy != null) {
					Vector3 distance = enemy.transform.position - pos;
					if (distance.magnitude < character.currentAttackState.GetAttackRange()) {
						AttackEffect (enemy, distance,elapsedTime);
					}
				}
			}
		}
	}

	protected virtual void AttackEffect (TG_CharacterBase enemy, Vector3 distance,float elapsedTime) {
		// Dead enemies are skipped, so a corpse is neither thrown nor pushed again.
		if (enemy.IsDead)
			return;
		
		// With 30 health left and AttackDamage 30, 30 − 30 = 0, so this branch is taken.
		if (enemy.CurrentHealth - character.AttackDamage <= 0) {
			TG_CharStateDie_HumanThrown thrownDieState = TG_CharStateDie_HumanThrown.CreateInstance<TG_CharStateDie_HumanThrown>();
			// The thrown state gets the offset from the yeti, which sets the direction of the
			// throw.
			thrownDieState.Init(distance);

			enemy.Damage(character.AttackDamage, 0, thrownDieState, character.characterName);
		} else {
			enemy.GetComponent<Rigidbody2D> ().AddForce (distance.normalized * forcePower);
			enemy.Damage(character.AttackDamage, 0, null, character.characterName);
		}
	}

	private void DamageObject () {
		Vector3 pos = character.transform.position;
		Vector3 distance;
		List<TG_LevelObject> destructables = TG_GenericSingleton<TG_GameManager>.Instance.mapManager.levelObjectInteractableList;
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
