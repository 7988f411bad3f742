/*
 * Serializable unlocked and shown flags for one reporter entry.
 */
using System;

[Serializable]
public class TG_ReporterSaveData
{
    public bool isUnlocked;
    public bool isShown;

    public TG_ReporterSaveData(){}
}
