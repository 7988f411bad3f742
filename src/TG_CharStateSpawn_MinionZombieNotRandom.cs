/*
 * Spawns each minionsType zombie in order at its own passable random point.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TG_CharStateSpawn_MinionZombieNotRandom", menuName = "CharState/TG_CharStateSpawn_MinionZombieNotRandom", order = 1)]
public class TG_CharStateSpawn_MinionZombieNotRandom : TG_CharStateSpawn_Minion<TG_CharacterZombieType>
{
	[SerializeField] protected bool runSpawnStateMinion = true;
	[SerializeField] private bool hasLeader = true;

	/// <summary>
	/// The base repeats this minionCount times, so a count of 3 with two types yields six zombies.
	/// </summary>
	protected override void SpawnMinion()
	{
		for (int i = 0; i < minionsType.Length; i++)
		{
			TG_CharacterZombieType ZombieType = minionsType[i];
			Vector3 spawnPos = GetRandomSpawnPoint();
			TG_CharacterZombie zombie = TG_GameManager.Instance.charaManager.SpawnZombieByType(ZombieType, spawnPos, false, runSpawnStateMinion);

			// hasLeader defaults to true here, unlike the human variant.
			zombie.myLeader = this.hasLeader ?  this.character : null;
		}
	}
}
