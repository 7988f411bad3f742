/*
 * Creates, removes and restores the runtime event instances kept in the shared list
 * TG_Static.temp.listEvent. AddNewEvent copies an event asset, gives it the next counter value
 * from game data, stores it in the list and then starts it. LoadEvent rebuilds events from saved
 * records. For each record it parses the saved type name and fills a new instance of the matching
 * class from JSON. A saved record whose type has no case in the switch yields no event and is
 * skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TG_EventManager
{
    public static TG_SO_Event AddNewEvent(TG_SO_Event soEvent, string targetContinentName, bool isGlobalEvent)
    {
        // The counter is raised before it is read, so the instance gets the new value. A counter
        // at 5 gives this event ID 6.
        TG_Static.gameData.eventCounter++;

        TG_SO_Event eventInstance = GameObject.Instantiate(soEvent);
        // Instantiate gives the copy a name with a "(Clone)" suffix. Copying the asset's name back
        // keeps the runtime name equal to the asset's.
        eventInstance.name = soEvent.name;
        eventInstance.eventID = TG_Static.gameData.eventCounter;
        // This must be set before StartEventFunction, which reads isGlobal to decide whether to
        // record the target continent.
        eventInstance.isGlobal = isGlobalEvent;
        // The event joins the list before it starts. This lets one-shot overrides remove
        // themselves from the list, and lets TG_SO_EventArmCivilian scan the list and skip itself
        // through its `soEvent != this` check.
        TG_Static.temp.listEvent.Add(eventInstance);
        eventInstance.StartEventFunction(targetContinentName);

        return eventInstance;
    }

    /// <summary>
    /// Removes by reference. List.Remove does nothing when the event is not in the list.
    /// </summary>
    public static void RemoveEvent(TG_SO_Event soEvent)
    {
        TG_Static.temp.listEvent.Remove(soEvent);
    }

    public static void LoadEvent()
    {
        var count = TG_Static.gameData.eventSaveDataList.Count;
        List<TG_SO_Event> ingameUpdateList = new List<TG_SO_Event>();
        for (int i = 0; i < count; i += 1)
        {
            TG_EventSaveData eventSaveData = TG_Static.gameData.eventSaveDataList[i];
            var savedDataString = eventSaveData.variablesJson;
            // Enum.Parse throws when the stored name matches no TG_EventType member, which aborts
            // the rest of this loop.
            var eventType = (TG_EventType)System.Enum.Parse(typeof(TG_EventType), eventSaveData.eventTypeString);

            TG_SO_Event loadedEvent;
            switch (eventType)
            {
                case TG_EventType.TG_SO_EventAddHuman:
                    loadedEvent = LoadEventSaveData<TG_SO_EventAddHuman>(savedDataString);
                    break;
                case TG_EventType.TG_SO_EventNews:
                    loadedEvent = LoadEventSaveData<TG_SO_EventNews>(savedDataString);
                    break;
                case TG_EventType.TG_SO_EventArmCivilian:
                    loadedEvent = LoadEventSaveData<TG_SO_EventArmCivilian>(savedDataString);
                    break;
                case TG_EventType.TG_SO_EventAddStatsHuman_ConfuseTime:
                    loadedEvent = LoadEventSaveData<TG_SO_EventAddStatsHuman_ConfuseTime>(savedDataString);
                    break;
                case TG_EventType.TG_SO_EventAddStatsHuman_Health:
                    loadedEvent = LoadEventSaveData<TG_SO_EventAddStatsHuman_Health>(savedDataString);
                    break;
                case TG_EventType.TG_SO_EventAddStatsHuman_MoveSpeed:
                    loadedEvent = LoadEventSaveData<TG_SO_EventAddStatsHuman_MoveSpeed>(savedDataString);
                    break;
                case TG_EventType.TG_SO_EventAddStatsHuman_ViewDistance:
                    loadedEvent = LoadEventSaveData<TG_SO_EventAddStatsHuman_ViewDistance>(savedDataString);
                    break;
                case TG_EventType.TG_SO_EventAddStatsHuman_CoinDrop:
                    loadedEvent = LoadEventSaveData<TG_SO_EventAddStatsHuman_CoinDrop>(savedDataString);
                    break;
                case TG_EventType.TG_SO_EventAddStatsZombie_Health:
                    loadedEvent = LoadEventSaveData<TG_SO_EventAddStatsZombie_Health>(savedDataString);
                    break;
                case TG_EventType.TG_SO_EventAddStatsZombie_InfectionPower:
                    loadedEvent = LoadEventSaveData<TG_SO_EventAddStatsZombie_InfectionPower>(savedDataString);
                    break;
                case TG_EventType.TG_SO_EventAddStatsZombie_LifeSpan:
                    loadedEvent = LoadEventSaveData<TG_SO_EventAddStatsZombie_LifeSpan>(savedDataString);
                    break;
                case TG_EventType.TG_SO_EventAddStatsZombie_MoveSpeed:
                    loadedEvent = LoadEventSaveData<TG_SO_EventAddStatsZombie_MoveSpeed>(savedDataString);
                    break;
                case TG_EventType.TG_SO_EventAddStatsZombie_ViewDistance:
                    loadedEvent = LoadEventSaveData<TG_SO_EventAddStatsZombie_ViewDistance>(savedDataString);
                    break;
                default:
                    loadedEvent = null;
                    break;
            }

            if (loadedEvent != null)
            {
                // Restored events go straight into the list without StartEventFunction, so
                // start-time effects such as removing rival events are not run again.
                TG_Static.temp.listEvent.Add(loadedEvent);

                if (loadedEvent.isGlobal)
                {
                    ingameUpdateList.Add(loadedEvent);
                }
            }
        }
    }

    /// <summary>
    /// Makes a fresh T and lets JsonUtility overwrite its serializable fields from the string that
    /// GetEventSaveData produced.
    /// </summary>
    private static TG_SO_Event LoadEventSaveData<T>(string savedDataString) where T : TG_SO_Event, new()
    {
        T eventInstance = new T();
        JsonUtility.FromJsonOverwrite(savedDataString, eventInstance);
        return eventInstance;
    }
}
