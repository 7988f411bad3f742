/*
 * Level object use that hands a character a weapon, with a flag for removing the object after it
 * is equipped.
 */
using UnityEngine;

public class TG_LevelObjectInteractionEquip : TG_LevelObjectInteraction
{
    public TG_WeaponBase weapon;
    public bool destroyObjectAfterEquip;

    public override TG_LevelObjectInteractionType GetInteractionType()
    {
        return TG_LevelObjectInteractionType.Stare;
    }

    public override TG_LevelObjectInteraction Copy()
    {
        // The copy keeps the same weapon reference and flag.
        TG_LevelObjectInteractionEquip a = DuplicateBase<TG_LevelObjectInteractionEquip>();
        a.weapon = weapon;
        a.destroyObjectAfterEquip = destroyObjectAfterEquip;
        return a;
    }

    /// <summary>
    /// The returned equip state takes no fields from this object; it is only created and named.
    /// </summary>
    public override TG_CharStateLevelObjectInteraction GetCharState()
    {
        return CreateStateInteraction<TG_CharStateLevelObjectInteraction_Equip>();
    }
}
