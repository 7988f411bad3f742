/*
 * Spawn state that adds nothing of its own: StartState only forwards to the base state.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TG_CharStateSpawn_MikeJackMinion", menuName = "CharState/TG_CharStateSpawn_MikeJackMinion", order = 1)]
public class TG_CharStateSpawn_MikeJackMinion : TG_CharStateBaseScriptableObject
{
	public override void StartState(TG_CharacterBase character)
	{
		base.StartState(character);
	}
}
