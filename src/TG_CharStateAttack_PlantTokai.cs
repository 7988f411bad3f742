/*
 * Places a Tokai trap at the character's local position as soon as the attack is prepared, then
 * marks the attack done and returns to idle in the same call.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "TG_CharStateAttack_PlantTokai", menuName = "CharState/TG_CharStateAttack_PlantTokai", order = 1)]
public class TG_CharStateAttack_PlantTokai : TG_CharStateAttack {

	[SerializeField]
	private bool isToZombie = true;

	/// <summary>
	/// StartState runs AttackOnStart right away, so the trap is placed during preparation.
	/// </summary>
	public override void PrepareAttack (TG_CharacterBase character) {
		base.PrepareAttack (character);
		StartState (character);
	}

	protected override void AttackOnStart() {
		TG_SupItemTrap item = (TG_SupItemTrap)TG_GenericSingleton<TG_GameManager>.Instance.supportItemManager.GetItemByType (TG_SupportItemType.Tokai);
		item.SpawnTrap (character.transform.localPosition, 0, isToZombie);
		character.OnAttackDone ();
		ChangeToIdleState();
	}
}
