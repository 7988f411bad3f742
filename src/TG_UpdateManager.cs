/*
 * Base for singleton managers that register themselves as TG_Static.currentUpdater on Awake. On
 * Deactivate they clear it only if they are still the registered updater.
 */
using UnityEngine;

public abstract class TG_UpdateManager<T> : TG_GenericSingleton<T>, TG_Updater where T : Component
{
    public override void Awake()
    {
        TG_Static.currentUpdater = this;
        base.Awake();
    }

    public virtual void Deactivate()
    {
        if (TG_Static.currentUpdater == this)
        {
            TG_Static.currentUpdater = null;
        }
    }
}
