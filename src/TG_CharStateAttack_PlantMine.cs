/*
 * Plants one land mine when the attack begins, then holds the character in this state for
 * plantTime seconds before it goes to idle. AttackOnStart resets the timer and the planted flag,
 * which limits each attack to a single mine.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "TG_CharStateAttack_PlantMine", menuName = "CharState/TG_CharStateAttack_PlantMine", order = 1)]
public class TG_CharStateAttack_PlantMine : TG_CharStateAttack {

	[SerializeField]
	private bool isToZombie;
	[SerializeField]
	private float plantTime = 0.75f;
	private float plantTimeCounter;
	private bool isPlanting;

	public override void UpdateState (float elapsedTime) {
		UpdateAnimationSpeed();
		if(!isPlanting && character.AvaiableToAttack()) {
			isPlanting = true;
			TG_SupItemTrap item = (TG_SupItemTrap)TG_GenericSingleton<TG_GameManager>.Instance.supportItemManager.GetItemByType (TG_SupportItemType.LandMine);
			// isToZombie is passed to SpawnTrap unchanged, as set in the asset.
			item.SpawnTrap (character.transform.localPosition, 0, isToZombie);
		}
		plantTimeCounter -= elapsedTime;
		// With plantTime 0.75 and 60 updates a second the counter drops below zero after about 46
		// updates; it is refilled here for the next use.
		if (plantTimeCounter < 0) {
			plantTimeCounter = plantTime;
			ChangeToIdleState();
			character.OnAttackDone ();
		}
	}

	protected override void AttackOnStart() {
		plantTimeCounter = plantTime;
		isPlanting = false;
	}
}
