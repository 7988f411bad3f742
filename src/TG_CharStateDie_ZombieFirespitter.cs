/*
 * Kills a fire-spitting zombie. On entry it spawns a fixed small explosion at its position, then
 * shakes for 0.5 s and falls 90 degrees left or right over 1 s before OnGround disables the
 * animator.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "TG_CharStateDie_ZombieFirespitter", menuName = "CharState/TG_CharStateDie_ZombieFirespitter", order = 1)]
public class TG_CharStateDie_ZombieFirespitter : TG_CharStateDie_Zombie
{
    public override void StartState(TG_CharacterBase chara)
    {
        base.StartState(chara);
        // Radius 0.5 and damage 100 are fixed here, not derived from tiles or attack damage as in
        // the bomber.
        TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnExplosion(chara.characterName,0.5f, 100, base.character.transform.position, true, false);
        base.character.container.transform.DOShakeRotation(0.5f, new Vector3(0f, 0f, 30f)).OnComplete(OnShakeComplete);
    }
    protected virtual void OnShakeComplete()
    {
        var rand = Random.Range(0f, 1f);
        var rotationFactor = 90 * (rand < 0.5f ? -1 : 1);

        base.character.container.transform.DORotate(new Vector3(0f, 0f, rotationFactor), 1f).SetEase(Ease.InExpo).OnComplete(OnGround);
    }
    protected override void OnGround()
    {
        base.OnGround();
        base.character.myAnimator.enabled = false;
    }
}
