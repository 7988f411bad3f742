/*
 * Names a game statistic by its type and an optional extra key. The combined key is cached in a
 * field that Unity does not serialize. After loading, the key stays null until
 * UpdateGameStatisticKey runs.
 */
using System;
using UnityEngine;

[Serializable]
public class TG_GameStatisticData
{
    [SerializeField] private TG_GameStatisticType gameStatisticType;
    [SerializeField] private string targetAdditionalVarKey = "";
    public float scoreValue;

    private string gameStatisticKey;

    public TG_GameStatisticData()
    {
    }

    public TG_GameStatisticData(TG_GameStatisticType type, string targetAdditionalVarKey)
    {
        gameStatisticType = type;
        this.targetAdditionalVarKey = targetAdditionalVarKey;
        UpdateGameStatisticKey();
    }

    public TG_GameStatisticType GameStatisticType
    {
        get { return gameStatisticType; }
    }

    public string TargetAdditionalVarKey
    {
        get { return targetAdditionalVarKey; }
    }

    public string GameStatisticKey
    {
        get { return gameStatisticKey; }
    }

    public void UpdateGameStatisticKey()
    {
        gameStatisticKey = ConvertToKey(gameStatisticType, targetAdditionalVarKey);
    }

    /// <summary>
    /// An empty or null extra key leaves only the type name. Example: DEFEAT_BOSS with extra key
    /// "X" gives "DEFEAT_BOSS_X"; without one it gives "DEFEAT_BOSS".
    /// </summary>
    public static string ConvertToKey(TG_GameStatisticType type, string targetAdditionalVarKey = "")
    {
        if (string.IsNullOrEmpty(targetAdditionalVarKey))
        {
            return type.ToString();
        }
        return type.ToString() + "_" + targetAdditionalVarKey;
    }
}
