/*
 * One mission condition: a statistic key, a target value kept as text and a comparison.
 * CheckActivation parses both values as floats and compares them. MissionKey builds the key
 * lazily, and GetDesc fills a localized template.
 */
using System;
using UnityEngine;

[Serializable]
public class TG_MissionData
{
    public enum ActivationType
    {
        MORE_EQUAL,
        LESS_EQUAL,
        EQUAL,
        MORE,
        LESS
    }

    public TG_GameStatisticData gameStatisticData;
    [SerializeField] private bool isOnOneLevel;
    [SerializeField] private string targetVarValue;
    [SerializeField] private ActivationType activationType;

    public TG_MissionData()
    {
    }

    public TG_MissionData(TG_GameStatisticType type, string targetAdditionalVarKey, bool isOnOneLevel, string targetVarValue, ActivationType activationType)
    {
        SetMission(type, targetAdditionalVarKey, isOnOneLevel, targetVarValue, activationType);
    }

    public void SetMission(TG_GameStatisticType type, string targetAdditionalVarKey, bool isOnOneLevel, string targetVarValue, ActivationType activationType)
    {
        gameStatisticData = new TG_GameStatisticData(type, targetAdditionalVarKey);
        this.isOnOneLevel = isOnOneLevel;
        this.targetVarValue = targetVarValue;
        this.activationType = activationType;
    }

    public bool IsOnOneLevel
    {
        get { return isOnOneLevel; }
    }

    public string TargetVarValue
    {
        get { return targetVarValue; }
    }

    public ActivationType MissionActivationType
    {
        get { return activationType; }
    }

    /// <summary>
    /// Builds the key on first read, as it is null after loading.
    /// </summary>
    public string MissionKey
    {
        get
        {
            if (gameStatisticData.GameStatisticKey == null)
            {
                gameStatisticData.UpdateGameStatisticKey();
            }
            return gameStatisticData.GameStatisticKey;
        }
    }

    /// <summary>
    /// Text that fails to parse counts as 0. MORE_EQUAL takes the default branch. Example: target
    /// "5" with LESS and progress "3" passes. EQUAL compares the floats exactly.
    /// </summary>
    public bool CheckActivation(string progressValue)
    {
        float progress;
        float target;
        float.TryParse(progressValue, out progress);
        float.TryParse(targetVarValue, out target);
        switch (activationType)
        {
            case ActivationType.LESS_EQUAL:
                return progress <= target;
            case ActivationType.EQUAL:
                return progress == target;
            case ActivationType.MORE:
                return progress > target;
            case ActivationType.LESS:
                return progress < target;
            default:
                return progress >= target;
        }
    }

    /// <summary>
    /// Replaces [VAL] with the target and [VAR] with the localized extra key when there is one. Any
    /// [VAR] left over is then removed together with a space before it. Example: "Kill [VAL] [VAR]"
    /// with no extra key gives "Kill 5".
    /// </summary>
    public string GetDesc()
    {
        string desc = TG_Static.missionLibrary.GetRawDesc(gameStatisticData.GameStatisticType);
        desc = desc.Replace("[VAL]", targetVarValue);
        if (!string.IsNullOrEmpty(gameStatisticData.TargetAdditionalVarKey))
        {
            desc = desc.Replace("[VAR]", TG_Static.localizer.MissionAdditionalVarLocalization(gameStatisticData.TargetAdditionalVarKey));
        }
        return desc.Replace(" [VAR]", string.Empty).Replace("[VAR]", string.Empty);
    }
}
