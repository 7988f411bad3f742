/*
 * Drops a burger trap where the character stands, using the HP the burger item reports, and ends
 * the attack within the same call.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "TG_CharStateAttack_PlantBurger", menuName = "CharState/TG_CharStateAttack_PlantBurger", order = 1)]
public class TG_CharStateAttack_PlantBurger : TG_CharStateAttack {
	/// <summary>
	/// Starting the state right after preparing runs AttackOnStart at once, so the attack needs no
	/// later update.
	/// </summary>
	public override void PrepareAttack (TG_CharacterBase character) {
		base.PrepareAttack (character);
		StartState (character);
	}

	protected override void AttackOnStart() {
		TG_SupItemBurger burgerItem = (TG_SupItemBurger)TG_GenericSingleton<TG_GameManager>.Instance.supportItemManager.GetItemByType (TG_SupportItemType.Burger);
		burgerItem.SpawnTrap (character.transform.position, burgerItem.GetBurgerHp (), false);
		character.OnAttackDone ();
		ChangeToIdleState();
	}
}
