/*
 * Zombie death plays its sound. UpdateState is empty, so dying ends only through OnGround.
 */
using UnityEngine;

public class TG_CharStateDie_Zombie : TG_CharStateDie
{
    public override void StartState(TG_CharacterBase chara)
    {
        base.StartState(chara);
        TG_AudioManager.Instance.PlayAudioZombieDeath();
    }

    public override void UpdateState(float elapsedTime)
    {
    }

    protected virtual void OnGround()
    {
        FinishDying();
    }
}
