/*
 * One-shot event. On start it adds researcLabLevelIncrease to the saved research lab level, then
 * removes itself so it does not stay among the active events.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "TG_SO_EventIncreaseResearchLabLevel", menuName = "Event/TG_SO_EventIncreaseResearchLabLevel", order = 1)]
public class TG_SO_EventIncreaseResearchLabLevel : TG_SO_Event
{
    public int researcLabLevelIncrease = 1;

    public override TG_EventType GetEventType => TG_EventType.TG_SO_EventIncreaseResearchLabLevel;

    public override bool IsIngameUpdateEvent => false;

    protected override void StartEventFunctionOverride()
    {
        TG_Static.gameData.researchLabLevel += researcLabLevelIncrease;

        TG_Static.temp.listEvent.Remove(this);
    }
}
