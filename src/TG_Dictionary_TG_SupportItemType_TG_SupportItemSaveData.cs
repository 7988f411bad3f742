/*
 * A non-generic [Serializable] subclass that maps TG_SupportItemType keys to
 * TG_SupportItemSaveData values.
 */
using System;
using UnityEngine;

[Serializable]
public class TG_Dictionary_TG_SupportItemType_TG_SupportItemSaveData : SerializableDictionary<TG_SupportItemType, TG_SupportItemSaveData> {
}
