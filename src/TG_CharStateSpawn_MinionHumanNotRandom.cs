/*
 * Spawns each minionsType entry in order, unarmed, at its own random passable point.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TG_CharStateSpawn_MinionHuman", menuName = "CharState/TG_CharStateSpawn_MinionHumanNotRandom", order = 1)]
public class TG_CharStateSpawn_MinionHumanNotRandom : TG_CharStateSpawn_Minion<TG_CharacterHumanType>
{
	[SerializeField] private bool hasLeader;
	

	/// <summary>
	/// The base calls this minionCount times, so a count of 2 with three types spawns six humans.
	/// </summary>
	protected override void SpawnMinion()
	{
		for (int i = 0; i < minionsType.Length; i++)
		{
			TG_CharacterHumanType humanType = minionsType[i];
			Vector3 spawnPos = GetRandomSpawnPoint();
			TG_CharacterHuman human = TG_GameManager.Instance.charaManager.SpawnHumanByType(humanType, spawnPos, false, TG_WeaponType.None);

			// The leader is set only when hasLeader is true; it defaults to false.
			human.myLeader =  this.hasLeader ? this.character : null; 
			
		}
	}
}
