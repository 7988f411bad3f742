/*
 * Idle state for characters that stay put. It sets up the same timers and the same 3.2 s play /
 * 3.2 s pause idle-animation cycle as the regular idle state, but UpdateState never changes state.
 * The 0.3 s poll only refills its counter and does not search for targets.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "TG_CharStateIdle_Static", menuName = "CharState/TG_CharStateIdle_Static", order = 1)]
public class TG_CharStateIdle_Static : TG_CharStateBaseScriptableObject
{
    public TG_CharStateCurious stateCurious;

    protected float initCounter;
    protected float counter;
    protected float idleTimer;

    private const float initIdleAnimationTimer = 3.2f;
    private const float initRestIdleAnimationTimer = 3.2f;
    private float idleAnimationTimer;
    private float restIdleAnimationTimer;

    public override void StartState(TG_CharacterBase chara)
    {
        base.StartState(chara);
        initCounter = 0.3f;
        counter = 0f;
        // Same leader rule as the regular idle: a random rest without a living leader, 0.1 s
        // otherwise.
        if (chara.myLeader == null || (chara.myLeader != null && chara.myLeader.IsDead))
        {
            idleTimer = Random.Range(chara.characterData.minIdleTime, chara.characterData.maxIdleTime);
        }
        else
        {
            idleTimer = 0.1f;
        }
        if (chara.hasNotSeenViolence)
        {
            chara.DoIdleAnimation();
        }
        character.myAnimator.SetBool("isMoving", false);
        idleAnimationTimer = initIdleAnimationTimer;
        restIdleAnimationTimer = initRestIdleAnimationTimer;
    }
    public override void UpdateState(float elapsedTime)
    {
        if (!character.IsRequestingPath)
        {
            // Skipped entirely while a path request is pending, so the animation timers freeze
            // too.
            idleAnimationTimer -= elapsedTime;
            if (idleAnimationTimer < 0)
            {
                character.StopIdleAnimation();
                restIdleAnimationTimer -= elapsedTime;
                if (restIdleAnimationTimer < 0)
                {
                    idleAnimationTimer = initIdleAnimationTimer;
                    restIdleAnimationTimer = initRestIdleAnimationTimer;
                    if (character.hasNotSeenViolence)
                    {
                        character.DoIdleAnimation();
                    }
                }
            }

            counter -= elapsedTime;
            idleTimer -= elapsedTime;
            // Refilled with += to keep the 0.3 s cadence, and no action follows.
            if (counter <= 0f || character.isDamaged)
            {
                counter += initCounter;
            }
        }
    }
    public override void EndState()
    {
        character.StopIdleAnimation();
    }
}
