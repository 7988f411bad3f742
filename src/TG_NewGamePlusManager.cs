/// <summary>
/// Keeps New Game Plus progress in static state: experience and biohazardCoin in
/// TG_Static.mainData, a purchase table that Init fills with false for every feature type, and
/// session activation flags that start true for bought features. Init must run before calls that
/// read these tables. Level i costs (100 + 30·(i−1))·5000 experience, so reaching level 1 takes
/// 500,000 and level 2 another 650,000. IncreasePlayerExp caps experience at the level-29 total and
/// pays one coin per level gained, plus one more on reaching 29. A feature priced 0 is marked
/// purchased when read.
/// </summary>
public static class TG_NewGamePlusManager {
    public const int maxLevel = 30;
    public const int x = 100;
    public const int y = 30;
    public const int z = 5000;

    public static TG_Dictionary_TG_NewGamePlusType_bool tempActivationData;

    public static void Init() {
        tempActivationData = new TG_Dictionary_TG_NewGamePlusType_bool();

        // init purchasable
        if (TG_Static.mainData.newGamePlusPurchaseSaveData == null) {
            TG_Static.mainData.newGamePlusPurchaseSaveData = new TG_Dictionary_TG_NewGamePlusType_bool();
        }

        TG_NewGamePlusType[] types = System.Enum.GetValues(typeof(TG_NewGamePlusType)) as TG_NewGamePlusType[];
        int down = types.Length;
        for(int i = 0; i < down; i++) {
            TG_NewGamePlusType type = types[i];

            if(TG_Static.mainData.newGamePlusPurchaseSaveData.ContainsKey(type) == false) {
                TG_Static.mainData.newGamePlusPurchaseSaveData.Add(type, false);
            }

            if(tempActivationData.ContainsKey(type) == false) {
                if (GetFeaturePurchaseStatus(type)) {
                    tempActivationData.Add(type, true);
                } else {
                    tempActivationData.Add(type, false);
                }
            }
        }
    }

    public static void ResetTempActivationData() {
        if(tempActivationData != null) {
            foreach(TG_NewGamePlusType type in System.Enum.GetValues(typeof(TG_NewGamePlusType))) {
                if(tempActivationData.ContainsKey(type)) {
                    if(GetFeaturePurchaseStatus(type)) {
                        tempActivationData[type] = true;
                    }
                }
            }
        }
    }

    public static int GetPlayerLevel() {
        int levelStartExp = 0;
        int levelEndExp = 0;
        int playerExp = TG_Static.mainData.playerExp;
        int result = 0;
        for (int i = 1; i <= maxLevel; i++) {
            levelEndExp = levelStartExp + (x + y * (i - 1)) * z;
            if (playerExp >= levelStartExp & playerExp < levelEndExp) {
                result = i - 1;
                break;
            }
            levelStartExp = levelEndExp;
        }
        return result;
    }

    public static int GetAllExpHad() {
        int playerExp = TG_Static.mainData.playerExp;
        return playerExp;
    }

    public static int GetExpNeededForLevel(int playerLevel) {
        return (x + y * (playerLevel - 1)) * z;
    }

    public static int GetTotalExpNeededForLevel(int playerLevel) {
        int totalExp = 0;
        if(playerLevel <= 0) {
            totalExp = 0;
        } else {
            int runningTotal = 0;
            for (int i = 1; i <= playerLevel; i++) {
                totalExp = runningTotal = runningTotal + (x + y * (i - 1)) * z;
            }
        }
        return totalExp;
    }

    public static bool GetFeatureUnlockStatus(TG_NewGamePlusType type) {
        int playerLevel = TG_NewGamePlusManager.GetPlayerLevel();
        int unlockLevel = TG_Static.newGamePlusLibrary.GetUnlockLevel(type);
        
        if(playerLevel >= unlockLevel) {
            return true;
        }
        return false;
    }

