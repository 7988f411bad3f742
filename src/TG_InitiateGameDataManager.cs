/*
 * Stores the starting DNA, zombies and money as an asset and applies them to TG_Static.gameData
 * when a run is new. Init grants new game plus bonuses, starter zombies, money and DNA, resets
 * statistics, stamps the app version, then creates temporary data and three global missions.
 * Clearing isNewGame means a later call grants nothing again. The achievement check runs on every
 * call.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName ="TG_InitiateGameDataManager", menuName ="TG_InitiateGameDataManager", order = 1)]
public class TG_InitiateGameDataManager : ScriptableObject
{
    [SerializeField] private int starterDNA;
    [SerializeField] private List<TG_ZombieIngredient> starterZombie;

    [Space(5)]
    [Header("Resource Data")]
    [SerializeField] private int starterMoney = 500;

    public void Init(bool createNewSaveData)
    {
        if (TG_Static.gameData.isNewGame)
        {
            InitNewGamePlus();
            InitZombie();
            InitMoney();
            InitDNA();
            InitNewGameStatistic();
            InitVersionNumber();

            // The mission list is replaced before the three missions are added, so the run starts
            // with exactly these.
            TG_Static.gameData.globalMissionSaveDataList = new List<TG_GlobalMissionSaveData>();

            // Temporary data must exist before missions are added through TG_Static.temp.
            TG_Static.MakeNewTemporaryData();
            TG_Static.temp.missionProgress.AddNewGlobalMission();
            TG_Static.temp.missionProgress.AddNewGlobalMission();
            TG_Static.temp.missionProgress.AddNewGlobalMission();

            // Only callers passing true count a new save slot; the first seeding in TG_Initialize
            // passes false.
            if (createNewSaveData) { TG_Static.mainData.saveDataCounter++; }
            TG_Static.gameData.isNewGame = false;
        }

        TG_AchievementManager.CheckAchievementOnOneRunSaveData(TG_Static.gameData);

    }

    private void InitNewGamePlus()
    {
        //new game plus money start
        if(TG_NewGamePlusManager.GetFeatureActivationStatusFromTempActivationData(TG_NewGamePlusType.STARTING_MONEY, true))
        {
            // The new game plus bonus adds to money before the starter amount is added, so both
            // amounts stack.
            TG_Static.gameData.AddMoney(TG_NewGamePlusModifier.MONEY_STARTER_MODIFIER);
        }

        //new game plus tutorial
        if (TG_NewGamePlusManager.GetFeatureActivationStatusFromTempActivationData(TG_NewGamePlusType.TUTORIAL_STATUS, false))
        {
            TG_Static.gameData.zombieSaveDataList[TG_CharacterZombieType.Common].counter += TG_Static.newGamePlusLibrary.bonusTutorialCommonZombie;
            TG_Static.gameData.AddMoney(TG_Static.newGamePlusLibrary.bonusTutorialMoney);
        }
        else
        {
            // Without the tutorial feature, every tutorial is marked as seen.
            TG_Static.gameData.SetAllTutorialSeen();
        }
    }

    private void InitZombie()
    {
        for (int i = 0; i < starterZombie.Count; i++)
        {
            TG_ZombieSaveData currZombieData;
            TG_CharacterZombieType currType = starterZombie[i].type;
            currZombieData = TG_Static.gameData.zombieSaveDataList[currType];
            TG_Static.gameData.UnlockZombie(currType);

            // Zombies are unlocked even when their count is 0.
            currZombieData.counter += starterZombie[i].num;
            if (starterZombie[i].num > 0)
            {
                // The equip slot is the entry's position in the starter list. For starters Common
                // 5, a second type 0 and a third type 2, Common gets slot 0, the third type gets
                // slot 2 and the second type's slot is left unchanged.
                currZombieData.equipSlot = i;
            }
        }
    }

    private void InitMoney()
    {
        TG_Static.gameData.AddMoney(starterMoney);
    }

    private void InitDNA()
    {
        TG_Static.gameData.AddDNA(starterDNA);
    }

    private void InitNewGameStatistic()
    {
        TG_Static.gameData.gameStatisticSaveDataDictionary = new TG_Dictionary_string_TG_GameStatisticSaveData();

        TG_GameStatisticSaveData currData;
        TG_GameStatisticData currStat;
        // Goes backwards over the library, and the indexer overwrites entries with the same key,
        // so the lowest-index entry for a shared key is the one kept. Every value starts at 0.
        for (int i = TG_Static.gameStatisticLibrary.gameStatisticList.Length-1; i >= 0; i--)
        {
            currStat = TG_Static.gameStatisticLibrary.gameStatisticList[i];

            currData = new TG_GameStatisticSaveData(currStat.GameStatisticType.ToString(), currStat.TargetAdditionalVarKey, 0f);
            TG_Static.gameData.gameStatisticSaveDataDictionary[currStat.GameStatisticKey] = currData;
        }
    }

    private void InitVersionNumber()
    {
        var curVersionNumber = Application.version;
        TG_Static.gameData.saveDataVersionNumber = curVersionNumber;
    }
}
