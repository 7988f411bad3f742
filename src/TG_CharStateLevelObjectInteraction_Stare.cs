/*
 * Makes a character stare at a level object for stareTimer seconds. On entry it shows the
 * configured dialog if no bubble is up, swaps the object's sprites if any are set, and starts the
 * interaction. When the countdown ends it moves on, and the end hook hides the character's chat
 * bubble.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewCharSate", menuName = "CharState/TG_CharStateLevelObjectInteraction_Stare", order = 1)]
public class TG_CharStateLevelObjectInteraction_Stare : TG_CharStateLevelObjectInteraction
{
    public int stareTimer;
    public string dialog;
    public Sprite[] sprites;

    public float counter;

    public override void StartState(TG_CharacterBase chara)
    {
        InitStateInteraction(chara, chara.NearestTargetLevelObject.gameObject.name, 50);
        counter = stareTimer;
        if (character.chatBallon == null)
        {
            TG_GenericSingleton<TG_GameManager>.Instance.chatManager.ShowDialogByTerm(character, dialog);
        }

        // The sprite swap is skipped when the array is null or empty.
        if (sprites != null && sprites.Length > 0)
        {
            chara.NearestTargetLevelObject.ChangeSprites(sprites);
        }
        levelObjectInteraction.CharacterStartInteraction();
        character.myAnimator.SetBool("isMoving", false);
    }
    public override void UpdateState(float elapsedTime)
    {
        counter -= elapsedTime;
        if (counter <= 0)
        {
            character.ChangeState(character.characterData.GetMoveState, false, true);
            return;
        }
    }
    protected override void EndStateInteraction()
    {
        TG_GenericSingleton<TG_GameManager>.Instance.chatManager.HideChatBallon(character.chatBallon);
    }
}
