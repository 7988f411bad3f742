/// <summary>
/// Handles zombie levelling. A zombie can level up when it is below the maximum level, unlocked and
/// holds enough of its counter to pay the cost for its current level. Levelling raises the level by
/// one and subtracts that cost. Costs come from zombieUpgradeCostList, which has a row per tier
/// with one cost per current level; unique zombies use row 4 and pay from the Common zombie
/// counter.
/// </summary>
public static class TG_ZombieLevelUpManager {

    /// <summary>
    /// Must be assigned before any method here runs; every lookup indexes it without a null check.
    /// </summary>
    public static TG_ZombieUpgradeCost[] zombieUpgradeCostList;

    private const int TIER_UNIQUE_ZOMBIE = 4;

    public static void LevelUpZombie(TG_SO_ZombieData zombieSOData) {
        /// get zombie status
        TG_ZombieSaveData zombieSaveData = TG_Static.gameData.GetZombieSaveData(zombieSOData.zombieType);

        /// calculate upgrade type and upgrade cost
        int upgradeCost = GetZombieCostToLevelup(zombieSOData, zombieSaveData.level);

        /// spend zombie 
        zombieSaveData.level++;
        // The cost is read for the level before the increment and subtracted without checking the
        // counter; CheckIfZombieCanLevelUp holds that check.
        if(zombieSOData.isUnique) {
            /// unique zombie contribute to cost with the first zombie spawned
            TG_Static.gameData.GetZombieSaveData(TG_CharacterZombieType.Common).counter -= upgradeCost;
        }
        else {
            zombieSaveData.counter -= upgradeCost;
        }

        TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.LEVELUP_ZOMBIE), 1f);
    }

    public static int GetZombieCostToLevelup(TG_SO_ZombieData zombieSOData, int zombieCurrentLevel) {
        int upgradeCostMulNum;

        if (zombieSOData.isUnique) {
            upgradeCostMulNum = TIER_UNIQUE_ZOMBIE;
        }
        else {
            upgradeCostMulNum = zombieSOData.tier;
        }

        // Tier 1 at level 0 reads row 1, entry 0. A tier at or beyond the row count, or a level
        // past the row's end, throws IndexOutOfRangeException.
        return zombieUpgradeCostList[upgradeCostMulNum].upgradeCost[zombieCurrentLevel];
    }

    public static int ZombieMaxLevel { 
        get { 
            // Taken from row 0's length alone, so a row with five costs gives a maximum level of
            // 5.
            return zombieUpgradeCostList[0].upgradeCost.Length;
        }
    }

    public static bool CheckIfZombieLevelIsMax(TG_ZombieSaveData zombieSaveData) {
        bool isZombieMaxLevel = zombieSaveData.level >= ZombieMaxLevel;
        return isZombieMaxLevel;
    }

    public static bool CheckIfZombieCanLevelUp(TG_SO_ZombieData zombieSOData) {
        /// get zombie status
        TG_ZombieSaveData zombieSaveData = TG_Static.gameData.GetZombieSaveData(zombieSOData.zombieType);

        bool isZombieMaxLevel = CheckIfZombieLevelIsMax(zombieSaveData);

        // The max-level test runs first, so the cost lookup is not reached at a level equal to row
        // 0's length.
        if(!isZombieMaxLevel) {
            /// get data
            int zombieCurrentLevel = zombieSaveData.level;
            int zombieCurrentCount = GetZombieCurrentCount(zombieSOData);
            int zombieCostNextLevel = GetZombieCostToLevelup(zombieSOData, zombieCurrentLevel);

            ///check if spawned zombie is enough to levelup
            if (zombieCurrentCount >= zombieCostNextLevel) {
                /// check if zombie is unlocked
                if(!zombieSaveData.isLocked) {
                    return true;
                }
            }
        }

        return false;
    }

    public static int GetZombieCurrentCount(TG_SO_ZombieData zombieSOData) {
        int zombieCurrentCount;
        
        if (zombieSOData.isUnique) {
            /// unique zombies using commons as contribute
            zombieCurrentCount = TG_Static.gameData.GetZombieSaveData(TG_CharacterZombieType.Common).counter;    
        }
        else {
            zombieCurrentCount = TG_Static.gameData.GetZombieSaveData(zombieSOData.zombieType).counter;
        }
        return zombieCurrentCount;
    }
}
