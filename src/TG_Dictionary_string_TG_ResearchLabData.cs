/*
 * A non-generic [Serializable] subclass that maps string keys to TG_ResearchLabData values.
 */
using System;
using UnityEngine;

[Serializable]
public class TG_Dictionary_string_TG_ResearchLabData : SerializableDictionary<string, TG_ResearchLabData> {
}
