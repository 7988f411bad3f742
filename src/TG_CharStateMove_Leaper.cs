/*
 * Moves a leaping character, and when a target is near but outside attack range, switches into a
 * jump sequence. UpdateState calls updateFunction, which steps from waiting for the path to
 * walking, then through StartJump, UpdateJump_Prepare, UpadateJump_InTheAir and UpadateJump_Land.
 * The counter field times both the target scan while walking and each jump phase, so starting a
 * jump overwrites the scan timer. Leap and ghost particle effects are set up when the jump starts
 * and stopped in EndState.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TG_CharStateMove_Leaper", menuName = "CharState/TG_CharStateMove_Leaper", order = 1)]
public class TG_CharStateMove_Leaper : TG_CharStateMove
{
    public delegate void UpdateFunction(float elapsedTime);
    [HideInInspector]
    public UpdateFunction updateFunction;

    /// <summary>
    /// Distance below which a target that is outside attack range triggers a jump instead of
    /// pathfinding.
    /// </summary>
    public float jumpRange;
    private float initCounter;
    private float counter;
    public TG_CharStateCurious stateCurious;

    #region Particle Effect Leap
    [Tooltip("None, if not use particle effect")]
    [SerializeField]
    public GameObject leapEffectParticlePrefab;
    [SerializeField]
    private float delayDestroyTime;

    private GameObject leapParticle;

    [SerializeField]
    private bool hideCharacterWhenLeap = true;
    #endregion

    #region Particle Effect Ghost
    [SerializeField]
    private bool enableGhostParticleEffect = false;
    /// <summary>
    /// Only assigned in CreateParticleEffect, so ghost updates are skipped until a jump has
    /// started.
    /// </summary>
    private GhostSprites ghostSprite;
    #endregion

    /// <summary>
    /// Jump values set at the end of the prepare phase and read each frame while in the air.
    /// </summary>
    Vector3 upVector;
    Vector3 direction;
    float distanceToTarget;

    /// <summary>
    /// speed is the constant horizontal jump speed; together with gravity it fixes the arc computed
    /// in UpdateJump_Prepare.
    /// </summary>
    const float gravity = 16f;
    const float speed = 3f;
    float upSpeed;

    public override void StartState(TG_CharacterBase chara)
    {
        chara.myAnimator.SetBool("isMoving", true);

        base.StartState(chara);

        initCounter = counter = 0.3f;

        if (!chara.IsRequestingPath)
        {
            chara.DoFindRandomMoveWaypoint();
        }

        updateFunction = UpdateWaitingForPath;
    }

    public override void UpdateState(float elapsedTime)
    {
        updateFunction(elapsedTime);
    }

    void UpdateWaitingForPath(float elapsedTime)
    {
        if (character.IsRequestingPath == false)
        {
            updateFunction = UpdateMove;
        }
    }

    void UpdateMove(float elapsedTime)
    {
        if (character.moveDirection != Vector3.zero)
        {
            character.aimDirection = character.moveDirection;
        }

        // Scans every 0.3 s; any overshoot below zero is kept when initCounter is added back.
        counter -= elapsedTime;
        if (counter <= 0f)
        {
            counter += initCounter;
            TG_CharacterBase nearestTarget = character.GetAndSetNearestTargetCharacter(true, false);
            if (nearestTarget)
            {
                float distanceToTarget = character.DoLookAtNearestTarget();
                // Ranges are checked from nearest to farthest: attack range first, then jumpRange,
                // and otherwise a path toward the target.
                if (distanceToTarget <= character.currentAttackState.GetAttackRange())
                {
                    character.ChangeState(character.characterData.GetAttackNormalState, false, true);
                    return;
                }
                else if (distanceToTarget < jumpRange)
                {
                    // There is no return here, so the waypoint step below still runs this frame;
                    // the jump prepare step starts next frame.
                    StartJump();
                }
                else
                {
                    character.DoFindPathToNearestTarget();
                }
            }
            else if (character.lastTargetPathfindingPositionIsValid)
            {
                if (character.CheckIfLastMapVersionIsTheNewest() == false)
                {
                    character.DoFindPath(character.lastTargetPathfindingPosition);
                }
            }
            else
            {
                character.ChangeState(character.characterData.GetIdleState, false, true);
                return;
            }
        }


        if (character.DoGetNextWaypoint())
        {
            if (character.NearestTargetCharacter && character.IsPanic)
            {
                // Panic stretches the time step, so 0.02 s moves like 0.03 s.
                elapsedTime *= 1.5f;
            }

            character.DoMoveToWaypoint(elapsedTime);
        }
        else
        {
            if (character.NearestTargetLevelObject != null)
            {
                TG_CharStateBaseScriptableObject stateInteraction = character.GetStateInteractionToLevelObject(character.NearestTargetLevelObject);
                if (stateInteraction == null)
                {
                    character.ChangeState(character.characterData.GetIdleState, false, true);
                }
                else
                {
                    character.ChangeState(stateInteraction, false, true);
                }
            }
            else
            {
                character.ChangeState(character.characterData.GetIdleState, false, true);
            }
            return;
        }
    }

    void StartJump()
    {
        // The prepare phase lasts 0.2 s and reuses the scan counter.
        counter = 0.2f;

        CreateParticleEffect();
        if (enableGhostParticleEffect && ghostSprite != null)
        {
            ghostSprite.RunUpdateGhostSprite();
        }

        updateFunction = UpdateJump_Prepare;
    }

    void UpdateJump_Prepare(float elapsedTime)
    {
        counter -= elapsedTime;
        Vector3 scale = character.transform.localScale;
        // Squashes the character vertically by 0.4 per second, about 0.08 over the 0.2 s phase,
        // before the scale is reset to one.
        scale.y -= 0.4f * elapsedTime;
        character.transform.localScale = scale;

        if (enableGhostParticleEffect && ghostSprite != null)
        {
            ghostSprite.RunUpdateGhostSprite();
        }

        if (counter < 0)
        {
            character.transform.localScale = Vector3.one;
            character.DoLookAt(character.NearestTargetCharacter.transform);

            // The jump length is fixed here from the current distance, so the target moving later
            // does not change the arc.
            Vector3 diff = character.transform.position - character.NearestTargetCharacter.transform.position;
            distanceToTarget = diff.magnitude;
            direction = character.aimDirection.normalized;

            upVector = new Vector3(0f, 1f, -1f);
            upVector.Normalize();

            // Chosen so the vertical motion comes back down just as the horizontal trip ends.
            // Flight time is distance / speed, and a launch speed v under gravity g returns after
            // 2v / g. For a distance of 3, the time is 1 s and upSpeed is 3 / 3 * 0.5 * 16 = 8,
            // and 2 * 8 / 16 = 1.
            upSpeed = (distanceToTarget / speed) * 0.5f * gravity;

            updateFunction = UpadateJump_InTheAir;
        }
    }

    void UpadateJump_InTheAir(float elapsedTime)
    {

        Vector3 pos = character.transform.position;
        // Horizontal motion is constant; the upward part moves along (0, 1, -1) normalized and
        // decays under gravity each frame.
        pos += direction * speed * elapsedTime;
        pos += upVector * upSpeed * elapsedTime;

        character.transform.position = pos;

        upSpeed -= gravity * elapsedTime;


        pos = character.transform.localPosition;

        if (enableGhostParticleEffect && ghostSprite != null)
        {
            ghostSprite.RunUpdateGhostSprite();
        }

        // Local z is the landing test. The upward part's negative z pushes z down while upSpeed is
        // positive, and the jump ends once z comes back past zero, where it is clamped to exactly
        // zero.
        if (pos.z > 0f)
        {
            pos.z = 0f;
            character.transform.localPosition = pos;

            // The character rests 0.1 s after landing before going idle.
            counter = 0.1f;

            updateFunction = UpadateJump_Land;
        }

    }

    void UpadateJump_Land(float elapsedTime)
    {
        if (enableGhostParticleEffect && ghostSprite != null)
        {
            ghostSprite.RunUpdateGhostSprite();
        }

        counter -= elapsedTime;
        if (counter < 0)
        {
            // Idle is entered first, and the path to the target is requested afterwards.
            character.ChangeState(character.characterData.GetIdleState, false, true);
            character.DoFindPathToNearestTarget();

            return;
        }
    }

    public override void EndState()
    {
        base.EndState();
        DestroyParticleEffect();
    }

    void CreateParticleEffect()
    {
        if (leapEffectParticlePrefab != null)
        {
            // Only one leap particle exists at a time; a second jump before EndState reuses it.
            if (leapParticle == null)
            {
                leapParticle = Instantiate(leapEffectParticlePrefab, character.transform);
                if (hideCharacterWhenLeap == true)
                {
                    character.container.SetActive(false);
                }
            }            
        }

        // The ghost component is added once per container; ghostSprite is fetched and initialised
        // only if this asset has not cached one yet.
        if (enableGhostParticleEffect && character.container.GetComponent<GhostSprites>() == null)
        {
            character.container.AddComponent<GhostSprites>();
            if (ghostSprite == null)
            {
                ghostSprite = character.container.GetComponent<GhostSprites>();

                ghostSprite.Init(new Color(0f, 1f, 1f, 1f), 4, 4, GhostSprites.CloneType.GAMEOBJECT);
            }
        }       
    }

    void DestroyParticleEffect()
    {
        if (leapParticle != null)
        {
            // The field is cleared first so a later CreateParticleEffect makes a fresh instance.
            // Emission stops at once, while existing particles get delayDestroyTime seconds before
            // the object is destroyed.
            GameObject go = leapParticle;
            leapParticle = null;
            go.GetComponent<ParticleSystem>().emissionRate = 0;
            Destroy(go, delayDestroyTime);
            if (hideCharacterWhenLeap == true)
            {
                // Shows the character again if the leap hid it.
                character.container.SetActive(true);
            }
        }

        if (enableGhostParticleEffect && ghostSprite != null)
        {
            ghostSprite.StopUpdateGhostSprite(false);
        }
    }       
}
