/*
 * Spawn state for a dance-leading zombie: it darkens the scene and parents a disco light to the
 * character, then in the game scene plays music, hides the map highlighter, spawns minions in a
 * row above the leader and starts the dance; other scenes use the inherited random spawn. EndState
 * relights the scene and fades the disco light out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

[CreateAssetMenu(fileName = "TG_CharStateSpawn_MikeJack", menuName = "CharState/TG_CharStateSpawn_MikeJack", order = 1)]
public class TG_CharStateSpawn_MikeJack : TG_CharStateSpawn_MinionZombie
{
	TG_CharacterZombieMikeJack zombieMikeJack;

	[SerializeField] GameObject discoLightPrefab;
	GameObject discoLight;

	public override void StartState(TG_CharacterBase character)
	{
		TG_GameManager.Instance.TurnOnGlobalLight(false);

		// Set here because the game-scene branch skips base.StartState, yet the spawn code below
		// reads character.
		this.character = character;
		this.zombieMikeJack = character as TG_CharacterZombieMikeJack;

		if (discoLightPrefab != null && discoLight == null)
		{
			discoLight = Instantiate(discoLightPrefab, this.zombieMikeJack.transform);
		}

		if (SceneManager.GetActiveScene().name == "TG_GameScene")
		{
			this.zombieMikeJack.PlayDanceMusic();
			TG_GameManager.Instance.MikeJackDance();
			TG_GameManager.Instance.mapManager.SetMapHiglitherVisibility(false);

			SpawnMinions();
			MakeMjAndMinionsDance();
		}
		else
		{
			base.StartState(character);
		}
	}

	private void MakeMjAndMinionsDance()
	{
		zombieMikeJack.EpicDance();
	}

	private void SpawnMinions()
	{
		Vector3[] dancersPos = GetDancerSpawnPos();

		for (int i = 0; i < dancersPos.Length; i++)
		{
			TG_CharacterZombieType dancerType = GetRandomMinion();
			Vector3 dancerPos = dancersPos[i];
			TG_CharacterZombie dancer = TG_GameManager.Instance.charaManager.SpawnZombieByType(dancerType, dancerPos, false, runSpawnStateMinion);
			dancer.myLeader = character;
			zombieMikeJack.AddMinion((TG_CharacterZombieCommon)dancer);
		}
	}

	Vector3[] GetDancerSpawnPos()
	{
		Vector3[] positions = new Vector3[this.minionCount];

		float tilesBetweenEachMinion = TG_Static.TILE_SIZE * 0.75f;
		// Example: four minions give a radius of one spacing, so x runs from the leader's x minus
		// one spacing to plus two spacings, one spacing above the leader.
		float radius = (this.minionCount * tilesBetweenEachMinion) * 0.25f;
		float minX = -radius;

		float x = minX + (character.transform.position.x);
		float y = tilesBetweenEachMinion + (character.transform.position.y);
		float z = (character.transform.position.z);

		for (int i = 0; i < positions.Length; i++)
		{
			ref Vector3 pos = ref positions[i];
			pos = new Vector3(x, y, z);

			x += tilesBetweenEachMinion;
		}

		return positions;
	}

	public override void EndState()
	{
		base.EndState();

		TG_GameManager.Instance.TurnOnGlobalLight(true);

		if (discoLight != null)
		{
			discoLight.GetComponent<SpriteRenderer>().DOFade(0f, 0.5f);
			// The delay exceeds the 0.5 s fade so the fade finishes before the object is removed.
			Destroy(discoLight, 0.8f);
		}
	}
}
