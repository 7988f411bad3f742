/*
 * Serializable pairing of a buff type with the sprite used to show it.
 */
using UnityEngine;
using System;


[Serializable]
public class TG_BuffData
{
    public TG_BuffType buffType;

    public Sprite buffSprite;
}
