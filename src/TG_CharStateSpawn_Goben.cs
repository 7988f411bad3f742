/*
 * Spawn state that makes every human in the character manager's list drop a coin, then returns the
 * character to idle.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewCharSate", menuName = "CharState/TG_CharStateSpwan_Goben", order = 1)]
//Spawn coin sekali 
public class TG_CharStateSpawn_Goben : TG_CharStateBaseScriptableObject
{
    public sealed override void StartState(TG_CharacterBase character)
    {
        base.StartState(character);

        DropCoinSkill();

        character.ChangeState(character.characterData.GetIdleState, false, true);
    }

    void DropCoinSkill()
    {
        foreach (TG_CharacterHuman chara in TG_GenericSingleton<TG_GameManager>.Instance.charaManager.humanList)
        {
            chara.DropCoin();
        }
    }
}
