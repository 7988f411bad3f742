/*
 * Pauses a character that has noticed something. It stops moving, faces the nearest target and
 * shows the curious emoticon. It then leaves for idle when the timer runs out or the character
 * loses health.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TG_CharStateCurious", menuName = "CharState/TG_CharStateCurious", order = 1)]
public class TG_CharStateCurious : TG_CharStateBaseScriptableObject
{
    [SerializeField] private float minCuriousTime = 0.5f;

    private float curiousTimer;
    private float healthOnStart;

    public override void StartState(TG_CharacterBase character)
    {
        base.StartState(character);
        character.moveDirection = Vector3.zero;
        character.myAnimator.SetBool("isMoving", false);
        character.DoLookAtNearestTarget();
        // The wait is minCuriousTime plus a human's ConfuseTime. Example: 0.5 + 1.5 gives 2
        // seconds.
        curiousTimer = minCuriousTime;
        healthOnStart = character.CurrentHealth;
        TG_CharacterHuman human = character as TG_CharacterHuman;
        if (human != null)
        {
            curiousTimer += human.ConfuseTime;
        }
        TG_GameManager.Instance.chatManager.ShowEmoticon(character, TG_ChatManager.EmoticonType.Curious);
    }

    public override void UpdateState(float elapsedTime)
    {
        if (character.NearestTargetCharacter != null)
        {
            character.DoLookAtNearestTarget();
        }
        curiousTimer -= elapsedTime;
        // Taking any damage since the start ends the wait early.
        if (curiousTimer <= 0 || character.CurrentHealth < healthOnStart)
        {
            character.SetHasSeenViolence();
            character.ChangeState(character.characterData.GetIdleState, false, true);
        }
    }

    public override void EndState()
    {
        character.HideEmoticonContainer();
    }
}
