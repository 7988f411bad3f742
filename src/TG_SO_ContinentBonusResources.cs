using UnityEngine;

/**
* This class hold the data for the continent bonus for destroying a continent
* Its for bonus that give money or DNA
*/
[CreateAssetMenu(fileName = "ContinentBonusResources", menuName = "ContinentBonus/Create Continent Bonus Resources")]
public class TG_SO_ContinentBonusResources : TG_SO_ContinentBonusData
{
    public Sprite resourceIcon;
    public int resourcesValue;
}
