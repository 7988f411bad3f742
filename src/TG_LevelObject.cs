/*
 * Runs a placed level object from its TG_LevelObjectData2 prefab. Init positions it and sets the
 * sprite, offset and height. It copies the data's interaction components onto this object and
 * takes hp from TG_LevelObjectDestructable when the data has one. UpdateDefault picks the
 * animation frame from accumulated time. ChangeSprites adds the object to the map manager's
 * animated list or removes it, depending on whether it has more than one frame. Damage hands the
 * object to the map manager once hp drops to zero.
 */
using System.Collections.Generic;
using UnityEngine;

using AdvancedInspector;

public class TG_LevelObject : TG_AttackableObject {
    public GameObject spriteObj;

    public SpriteRenderer spriteRenderer;

    public TG_LevelObjectData2 data;

    /// <summary>
    /// m_sprites is the frame list UpdateDefault cycles through, m_spriteLength is its count, and
    /// spf is seconds per frame, 1 / fps.
    /// </summary>
    private Sprite[] m_sprites;
    private bool m_isAnimated;
    private int m_spriteLength;
    private float spf;

    public List<TG_LevelObjectMapCollider> mapColliders;

    private BoxCollider2D mouseCollider;

    private float timer;

    public float hp;

    public float tempDistToPlayer;

    public bool isInteractable;
    public bool isPlayerInteractable;

    //for virus
    public TG_LevelObjectInteraction[] interactions;

    //for player
    public TG_LevelObjectPlayerInteraction[] playerInteractions;

    //destructable level object
    public TG_LevelObjectDestructable destructableData;

    private bool m_isDestructable;

    public bool IsDestructable {
        get { return m_isDestructable; }
    }

    void Awake() {
    }

    /// <summary>
    /// The sprite is set before the interactions are copied because their Init methods can read it;
    /// the door interaction stores it as its open sprite.
    /// </summary>
    public void Init(TG_LevelObjectData2 levelObjectData, Vector3 pos) {
        transform.position = pos;

        mapColliders = new List<TG_LevelObjectMapCollider>();

        spriteRenderer = spriteObj.GetComponent<SpriteRenderer>();
        // Setting renderQueue on sharedMaterial changes the material asset itself, so every
        // renderer using that material gets this queue.
        spriteRenderer.sharedMaterial.renderQueue = TG_Static.MATERIAL_LEVEL_OBJECT_RENDER_QUEUE;

        data = levelObjectData;

        spriteRenderer.sprite = data.sprites[0];
        m_spriteLength = data.sprites.Length;
        m_isAnimated = m_spriteLength > 1;

        // Offsets are stored in pixels and scaled by 0.01; e.g. offsetX 50 moves the sprite 0.5
        // units right.
        spriteObj.transform.localPosition = new Vector3(data.offsetX * 0.01f, data.offsetY * 0.01f);

        if (data.isFlat) {
            spriteRenderer.transform.rotation = Quaternion.identity;
            spriteRenderer.sortingOrder = -32768;
        }
        else {
            AdjustHeight();
            spriteRenderer.sortingOrder = -32768;
        }

        // With fps 0 the float division gives infinity, so timer / spf stays 0 and UpdateDefault
        // keeps showing the first frame.
        spf = 1f / data.fps;
        m_sprites = data.sprites;

        spriteRenderer.flipX = data.flipX;

        if (data.hideLevelObject) {
            spriteRenderer.enabled = false;
        }

        InitLevelObjectInteraction();
        
        if (TG_Static.currentSceneName == "TG_GameScene") {
            InitPlayerLevelObjectInteraction();
        }

        destructableData = data.GetComponent<TG_LevelObjectDestructable>();

        if (destructableData != null) {
            hp = destructableData.HP;
            m_isDestructable = true;
        }
        else {
            m_isDestructable = false;
        }
    }

    private void InitLevelObjectInteraction() {
        TG_LevelObjectInteraction[] levelObjectInteractions = data.GetComponents<TG_LevelObjectInteraction>();
        int length = levelObjectInteractions.Length;

        if (length <= 0) {
            isInteractable = false;
            return;
        }

        isInteractable = true;

        interactions = new TG_LevelObjectInteraction[length];
        TG_LevelObjectInteraction interactionToCopy;
        for (int i = 0; i < length; i++) {
            // Each component on the data object is recreated here with the same runtime type,
            // passed to GetCopyOf together with its source, then initialised; interactions keeps
            // the data's order.
            interactionToCopy = this.gameObject.AddComponent(levelObjectInteractions[i].GetType()) as TG_LevelObjectInteraction;
            TG_CopyGameObjectComponent.GetCopyOf(interactionToCopy, levelObjectInteractions[i]);
            interactionToCopy.Init();

            interactions[i] = interactionToCopy;
        }
    }

