/*
 * Deals a one-time area blast when the object starts. It damages wall tiles in a circle on the map
 * grid, then characters in range from the human and zombie lists, then level objects. Hit
 * characters get a die state, an outward push and optional stun or slow. Init and the effect
 * setters must run before Start, because Start reads the values they store. The object removes
 * itself 1.2 seconds later.
 */
using UnityEngine;
using System.Collections.Generic;

public class TG_ExplosionController : MonoBehaviour 
{
	/// <summary>
	/// Source label passed to wall and character damage; level objects receive an empty string
	/// instead.
	/// </summary>
	public string spawnedFrom;

	public TG_CharStateStun stateStun;
	/// <summary>
	/// Size of the push applied to each hit character, directed from the blast centre toward the
	/// character.
	/// </summary>
	public int forcePower = 200;

	public Animator myAnimator;

	[SerializeField]
	private TG_CharStateBaseScriptableObject dieStateExplosionHuman;
	[SerializeField]
	private TG_CharStateBaseScriptableObject dieStateExplosionZombie;

	/// <summary>
	/// World-space radius, compared against the distance between transforms for characters and
	/// objects, and against the tile distance times TILE_SIZE for walls.
	/// </summary>
	private float explosionRadius;
	private int explosionDamage;

	private bool isDamagingHuman;
	private bool isDamagingZombie;

	private float infectionChance;

	private bool isCanister;

	private bool isStun = false;
	private float stunTime;

	private bool isSlow = false;
	/// <summary>
	/// Used only when isSlow is set through InitSlowEffect; these are the same defaults that method
	/// offers.
	/// </summary>
	private float slowTime = 1f;
	private float slowMultiplier = 0.9f;

	/// <summary>
	/// Must be called before Start. Until then the radius and damage are 0, so only the centre wall
	/// tile and anything at exactly zero distance would be hit.
	/// </summary>
	public void Init(string spawnedFrom, float explosionRadius, int explosionDamage, bool isDamagingHuman=true, bool isDamagingZombie=true, float infectionChance = 0, bool isCanister = false, int forcePower = 200) 
	{
		this.spawnedFrom = spawnedFrom;
		this.forcePower = forcePower;

		this.explosionRadius = explosionRadius;
		this.explosionDamage = explosionDamage;

		this.isDamagingHuman = isDamagingHuman;
		this.isDamagingZombie = isDamagingZombie;

		this.infectionChance = infectionChance;

		this.isCanister = isCanister;
	}

	public void InitStunEffect(bool isStun = false, float stunTime = 0) 
	{
		this.isStun = isStun;
		this.stunTime = stunTime;
	}

	public void InitSlowEffect(bool isSlow = false, float slowTime = 1, float slowMultiplier = 0.9f) 
	{
		this.isSlow = isSlow;
		this.slowTime = slowTime;
		this.slowMultiplier = slowMultiplier;
	}
	
	public void Start()
	{
		// All damage is dealt once, here in Start, while the object itself stays alive for 1.2
		// seconds. Walls are damaged first, then characters, then objects.
		myAnimator.SetBool("isCanister", isCanister);

		//shortly after exploding, remove the gameobject
		Destroy(this.gameObject, 1.2f);
	
		//damage walls
		DamageWalls();

		TG_CharacterManager charaManager = TG_GameManager.Instance.charaManager;

		//damage human
		if(isDamagingHuman)
		{
			DamageEnemies(charaManager.humanList, infectionChance);
		}
		//damage zombie
		if(isDamagingZombie)
		{
			DamageEnemies(charaManager.zombieList, infectionChance);
		}
		
		// Objects are damaged whatever the human and zombie flags say, always with zero infection
		// and no die state.
		DamageDestructableObjects(TG_GameManager.Instance.mapManager.levelObjectInteractableList);
	}

