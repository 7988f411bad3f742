/*
 * A non-generic [Serializable] subclass that maps TG_StatsUpgradeType keys to int values.
 */
using System;
using UnityEngine;

[Serializable]
public class TG_Dictionary_TG_StatsUpgradeType_int : SerializableDictionary<TG_StatsUpgradeType, int> {
}
