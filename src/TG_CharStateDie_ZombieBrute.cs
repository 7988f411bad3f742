/*
 * Kills a brute zombie by setting the animator's isDead flag, then after a 1 second delay calls
 * OnGround, which disables the animator so the body stays in its last death pose.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "NewCharSate", menuName = "CharState/TG_CharStateDie_ZombieBrute", order = 1)]
public class TG_CharStateDie_ZombieBrute : TG_CharStateDie_Zombie
{
    public override void StartState(TG_CharacterBase chara)
    {
        base.StartState(chara);
        character.myAnimator.SetBool("isDead",true);
        DOVirtual.DelayedCall(1,OnGround);
    }
    protected override void OnGround()
    {
        base.OnGround();
        base.character.myAnimator.enabled = false;
    }
}
