/*
 * Holds a wall's sprites, destructibility and hit points; GetSprite returns defaultSprite for
 * every city.
 */
using UnityEngine;

public class TG_WallObjectData : ScriptableObject {
    public Sprite defaultSprite;
    public Sprite[] skinSprites;

    public bool destructable;
    public int hp;

    public Sprite GetSprite(TG_Static.CITIES city) {
        return defaultSprite;
    }
}
