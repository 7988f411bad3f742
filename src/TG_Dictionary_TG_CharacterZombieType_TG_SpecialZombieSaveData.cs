/*
 * A non-generic [Serializable] subclass that maps TG_CharacterZombieType keys to TG_ZombieSaveData
 * values.
 */
using System;
using UnityEngine;

[Serializable]
public class TG_Dictionary_TG_CharacterZombieType_TG_SpecialZombieSaveData : SerializableDictionary<TG_CharacterZombieType, TG_ZombieSaveData> {
}
