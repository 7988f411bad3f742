/*
 * Level object use where a character stares for stareTimer while showing one randomly chosen
 * dialog and sprite set.
 */
using UnityEngine;

public class TG_LevelObjectInteractionStare : TG_LevelObjectInteraction
{
    public int stareTimer;
    public string[] dialogs;
    public TG_SpritesData[] sprites;

    public override TG_LevelObjectInteractionType GetInteractionType()
    {
        return TG_LevelObjectInteractionType.Stare;
    }

    public override TG_LevelObjectInteraction Copy()
    {
        TG_LevelObjectInteractionStare a = DuplicateBase<TG_LevelObjectInteractionStare>();
        a.stareTimer = stareTimer;
        // The copy shares the same dialogs and sprites arrays.
        a.dialogs = dialogs;
        a.sprites = sprites;
        return a;
    }

    public override TG_CharStateLevelObjectInteraction GetCharState()
    {
        TG_CharStateLevelObjectInteraction_Stare a = CreateStateInteraction<TG_CharStateLevelObjectInteraction_Stare>();
        a.stareTimer = stareTimer;
        // Integer Random.Range excludes its upper bound, so with three dialogs the index is 0, 1
        // or 2. The chosen entry becomes the suffix of a humanChat term key.
        a.dialog = "humanChat/levelObjectInteractionStareDialog_" + dialogs[Random.Range(0, dialogs.Length)];
        // Sprites are optional, and with an empty array the state keeps the sprites it was created
        // with.
        if (sprites.Length > 0)
        {
            a.sprites = sprites[Random.Range(0, sprites.Length)].sprites;
        }
        return a;
    }
}
