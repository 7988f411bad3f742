/*
 * Gives a level object an icon that the player can hover over and use. Init finds the
 * TG_LevelObject on the same GameObject, fills any unset background sprite with the TG_Static
 * default and then spawns the icon through the map manager. Because of that order, the icon and
 * hover methods work only after Init. Subclasses decide what entering, leaving and using the
 * object does.
 */
using UnityEngine;

public abstract class TG_LevelObjectPlayerInteraction : MonoBehaviour
{
    protected TG_LevelObject levelObject;
    public Sprite normalBackgroundSprite;
    public Sprite hoverBackgroundSprite;
    protected TG_InteractableIconManager iconObject;
    public float yOffset;

    protected TG_LevelObjectPlayerInteraction() { }

    public virtual void Init()
    {
        levelObject = GetComponent<TG_LevelObject>();

        if (normalBackgroundSprite == null)
        {
            normalBackgroundSprite = TG_Static.defaultPlayerInteractableBackground;
        }

        if (hoverBackgroundSprite == null)
        {
            hoverBackgroundSprite = TG_Static.defaultPlayerInteractableHoverBackground;
        }

        // Runs after the sprite fallbacks because the spawned icon starts with
        // normalBackgroundSprite.
        InitLevelObjectInteractableIcon();
    }

    public virtual void InitLevelObjectInteractableIcon()
    {
        iconObject = TG_GenericSingleton<TG_GameManager>.Instance.mapManager.SpawnLevelObjectInteractableIcon(gameObject, yOffset, normalBackgroundSprite).GetComponent<TG_InteractableIconManager>();
    }

    public void UpdateLevelObjectInteractableIconVisibility(bool isVisible)
    {
        if (isVisible)
        {
            iconObject.ChangeVisibility(1);
        }
        else
        {
            // When not visible, the icon is dimmed to 0.3 rather than removed.
            iconObject.ChangeVisibility(0.3f);
        }
    }

    public virtual void ChangeIconBackgroundHover(bool isHovering)
    {
        if (hoverBackgroundSprite != null)
        {
            if (isHovering)
            {
                iconObject.ChangeBackgroundImage(hoverBackgroundSprite);
            }
            else
            {
                iconObject.ChangeBackgroundImage(normalBackgroundSprite);
            }
        }
    }

    public abstract void OnPlayerInteraction();

    public abstract void OnPlayerEnterObject();

    public abstract void OnPlayerExitObject();
}
