/*
 * Adds a stun to the vampiric bite: after the life-stealing damage, a nearest target that is still
 * alive and is not a boss is stunned for stunTime seconds.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "TG_CharStateAttack_VampirGrab", menuName = "CharState/TG_CharStateAttack_VampirGrab", order = 1)]
public class TG_CharStateAttack_VampirGrab : TG_CharStateAttack_Vampiric {
	[SerializeField]
	private float stunTime = 0.7f;

	public override void DamageEnemy () {
		// Damage and life steal happen first, so a target killed by the bite is not stunned.
		base.DamageEnemy ();
		GrabEnemy ();
	}

	private void GrabEnemy () {
		if(character.NearestTarget is TG_CharacterBase) {
			TG_CharacterHuman enemy = character.NearestTarget as TG_CharacterHuman;
			if (!enemy.IsDead && !enemy.humanData.isBoss) {
				TG_GenericSingleton<TG_GameManager>.Instance.buffManager.AddStun (enemy, stunTime);
			}
		}
	}
}
