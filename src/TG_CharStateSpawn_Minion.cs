using UnityEngine;

/// <summary>
/// This class has a class that deriveds this class,
/// because unity serializable does not support polymorphism or generics
/// </summary>
public abstract class TG_CharStateSpawn_Minion<T> : TG_CharStateBaseScriptableObject
{
	[SerializeField] public T[] minionsType;
	[SerializeField] public int minionCount;
	[SerializeField] protected float minionSpawnRadiusInTile;

	public override void StartState(TG_CharacterBase character)
	{
		base.StartState(character);

		SpawnMinions();

		this.character.ChangeState(this.character.characterData.GetIdleState, false, true);
	}

	void SpawnMinions()
	{
		int i = 0;
		i = minionCount - 1;

		for (; i >= 0; i--)
		{
			SpawnMinion();
		}
	}

	protected abstract void SpawnMinion();

	/// <summary>
	/// Override this to have custom randomizer logic
	/// </summary>
	protected virtual T GetRandomMinion()
	{
		int idx = Random.Range(0, minionsType.Length);
		T minion = minionsType[idx];

		return minion;
	}

	/// <summary>
	/// Checking to avoid unpassable tile
	/// </summary>
	protected virtual Vector3 GetRandomSpawnPoint()
	{
		float radius = minionSpawnRadiusInTile * TG_Static.TILE_SIZE;

		Vector3 pos = character.transform.position;

		float minX = pos.x - radius;
		float maxX = pos.x + radius;

		float minY = pos.y - radius;
		float maxY = pos.y + radius;

		float x = Random.Range(minX, maxX);
		float y = Random.Range(minY, maxY);

		Vector3 posRelativeToMap = new Vector3(x, y, 0);
		Vector2 tilePos = TG_MapManager.ConvertMapPosToTilePos(posRelativeToMap);
		bool isUnpassable = TG_GameManager.Instance.mapManager.CheckIfTilePosIsUnpassable(tilePos);

		if (!isUnpassable)
			return posRelativeToMap;

		return GetRandomSpawnPoint();
	}
}
