/*
 * A non-generic [Serializable] subclass that maps string keys to TG_Vector2List values.
 */
using System;

[Serializable]
public class TG_Dictionary_string_TG_Vector2List : SerializableDictionary<string, TG_Vector2List> {
}
