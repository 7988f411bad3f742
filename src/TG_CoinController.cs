/*
 * Moves a dropped coin through a few shrinking bounces, then lets it slide to a stop while its
 * lifetime runs down. Init must be called before each use to reset the state, and UpdateDefault
 * advances it by the elapsed time it is given. lifeTime restarts from the serialized value cached
 * in Awake and only falls once the coin is grounded and not gathered.
 */
using UnityEngine;

public enum CoinType {
	COIN_RED = 0,
	COIN_SILVER = 1,
	COIN_GOLD = 2
}

public class TG_CoinController : MonoBehaviour {

	public CoinType coinType;
	public int coinValue;

	[HideInInspector]public bool isCoinGathered;
	[HideInInspector]public bool isChangedToUi;
	[HideInInspector]public bool isBeingPulled;

	Vector3 direction;
	const float startSpeed = 0.5f;
	float speed = startSpeed;
	float deceleration = 1f;

	const float startUpSpeed = 5f;
	float initUpSpeed = startUpSpeed;
	float gravity = 20f;
	public int initNumOfBounce;
	int numOfBounce;
	float upSpeed;

	Vector3 upVector;

	public float lifeTime = -1;
	float initLifeTime;
	bool isOnGround;

	[HideInInspector]public Vector2 lastCoinPosition = new Vector2(0f, 0f); 

	void Awake ()
	{
		initLifeTime = lifeTime;
	}

	public void Init ()
	{	
		direction = new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f));
		// Lift moves along normalized (0,1,-1); the coin counts as below ground once its local z
		// passes 0.
		upVector = new Vector3(0, 1,-1);
		upVector.Normalize();

		numOfBounce = initNumOfBounce;
		speed = startSpeed;
		initUpSpeed = startUpSpeed;
		upSpeed = initUpSpeed;
		lifeTime = initLifeTime;
		isOnGround = false;
		isCoinGathered = false;
		isChangedToUi = false;
		isBeingPulled = false;
	}

    public virtual void UpdateDefault(float elapsedTime)
    {
        Vector3 currPosition = transform.position;

        currPosition += direction * speed * elapsedTime;
        currPosition += upVector * upSpeed * elapsedTime;

        transform.position = currPosition;

        upSpeed -= gravity * elapsedTime;

        if (!isOnGround)
        {
            if (numOfBounce > 0)
            {
                // Each landing halves both lift and horizontal speed, so a lift of 5 becomes 2.5,
                // then 1.25.
                if (transform.localPosition.z > 0)
                {
                    currPosition = transform.localPosition;
                    currPosition.z = -0.01f;

                    transform.localPosition = currPosition;

                    initUpSpeed = initUpSpeed * 0.5f;
                    upSpeed = initUpSpeed;
                    speed = speed * 0.5f;

                    numOfBounce--;
                }
            }
            else
            {
                // Once the bounces are spent, the coin is pinned to the ground on the next update
                // without waiting to land, and at once when initNumOfBounce is 0.
                currPosition = transform.localPosition;
                currPosition.z = -0.1f;
                transform.localPosition = currPosition;

                isOnGround = true;
            }
        }
        else
        {
            if (speed > 0)
            {
                speed -= deceleration * elapsedTime;
            }
            else
            {
                speed = 0;
            }

            upSpeed = 0;

            if (!isCoinGathered)
            {
                lifeTime -= elapsedTime;
            }
        }
    }
}
