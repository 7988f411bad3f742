/*
 * Points a human character's arm along the aim direction and mirrors its sprites left or right. It
 * then layers its renderers from one depth index. Aiming down puts the item and arm in front of
 * the body; aiming up puts the head in front of them. Equipping a weapon hides the item renderer,
 * and both idle animation hooks do nothing.
 */
using UnityEngine;

public class TG_CharacterHumanRambo : TG_CharacterHumanCommon
{
	public override void CheckAimDirection(float elapsedTime)
	{
		base.CheckAimDirection(elapsedTime);
		// x and y still come from the base call; only z is fixed before the LookRotation below and
		// the animator values use the vector.
		aimDirection.z = -10f;
		Quaternion armRotation = Quaternion.LookRotation(-aimDirection, Vector3.forward);
		// While an animation plays, the arm keeps its current rotation, but the flipping and
		// sorting below still run.
		if (!isAnimating)
		{
			armParent.transform.localRotation = armRotation;
		}
		myAnimator.SetFloat("inputX", aimDirection.x);
		myAnimator.SetFloat("inputY", aimDirection.y);
		if (aimDirection.x > 0f)
		{
			bodyRenderer.flipX = false;
			headRenderer.flipX = false;
			Vector3 localScale = armParent.transform.localScale;
			localScale.x = 1f;
			armParent.transform.localScale = localScale;
			armParent.transform.localPosition = armParentPosition;
		}
		else
		{
			bodyRenderer.flipX = true;
			headRenderer.flipX = true;
			Vector3 localScale = armParent.transform.localScale;
			localScale.x = -1f;
			armParent.transform.localScale = localScale;
			armParent.transform.localPosition = armParentPositionFlip;
		}
		// Every renderer is offset from one index computed from the character's y position, so its
		// parts stay grouped in depth order against other characters.
		int zIndex = TG_MapManager.ConvertPosYToZIndex(base.transform.localPosition.y);
		if (aimDirection.y <= 0f)
		{
			bodyRenderer.sortingOrder = 1 + zIndex;
			if (itemRenderer != null)
			{
				itemRenderer.sortingOrder = 2 + zIndex;
			}
			armRenderer.sortingOrder = 3 + zIndex;
			headRenderer.sortingOrder = 4 + zIndex;
			idleAnimationSpriteRenderer.sortingOrder = 5 + zIndex;
			shadowRenderer.sortingOrder = zIndex;
			// Aiming down repeats the side choice made above, so the arm offset is unchanged in
			// this branch.
			if (aimDirection.x > 0f)
			{
				armParent.transform.localPosition = armParentPosition;
			}
			else
			{
				armParent.transform.localPosition = armParentPositionFlip;
			}
		}
		else
		{
			bodyRenderer.sortingOrder = 1 + zIndex;
			headRenderer.sortingOrder = 2 + zIndex;
			armRenderer.sortingOrder = 3 + zIndex;
			if (itemRenderer != null)
			{
				itemRenderer.sortingOrder = 4 + zIndex;
			}
			idleAnimationSpriteRenderer.sortingOrder = 5 + zIndex;
			shadowRenderer.sortingOrder = zIndex;
			// Aiming up swaps the offsets: for example, aim (-1, 1) flips the sprites yet ends
			// with armParentPosition, replacing the value set in the flip block.
			if (aimDirection.x < 0f)
			{
				armParent.transform.localPosition = armParentPosition;
			}
			else
			{
				armParent.transform.localPosition = armParentPositionFlip;
			}
		}
	}

	public override void EquipWeapon(TG_WeaponBase weaponData)
	{
		base.EquipWeapon(weaponData);
		// The equipped item is not drawn for this character, though CheckAimDirection still gives
		// itemRenderer a sorting order.
		itemRenderer.enabled = false;
	}

	public override void DoIdleAnimation()
	{
	}

	public override void StopIdleAnimation()
	{
	}
}
