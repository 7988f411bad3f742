/*
 * Death state. It stops the character, and a human tips 90 degrees left or right over half of
 * dieTime. When dieTime runs out, FinishDying turns an infected human into a zombie at the same
 * spot, then flags the character for destruction.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "TG_CharStateDie", menuName = "CharState/TG_CharStateDie", order = 1)]
public class TG_CharStateDie : TG_CharStateBaseScriptableObject
{
    [SerializeField] protected float dieTime = 1f;
    [SerializeField] protected TG_CharacterZombieType infectedZombieType = TG_CharacterZombieType.Common;

    protected float dieTimer;
    protected bool isFinished;

    public override void StartState(TG_CharacterBase character)
    {
        base.StartState(character);
        character.moveDirection = Vector3.zero;
        character.isAttacking = false;
        character.myAnimator.SetBool("isMoving", false);
        if (character.emoticon != null)
        {
            character.HideEmoticonContainer();
        }
        // isFinished guards FinishDying, so it runs once even when both this timer and a subclass
        // call it.
        dieTimer = dieTime;
        isFinished = false;
        if (character is TG_CharacterHuman)
        {
            // A coin flip picks the direction: -90 or +90 degrees.
            float rotationFactor = 90 * (Random.Range(0f, 1f) < 0.5f ? -1 : 1);
            character.container.transform.DORotate(new Vector3(0f, 0f, rotationFactor), dieTime * 0.5f).SetEase(Ease.InExpo);
        }
    }

    public override void UpdateState(float elapsedTime)
    {
        if (isFinished)
        {
            return;
        }
        dieTimer -= elapsedTime;
        if (dieTimer <= 0)
        {
            FinishDying();
        }
    }

    protected void FinishDying()
    {
        if (isFinished)
        {
            return;
        }
        isFinished = true;
        if (character.IsInfected && character is TG_CharacterHuman)
        {
            TurnIntoZombie();
        }
        character.DestroyFlag = true;
    }

    private void TurnIntoZombie()
    {
        TG_CharacterZombieType zombieType = infectedZombieType;
        // The integer Random.Range yields 0 to 99, so the mutation chance is a percentage.
        // Example: a chance of 25 passes for values 0 through 24.
        if (TG_Static.gameData != null && Random.Range(0, 100) < TG_StatsModifier.CalculateMutationChance())
        {
            List<TG_CharacterZombieType> mutations = TG_Static.gameData.GetUnlockedZombieList(false);
            // The default type is removed so a mutation is always a different zombie; if no other
            // type is unlocked, the default is kept.
            mutations.Remove(infectedZombieType);
            if (mutations.Count > 0)
            {
                zombieType = mutations[Random.Range(0, mutations.Count)];
                // Mutations are counted as a statistic only outside the menu and auto-FPS scenes.
                if (TG_Static.currentSceneName != "TG_Menu" && TG_Static.currentSceneName != "TG_AutoFPS")
                {
                    TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.TRIGGER_MUTATION, string.Empty), 1);
                }
            }
        }
        TG_GameManager.Instance.charaManager.SpawnZombieByType(zombieType, character.transform.localPosition, false, true);
    }
}
