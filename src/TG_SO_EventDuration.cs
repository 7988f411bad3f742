/*
 * Counts down duration at each day end and removes the event once it drops below zero. A duration
 * of 2 is removed on the third day end, and −1 never expires.
 */
using UnityEngine;

public abstract class TG_SO_EventDuration : TG_SO_Event
{
    [HideInInspector] public int duration = -1;

    public override void DayEndFunction()
    {
        if (duration >= 0)
        {
            //CALCULATE EVENT DURATION
            if ((duration -= 1) < 0)
            {
                TG_EventManager.RemoveEvent(this);
            }
        }
    }
}
