/*
 * A non-generic [Serializable] subclass that maps TG_NewGamePlusType keys to bool flags.
 */
using System;
using UnityEngine;

[Serializable]
public class TG_Dictionary_TG_NewGamePlusType_bool : SerializableDictionary<TG_NewGamePlusType, bool> {
}
