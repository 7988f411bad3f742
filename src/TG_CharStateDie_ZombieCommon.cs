/*
 * Kills a common zombie with a shake-then-fall tween, first posing its sprites for the fall. The
 * animator is turned off, the head shows a back or front sprite, head and body transforms are
 * reset and the arms are hidden. OnShakeComplete then rotates the container 90 degrees either way
 * before the base OnGround runs.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "NewCharSate", menuName = "CharState/TG_CharStateDie_ZombieCommon", order = 1)]
public class TG_CharStateDie_ZombieCommon : TG_CharStateDie_Zombie
{
    public override void StartState(TG_CharacterBase chara)
    {
        base.StartState(chara);
        base.character.container.transform.DOShakeRotation(0.5f, new Vector3(0f, 0f, 30f)).OnComplete(OnShakeComplete);
        // The animator is stopped right away here, not in OnGround as in the other zombie death
        // states.
        character.myAnimator.enabled = false;
        
        var commonZombie = (TG_CharacterZombieCommon) chara;
        // Upward aim shows the back of the head. Any other aim, zero included, uses front sprite
        // index 1, so that array needs at least two entries.
        if (commonZombie.aimDirection.y > 0)
        {
            commonZombie.headRenderer.sprite = commonZombie.zombieData.headBackNormalSprite;
        }
        else
        {
            commonZombie.headRenderer.sprite = commonZombie.zombieData.headFrontNormalSprites[1];
        }

        commonZombie.headRenderer.transform.localScale = Vector3.one;
        commonZombie.headRenderer.transform.localRotation = Quaternion.Euler(Vector3.zero);

        commonZombie.bodyRenderer.transform.localScale = Vector3.one;
        commonZombie.bodyRenderer.transform.localRotation = Quaternion.Euler(Vector3.zero);

        commonZombie.armParent.gameObject.SetActive(false);
    }
    private void OnShakeComplete()
    {
        var rand = Random.Range(0f, 1f);
        var rotationFactor = 90 * (rand < 0.5f ? -1 : 1);
            
        base.character.container.transform.DORotate(new Vector3(0f, 0f, rotationFactor ), 1f).SetEase(Ease.InExpo).OnComplete(OnGround);
    }
}
