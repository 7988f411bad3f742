/*
 * A non-generic [Serializable] subclass that maps string keys to float values.
 */
using System;

[Serializable]
public class TG_Dictionary_string_float : SerializableDictionary<string, float> {
}
