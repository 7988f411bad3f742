/*
 * Saved statistic entry with its type as text, an extra variable key, and the accumulated value
 * that AddGameStatisticProgress increases.
 */
using UnityEngine;
using System;

[Serializable]
public class TG_GameStatisticSaveData
{
	public string gameStatisticType;
	public string targetAdditionalVarKey;
	public float value;

	public TG_GameStatisticSaveData(string gameStatisticType, string targetAdditionalVarKey, float value)
	{
		this.gameStatisticType = gameStatisticType;
		this.targetAdditionalVarKey = targetAdditionalVarKey;
		this.value = value;
	}
}