    private void InitPlayerLevelObjectInteraction() {
        TG_LevelObjectPlayerInteraction[] levelObjectPlayerInteractions = data.GetComponents<TG_LevelObjectPlayerInteraction>();
        int length = levelObjectPlayerInteractions.Length;
        if (length <= 0) {
            isPlayerInteractable = false;
        }
        else {
            // The mouse collider is created and sized before any interaction's Init runs, because
            // the door interaction reaches UpdateMouseColliderSize from its Init and that method
            // dereferences mouseCollider.
            mouseCollider = this.gameObject.AddComponent<BoxCollider2D>();
            mouseCollider.isTrigger = true;

            UpdateMouseColliderSize();

            isPlayerInteractable = true;

            playerInteractions = new TG_LevelObjectPlayerInteraction[length];
            TG_LevelObjectPlayerInteraction interactionToCopy;
            for (int i = 0; i < length; i++) {
                interactionToCopy = this.gameObject.AddComponent(levelObjectPlayerInteractions[i].GetType()) as TG_LevelObjectPlayerInteraction;
                TG_CopyGameObjectComponent.GetCopyOf(interactionToCopy, levelObjectPlayerInteractions[i]);
                interactionToCopy.Init();

                playerInteractions[i] = interactionToCopy;
            }
        }
    }

    /// <summary>
    /// Fits the trigger to the rendered bounds and moves its centre from the pivot to the middle of
    /// the sprite; e.g. a 100×200 pixel sprite with pivot (50,0), drawn 1×2 units at local (0,0),
    /// gives offset (0.5 − 0.5, 1 − 0) = (0,1).
    /// </summary>
    public void UpdateMouseColliderSize() {
        if (spriteRenderer.sprite != null) {
            Vector2 objLocalPos = spriteObj.transform.localPosition;
            mouseCollider.size = spriteRenderer.bounds.size;
            mouseCollider.offset = new Vector2(mouseCollider.size.x * 0.5f + objLocalPos.x - spriteRenderer.sprite.pivot.x * 0.01f, mouseCollider.size.y * 0.5f + objLocalPos.y - spriteRenderer.sprite.pivot.y * 0.01f);
        }
    }

    public void UpdateDefault(float elapsedTime) {
        timer += elapsedTime;
        // timer is never reset; e.g. fps 10 (spf 0.1) with 4 frames: timer 0.35 gives frame 3, and
        // timer 0.45 gives 4 % 4 = 0.
        int curFrame = Mathf.FloorToInt(timer / spf) % m_spriteLength;
        spriteRenderer.sprite = m_sprites[curFrame];
    }

    /// <summary>
    /// Going from several frames to one removes the object from the animated list and shows frame 0
    /// at once; going from one frame to several adds it. The array must not be empty, or the modulo
    /// in UpdateDefault divides by zero.
    /// </summary>
    public void ChangeSprites(Sprite[] sprites) {
        m_sprites = sprites;
        m_spriteLength = sprites.Length;
        if (m_isAnimated) {
            if (m_spriteLength <= 1) {
                m_isAnimated = false;
                TG_GenericSingleton<TG_GameManager>.Instance.mapManager.RemoveLevelObjectFromAnimatedList(this);
                UpdateDefault(0);
            }
        }
        else {
            if (m_spriteLength > 1) {
                m_isAnimated = true;
                TG_GenericSingleton<TG_GameManager>.Instance.mapManager.AddLevelObjectToAnimatedList(this);
            }
            else {
                UpdateDefault(0);
            }
        }
    }

    protected void AdjustHeight() {
        Vector3 localScale = spriteObj.transform.localScale;
        localScale.y = Mathf.Sqrt(2);
        spriteObj.transform.localScale = localScale;
    }

    #region ATTACK FUNCTION IMPLEMENTATION
    public override void Damage(float val, float infectionPower, TG_CharStateBaseScriptableObject dieState = null, string damageFrom = "") {
        if (isDead) {
            return;
        }

        // e.g. hp 10 hit three times for 4 falls to 6, 2, then -2, and only the third hit triggers
        // removal.
        hp -= val;

        if (hp <= 0) {
            TG_GenericSingleton<TG_GameManager>.Instance.mapManager.DestroyLevelObject(this, damageFrom);
        }
    }
    #endregion

    public bool isAnimated { get { return m_isAnimated; } }

    /// <summary>
    /// Gets the random interaction char state.
    /// </summary>
    /// <returns>The random interaction char state.</returns>
    public TG_CharStateBaseScriptableObject GetRandomInteractionCharState() {
        // Gathers the interactions with a free slot and picks one uniformly; the integer
        // Random.Range excludes its upper bound. Returns null when no interaction has a slot.
        // interactions is filled only when the data has interaction components, so check
        // isInteractable first.
        List<TG_LevelObjectInteraction> avaiableLevelObjectInteractions = new List<TG_LevelObjectInteraction>();
        int numAvaiable = 0;
        for (int i = interactions.Length - 1; i >= 0; i--) {
            if (interactions[i].avaiableSlot > 0) {
                avaiableLevelObjectInteractions.Add(interactions[i]);
                numAvaiable++;
            }
        }
        if (numAvaiable <= 0) {
            return null;
        }

        TG_LevelObjectInteraction randomLevelObjectInteraction = avaiableLevelObjectInteractions[Random.Range(0, numAvaiable)];
        TG_CharStateLevelObjectInteraction charState = randomLevelObjectInteraction.GetCharState();
        charState.levelObjectInteraction = randomLevelObjectInteraction;

        return charState;
    }

    public int GetNumAvaiableInteractionSlot() {
        int numAvaiable = 0;
        for (int i = interactions.Length - 1; i >= 0; i--) {
            numAvaiable += interactions[i].avaiableSlot;
        }
        return numAvaiable;
    }
}
