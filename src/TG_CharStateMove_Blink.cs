/*
 * Move state for a teleporting zombie. It waits for any pending path, then walks its waypoints
 * while polling for targets every 0.3 s; with a target it chases or attacks. With no target it
 * enters blink mode: after the cooldown and a short wind-up it shows a teleport shader, leaves a
 * fading sprite copy, jumps to a random spot and goes idle. A delegate holds the current update
 * step.
 */
using UnityEngine;
using DG.Tweening;

[CreateAssetMenu(fileName = "TG_CharStateMove_Blink", menuName = "CharState/TG_CharStateMove_Blink", order = 1)]
public class TG_CharStateMove_Blink : TG_CharStateMove
{
	[SerializeField] private GameObject blinkParticlePrefab;
	[SerializeField] private float blinkCooldown = 1.5f;
	[SerializeField] private float preBlinkCooldown = 0.5f;


	private float prepareBlinkCooldownCounter;
	private float blinkCooldownCounter;
	public delegate void UpdateFunction(float elapsedTime);
	public UpdateFunction updateFunction;
	private _2dxFX_Teleportation FX_Teleportation;

	private float initCounter;
	private float counter;
	private bool isBlink = false;
	private GameObject blinkParticle;
	/// <summary>
	/// The original sprite material, put back whenever the teleport effect is switched off.
	/// </summary>
	private Material zombieMaterial;

	public override void StartState(TG_CharacterBase chara)
	{
		base.StartState(chara);

		// The cached material and the effect component are created only when the effect field is
		// still null, then reused.
		if (FX_Teleportation == null)
		{
			zombieMaterial = character.container.GetComponentInChildren<SpriteRenderer>().material;
			FX_Teleportation = character.container.GetComponentInChildren<SpriteRenderer>().gameObject.AddComponent<_2dxFX_Teleportation>();
			FX_TeleportationActive(false);
		}
		

		character.myAnimator.SetBool("isMoving", true);
		initCounter = counter = 0.3f;
		blinkCooldownCounter = blinkCooldown;
		prepareBlinkCooldownCounter = preBlinkCooldown;
		isBlink = false;
		// Requests a random waypoint only when no request is already pending.
		if (!character.IsRequestingPath)
		{
			character.DoFindRandomMoveWaypoint();
		}

		updateFunction = UpdateWaitingForPath;
	}

	public override void UpdateState(float elapsedTime)
	{
		updateFunction(elapsedTime);
	}

	private void UpdateWaitingForPath(float elapsedTime)
	{
		if (!character.IsRequestingPath)
		{
			updateFunction = UpdateMove;
		}
	}

	public void UpdateMove(float elapsedTime)
	{
		if (character.moveDirection != Vector3.zero)
		{
			character.aimDirection = character.moveDirection;
		}

		counter -= elapsedTime;
		blinkCooldownCounter -= elapsedTime;
		// While blinking the counter is not refilled, so this block runs every frame and the
		// wind-up can count down. With defaults and no target, the jump comes about 1.5 s after
		// StartState plus 0.5 s of wind-up.
		if (counter <= 0f)
		{
			// Outside a blink, any leftover sprite copy is faded out and destroyed, and the shader
			// is switched off.
			if(!isBlink)
			{
				counter += initCounter;
				if (blinkParticle != null)
				{
					var blinkParticleSystem = blinkParticle.GetComponentInChildren<ParticleSystem>();
					blinkParticle.GetComponent<SpriteRenderer>().DOFade(0f, blinkParticleSystem.main.duration).OnComplete(() => { Destroy(blinkParticle); });
				}
				FX_TeleportationActive(false);
			}
			var targetChara = character.GetAndSetNearestTargetCharacter();
			if (targetChara)
			{
				isBlink = false;
				var distance = character.DoLookAtNearestTarget();
				if (distance <= character.currentAttackState.GetAttackRange())
				{
					character.ChangeState(character.currentAttackState, false, true);
					return;
				}
				else
				{
					character.DoFindPathToNearestTarget();
				}
			}
			else
			{
				// A completed blink clears isBlink and has already switched to idle, so the update
				// stops here. During the wind-up isBlink stays true and walking continues.
				isBlink = true;
				DoBlinkToRandomPos(elapsedTime);
				if (!isBlink)
				{
					return;
				}
			}
		}
					
		if (character.DoGetNextWaypoint())
		{
			character.DoMoveToWaypoint(elapsedTime);
		}
		else
		{
			// At the end of the path, unless mid-blink, the character enters the nearest level
			// object's interaction state if it has one, otherwise idle.
			if(!isBlink)
			{
				if (character.NearestTargetLevelObject != null)
				{
					var interaction = character.GetStateInteractionToLevelObject(character.NearestTargetLevelObject);

					if (interaction == null)
					{
					character.ChangeState(character.characterData.GetIdleState, false, true);
					}
					else
					{
						character.ChangeState(interaction, false, true);
					}
				}
				else
				{
					character.ChangeState(character.characterData.GetIdleState, false, true);
				}
			}
			return;
		}
	}
	private void DoBlinkToRandomPos(float elapsedTime)
	{
		//Blink
		if (blinkCooldownCounter <= 0)
		{
			// The shader stays on during the wind-up and is off while the cooldown runs.
			FX_TeleportationActive(true);
			prepareBlinkCooldownCounter -= elapsedTime;
			if (prepareBlinkCooldownCounter <= 0)
			{
				// The sprite copy is made before the jump, so it marks the old position.
				CreateTeleportationParticle();
				isBlink = false;
				prepareBlinkCooldownCounter = preBlinkCooldown;
				blinkCooldownCounter = blinkCooldown;
				var pos = character.GetRandomDestinationPos();
				character.transform.position = pos;

				character.ChangeState(character.characterData.GetIdleState, false, true);
			}
		}
		else
		{
			FX_TeleportationActive(false);
		}
	}

	public override void EndState()
	{
		base.EndState();
		FX_TeleportationActive(false);
		if (blinkParticle != null)
		{
			var blinkParticleSystem = blinkParticle.GetComponentInChildren<ParticleSystem>();
			blinkParticle.GetComponent<SpriteRenderer>().DOFade(0f, blinkParticleSystem.main.duration).OnComplete(() => { Destroy(blinkParticle); });
		}
	}
	private void FX_TeleportationActive(bool isActive)
	{
		FX_Teleportation.enabled = isActive;
		if(!isActive)
		{
			character.container.GetComponentInChildren<SpriteRenderer>().material = zombieMaterial;
		}

	}
	private void CreateTeleportationParticle()
	{
		// Clones the sprite's GameObject under the character manager rather than the character, so
		// it stays where the blink began, with the particle prefab as its child.
		blinkParticle = Instantiate(character.container.GetComponentInChildren<SpriteRenderer>().gameObject, TG_GenericSingleton<TG_GameManager>.Instance.charaManager.transform);
		Instantiate(blinkParticlePrefab, blinkParticle.transform);
		blinkParticle.transform.position = character.transform.position;
	}
}
