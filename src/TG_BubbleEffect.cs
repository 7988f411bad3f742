/*
 * Spawns decorative bubbles from a pool and tints them by whether the shown zombie is unique. Each
 * bubble drifts upward with a sideways sine sway inside a fixed box until its lifetime runs out.
 * Update counts down a random spawn timer, takes a bubble from SpawnBubble, then moves and ages
 * every live bubble. An expired bubble is deactivated, which marks it free for SpawnBubble to
 * reuse instead of instantiating another.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TG_BubbleEffect : MonoBehaviour
{
    [SerializeField] private TG_SpecialZombieUI specialZombieUI;

    [Header("Movement Space")]
    [SerializeField] private Vector2 minPos;
    [SerializeField] private Vector2 maxPos;

    [Header("Movement Setting")]
    [SerializeField] private float bubbleMoveSpeed;
    [SerializeField] private float sineMovementSpeed;
    [SerializeField] private float sineMovementSize;

    [Header("Spawn Setting")]
    [SerializeField] private float minSpawnTime;
    [SerializeField] private float maxSpawnTime;
    private float currentSpawnTime;

    [SerializeField] private GameObject bubblePrefab;
    [SerializeField] private float bubbleLifeTime;

    /// <summary>
    /// Holds every bubble ever made; entries are never removed, only deactivated and reused.
    /// </summary>
    [SerializeField] private List<Bubble> spawnedBubble;

    [Header("Bubble Setting")]
    [SerializeField] private Image bubbleImage;
    [SerializeField] private Color normalBubbleColor;
    [SerializeField] private Color specialBubbleColor;

    [SerializeField] private Vector3 axis = Vector3.right;

    // Start is called before the first frame update
    void Start()
    {
        if (specialZombieUI.zombieSO.isUnique)
        {
            this.bubbleImage.color = this.specialBubbleColor;
        }
        else
        {
            this.bubbleImage.color = this.normalBubbleColor;
        }
        this.currentSpawnTime = Random.Range(minSpawnTime, maxSpawnTime);
    }

    // Update is called once per frame
    void Update()
    {
        if (this.currentSpawnTime <= 0)
        {
            Bubble newBubble = SpawnBubble();
            newBubble.bubbleObject.SetActive(true);
            // Reused bubbles come back with their old, spent lifetime, so it must be reset here.
            newBubble.bubbleLifeTime = this.bubbleLifeTime;
            this.currentSpawnTime = Random.Range(minSpawnTime, maxSpawnTime);
        }
        else
        {
            this.currentSpawnTime -= Time.deltaTime;
        }

        if (this.spawnedBubble.Count > 0)
        {
            for (int i = this.spawnedBubble.Count - 1; i >= 0; i--)
            {
                // Bubble is a class, so counting down through this reference changes the pooled
                // entry itself.
                Bubble bubbleComponent = this.spawnedBubble[i];
                if (bubbleComponent.bubbleLifeTime > 0 && bubbleComponent.bubbleObject.activeInHierarchy)
                {
                    bubbleComponent.bubbleLifeTime -= Time.deltaTime;

                    Transform bubbleTransform = bubbleComponent.bubbleObject.transform;
                    Vector3 newPos = bubbleTransform.localPosition;
                    newPos += bubbleTransform.up * Time.deltaTime * bubbleMoveSpeed;
                    // The sway term is scaled by deltaTime and added to the position each frame,
                    // so it acts as a sideways speed. With sineMovementSize 50, the bubble drifts
                    // at up to about 50 units per second, turning back each time the sine changes
                    // sign.
                    bubbleTransform.localPosition = newPos + (axis * (Mathf.Sin(Time.time * sineMovementSpeed) * Time.deltaTime) * sineMovementSize);
                    // Keeps the bubble inside minPos to maxPos; the two-component constructor sets
                    // z to 0.
                    bubbleTransform.localPosition = new Vector3(Mathf.Clamp(bubbleTransform.localPosition.x, minPos.x, maxPos.x),
                        Mathf.Clamp(bubbleTransform.localPosition.y, minPos.y, maxPos.y));
                }
                else
                {
                    bubbleComponent.bubbleObject.SetActive(false);
                }
            }
        }
    }

    private Bubble SpawnBubble()
    {
        for (int i = 0; i < this.spawnedBubble.Count; i++)
        {
            if (!this.spawnedBubble[i].bubbleObject.activeSelf)
            {
                // Starts in the middle half of the box width at its bottom edge; for example,
                // minPos.x -200 and maxPos.x 200 give an x between -100 and 100.
                float xPos = Random.Range(minPos.x * 0.5f, maxPos.x * 0.5f);
                float yPos = minPos.y;
                this.spawnedBubble[i].bubbleObject.transform.localPosition = new Vector3(xPos, yPos, spawnedBubble[i].bubbleObject.transform.position.z);
                return this.spawnedBubble[i];
            }
        }

        GameObject newBubble = Instantiate(this.bubblePrefab, this.transform, false);
        newBubble.transform.SetAsLastSibling();

        Bubble bubbleComponent = new Bubble(newBubble, this.bubbleLifeTime);
        float posX = Random.Range(minPos.x * 0.5f, maxPos.x * 0.5f);
        float posY = minPos.y;
        bubbleComponent.bubbleObject.transform.localPosition = new Vector3(posX, posY, bubbleComponent.bubbleObject.transform.position.z);
        this.spawnedBubble.Add(bubbleComponent);

        return bubbleComponent;
    }

    [System.Serializable]
    public class Bubble
    {
        public GameObject bubbleObject;
        public float bubbleLifeTime;

        public Bubble(GameObject bubbleObject, float bubbleLifeTime)
        {
            this.bubbleObject = bubbleObject;
            this.bubbleLifeTime = bubbleLifeTime;
        }
    }
}
