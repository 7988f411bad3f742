/*
 * A non-generic [Serializable] subclass that maps string keys to TG_AchievementSaveData values.
 */
using System;
using UnityEngine;

[Serializable]
public class TG_Dictionary_string_TG_AchievementSaveData : SerializableDictionary<string, TG_AchievementSaveData> {
}
