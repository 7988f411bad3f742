/*
 * Computes a zombie's runtime stats and some global bonuses from its asset data, its level, stat
 * upgrades, DNA levels and active new-game-plus features. CalculateZombieStats copies the asset's
 * starting values and builds four separate bonus sets from that untouched base. It then adds them
 * in turn with AddZombieStats, so no bonus compounds on another. CalculateMutationChance and
 * CalculateExtraCoinDrop are separate integer totals read from the same global state.
 */
using UnityEngine;

public class TG_StatsModifier {

    /// <summary>
    /// Fractions of the base stat added per zombie level.
    /// </summary>
    public class ZOMBIELEVEL_MODIFIER {
        public const float HEALTH_MODIFIER = 0.25f;
        public const float LIFE_MODIFIER = 0.25f;
        public const float INFECTION_MODIFIER = 0.1f;
        public const float SPEED_MODIFIER = 0.1f;
        public const float ATTACK_MODIFIER = 0.25f;
    }

    /// <summary>
    /// Multipliers per stat-upgrade level; INFECTION_BASE is a flat percentage added before
    /// dividing by 100.
    /// </summary>
    public class UPGRADESTAT_MODIFIER {
        public const float HEALTH_MODIFIER = 0.1f;
        public const float LIFE_MODIFIER = 0.5f;
        public const float INFECTION_MODIFIER = 4f;
        public const float SPEED_MODIFIER = 0.1f;
        public const float ATTACK_MODIFIER = 0.1f;

        public const float INFECTION_BASE = 10f;
    }

    /// <summary>
    /// Flat amounts per DNA level, not fractions of the base.
    /// </summary>
    public class DNA_MODIFIER {
        public const int HEALTH_MODIFIER = 25;
        public const int ATTACK_MODIFIER = 10;
        public const int LIFE_MODIFIER = 2;
        public const float SPEED_MODIFIER = 0.05f;
        public const float INFECTION_MODIFIER = 0.05f;
        public const float MUTATION_MODIFER = 5f;
        public const float VIEWDISTANCE_MODIFIER = 0.2f;
        public const int COINDROP_MODIFIER = 5;
    }

    public class HUMAN_MODIFER {
        public const float MUTATION_MODIFIER = 1f;
        public const float MUTATION_BASE = 5f;
    }

    /// <summary>
    /// Plain mutable container for one set of stats or one bonus set.
    /// </summary>
    public class ZOMBIE_STATS {

        public float health;
        public float lifeSpan;
        public float infectionChance;

        public float moveSpeed;
        public float attackDamage;
        public float viewDistance;

        /// <summary>
        /// Adds every field of other into this instance in place; other is left unchanged.
        /// </summary>
        public void AddZombieStats(ZOMBIE_STATS other)
        {

            health += other.health;
            lifeSpan += other.lifeSpan;

            // The check reads the receiving stats, so a base infectionChance of -0.9 or lower
            // stays unchanged through every addition.
            if (infectionChance > -0.9)
            {
                infectionChance += other.infectionChance;
            }

            moveSpeed += other.moveSpeed;
            attackDamage += other.attackDamage;
            viewDistance += other.viewDistance;
        }
    }

    /// <summary>
    /// Returns only the bonus, not the scaled stats; the caller adds it to the base.
    /// </summary>
    private static ZOMBIE_STATS CalculateStatsFromZombieLevel(ZOMBIE_STATS zombieStats, int zombieLevel)
    {
        ZOMBIE_STATS levelModifier = new ZOMBIE_STATS();
        // Level 2 with 100 base health adds 100 × 2 × 0.25 = 50. View distance gets no level
        // bonus.
        levelModifier.health = zombieStats.health * zombieLevel * ZOMBIELEVEL_MODIFIER.HEALTH_MODIFIER;
        levelModifier.lifeSpan = zombieStats.lifeSpan * zombieLevel * ZOMBIELEVEL_MODIFIER.LIFE_MODIFIER;
        levelModifier.infectionChance = zombieStats.infectionChance * zombieLevel * ZOMBIELEVEL_MODIFIER.INFECTION_MODIFIER;
        levelModifier.moveSpeed = zombieStats.moveSpeed * zombieLevel * ZOMBIELEVEL_MODIFIER.SPEED_MODIFIER;
        // The attack bonus is truncated toward zero: base 3 at level 1 gives 0.75, stored as 0.
        levelModifier.attackDamage = (int)(zombieStats.attackDamage * zombieLevel * ZOMBIELEVEL_MODIFIER.ATTACK_MODIFIER);

        return levelModifier;
    }


