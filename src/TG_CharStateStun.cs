/*
 * Stun state whose start and end only defer to the base state, adding no behavior.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TG_CharStateStun", menuName = "CharState/TG_CharStateStun", order = 1)]
public class TG_CharStateStun : TG_CharStateBaseScriptableObject
{
	public override void StartState(TG_CharacterBase chara)
	{
		base.StartState(chara);
	}

	public override void EndState()
	{
		base.EndState();
	}
}
