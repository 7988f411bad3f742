/*
 * Makes a level object a door the player can toggle. Init picks a random starting state, gets a
 * tile collider from the map manager, and applies that state silently. Each interaction flips
 * isClosed, swaps the sprite, toggles the tile collider and the map's unpassable flag, and plays a
 * sound. Hover is tracked frame by frame to switch the icon background.
 */
using UnityEngine;

public class TG_LevelObjectPlayerInteractionDoor : TG_LevelObjectPlayerInteraction {

    private Sprite initSprite;

    [SerializeField]
    private Sprite closedDoorSprite;

    [SerializeField]
    private Sprite closedDoorInteractableIconSprite;

    [SerializeField]
    private Sprite openedDoorInteractableIconSprite;

    public bool isClosed;

    private bool isHovered;
    private bool isStillHovered;

    private TG_LevelObjectMapCollider mapCollider;
    private LayerMask defaultLayer;

    public override void Init() {
        base.Init();

        defaultLayer = gameObject.layer;

        if (closedDoorInteractableIconSprite == null) {
            closedDoorInteractableIconSprite = TG_Static.defaultPlayerInteractableIcon;
        }
        if (openedDoorInteractableIconSprite == null) {
            openedDoorInteractableIconSprite = TG_Static.defaultPlayerInteractableIcon;
        }

        initSprite = levelObject.spriteRenderer.sprite;

        Vector2 tilePos = TG_MapManager.ConvertMapPosToTilePos(levelObject.transform.position);

        mapCollider = TG_GenericSingleton<TG_GameManager>.Instance.mapManager.CreateLevelObjectMapCollider(levelObject, (int)tilePos.x, (int)tilePos.y);

        isClosed = (Random.value < 0.5f) ? true : false;
        ChangeIconDoorOpen(isClosed);

        TG_LevelObjectMapCollider childMapCollider = transform.GetComponentInChildren<TG_LevelObjectMapCollider>();
        // GetComponentInChildren also searches this object itself; the collider it finds moves to
        // ObstacleWall, replacing the ObstacleLevelObject layer that
        // TG_LevelObjectMapCollider.Init sets.
        childMapCollider.gameObject.layer = LayerMask.NameToLayer("ObstacleWall");

        // Passing false twice means setup plays no sound and requests no A* refresh.
        UpdateDoor(false, false);
    }

    /// <summary>
    /// OnPlayerEnterObject sets isHovered and LateUpdate clears it, so a frame with no enter call
    /// while isStillHovered is set runs the exit here. This works only if the enter call comes
    /// every frame the pointer is over the door, earlier than LateUpdate.
    /// </summary>
    public void LateUpdate() {
        //hack
        //sometimes object cannot detect OnMouseExit
        if (!isHovered && isStillHovered) {
            OnPlayerExitObject();
        }
        isHovered = false;
    }

    public override void OnPlayerInteraction() {
        isClosed = !isClosed;

        UpdateDoor(true);

        ChangeIconDoorOpen(isClosed);
    }

    public override void OnPlayerEnterObject() {
        isHovered = true;
        if (!isStillHovered) {
            isStillHovered = true;
            ChangeIconBackgroundHover(isStillHovered);
        }
    }

    public override void OnPlayerExitObject() {
        if (isStillHovered) {
            isStillHovered = false;
            ChangeIconBackgroundHover(isStillHovered);
        }
    }

    /// <summary>
    /// A closed door shows closedDoorSprite, enables the tile collider and marks its tile
    /// unpassable; an open door restores initSprite and reverses both. The mouse collider is
    /// resized because the sprite's bounds may have changed.
    /// </summary>
    public void UpdateDoor(bool refreshAStar, bool playSound = true) {
        if (isClosed) {
            levelObject.spriteRenderer.sprite = closedDoorSprite;
            mapCollider.gameObject.SetActive(true);
        }
        else {
            levelObject.spriteRenderer.sprite = initSprite;
            mapCollider.gameObject.SetActive(false);
        }

        if (playSound) {
            TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioOpenCloseDoor(!isClosed);
        }

        TG_GenericSingleton<TG_GameManager>.Instance.mapManager.SetMapUnPassableTile(mapCollider.tileX, mapCollider.tileY, isClosed);

        levelObject.UpdateMouseColliderSize();

        if (refreshAStar) {
            TG_GenericSingleton<TG_GameManager>.Instance.mapManager.SetNeedToRefreshAStar();
        }
    }

    public void ChangeIconDoorOpen(bool isClosed) {
        if (isClosed) {
            iconObject.ChangeContentImage(closedDoorInteractableIconSprite);
        }
        else {
            iconObject.ChangeContentImage(openedDoorInteractableIconSprite);
        }
    }
}
