/*
 * Puts the character into a newly created stun state at start. When the buff ends, it returns to
 * its idle state unless it died meanwhile.
 */
using UnityEngine;

public class TG_BuffControllerStun : TG_BuffController
{
    protected override void StartBuff()
    {
        character.ChangeState(ScriptableObject.CreateInstance<TG_CharStateStun>(), false, false);
    }

    public override void EndBuff()
    {
        if (!character.isDead)
        {
            character.ChangeState(character.characterData.GetIdleState, false, true);
        }
    }
}
