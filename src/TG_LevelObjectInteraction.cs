/*
 * Base for uses a character can make of a level object, tracking how many characters may use it at
 * once. Init fills avaiableSlot from maxSlot, and each start or stop call takes or returns one
 * slot with no bounds check, so the calls must be paired. Subclasses build Copy on DuplicateBase
 * and GetCharState on CreateStateInteraction.
 */
using UnityEngine;

public abstract class TG_LevelObjectInteraction : MonoBehaviour
{
    [HideInInspector]
    public int avaiableSlot;
    public int maxSlot = 1;

    protected TG_LevelObjectInteraction() { }

    public virtual void Init()
    {
        avaiableSlot = maxSlot;
    }

    public abstract TG_LevelObjectInteractionType GetInteractionType();

    protected T DuplicateBase<T>() where T : TG_LevelObjectInteraction, new()
    {
        T a = new T();
        a.maxSlot = maxSlot;
        a.avaiableSlot = avaiableSlot;
        return a;
    }

    public abstract TG_LevelObjectInteraction Copy();

    public abstract TG_CharStateLevelObjectInteraction GetCharState();

    public virtual void CharacterStartInteraction()
    {
        avaiableSlot--;
    }

    public virtual void CharacterStopInteraction()
    {
        avaiableSlot++;
    }

    protected T CreateStateInteraction<T>() where T : TG_CharStateLevelObjectInteraction
    {
        T result = ScriptableObject.CreateInstance<T>();
        // Names the state instance after T's full type name.
        result.name = typeof(T).ToString();
        return result;
    }
}
