/*
 * Hands out one reward card for a city level and applies it to the game data at once.
 * GetRewardValue picks a weighted composition for the city size, reads the rarity at the card
 * index and takes the first database reward of that rarity. It then grants either that reward's
 * coins or a random unlocked zombie type from it, returning the label to show and passing the icon
 * out.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenuAttribute(fileName = "TG_CityReward", menuName = "Data/TG_CityReward", order = 1)]
public class TG_CityReward : ScriptableObject {

	#region wtf is this
	/// this class is to enable serializing cityRewardDatabase & cityRewardChanceData 
	/// so it could be read by editor

	[System.Serializable]
	public class CoinReward {	
		public int coinAmount;
	}
	[System.Serializable]
	public class ZombieReward {
		public TG_CharacterZombieType zombieType;
		public int zombieAmount;
	}
	[System.Serializable]
	public class CityReward {
		public RewardRarity rewardRarity;

		public CoinReward coinReward;
		public ZombieReward[] zombieReward;
	}
	[System.Serializable]
	public class RewardComposition {
		/// <summary>
		/// One rarity per card slot; cardIndex in GetRewardValue indexes this array.
		/// </summary>
		public RewardRarity[] rewardRarity; ///  by composition order (card index)
		public int rewardChance;
		/// <summary>
		/// minChance and maxChance are rewritten by GetRewardChances on every draw, forming the
		/// half-open range [minChance, maxChance).
		/// </summary>
		[HideInInspector]public int minChance;
		[HideInInspector]public int maxChance;
	}

	#endregion

	public enum RewardRarity  {
		COMMON,
		RARE,
		EPIC,
		LEGENDARY
	}

	[SerializeField] Sprite coinIcon;
	[Header("Reward Database")]
	public CityReward[] cityRewardDatabase;
	[Header("City Reward Compositions")]
	public RewardComposition[] smallCityReward;
	public RewardComposition[] mediumCityReward;
	public RewardComposition[] largeCityReward;
	[HideInInspector]
	public int totalRewardChance;

	//############ Functions #######
	// 
	// return something like 
	// (reward type, reward quantity)
	// 
	// cityLevel : small medium large
	// 
	public string GetRewardValue(int cityLevel, int cardIndex, out Sprite rewardIcon) {
		try {
			RewardComposition selectedRewardComposition  = GetRandomRewardComposition(cityLevel);
			RewardRarity selectedRarity = selectedRewardComposition.rewardRarity[cardIndex];
			CityReward reward = GetRewardFromDatabase(selectedRarity);

			// Random.Range with ints excludes the upper bound, so this yields 0 to 100, and values
			// up to 50 give coins in 51 of 101 outcomes.
			int spawnChance = Random.Range(0,101); // about half coin, half zombie
			
			if (spawnChance <= 50) {
				rewardIcon = coinIcon;

				int coinAmount = reward.coinReward.coinAmount;
				TG_Static.gameData.AddMoney(coinAmount);

				string s = coinAmount.ToString();
				return s;
			}
			else {

				// Falls back to the coin reward when none of this reward's zombie types is
				// unlocked yet.
				ZombieReward zombieReward = GetRandomZombieReward(reward) ;
				if (zombieReward != null) {
					TG_CharacterZombieType zombieType = zombieReward.zombieType;
					rewardIcon = TG_Static.specialZombieDict[zombieType].headFrontNormalSprites[0];
				
					TG_Static.gameData.zombieSaveDataList[zombieType].counter += zombieReward.zombieAmount;

					string s = zombieType.ToString() + 
							 "  X" + zombieReward.zombieAmount.ToString();

					return s;
				}
				else {
					rewardIcon = coinIcon;
					int coinAmount = reward.coinReward.coinAmount;
					TG_Static.gameData.AddMoney(coinAmount);

					string s = coinAmount.ToString();

					return s;
				}
			}
		} catch {
			rewardIcon = coinIcon;
			TG_Static.gameData.AddMoney(50);
			return "50";
		}
		
	}

	private RewardComposition[] GetCityReward(int cityLevel) {
		// 0, 1 and 2 select small, medium and large; any other value falls back to small.
		switch(cityLevel) {
			case 0 : return smallCityReward;
			case 1 : return mediumCityReward;
			case 2 : return largeCityReward;
		}
		return smallCityReward;
	}
	
	/// possible to optimize
	private RewardComposition GetRandomRewardComposition(int cityLevel) {
		RewardComposition[] rewardCompositions = GetCityReward(cityLevel);

		/// get reward spectrum chances
		int maxChance = GetRewardChances(cityLevel);
		// Draws 0 to maxChance - 1. With every chance at zero, Random.Range(0, 0) gives 0, no
		// range matches and null is returned.
		int selectedChance = Random.Range(0, maxChance);
		RewardComposition selectedRawardComposition = null;

		/// search for selected reward composition
		for (int i=0; i<rewardCompositions.Length; i++) {
			if (selectedChance >= rewardCompositions[i].minChance && 
				selectedChance < rewardCompositions[i].maxChance) {
					selectedRawardComposition = rewardCompositions[i];
					return selectedRawardComposition;
			}
		}
		return selectedRawardComposition;
	}

	/// <summary>
	/// Returns the first entry with the rarity, or null when none has it.
	/// </summary>
	private CityReward GetRewardFromDatabase(RewardRarity rewardRarity) {
		CityReward result = null;
		for(int i=0; i<cityRewardDatabase.Length; i++) {
			if(rewardRarity == cityRewardDatabase[i].rewardRarity) {
				result = cityRewardDatabase[i];
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Collects the zombie types already unlocked in the save data, then picks one uniformly. A
	/// type listed twice is twice as likely, yet GetZombieRewardByType still returns its first
	/// entry.
	/// </summary>
	private ZombieReward GetRandomZombieReward(CityReward cityReward) {
		TG_CharacterZombieType[] zombieTypes = new TG_CharacterZombieType[cityReward.zombieReward.Length];
		System.Collections.Generic.List<TG_CharacterZombieType> discoveredZombieTypes = new System.Collections.Generic.List<TG_CharacterZombieType>();
		
		for (int i=0; i<zombieTypes.Length; i++) {
			zombieTypes[i] = cityReward.zombieReward[i].zombieType;
			TG_ZombieSaveData zombieSaveData = TG_Static.gameData.zombieSaveDataList[zombieTypes[i]];
			
			if(!zombieSaveData.isLocked) {
				///add to list if discovered by player
				discoveredZombieTypes.Add(zombieTypes[i]);
			}
		}

		if(discoveredZombieTypes.Count > 0) {
			int selectedIndex = Random.Range(0, discoveredZombieTypes.Count);
			TG_CharacterZombieType selectedZombieType = discoveredZombieTypes[selectedIndex];

			ZombieReward result = GetZombieRewardByType(selectedZombieType, cityReward);
			return result;
		}
		else {
			return null;
		}
	}

	private ZombieReward GetZombieRewardByType(TG_CharacterZombieType zombieType, CityReward cityReward) {
		ZombieReward[] zombieRewardList = cityReward.zombieReward;
		for (int i=0; i<zombieRewardList.Length; i++) {
			if(zombieType == zombieRewardList[i].zombieType) {
				ZombieReward result = zombieRewardList[i];
				return result;
			}
		}
		return null;
	}

	/// <summary>
	/// Lays the compositions end to end. Chances 60, 30 and 10 give ranges [0,60), [60,90) and
	/// [90,100) and a total of 100, so a draw of 75 selects the second.
	/// </summary>
	private int GetRewardChances(int cityLevel){
		int totalChance = 0;
		RewardComposition[] reward = GetCityReward(cityLevel);
		for(int i=0; i< reward.Length; i++){
			reward[i].minChance = totalChance;
			totalChance += reward[i].rewardChance;
			reward[i].maxChance = totalChance;
		}
		return totalChance;
	}

}
