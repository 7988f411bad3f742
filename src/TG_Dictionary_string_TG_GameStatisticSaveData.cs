/*
 * A non-generic [Serializable] subclass that maps string keys to TG_GameStatisticSaveData values.
 */
using System;
using UnityEngine;

[Serializable]
public class TG_Dictionary_string_TG_GameStatisticSaveData : SerializableDictionary<string, TG_GameStatisticSaveData> {
}
