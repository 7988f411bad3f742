using DG.Tweening;
using UnityEngine;

/**
* This class hold the data for the continent bonus for destroying a continent
* Its for bonus that unlock new zombie
*/
[CreateAssetMenu(fileName = "ContinentBonusZombie", menuName = "ContinentBonus/Create Continent Bonus Zombie")]
public class TG_SO_ContinentBonusZombie : TG_SO_ContinentBonusData
{
	//The zombie to unlock
	public TG_CharacterZombieType zombieToUnlock;
}
