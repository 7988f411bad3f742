/*
 * Holds the list of DNA entries with their display data and the pricing for buying more.
 * currentPrice rises linearly with the purchase counter kept in the global game data.
 * GetDNAFromDNAType returns the first entry of a type, or null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TG_Dna {

    public List<DNA> dnaList;

    [Header("Purchase Data")]
    public TG_Static.PriceType priceType = TG_Static.PriceType.DNA; // which currency
    public int basePrice = 1;                                      // minimum price
    public int priceIncrement = 2;                                 // price increment

    public int currentPrice
    {
        get
        {
            // The +1 and -1 cancel, so base 1, increment 2 and three purchases give 1 + 3 × 2 = 7.
            int numberOfPurchasedItems = TG_Static.gameData.purchasedDnaCounter + 1;
            return basePrice + (numberOfPurchasedItems - 1) * priceIncrement;
        }
    }

    public int shufflePrice;

    [HideInInspector]public int maxEquipedDna;


    int CalculateCurrentPrice(int basePrice, int itemCount, int priceIncrement)
    {
        // Grows faster than currentPrice: base 1 and increment 2 give 1, then 1 + 2 + 1 = 4, then
        // 4 + 2 + 2 = 8.
        if (itemCount > 0) return CalculateCurrentPrice(basePrice, itemCount - 1, priceIncrement) + priceIncrement + basePrice * itemCount;
        return basePrice;
    }

	public DNA GetDNAFromDNAType (TG_DnaType otherDnaType) {
		foreach (var d in dnaList) {
			if (d.dnaType == otherDnaType) return d;
		}
		return null;
	}

    [System.Serializable]
    public class DNA
    {
        public string dnaName;
        public string locTextTag;   /// for translation object identification

        public Sprite dnaIcon;
        public RuntimeAnimatorController dnaAnim;
        public Sprite popUpIcon;

        public bool isUpgradable;
        public int maxLevel;
        public float effectMultiplier;

        public TG_DnaType dnaType;
        public bool isEquiped;

        [TextArea] public string description;
        [TextArea] public string popUpDescription;
        public string dnaPreviewText;
    }   
}
