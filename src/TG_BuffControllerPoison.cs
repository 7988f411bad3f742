/*
 * While the buff updates, deals damagePerSecond each time a second of elapsed time builds up. The
 * death state passed with the damage is a new poison death state for characters tagged "human",
 * and the character data's own die state otherwise.
 */
using UnityEngine;

public class TG_BuffControllerPoison : TG_BuffController
{
    TG_CharStateBaseScriptableObject poisonDeadState;
    public int damagePerSecond = 5;
    float counter = 1f;

    protected override void StartBuff()
    {
        // The state is chosen only once per component and kept for later starts.
        if (poisonDeadState == null)
        {
            if (character.tag == "human")
            {
                poisonDeadState = ScriptableObject.CreateInstance<TG_CharStateDie_Poison>();
            }
            else
            {
                poisonDeadState = character.characterData.GetDieState;
            }
        }
    }

    protected override void UpdateBuffOverride(float elapsedTime)
    {
        base.UpdateBuffOverride(elapsedTime);

        //damage setiap detik
        counter -= elapsedTime;
        if (counter <= 0)
        {
            // The counter resets to a full second rather than carrying over any leftover time.
            counter = 1f;
            character.Damage(damagePerSecond, 0f, poisonDeadState, string.Empty);
        }
    }

}
