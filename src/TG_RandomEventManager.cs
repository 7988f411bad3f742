/*
 * Tracks days since the last random event and picks a new event container once enough days pass.
 * Init restores the counter, current event and its ID from saved game data and sets the interval
 * to 30 days, or 14 with the new game plus frequency feature. Callers advance the counter with
 * AddDayCounter, can pre-check with CheckForRandomEvent, and call GetRandomEvent. That call saves
 * the counter and then either returns null or picks, configures and records a new event. The
 * lookup methods search the configured groups to map an event to its type and closing event.
 */
using UnityEngine;

public class TG_RandomEventManager : MonoBehaviour
{
	[System.Serializable]
	public enum RandomEventType
	{
		NOTHING,
		WEATHER,
		ECONOMY
	}

	[System.Serializable]
	public class RandomEvent
	{
		public RandomEventType eventType;
        public TG_EventContainer[] eventList;
		public TG_EventContainer closingEvent;
	}

	private const int default_dayToTrigger = 30;
	public RandomEvent[] randomEventGroupList;

	[HideInInspector]
	public TG_EventContainer currentEventContainer;
	[HideInInspector]
	public int currentEventID;
	private int dayCounter;
	private int dayToTrigger;

	public void Init()
	{
		dayCounter = TG_Static.gameData.randomEventDayCounter;
		currentEventContainer = GetEventByName(TG_Static.gameData.currentEventContainerDataName);
		currentEventID = TG_Static.gameData.currentEventID;
		dayToTrigger = default_dayToTrigger;

		if (TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.RANDOM_EVENT_FREQ))
		{
			dayToTrigger = 14;
		}
	}

	public bool IsCurrentEventActive()
	{
		// Returns false as soon as the active event with currentEventID is a duration event at
		// zero or less; a missing container, an empty event list or no active event found all
		// count as active.
		if (currentEventContainer && currentEventContainer.events.Length > 0)
		{
			for(int i = currentEventContainer.events.Length - 1; i >= 0; i--)
			{
				TG_SO_EventDuration dur = (TG_SO_EventDuration)TG_Static.GetActiveEventByID(currentEventID);
				if(dur && dur.duration <= 0)
				{
					return false;
				}
			}
		}

		return true;
	}

	public bool CheckForRandomEvent()
	{
		// Looks one day ahead: with interval 30 a counter of 29 returns true, since the next
		// AddDayCounter reaches the trigger.
		if(dayCounter + 1 < dayToTrigger)
		{
			return false;
		}

		return true;
	}

	public void AddDayCounter()
	{
		dayCounter++;
	}

	public void SaveDayCounter()
	{
		TG_Static.gameData.randomEventDayCounter = dayCounter;
		TG_Static.gameData.needToCheckRandomEvent = false;
	}

	public TG_EventContainer GetRandomEvent()
	{
		// Below the interval the counter is saved and nothing is picked; saving also clears
		// needToCheckRandomEvent.
		if (dayCounter < dayToTrigger)
		{
			SaveDayCounter();
			return null;
		}

		TG_Static.gameData.randomEventDayCounter = dayCounter;
		// Group and then event are drawn uniformly, so each group has equal odds however many
		// events it holds.
		int groupIndex = UnityEngine.Random.Range(0, randomEventGroupList.Length);

		RandomEvent group = randomEventGroupList[groupIndex];
		int eventIndex = UnityEngine.Random.Range(0, group.eventList.Length);
		TG_EventContainer rndEvent = group.eventList[eventIndex];

		// Redraws by recursion when the current event comes up again, so an event never repeats
		// back to back; this needs at least two events across the groups to end.
		if (rndEvent == currentEventContainer)
		{
			return GetRandomEvent();
		}

		dayCounter = 0;
		SaveDayCounter();

		// Every sub-event gets the container's global flag and duration, and each must be a
		// duration event for the cast to succeed.
		for (int i = rndEvent.events.Length - 1; i >= 0; i--)
		{
			rndEvent.events[i].isGlobal = rndEvent.isGlobalEvent;
			TG_SO_EventDuration duration = (TG_SO_EventDuration)rndEvent.events[i];
			duration.duration = rndEvent.eventDuration;
		}

		currentEventContainer = rndEvent;
		TG_Static.gameData.currentEventContainerDataName = currentEventContainer.name;

		string eventID = rndEvent.name;
		int day = TG_Static.gameData.day;
		TG_GenericSingleton<TG_AnalyticsManager>.Instance.RegisterPanicEventTriggered(eventID, "RANDOM_EVENT", day);

		return rndEvent;
	}

	public TG_EventContainer GetEventByName(string eventName)
	{
		for(int i = randomEventGroupList.Length - 1; i >= 0; i--)
		{
			RandomEvent group = randomEventGroupList[i];
			for(int j = group.eventList.Length - 1; j >= 0; j--)
			{
				TG_EventContainer evtContainer = group.eventList[j];
				if(eventName == evtContainer.name)
				{
					return evtContainer;
				}
			}

			// Closing events are matched by name too, so a saved closing event can be restored in
			// Init.
			if (eventName == group.closingEvent.name)
			{
				return group.closingEvent;
			}
		}

		return null;
	}

	public RandomEventType GetEventType(TG_EventContainer currentEvent)
	{
		for (int i = randomEventGroupList.Length - 1; i >= 0; i--)
		{
			RandomEvent group = randomEventGroupList[i];
			for (int j = group.eventList.Length - 1; j >= 0; j--)
			{
				TG_EventContainer evtContainer = group.eventList[j];
				if (evtContainer == currentEvent)
				{
					return group.eventType;
				}
			}
		}

		return RandomEventType.NOTHING;
	}

	public RandomEvent GetEventGroupByType(RandomEventType eventType)
	{
		for (int i = randomEventGroupList.Length - 1; i >= 0; i--)
		{
			if(randomEventGroupList[i].eventType == eventType)
			{
				return randomEventGroupList[i];
			}
		}

		return null;
	}

	public TG_EventContainer GetClosingEvent(TG_EventContainer currentEvent)
	{
		RandomEventType eventType = GetEventType(currentEvent);
		RandomEvent randomEvent = GetEventGroupByType(eventType);

		// The group is found by the event's type, searching from the end of the array, so the last
		// configured group of that type supplies the closing event.
		return randomEvent.closingEvent;
	}

	public TG_EventContainer GetRandomClosingEvent()
	{
		int randomIndex = Random.Range(0, randomEventGroupList.Length);

		return randomEventGroupList[randomIndex].closingEvent;
	}
}
