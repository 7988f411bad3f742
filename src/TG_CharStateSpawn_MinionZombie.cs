/// <summary>
/// Spawns one random minionsType zombie at a passable point near the character, led by it, once per
/// minionCount.
/// </summary>
[UnityEngine.CreateAssetMenu(fileName = "TG_CharStateSpawn_MinionZombie", menuName = "CharState/TG_CharStateSpawn_MinionZombie", order = 1)]
public class TG_CharStateSpawn_MinionZombie : TG_CharStateSpawn_Minion<TG_CharacterZombieType>
{
	/// <summary>
	/// Forwarded to SpawnZombieByType; the MikeJack subclass reuses it for its dancers.
	/// </summary>
	[UnityEngine.SerializeField] protected bool runSpawnStateMinion = true;

	protected override void SpawnMinion()
	{
		TG_CharacterZombieType ZombieType = GetRandomMinion();
		UnityEngine.Vector3 spawnPos = GetRandomSpawnPoint();
		TG_CharacterZombie zombie = TG_GameManager.Instance.charaManager.SpawnZombieByType(ZombieType, spawnPos, false, runSpawnStateMinion);

		zombie.myLeader = character;
	}
}
