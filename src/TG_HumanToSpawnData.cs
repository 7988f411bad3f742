/*
 * Describes one human to spawn: its type, its assigned weapon type and its world position.
 */
using UnityEngine;

public class TG_HumanToSpawnData {
	public TG_CharacterHumanType humanType;
	public TG_WeaponType weaponType;
	public Vector3 position;

	public TG_HumanToSpawnData (TG_CharacterHumanType humanType, TG_WeaponType weaponType, Vector3 position) {
		this.humanType = humanType;
		this.weaponType = weaponType;
		this.position = position;
	}
}
