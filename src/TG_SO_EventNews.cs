/*
 * An event with no game effect of its own. It removes itself from the active event list as soon as
 * it starts.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "TG_SO_EventNews", menuName = "Event/TG_SO_EventNews", order = 1)]
public class TG_SO_EventNews : TG_SO_Event
{
    public override TG_EventType GetEventType => TG_EventType.TG_SO_EventNews;
    public override bool IsIngameUpdateEvent => false;

    protected override void StartEventFunctionOverride()
    {
        TG_Static.temp.listEvent.Remove(this);
    }
}
