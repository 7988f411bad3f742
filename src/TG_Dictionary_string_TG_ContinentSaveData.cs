/*
 * A non-generic [Serializable] subclass that maps string keys to TG_ContinentSaveData values.
 */
using System;

[Serializable]
public class TG_Dictionary_string_TG_ContinentSaveData : SerializableDictionary<string, TG_ContinentSaveData> {
}
