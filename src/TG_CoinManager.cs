/*
 * Spawns pooled coins at a world position, lets the player pull them toward the pointer or touch,
 * then flies a paired UI coin into the coin panel and credits money. Each spawned coin gets a
 * matching UI coin, and activeCoinList and activeCoinUiList are kept parallel: entries are added
 * together in SpawnCoin and removed together at the same index in UpdateDefault. Pools are built
 * in Awake only in the game and tutorial scenes, and DropCoins and UpdateDefault do nothing
 * elsewhere. A coin goes from loose, to pulled toward the input, to gathered, to flying as UI, and
 * goes back to its pools once its lifeTime drops below zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class TG_CoinManager : MonoBehaviour {
    const int poolAmount = 30;

    #region COINS IN WORLD

    [SerializeField]
    Dictionary<CoinType, TG_PoolManager> coinPool;
    [SerializeField]
    List<GameObject> coinPrefab;
    [SerializeField]
    List<TG_CoinController> activeCoinList;
    [SerializeField]
    Transform coinPoolHolder;

    #endregion

    #region COINS IN UI

    [SerializeField]
    Dictionary<CoinType, TG_PoolManager> coinUiPool;
    [SerializeField]
    List<GameObject> coinUiPrefab;
    [SerializeField]
    List<TG_CoinUiController> activeCoinUiList;
    [SerializeField]
    Transform coinUiPoolHolder;
    [SerializeField]
    RectTransform coinPanelTransform;

    #endregion

    #region UPDATE FUNCTIONS

    bool isCoinGathered;
    // optimasi code
    Camera cam;

    /// <summary>
    /// Builds the pools only in the two gameplay scenes, so in any other scene the pools and active
    /// lists stay unset. The main camera is cached for converting input positions each frame.
    /// </summary>
    void Awake() {
        var scene = SceneManager.GetActiveScene();
        if (scene.name == "TG_GameScene" || SceneManager.GetActiveScene().name == "TG_GameTutorialScene") {
            InitCoinList();
            InitCoinUiList();
        }
        cam = Camera.main;
    }

    /// <summary>
    /// Linear search for the active coin closest to position. It returns the UI coin at the same
    /// index through coinUi, which relies on the two active lists being parallel. With no active
    /// coins both results are null.
    /// </summary>
    public TG_CoinController GetNearestCoinFrom(Vector3 position, out TG_CoinUiController coinUi) {
        int i;
        float minDistance = float.MaxValue;
        float curDistance;
        int nearestCoinIndex = -1;
        for (i = activeCoinList.Count - 1; i >= 0; i--) {
            curDistance = (position - activeCoinList[i].transform.position).magnitude;
            if (curDistance < minDistance) {
                minDistance = curDistance;
                nearestCoinIndex = i;
            }
        }

        if (nearestCoinIndex >= 0) {
            coinUi = activeCoinUiList[nearestCoinIndex];
            return activeCoinList[nearestCoinIndex];
        }

        coinUi = null;
        return null;
    }

    void InitCoinList() {
        // create list
        activeCoinList = new List<TG_CoinController>();

        coinPool = new Dictionary<CoinType, TG_PoolManager>();
        // init sort the coin by value first
        coinPrefab.Sort(SortCoinByValue);

        TG_CoinController coin;
        int i;
        for (i = 0; i < coinPrefab.Count; i++) {
            coin = coinPrefab[i].GetComponent<TG_CoinController>();
            coinPool[coin.coinType] = new TG_PoolManager(poolAmount, 60, coinPrefab[i], coinPoolHolder);
        }
    }
    
    void InitCoinUiList() {
        // create list
        activeCoinUiList = new List<TG_CoinUiController>();

        coinUiPool = new Dictionary<CoinType, TG_PoolManager>();
        
        TG_CoinUiController coin;
        int i;

        for (i = 0; i < coinUiPrefab.Count; i++) {
            coin = coinUiPrefab[i].GetComponent<TG_CoinUiController>();
            coinUiPool[coin.coinType] = new TG_PoolManager(poolAmount, 60, coinUiPrefab[i], coinUiPoolHolder);
        }
    }

    int SortCoinByValue(GameObject a, GameObject b) {
        int aValue = a.GetComponent<TG_CoinController>().coinValue;
        int bValue = b.GetComponent<TG_CoinController>().coinValue;
        // Comparing b to a, not a to b, gives descending order; for values 10 and 1 the 10 comes
        // first.
        int result = bValue.CompareTo(aValue);
        return result;
    }

    /// <summary>
    /// Takes a world coin and a UI coin of the same type from their pools and appends both, keeping
    /// the lists at matching indices. The UI coin stays as pooled until DrawCoinsToUI calls Init on
    /// it.
    /// </summary>
    void SpawnCoin(Vector3 pos, CoinType type)
    {
        TG_CoinController coin;

        coin = coinPool[type].GetObject().GetComponent<TG_CoinController>();
        activeCoinList.Add(coin);
        coin.transform.position = pos;
        coin.Init();
        coin.gameObject.SetActive(true);

        TG_CoinUiController coinUi;

        coinUi = coinUiPool[type].GetObject().GetComponent<TG_CoinUiController>();
        activeCoinUiList.Add(coinUi);
    }

    /// <summary>
    /// Splits value greedily over the sorted prefabs; with values 10, 5 and 1, a value of 27 gives
    /// two 10s, one 5 and two 1s. Any remainder smaller than the smallest coin value is not
    /// spawned.
    /// </summary>
    public void DropCoins(Vector3 pos, int value) {

        var scene = SceneManager.GetActiveScene();
        if (scene.name == "TG_GameScene" || SceneManager.GetActiveScene().name == "TG_GameTutorialScene")
        {
            int i, coinCount;
            // optimasi proses, ngeluarin coin dari nilai coin paling besar
            for (i = 0; i < coinPrefab.Count; i++)
            {
                TG_CoinController coinController = coinPrefab[i].GetComponent<TG_CoinController>();
                coinCount = value / coinController.coinValue;
                value -= coinCount * coinController.coinValue;

                for (int j = 0; j < coinCount; j++)
                {
                    SpawnCoin(pos, coinController.coinType);
                }
            }
            
        }

        
    }

    /// <summary>
    /// Updates every active coin and always returns true. Pointer or touch input pulls or flies the
    /// coin, and without input only gathered coins keep flying to the UI. A coin whose lifeTime is
    /// below zero is credited only if it was gathered, then both it and its UI coin go back to
    /// their pools.
    /// </summary>
    public bool UpdateDefault(float elapsedTime) {

        var scene = SceneManager.GetActiveScene();
        if (scene.name == "TG_GameScene" || SceneManager.GetActiveScene().name == "TG_GameTutorialScene")
        {
            // Walks backwards so that RemoveAt on both lists at index i does not skip entries.
            for (int i = activeCoinList.Count - 1; i >= 0; i--)
            {
                var coin = activeCoinList[i];
                var coinUi = activeCoinUiList[i];

                coin.UpdateDefault(elapsedTime);

                // cek input mobile / mouse
                if (TG_Static.inputType == TG_InputType.Mouse)
                {
                    // In mouse mode the pointer pulls coins every frame, even when no button is
                    // pressed.
                    Vector3 pos = cam.ScreenToWorldPoint(Input.mousePosition);
                    CollectCoinToInputPos(coin, coinUi, elapsedTime, pos);
                    
                }
                else if (Input.touchCount > 0)
                {
                    // dapetin posisi touch nya
                    Vector3 position = cam.ScreenToWorldPoint(Input.GetTouch(0).position);
                    // pull to position
                    CollectCoinToInputPos(coin, coinUi, elapsedTime, position);
                }
                else if (coin.isCoinGathered)
                {
                    DrawCoinsToUI(coin, coinUi, elapsedTime);
                }
                // destroy coin
                if (coin.lifeTime < 0f)
                {
                    if (coin.isCoinGathered)
                    {
                        TG_GenericSingleton<TG_GameManager>.Instance.AddMoney(coin.coinValue);
                    }

                    // set back to pool
                    coinPool[coin.coinType].ReturnObject(coin.gameObject);
                    activeCoinList.RemoveAt(i);

                    coinUiPool[coinUi.coinType].ReturnObject(coinUi.gameObject);
                    activeCoinUiList.RemoveAt(i);

                    // play sfx
                    TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioCoin();
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Gathered coins fly to the UI; otherwise the coin is drawn toward targetPos with the
    /// fixed-range pull of DrawCoinToPosition.
    /// </summary>
    public void CollectCoinToTargetPos(TG_CoinController coin, TG_CoinUiController coinUi, float elapsedTime, Vector3 targetPos) {
        // coin physic
        // if coin is on the ground then set it to target position
        if (coin.isCoinGathered) {
            DrawCoinsToUI(coin, coinUi, elapsedTime);
        }
        // if its in the air then bring it first
        else {
            DrawCoinToPosition(coin, elapsedTime, targetPos);
        }
    }

    /// <summary>
    /// Same as CollectCoinToTargetPos but uses the input pull, which holds onto a coin once it has
    /// started moving.
    /// </summary>
    public void CollectCoinToInputPos(TG_CoinController coin, TG_CoinUiController coinUi, float elapsedTime, Vector3 mousePos) {

        // coin physic
        // if coin is on the ground then set it to target position
        if (coin.isCoinGathered)
        {
            DrawCoinsToUI(coin, coinUi, elapsedTime);
        }
        // if its in the air then bring it first
        else
        {
            DrawCoinToInputPosition(coin, elapsedTime, mousePos);
        }
    }

    /// <summary>
    /// Pulls a coin toward the input only once it is within 0.5 units. After that isBeingPulled
    /// grows the range by the current distance, so the coin keeps following even if the input moves
    /// away. Speed rises as the coin gets closer: at distance 0.3 it is 20 * 0.2 / 0.5 = 8 units
    /// per second. Movement uses only x and y.
    /// </summary>
    public void DrawCoinToInputPosition(TG_CoinController coin, float elapsedTime, Vector3 targetPosition) {
        float movementDetectionRange = 0.2f;

        Vector3 currentCoinPosition = coin.transform.position;
        Vector2 direction = currentCoinPosition - targetPosition;
        float distance = direction.magnitude;

        float coinPullDistance = 0.5f;
        float coinFlySpeed = 20f;

        // Once pulled, a distance of 1.0 makes the range 1.5, giving 20 * 0.5 / 1.5, about 6.7
        // units per second, instead of dropping the coin.
        if (coin.isBeingPulled && distance > coinPullDistance)
        {
            coinPullDistance += distance;
        }
        if (distance <= coinPullDistance) {
            if (!coin.isBeingPulled) {
                coin.isBeingPulled = true;
                coin.lastCoinPosition = coin.transform.position;
            }
            // if the coin is already collected
            if (distance <= movementDetectionRange) {
                coin.isCoinGathered = true;
            }
            else {
                float distanceRatio = coinFlySpeed * (coinPullDistance - distance) / coinPullDistance;
                currentCoinPosition -= (Vector3)direction.normalized * distanceRatio * elapsedTime;
                // Tests the path from the last position to the new one against the 0.2 circle
                // around the target, so a fast step that jumps over the circle still counts as
                // gathered instead of overshooting.
                var isTouched = CheckLineIntersectCircle(currentCoinPosition, coin.lastCoinPosition, targetPosition, movementDetectionRange);
                if (isTouched)
                {
                    coin.isCoinGathered = true;
                }
                else
                {
                    // The coin only moves when it was not gathered this step; a gathered coin
                    // stays where it was and is drawn to the UI next.
                    coin.transform.position = currentCoinPosition;
                    coin.lastCoinPosition = currentCoinPosition;
                }
            }
        }
    }

    /// <summary>
    /// Check the circle collision with the line by its radius
    /// </summary>
    /// <param name="A">start position of circle</param>
    /// <param name="B">end position of circle</param>
    /// <param name="C">center of the collider</param>
    /// <param name="r">radius</param>
    /// <returns></returns>
    private bool CheckLineIntersectCircle(Vector2 A, Vector2 B, Vector2 C, float r)
    {
        // Solves |A + t(B - A) - C|^2 = r^2 as a*t^2 + b*t + c = 0. For A (0,0), B (2,0), C (1,0)
        // and r 0.5: a = 4, b = -4, c = 0.75, d = 4, so t is 0.75 or 0.25 and the result is true.
        float a = (B.x - A.x) * (B.x - A.x) + (B.y - A.y) * (B.y - A.y);
        float b = 2 * ((B.x - A.x) * (A.x - C.x) + (B.y - A.y) * (A.y - C.y));
        float c = (C.x * C.x + C.y * C.y) + (A.x * A.x + A.y * A.y) - 2 * (C.x * A.x + C.y * A.y) - r * r;
        float d = b * b - 4 * a * c;
        // A zero or negative discriminant means the line misses the circle or only touches it,
        // which counts as no hit.
        if (d <= 0)
        {
            //没有交点
            return false;
        }

        float sqrtD = Mathf.Sqrt(d);
        float t1 = (-b + sqrtD) / (2 * a);
        float t2 = (-b - sqrtD) / (2 * a);
        // A root outside 0..1 means that crossing lies beyond the segment. It is a miss only when
        // both roots fall on the same side; one root on each side means the whole segment is
        // inside the circle, which counts as a hit.
        if (t1 < 0 || t1 > 1 || t2 < 0 || t2 > 1)//去除延长线上相交情况
        {
            //在延长线上相交 看成没有交点
            if ((t1 < 0 && t2 < 0) || (t1 > 1 && t2 > 1))
                return false;
            return true;
        }
        return true;
    }

    /// <summary>
    /// Fixed-range version of the input pull: it acts within 0.5 units at up to 10 units per
    /// second, gathers within 0.1 units, and has no range growth or path test.
    /// </summary>
    void DrawCoinToPosition(TG_CoinController coin, float elapsedTime, Vector3 targetPosition) {
        float movementDetectionRange = 0.1f;

        Vector3 currentCoinPosition = coin.transform.position;
        Vector2 direction = currentCoinPosition - targetPosition;
        float distance = direction.magnitude;
        float coinPullDistance = 0.5f;
        float coinFlySpeed = 10f;

        // if coin is pulled to pos
        if (distance <= coinPullDistance) {
            // if the coin is already collected
            if (distance <= movementDetectionRange) {
                coin.isCoinGathered = true;
            } else {
                float distanceRatio = coinFlySpeed * (coinPullDistance - distance) / coinPullDistance;
                currentCoinPosition -= (Vector3)direction.normalized * distanceRatio * elapsedTime;
                coin.transform.position = currentCoinPosition;
            }
        }
    }

    /// <summary>
    /// Hides the world coin and, on the first call only, places the UI coin at the world coin's x
    /// and y while keeping its own z. It then tweens the UI coin to the coin panel over 0.7 seconds
    /// of unscaled time, so the flight still runs while the game is paused. isCoinMoving stops a
    /// new tween from starting on each frame.
    /// </summary>
    void DrawCoinsToUI(TG_CoinController coin, TG_CoinUiController coinUi, float elapsedTime) {
        var scene = SceneManager.GetActiveScene();
        if (scene.name != "TG_GameScene" && SceneManager.GetActiveScene().name != "TG_GameTutorialScene")
            return;

        coin.gameObject.SetActive(false);
        
        #region logic for coin object

        if (!coin.isChangedToUi) {
            coinUi.Init();
            // set position with current world pos
            var isiPosition = coin.transform.position;
            coinUi.transform.position = new Vector3(isiPosition.x, isiPosition.y, coinUi.transform.position.z);
            coin.isChangedToUi = true;
        }
        
        #endregion
        
        Vector3 uiPos = coinPanelTransform.transform.position;

        Vector3 curPos = coinUi.transform.position;

        Vector2 direction = (Vector2)curPos - (Vector2)uiPos;

        float distance = direction.magnitude;

        float detectionRange = 0.05f;

        // Within 0.05 units of the panel the coin is marked for removal through lifeTime, and the
        // panel effect is started for each coin that arrives.
        if (distance <= detectionRange) {

            // destroy obj
            coin.lifeTime = -1f;

            StartCoroutine(DoCoinPanelIconEffect());

        }
        else if (!coinUi.isCoinMoving) {
            coinUi.isCoinMoving = true;
            coinUi.transform.DOMove(uiPos, 0.7f).SetEase(Ease.OutQuart).SetUpdate(true).OnComplete(() => {
                coinUi.isCoinMoving = false;
            });
        }
    }

    /// <summary>
    /// Plays the coin particle effect only when time is not stopped, then pulses the panel to 1.5
    /// scale and back: two yoyo loops of 0.1 seconds in unscaled time. It resets the scale to one
    /// afterwards, so an effect cut short by an overlapping pulse does not leave the panel
    /// enlarged.
    /// </summary>
    IEnumerator DoCoinPanelIconEffect()
    {
        ParticleSystem coinEffect = TG_GenericSingleton<TG_GameManager>.Instance.ui.inGameUI.coinEffect;
        if (Time.timeScale != 0)
        {
            coinEffect.Play();
        }

        yield return coinPanelTransform.DOScale(1.5f, 0.1f).SetLoops(2, LoopType.Yoyo).SetUpdate(true).SetEase(Ease.OutQuad).WaitForCompletion();

        coinPanelTransform.localScale = Vector3.one;
    }

    #endregion
}
