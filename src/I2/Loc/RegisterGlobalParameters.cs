/*
 * Registers this component as a global parameter provider while it is enabled, and removes it when
 * disabled. The Contains check keeps one entry across repeated enables. The base GetParameterValue
 * answers null for every name and is virtual, so subclasses can override it.
 */
using System;
using UnityEngine;
using I2.Loc;

namespace I2.Loc
{
    public class RegisterGlobalParameters : MonoBehaviour, ILocalizationParamsManager
    {
        public virtual void OnEnable()
        {
            if (!LocalizationManager.ParamManagers.Contains(this))
            {
                LocalizationManager.ParamManagers.Add(this);
                LocalizationManager.LocalizeAll(true);    // Force localization in case the first localization happen before registering this manager
            }
        }

        public virtual void OnDisable()
        {
            LocalizationManager.ParamManagers.Remove(this);
        }

        public virtual string GetParameterValue(string ParamName)
        {
            return null;
        }
    }
}
