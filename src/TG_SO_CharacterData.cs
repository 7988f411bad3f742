/*
 * Shared asset data for a character's base stats, prefab, animator, idle timing and state objects,
 * extended by the human and zombie data assets. The state fields are private serialized
 * references, read only through the getters below. The getters hand out the stored references, so
 * the array getter exposes the array itself to callers.
 */
using UnityEngine;

public class TG_SO_CharacterData : ScriptableObject {

	#region Editor Properties			

	//
	// BASE STAT
	//
	[Header ("Base Stats")][Space(10)]
	public float initHealth;
	public float initMoveSpeed;
	public float initAttackNormalCooldown;
	public float initAttackSpecialCooldown;
    public float initViewDistance;

	//
	// VISUAL & STATE CONFIGURATION
	//
	[Header ("Character Identifier")][Space(10)]
	public GameObject charaPrefab;
	public RuntimeAnimatorController charaAnimatorController;

    [SerializeField] private TG_CharStateBaseScriptableObject spawnState;

	[SerializeField] private TG_CharStateBaseScriptableObject idleState;
	[SerializeField] private TG_CharStateBaseScriptableObject moveState;
	[SerializeField] private TG_CharStateAttack attackNormalState;
	[SerializeField] private TG_CharStateAttack[] attackSpecialState;
	[SerializeField] private TG_CharStateBaseScriptableObject dieState;

	[Header ("Character State")][Space(10)]
	public float minIdleTime = 0.1f;
	public float maxIdleTime = 5;

	#endregion

	#region Getter

	public TG_CharStateBaseScriptableObject GetSpawnState { get { return spawnState; } }
	public TG_CharStateBaseScriptableObject GetIdleState { get { return idleState; } }
	public TG_CharStateBaseScriptableObject GetMoveState { get { return moveState; } }
	public TG_CharStateAttack GetAttackNormalState { get { return attackNormalState; } }
	public TG_CharStateAttack GetAttackSpecialState { 
		get 
		{ 
			// Returns the first special attack, or null when the array is empty.
			if(attackSpecialState.Length > 0) return attackSpecialState[0]; 
			return null; 
		} 
	}

	public TG_CharStateAttack GetAttackSpecialStateByIndex (int index) {
		// There is no bounds check, so an index past the array throws IndexOutOfRangeException.
		return attackSpecialState[index];
	}

	public TG_CharStateAttack[] GetAttackSpecialStateArray {
		get { return attackSpecialState; }
	}
	public TG_CharStateBaseScriptableObject GetDieState { get { return dieState; } }

	#endregion 

}
