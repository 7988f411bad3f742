/*
 * Saved event record holding its type name and variables as JSON text.
 */
using UnityEngine;
using System;

[Serializable]
public class TG_EventSaveData
{
    public string eventTypeString;
    public string variablesJson;
}
