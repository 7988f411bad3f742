/*
 * Idle variant for the thief zombie that never looks for targets. It leaves for the move state as
 * soon as a path exists with no request pending, or when its random idle time runs out.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TG_CharStateIdle_ZombieThief", menuName = "CharState/TG_CharStateIdle_ZombieThief",
	order = 1)]
public class TG_CharStateIdle_ZombieThief : TG_CharStateIdle
{
	public override void StartState(TG_CharacterBase chara)
	{
		base.StartState(chara);
		// Replaces the base's leader-based rest with a random one for every thief.
		initCounter = counter = 0.3f;
		idleTimer = Random.Range(chara.characterData.minIdleTime, chara.characterData.maxIdleTime);
		character.myAnimator.SetBool("isMoving", false);
	}
	public override void UpdateState(float elapsedTime)
	{
		if (character.path != null && !character.IsRequestingPath)
		{
			character.ChangeState(character.characterData.GetMoveState, false, true);
		}

		if (!character.IsRequestingPath)
		{
			idleTimer -= elapsedTime;
			if (idleTimer <= 0f)
			{
				character.ChangeState(character.characterData.GetMoveState, false, true);
				return;
			}
		}
	}
	public override void EndState()
	{
		character.StopIdleAnimation();
	}
}
