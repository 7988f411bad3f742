using UnityEngine;

public class TG_CharacterHumanRambo : TG_CharacterHumanCommon
{
	public override void CheckAimDirection(float elapsedTime)
	{
		base.CheckAimDirection(elapsedTime);
		aimDirection.z = -10f;
		Quaternion quaternion = Quaternion.LookRotation(-aimDirection, Vector3.forward);
		if (!isAnimating)
		{
			armParent.transform.localRotation = quaternion;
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
		int num = TG_MapManager.ConvertPosYToZIndex(base.transform.localPosition.y);
		if (aimDirection.y <= 0f)
		{
			bodyRenderer.sortingOrder = 1 + num;
			if (itemRenderer != null)
			{
				itemRenderer.sortingOrder = 2 + num;
			}
			armRenderer.sortingOrder = 3 + num;
			headRenderer.sortingOrder = 4 + num;
			idleAnimationSpriteRenderer.sortingOrder = 5 + num;
			shadowRenderer.sortingOrder = num;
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
			bodyRenderer.sortingOrder = 1 + num;
			headRenderer.sortingOrder = 2 + num;
			armRenderer.sortingOrder = 3 + num;
			if (itemRenderer != null)
			{
				itemRenderer.sortingOrder = 4 + num;
			}
			idleAnimationSpriteRenderer.sortingOrder = 5 + num;
			shadowRenderer.sortingOrder = num;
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
		itemRenderer.enabled = false;
	}

	public override void DoIdleAnimation()
	{
	}

	public override void StopIdleAnimation()
	{
	}
}
