/*
 * Stuns the nearest human target for stunTime seconds after a normal zombie hit, unless the hit
 * killed it or the target is a boss.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TG_CharStateAttack_ZombieGrabber", menuName = "CharState/TG_CharStateAttack_ZombieGrabber", order = 1)]
public class TG_CharStateAttack_ZombieGrabber : TG_CharStateAttack_ZombieNormal {
	[SerializeField]
	private float stunTime = 0.7f;

	public override void DamageEnemy () {
		if(character.NearestTarget is TG_CharacterBase) {
			TG_CharacterHuman enemy = character.NearestTarget as TG_CharacterHuman;
			// Damage is dealt before the IsDead check, so a killing blow does not apply a stun.
			base.DamageEnemy ();
			if (!enemy.IsDead && !enemy.humanData.isBoss) {
				TG_GenericSingleton<TG_GameManager>.Instance.buffManager.AddStun (enemy, stunTime);
			}
		}
	}
}
