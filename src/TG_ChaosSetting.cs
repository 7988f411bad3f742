/*
 * Serializable pairing of a chaos level with its event containers.
 */
using System;

[Serializable]
public class TG_ChaosSetting
{
    public int chaosLevel;
    public TG_EventContainer[] eventContainer;
}
