/*
 * Adds hover behaviour to a Unity Button. On Start, Init caches the Button, reconciles its
 * highlighted sprite with hoverSprite and registers pointer-enter and pointer-exit callbacks
 * through TG_ButtonEventManager. Enter shows a tooltip through TG_CursorManager, plays a hover
 * sound through TG_AudioManager and, if canScale is set, tweens the button up by 10% with DOTween.
 * Exit hides the tooltip and tweens the scale back. SetSelected and SetDeselected swap the
 * highlighted sprite for keyboard or gamepad focus, and OnPointerDown forwards clicks to an
 * optional delegate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class TG_Button : MonoBehaviour, IPointerDownHandler
{
    [HideInInspector]
    public Button button;

    public Text label;

    private bool hasBeenInitialized = false;
    public Sprite hoverSprite;

    public string	toolTipTextTag;
    public string	toolTipText;

	public AudioClip hoverSfxClip;


    [HideInInspector]
    public OnMouseDown onMouseDown;
    public delegate void OnMouseDown();

    public bool canScale;
    private Vector2 originalScale = new Vector2(1,1);

    public virtual void Init(string tooltipText = "" , AudioClip hoverSfxClip = null)
    {
        // The flag makes Init run once, so calling it again (for example, explicitly and then from
        // Start) does not append a second pair of EventTrigger entries.
        if (!hasBeenInitialized)
        {
            hasBeenInitialized = true;
            button = GetComponent<Button>();

            // A highlighted sprite already set on the Button wins and overwrites hoverSprite.
            // Otherwise hoverSprite is pushed into the sprite state. SpriteState is a struct, so
            // it is copied, edited and assigned back.
            if (button.spriteState.highlightedSprite != null)
            {
                hoverSprite = button.spriteState.highlightedSprite;
            }
            else
            {
                SpriteState newSpriteState = button.spriteState;
                newSpriteState.highlightedSprite = hoverSprite;
                button.spriteState = newSpriteState;
            }

			// The closures capture the text and clip passed to Init rather than the fields, so
			// changing toolTipText or hoverSfxClip later has no effect on the hover behaviour.
			TG_ButtonEventManager.AddButtonEventTrigger(button, EventTriggerType.PointerEnter, delegate () { this.PointerEnter(tooltipText  , hoverSfxClip); });
			TG_ButtonEventManager.AddButtonEventTrigger(button, EventTriggerType.PointerExit, delegate () { this.PointerExit(); });
            // Scale tweens are relative to this captured value: a button at scale 2 grows to 2.2
            // on enter and returns to 2 on exit.
            originalScale = button.transform.localScale;   
        }
    }

	void	Start ()
	{
        Init(toolTipText, hoverSfxClip);
    }

    //Set the button that's being interacted with manually to trigger the OnEnter and OnExit events.
    //Used for Keyboard and Gamepad inputs.
    public void SetSelected()
    {
        // Both selection methods depend on button having been set by Init. SetDeselected restores
        // the hoverSprite that Init stored.
        if (button.interactable)
        {
            SpriteState newSpriteState = button.spriteState;
            newSpriteState.highlightedSprite = button.spriteState.pressedSprite;
            button.spriteState = newSpriteState;
        }
    }

    public void SetDeselected()
    {
        if (button.interactable)
        {
            SpriteState newSpriteState = button.spriteState;
            newSpriteState.highlightedSprite = hoverSprite;
            button.spriteState = newSpriteState;
        }
    }
    
    public void OnPointerDown(PointerEventData eventData)
    {
        if (onMouseDown != null)
        {
            onMouseDown();
        }
    }

    void PointerEnter(string tooltipText = "", AudioClip hoverSfxClip = null)
    {
        if (tooltipText != string.Empty)
        {
            TG_CursorManager.Instance.ShowToolTip(tooltipText);
        }

		if (hoverSfxClip != null)
			TG_AudioManager.Instance.PlaySfx (hoverSfxClip);
		else
			TG_AudioManager.Instance.PlaySfx (TG_AudioManager.Instance.buttonHoverSfxClip);

        if (canScale)
        {
            button.transform.DOScaleX(originalScale.x * 1.1f, 0.2f);
            button.transform.DOScaleY(originalScale.y * 1.1f, 0.2f);
        }
    }

    void PointerExit()
    {
        TG_CursorManager.Instance.HideToolTip();
        if (canScale)
        {
            button.transform.DOScaleX(originalScale.x, 0.2f);
            button.transform.DOScaleY(originalScale.y, 0.2f);
        }
    }

    private void OnDisable()
    {
        // A button disabled while hovered never gets a pointer-exit, so the tooltip and enlarged
        // scale are reset here. The null check covers a disable that happens before Init has run.
        if(button != null) PointerExit();
    }

}
