/*
 * Death variant that tints every child sprite of the character's container with poisonColor when
 * dying starts.
 */
using UnityEngine;

public class TG_CharStateDie_Poison : TG_CharStateDie
{
    [SerializeField] private Color poisonColor = new Color(0.5f, 1f, 0.3f);

    public override void StartState(TG_CharacterBase character)
    {
        base.StartState(character);
        foreach (SpriteRenderer spriteRenderer in character.container.GetComponentsInChildren<SpriteRenderer>())
        {
            spriteRenderer.color = poisonColor;
        }
    }
}
