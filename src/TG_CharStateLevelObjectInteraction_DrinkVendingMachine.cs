/*
 * Makes a character pause 1 second at a drink vending machine, showing a chat line unless a chat
 * bubble is already up, then switch to the move state and drop the object target.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewCharSate", menuName = "CharState/TG_CharStateLevelObjectInteraction_DrinkVendingMachine", order = 1)]
public class TG_CharStateLevelObjectInteraction_DrinkVendingMachine : TG_CharStateLevelObjectInteraction
{
	private float counter;

	public override void StartState(TG_CharacterBase chara)
	{
		// Interaction timer of 3, instead of the default 50.
		InitStateInteraction(chara, chara.NearestTargetLevelObject.gameObject.name , 3);
		counter = 1f;
		if (character.chatBallon == null)
		{
			TG_GenericSingleton<TG_GameManager>.Instance.chatManager.ShowDialogByTerm(character, "humanChat/drinkVendingMachine" , 0.5f);
		}
		character.myAnimator.SetBool("isMoving", false);
	}
	public override void UpdateState(float elapsedTime)
	{
		counter -= elapsedTime;
		if (counter <= 0)
		{
			character.ChangeState(character.characterData.GetMoveState, false, true);
			character.ResetNearestTargetLevelObject();
			return;
		}
	}
}
