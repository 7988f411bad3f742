/*
 * Base class for all game events. It provides virtual hooks named for each stage: start, world
 * map, lab panels, in-game start and update, human and zombie spawn, result screen and day end.
 * The defaults do nothing, so a subclass overrides only the hooks it needs. Every instance also
 * carries an ID, a global flag and, for local events, the continent it targets. GetEventSaveData
 * pairs the type name with the JSON of the event, and TG_EventManager.LoadEvent reads that pair
 * back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public abstract class TG_SO_Event : ScriptableObject
{
    [HideInInspector] public int eventID;
    [HideInInspector] public bool isGlobal = false;
    protected string continentName;
    public abstract TG_EventType GetEventType { get; }

    public abstract bool IsIngameUpdateEvent { get; }

    public string GetContinentName()
    {
        return continentName;
    }

    public void StartEventFunction(string targetContinentName)
    {
        // Only local events record a target continent. Global events leave continentName
        // untouched, because CheckIfAreaAffected never reads it for them.
        if (!isGlobal)
        {
            this.continentName = targetContinentName;
        }

        this.StartEventFunctionOverride();
    }

    protected virtual void StartEventFunctionOverride() { }

    public virtual void WorldMapStartFunction() { }

    public virtual void LabUpgradeStatsStartFunction(TG_StatsUpgradePanel labStats) { }

    public virtual void LabSupportItemStartFunction(TG_SupportItemPanel labStats) { }

    public virtual void IngameStartFunction() { }

    /// <summary>
    /// The base version reports false. TG_SO_EventAddHuman returns true while it is still waiting
    /// and false once it has acted.
    /// </summary>
    public virtual bool IngameUpdateFunction(float ingameTimer)
    {
        return false;
    }

    public virtual void SpawnHumanFunction(TG_CharacterHuman human) { }
    public virtual void SpawnZombieFunction(TG_CharacterZombie zombie) { }

    /// <summary>
    /// Waits one frame, then hands control back by calling CheckEvent on the result manager.
    /// </summary>
    public virtual System.Collections.IEnumerator ResultFunction(TG_ResultScreenManager resultManager)
    {
        yield return null;
        resultManager.CheckEvent();
    }

    public virtual void DayEndFunction() { }


    public TG_EventSaveData GetEventSaveData()
    {
        var saveData = new TG_EventSaveData();
        saveData.eventTypeString = this.GetEventType.ToString();
        // JsonUtility writes the public and [SerializeField] fields of this object. This is the
        // string that LoadEventSaveData later overwrites into a new instance.
        saveData.variablesJson = JsonUtility.ToJson(this);
        return saveData;
    }

    public bool CheckIfAreaAffected()
    {
        if (isGlobal)
        {
            return true;
        }

        // A local event applies only when the current city's continent name equals the name
        // recorded at start.
        if (TG_Static.temp.currentCity.continentName == continentName)
        {
            return true;
        }
        return false;
    }
}
