/*
 * A non-generic [Serializable] subclass that maps string keys to int values.
 */
using System;

[Serializable]
public class TG_Dictionary_string_int : SerializableDictionary<string, int> {
}
