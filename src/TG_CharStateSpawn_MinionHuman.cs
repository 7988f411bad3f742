/// <summary>
/// Spawns one unarmed human of a random minionsType entry at a passable point near the character,
/// led by it; the base repeats this minionCount times.
/// </summary>
[UnityEngine.CreateAssetMenu(fileName = "TG_CharStateSpawn_MinionHuman", menuName = "CharState/TG_CharStateSpawn_MinionHuman", order = 1)]
public class TG_CharStateSpawn_MinionHuman : TG_CharStateSpawn_Minion<TG_CharacterHumanType>
{
	protected override void SpawnMinion()
	{
		TG_CharacterHumanType humanType = GetRandomMinion();
		UnityEngine.Vector3 spawnPos = GetRandomSpawnPoint();
		TG_CharacterHuman human = TG_GameManager.Instance.charaManager.SpawnHumanByType(humanType, spawnPos, false, TG_WeaponType.None);

		human.myLeader = character;
	}
}
