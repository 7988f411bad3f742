/*
 * Poisons a zombie's nearest target on each hit event of the attack animation, using the
 * poisonTime and poisonDamage set in the asset, then returns the character to idle once animation
 * and attack have both stopped.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "TG_CharStateAttack_HumanViper", menuName = "CharState/TG_CharStateAttack_HumanViper", order = 1)]
public class TG_CharStateAttack_HumanViper : TG_CharStateAttack {
	[SerializeField]
	private float poisonTime;
	[SerializeField]
	private int poisonDamage; 

	public override void UpdateState(float elapsedTime) {
		UpdateAnimationSpeed();
		if(character.GetAndResetIsAttackAnimationHit()) {
			DamageEnemy();
			character.OnAttackDone();
		}

		if(!character.isAnimating && !character.isAttacking)
			ChangeToIdleState();
	}

	private void DamageEnemy () {
		// Only a living character target is poisoned; any other kind of target is skipped.
		if(character.NearestTarget is TG_CharacterBase) {
			TG_CharacterBase enemy = character.NearestTarget as TG_CharacterBase;
			if (!enemy.IsDead) {
				TG_GenericSingleton<TG_GameManager>.Instance.buffManager.AddPoison (enemy, poisonTime, poisonDamage);
			}
		}
	}
}
