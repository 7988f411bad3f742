/*
 * A non-generic [Serializable] subclass that maps TG_DnaType keys to TG_DnaData values.
 */
using System;
using UnityEngine;

[Serializable]
public class TG_Dictionary_TG_DnaType_TG_DnaData : SerializableDictionary<TG_DnaType,TG_DnaData> {
}
