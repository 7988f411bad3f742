/*
 * Moves a thieving zombie to the nearest level object, else to the nearest coin, else to a random
 * waypoint, picked in that order on start. isInMove is true for plain movement and false while
 * chasing a coin, and UpdateMove branches on it after the shared 0.3 s path refresh. While
 * chasing, each step also pulls the coin toward the zombie through the coin manager. When the coin
 * expires or the path ends, CheckToFindAnotherCoin may pick a new coin and restart the path wait.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewCharSate", menuName = "CharState/TG_CharStateMove_ZombieThief", order = 1)]
public class TG_CharStateMove_ZombieThief : TG_CharStateMove
{
    public delegate void UpdateFunction(float elapsedTime);

    TG_CoinController targetCoin;
    TG_CoinUiController coinUi;
    bool isInMove;

    private float initCounter;
    private float counter;

    public UpdateFunction updateFunction;

    public override void StartState(TG_CharacterBase chara)
    {
        base.StartState(chara);

        initCounter = counter = 0.3f;
        character.myAnimator.SetBool("isMoving", true);


        // A level object takes priority over coins.
        TG_LevelObject levelObj = chara.GetAndSetNearestLevelObject(true);
        if (levelObj != null)
        {
            isInMove = true;
            character.DoFindPathProximity(levelObj.transform.position, 0.32f);
        }
        else
        {
            // coinUi is returned alongside the coin and kept for the CollectCoinToTargetPos calls.
            targetCoin = TG_GenericSingleton<TG_GameManager>.Instance.coinManager.GetNearestCoinFrom(character.transform.position, out coinUi);
            if (targetCoin == null)
            {
                isInMove = true;
                character.DoFindRandomMoveWaypoint();
            }
            else
            {
                isInMove = false;
                character.DoFindPath(targetCoin.transform.position);
            }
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

        counter -= elapsedTime;
        if (counter <= 0)
        {
            counter += initCounter;
            if (character.lastTargetPathfindingPositionIsValid)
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



        // Plain movement ends like the other move states: interaction with the nearest level
        // object if there is one, otherwise idle.
        if (isInMove)
        {
            if (character.DoGetNextWaypoint())
            {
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
        else
        {
            // isInMove only becomes false in StartState after a coin was found.
            if (targetCoin.lifeTime > 0)
            {
                if (character.DoGetNextWaypoint())
                {
                    character.DoMoveToWaypoint(elapsedTime);

                    // Runs only on frames where the zombie actually moves, pulling the coin toward
                    // the zombie's current position over elapsedTime.
                    TG_GenericSingleton<TG_GameManager>.Instance.coinManager.CollectCoinToTargetPos(targetCoin, coinUi, elapsedTime, character.transform.position);
                }
                else
                {
                    CheckToFindAnotherCoin();
                }
            }
            else
            {
                CheckToFindAnotherCoin();
            }

        }


    }

    /// <summary>
    /// Half the time (Random.value below 0.5) the zombie looks for the nearest coin again;
    /// otherwise, or if no coin is found, it goes idle and returns false. On success it paths to
    /// the coin and waits for that path before moving again.
    /// </summary>
    bool CheckToFindAnotherCoin()
    {
        targetCoin = null;

        if (Random.value < 0.5f)
        {
            targetCoin = TG_GenericSingleton<TG_GameManager>.Instance.coinManager.GetNearestCoinFrom(character.transform.position, out coinUi);
        }

        if (targetCoin == null)
        {
            character.ChangeState(character.characterData.GetIdleState, false, true);
            return false;
        }

        character.DoFindPath(targetCoin.transform.position);
        updateFunction = UpdateWaitingForPath;
        return true;
    }

    public override void EndState()
    {
        base.EndState();
    }
}
