/*
 * A non-generic [Serializable] subclass that maps TG_ReporterType keys to TG_ReporterSaveData
 * values.
 */
using System;
using UnityEngine;

[Serializable]
public class TG_Dictionary_TG_ReporterType_TG_ReporterSaveData : SerializableDictionary<TG_ReporterType, TG_ReporterSaveData> {
}