	private void DamageWalls()
	{
		// The local position is converted to tile coordinates; the casts below truncate them to
		// whole tile indices.
		Vector2 blownUpTilePosition = TG_MapManager.ConvertMapPosToTilePos(this.transform.localPosition); 

		int midX = (int)blownUpTilePosition.x;
		int midY = (int)blownUpTilePosition.y;

		TG_MapManager mapManager = TG_GameManager.Instance.mapManager;
		Vector2 direction = new Vector2();

		// This is the half-width of the square of tiles that gets scanned. For example, with
		// radius 100 and both tile sizes 32, round(3.125) + 1 gives 4, so a 9 by 9 square is
		// scanned and only tiles inside the circle are damaged.
		int raycastDistance = Mathf.RoundToInt(explosionRadius / TG_Static.TILE_SIZE_X) + 1;

		// goes left-right nested loop my way through the grid, around where the explosion should be, meaning that we're getting every tile that's within reach, or almost within reach
		for(int i=-raycastDistance; i <= raycastDistance; i++)
		{
			for(int j=-raycastDistance; j <= raycastDistance; j++)
			{
				direction.x = i;
				direction.y = j;

				// Circle test in tile units. The diagonal tile (1,1) has magnitude about 1.41, so
				// with tile size 32 it is hit only if the radius is at least about 45.
				if(direction.magnitude*TG_Static.TILE_SIZE <= explosionRadius)
				{
					mapManager.DamageWallAt(midX + i, midY + j, 0, spawnedFrom);
				}
			}
		}
	}

	private void DamageDestructableObjects(List<TG_LevelObject> list)
	{
		TG_LevelObject levelObject;

		Vector2 explosionDistance = Vector2.zero;

		for(int i = list.Count-1; i>=0; i--)
		{
			levelObject = list[i];

			// Assigning the Vector3 difference to a Vector2 drops z, so range is measured in the
			// 2D plane.
			explosionDistance = levelObject.transform.position - this.transform.position;

			if (explosionDistance.magnitude <= explosionRadius)
			{
				levelObject.Damage(explosionDamage, 0f, null, string.Empty);
			}
		}
	}

	private void DamageEnemies(List<TG_CharacterBase> list, float infectionChance = 0)
	{
		TG_CharacterBase charaBase;

		Vector2 explosionDistance = Vector2.zero;

		// Walking from the end means that if damage removes an entry from the list, the remaining
		// indices still point at items not yet visited.
		for(int i = list.Count-1; i>=0; i--)
		{
			charaBase = list[i];

			explosionDistance = charaBase.transform.position - this.transform.position;

			if(explosionDistance.magnitude <= explosionRadius)
			{
				DieStateType dieStateExplosion;

				// Only the exact tag "human" selects the human die state; every other tag gets the
				// zombie one.
				if(list[i].tag == "human")
				{
					dieStateExplosion = DieStateType.human;
				}
				else
				{
					dieStateExplosion = DieStateType.zombie;
				}

				charaBase.Damage(explosionDamage, infectionChance, GetSateExplosionDie(dieStateExplosion), spawnedFrom);

				// A character sitting exactly at the centre has a zero distance vector, which
				// normalizes to zero, so it gets no push.
				var forceVector = explosionDistance.normalized * forcePower;
				charaBase.GetComponent<Rigidbody2D>().AddForce(forceVector);

				if (isStun) 
				{
					TG_GameManager.Instance.buffManager.AddStun(charaBase, stunTime);
				}

				if (isSlow) 
				{
					TG_GameManager.Instance.buffManager.AddSpeedDown(charaBase, slowTime, slowMultiplier);
				}
			}
		}
	}

	/// <summary>
	/// Returns null for canister explosions, and also when the matching serialized die state is
	/// unset.
	/// </summary>
	private TG_CharStateBaseScriptableObject GetSateExplosionDie(DieStateType dieStateExplosion)
	{
		TG_CharStateBaseScriptableObject dieState = null;

		if (!isCanister)
		{
			if (dieStateExplosion == DieStateType.human)
			{
				dieState = dieStateExplosionHuman;
			}
			else if (dieStateExplosion == DieStateType.zombie)
			{
				dieState = dieStateExplosionZombie;
			}
		}

		return dieState;
	}
	
	public enum DieStateType
	{
		human,
		zombie
	}
}