    private static ZOMBIE_STATS CalculateStatsFromStatUpgrade(ZOMBIE_STATS zombieStats)
    {
        ZOMBIE_STATS upgradeStat = new ZOMBIE_STATS();

        // Health and attack scale with the base, while lifespan and speed are flat per upgrade
        // level.
        upgradeStat.health = zombieStats.health*(TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.DAMAGE_RESISTANCE] * UPGRADESTAT_MODIFIER.HEALTH_MODIFIER);
        // Lifespan upgrade level 4 adds a flat 4 × 0.5 = 2.
        upgradeStat.lifeSpan = (TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.LIFESPAN] * UPGRADESTAT_MODIFIER.LIFE_MODIFIER);
        upgradeStat.attackDamage = zombieStats.attackDamage * (TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.ATTACK] * UPGRADESTAT_MODIFIER.ATTACK_MODIFIER);
        upgradeStat.moveSpeed = (TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.SPEED] * UPGRADESTAT_MODIFIER.SPEED_MODIFIER);
        // Infection ignores the base: upgrade level 2 gives (10 + 2 × 4) / 100 = 0.18.
        upgradeStat.infectionChance = (UPGRADESTAT_MODIFIER.INFECTION_BASE + (TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.INFECTION_CHANCE] * UPGRADESTAT_MODIFIER.INFECTION_MODIFIER)) / 100;

        return upgradeStat;
    }

    private static ZOMBIE_STATS CalculateStatsFromDna(ZOMBIE_STATS zombieStats)
    {
        ZOMBIE_STATS dnaModifier = new ZOMBIE_STATS();
        // Each bonus depends only on its DNA level; for example, THICK_SKINNED level 2 adds 50
        // health.
        dnaModifier.health = TG_DnaManager.GetDnaLevel(TG_DnaType.THICK_SKINNED) * DNA_MODIFIER.HEALTH_MODIFIER;
        dnaModifier.attackDamage = TG_DnaManager.GetDnaLevel(TG_DnaType.TOUGH_JAW) * DNA_MODIFIER.ATTACK_MODIFIER;
        dnaModifier.lifeSpan = TG_DnaManager.GetDnaLevel(TG_DnaType.MUMMIFICATION) * DNA_MODIFIER.LIFE_MODIFIER;
        dnaModifier.moveSpeed = TG_DnaManager.GetDnaLevel(TG_DnaType.ADRENALINE_RUSH) * DNA_MODIFIER.SPEED_MODIFIER;
        dnaModifier.infectionChance = TG_DnaManager.GetDnaLevel(TG_DnaType.HYPER_SALIVATION) * DNA_MODIFIER.INFECTION_MODIFIER;
        dnaModifier.viewDistance = TG_DnaManager.GetDnaLevel(TG_DnaType.SHARPER_EYESIGHT) * DNA_MODIFIER.VIEWDISTANCE_MODIFIER;

        return dnaModifier;
    }

    private static ZOMBIE_STATS CalculateStatsFromNewGamePlus(ZOMBIE_STATS zombieStats, int zombieLevel) {

        bool featureIsActive;

        ZOMBIE_STATS newGamePlusModifier = new ZOMBIE_STATS();

        featureIsActive = TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.STATS_HEALTH);
        // When active, health, attack and lifespan repeat the level bonus, doubling it. The other
        // stats get fixed amounts of 0.5, 0.1 and 0.5.
        newGamePlusModifier.health = (featureIsActive) ? zombieStats.health * zombieLevel * ZOMBIELEVEL_MODIFIER.HEALTH_MODIFIER : 0f;

        featureIsActive = TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.STATS_ATTACK);
        newGamePlusModifier.attackDamage = (featureIsActive) ? zombieStats.attackDamage * zombieLevel * ZOMBIELEVEL_MODIFIER.ATTACK_MODIFIER : 0f;

        featureIsActive = TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.STATS_LIFESPAN);
        newGamePlusModifier.lifeSpan = (featureIsActive) ? zombieStats.lifeSpan * zombieLevel * ZOMBIELEVEL_MODIFIER.LIFE_MODIFIER : 0f;

        featureIsActive = TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.STATS_MOVESPEED);
        newGamePlusModifier.moveSpeed = (featureIsActive) ? 0.5f : 0f;

        featureIsActive = TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.STATS_INFECTION);
        newGamePlusModifier.infectionChance = (featureIsActive) ? 0.1f : 0f;

        featureIsActive = TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.STATS_VIEW_DISTANCE);
        newGamePlusModifier.viewDistance = (featureIsActive) ? 0.5f : 0f;

        return newGamePlusModifier;
    }

    public static int CalculateMutationChance()
    {
        /// base chance
        int mutationChance = 0;

        /// add upgrade status stat
        mutationChance += (int)HUMAN_MODIFER.MUTATION_BASE + 
                                TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.MUTATION_CHANCE] + 
                                (int)(TG_DnaManager.GetDnaLevel(TG_DnaType.HYPER_MUTATION) * DNA_MODIFIER.MUTATION_MODIFER);

        /// add new game plus feature
        bool featureIsActive = TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.STATS_MUTATION);
        // Totals 5 + the upgrade level + (int)(HYPER_MUTATION level × 5), plus 10 when the feature
        // is on. Levels 3 and 2 give 18, or 28 with the feature.
        mutationChance += (featureIsActive) ? 10 : 0;

        return mutationChance;
    }

    /// <summary>
    /// Five extra coins per GOLD_DIGGER level; nothing else adds to it.
    /// </summary>
    public static int CalculateExtraCoinDrop()
    {
        /// add dna
        int extraCoinDrop = (TG_DnaManager.GetDnaLevel(TG_DnaType.GOLD_DIGGER) * DNA_MODIFIER.COINDROP_MODIFIER);

        return extraCoinDrop;
    }

    public static ZOMBIE_STATS CalculateZombieStats(TG_SO_ZombieData zombieData, int zombieLevel){
                
        //zombie base
        ZOMBIE_STATS base_stats = new ZOMBIE_STATS();
        base_stats.lifeSpan = zombieData.initLifeSpan;
        base_stats.infectionChance = zombieData.initInfectionPower;
        base_stats.attackDamage = zombieData.initAttackDamage;
        base_stats.moveSpeed = zombieData.initMoveSpeed;
        base_stats.health = zombieData.initHealth;
        base_stats.viewDistance = zombieData.initViewDistance;

        // All four sets are built from base_stats before any is added, so they never include each
        // other. With 100 health at level 2, resistance 3, THICK_SKINNED 1 and the health feature
        // on, health is 100 + 50 + 30 + 25 + 50 = 255.
        ZOMBIE_STATS statsFromLevel = CalculateStatsFromZombieLevel(base_stats, zombieLevel);        
        ZOMBIE_STATS statsFromUpgrade = CalculateStatsFromStatUpgrade(base_stats);
        ZOMBIE_STATS statsFromDna = CalculateStatsFromDna(base_stats);
        ZOMBIE_STATS statsFromNewGamePlus = CalculateStatsFromNewGamePlus(base_stats, zombieLevel);

        base_stats.AddZombieStats(statsFromLevel);
        base_stats.AddZombieStats(statsFromUpgrade);
        base_stats.AddZombieStats(statsFromDna);
        base_stats.AddZombieStats(statsFromNewGamePlus);

        return base_stats; 
    }
}
