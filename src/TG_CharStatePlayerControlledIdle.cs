/*
 * State that only runs the base start and does no per-frame work.
 */
using UnityEngine;

public class TG_CharStatePlayerControlledIdle : TG_CharStateBaseScriptableObject
{
    public override void StartState(TG_CharacterBase chara)
    {
        base.StartState(chara);
    }

    public override void UpdateState(float elapsedTime)
    {
    }
}
