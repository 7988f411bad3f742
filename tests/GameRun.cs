using System;
using UnityEngine;

// The tests' shared step: runs frames of the engine until a condition holds or the time is up.
internal static class GameRun
{
    internal static bool Until(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++)
        {
            EngineHost.Frame();
        }
        return done();
    }
}