    public static void IncreasePlayerExp(int exp) {
        int playerLevel = GetPlayerLevel();
        if (playerLevel < 30) {
            int maxLevel = 29;
            TG_Static.mainData.playerExp += exp;

            int totalExp = GetTotalExpNeededForLevel(maxLevel);
            if (TG_Static.mainData.playerExp > totalExp) {
                TG_Static.mainData.playerExp = totalExp;
            }

            int updatedPlayerLevel = GetPlayerLevel();

            if(updatedPlayerLevel >= playerLevel) {
                int plus = updatedPlayerLevel - playerLevel;
                TG_Static.mainData.biohazardCoin += plus;

                // bonus reward for max level
                if(updatedPlayerLevel == maxLevel && playerLevel < maxLevel) {
                    TG_Static.mainData.biohazardCoin += 1;
                }
            }
        }
    }

    public static void PurchaseFeature(TG_NewGamePlusType type) {
        if (TG_Static.mainData.newGamePlusPurchaseSaveData.ContainsKey(type)) {
            if (TG_Static.mainData.biohazardCoin >= TG_Static.newGamePlusLibrary.GetFeaturePrice(type)) {
                TG_Static.mainData.biohazardCoin -= TG_Static.newGamePlusLibrary.GetFeaturePrice(type);
                TG_Static.mainData.newGamePlusPurchaseSaveData[type] = true;
                TG_NewGamePlusManager.tempActivationData[type] = true;
            }
        } else {
            UnityEngine.Debug.LogError("no new game plus data found!");
        }
    }

    public static bool IsFeatureCanBePurchased(TG_NewGamePlusType type) {
        if (TG_Static.mainData.biohazardCoin >= TG_Static.newGamePlusLibrary.GetFeaturePrice(type)) {
            return true;
        }
        return false;
    }

    public static void SetFeatureActivationStatus(TG_NewGamePlusType type, bool status) {
        if (TG_NewGamePlusManager.tempActivationData.ContainsKey(type)) {
            TG_NewGamePlusManager.tempActivationData[type] = status;
        } else {
            UnityEngine.Debug.LogError("no new game plus data found!");
        }
    }

    public static bool GetFeaturePurchaseStatus(TG_NewGamePlusType type) {
        if (TG_Static.mainData.newGamePlusPurchaseSaveData.ContainsKey(type)) {
            if (TG_Static.newGamePlusLibrary.GetFeaturePrice(type) == 0) {
                TG_Static.mainData.newGamePlusPurchaseSaveData[type] = true;
            }
            return TG_Static.mainData.newGamePlusPurchaseSaveData[type];
        } else {
            UnityEngine.Debug.LogError("no new game plus data found!");
        }
        return false;
    }

    public static bool GetFeatureActivationStatus(TG_NewGamePlusType type, bool oneTimeOnly = false) {
        if (TG_Static.gameData != TG_Static.tempData) {
            // temporary solution: just for backward compatibility
            if (TG_Static.gameData.newGamePlusActivationSaveData != null) {
                if (TG_Static.gameData.newGamePlusActivationSaveData.ContainsKey(type)) {
                    if (oneTimeOnly) {
                        bool val = TG_Static.gameData.newGamePlusActivationSaveData[type];
                        TG_Static.gameData.newGamePlusActivationSaveData[type] = false;
                        return val;
                    } else {
                        return TG_Static.gameData.newGamePlusActivationSaveData[type];
                    }
                } else {
                    return false;
                }
            } else {
                return tempActivationData[type];
            }
        } else {
            return tempActivationData[type];
        }
    }

    public static bool GetFeatureActivationStatusFromTempActivationData(TG_NewGamePlusType type, bool oneTimeOnly = false) {
        bool val = tempActivationData[type];
        if (TG_Static.gameData.newGamePlusActivationSaveData.ContainsKey(type)) {
            if (oneTimeOnly) {
                TG_Static.gameData.newGamePlusActivationSaveData[type] = false;
            }
        }
        return val;
    }

    public static int GetTokenAmount() {
        return TG_Static.mainData.biohazardCoin;
    }
}
