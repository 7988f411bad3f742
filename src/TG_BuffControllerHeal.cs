/*
 * Heals the character once, when the buff starts, by healMultiplier of max health and clamps the
 * result at max. The HP bar then shows the amount actually gained: with max 200 and current 190,
 * it shows 10.
 */
using UnityEngine;

public class TG_BuffControllerHeal : TG_BuffController {

    public float healMultiplier = 0.1f;

    protected override void StartBuff()
    {
        float prevHealth = character.CurrentHealth;
        character.CurrentHealth = character.CurrentHealth + (character.MaxHealth * healMultiplier);

        if (character.CurrentHealth > character.MaxHealth)
        {
            character.CurrentHealth = character.MaxHealth;
        }

        TG_GenericSingleton<TG_GameManager>.Instance.charaManager.ShowHpBar(character, character.CurrentHealth - prevHealth);
    }

}
