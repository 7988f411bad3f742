/*
 * A non-generic [Serializable] subclass that maps string keys to TG_CitySaveData values.
 */
using System;

[Serializable]
public class TG_Dictionary_string_TG_CitySaveData : SerializableDictionary<string, TG_CitySaveData> {
}
