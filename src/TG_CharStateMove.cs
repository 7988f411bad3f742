/*
 * Base for move states: when a living character's path request fails, it picks a random waypoint
 * and drops both its level-object and character targets.
 */
using UnityEngine;

public abstract class TG_CharStateMove : TG_CharStateBaseScriptableObject
{
	public override void OnPathComplete(bool pathIsSuccess = true)
	{
		if (!pathIsSuccess && !character.IsDead)
		{
			character.DoFindRandomMoveWaypoint();
			character.ResetNearestTargetLevelObject();
			character.ResetNearestTargetCharacter();
		}
	}
}
