/*
 * Human-specific asset data added on top of the shared character data: starting weapon, body
 * sprites, human type and ID, coin drop, panic and confusion timing, gender, idle animators and
 * the map types a human may spawn on. It holds values only, with no logic.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "Human Data", menuName = "Create Human Data")]
public class TG_SO_HumanData : TG_SO_CharacterData {

	//
	// BASE WEAPON
	//

	[Header ("Weapon Data")]
	[Tooltip ("if not using any weapon leave it blank")]public TG_WeaponType initialWeaponType;

	//
	// VISUAL
	//
	[Header ("Human Parts Sprites")][Space(10)]
	public Sprite[] headFrontNormalSprites;	
	public Sprite headBackNormalSprite;
	public Sprite bodyFrontNormalSprite;
	public Sprite bodyBackNormalSprite;
	public Sprite armSprite;

	//
	// BASE STATS
	//
	[Header ("Human Stats")][Space(10)]
	public TG_CharacterHumanType humanType;
	public TG_CharacterHumanID humanID;
	public int initCoinDrop;
	/// <summary>
	/// The panic threshold and timer default to 1 and 5 when the asset is first created.
	/// </summary>
	public float initPanicTreshold = 1;
	public float initPanicTimer = 5;
	public float initConfuseTime;

	public bool isBoss;
	public bool canInfect = true;

	//
	// CHARACTER GENDER
	//
	public TG_Static.Gender gender;

	//
	// CHARACTER IDLE ANIMATIONS
	//
	[Header ("Idle Animations")][Space(10)]
	public RuntimeAnimatorController[] idleAnimations;

	//
	// SPAWN SETTING
	//
	[Header ("Spawnable at map types")][Space(10)]
	public List<TG_MapTypeTag> spawnableAtMapTypes;
	
	//
	// FIGHT WITHOUT WEAPON (random no weapon spawn)
	//
	[Header ("Can fight without weapons")][Space(10)]
	public bool canFightWithoutWeapons;

}
