/*
 * Zombie-specific asset data added on top of the shared character data: lab order, translation
 * tag, unlock tier, DNA requirements and crafting ingredients, sprites and combat stats.
 * TG_StatsModifier.CalculateZombieStats builds runtime stats from the init fields. The level-up
 * manager reads tier and isUnique to choose the upgrade cost row.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "Zombie Data", menuName = "Create Zombie Data")]
public class TG_SO_ZombieData : TG_SO_CharacterData {

	//
	// SHOP SETTING
	//
	[Header ("Lab Order")]
	public int labOrder;

	//
	// LOCALIZATION
	//
	[Header ("Translation")]
	public string locTextTag; 	// this is zombie name tag id for translation

	//
	// UNLOCK CONDITION AND CRAFTING SYSTEM
	//
	[Header ("Unlock & Crafting")]
	public int tier;
	public TG_DnaType[] dnaRequirement;
	[AdvancedInspector.Collection("GetItemNames", AlwaysExpanded = true)]
	public List<TG_ZombieIngredient> ingredients;

	//
	// ZOMBIE SPRITES
	//
	[Header ("Zombie Parts Sprite")][Space(10)]
	public Sprite headBackNormalSprite;
	public Sprite[] headFrontNormalSprites;	
	public Sprite[] armSpriteFrames;	

	//
	// ZOMBIE SPRITE TYPE
	// 
	[Header ("Zombie Sprite Type")][Space(10)]
	public TG_Static.ZombieSpriteType zombieSpriteType;

	//
	// ZOMBIE STATS
	//
	[Header ("Zombie Stats")][Space(10)]
	public TG_CharacterZombieType zombieType;
	public TG_CharacterZombieID zombieID;
	public string zombieName;
	/// <summary>
	/// Unique zombies ignore tier for their upgrade cost and spend the Common zombie counter
	/// instead.
	/// </summary>
	public bool isUnique;
	public float initLifeSpan;
	public float initInfectionPower;
	public int initAttackDamage;
    public float initAttackRange;

    [TextArea] public string description;

	public float initMutationChance = 5f;

    [SerializeField] public bool isShowInLab = true;

	#region Private Method

	/// <summary>
	/// Labels each ingredient row in the collection attribute above as its type name, a space and
	/// its num.
	/// </summary>
	string[] GetItemNames() {
		int len = this.ingredients.Count;
		string[] result = new string[len];
		
		for(int i = 0; i < len; i++) 
		{
			result[i] = ingredients[i].type.ToString() + " " + ingredients[i].num;
        }
		
		return result;
	}

	#endregion
}
