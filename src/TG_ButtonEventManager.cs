/*
 * Static helpers that attach parameterless callbacks to Buttons through an EventTrigger component.
 * AddButtonEventTrigger adds the EventTrigger on first use and appends one entry per call, so
 * repeated calls for the same event type stack callbacks. AddButtonBasicEvent uses it for plain
 * buttons: enter shows a tooltip, plays the hover sound and tints the Image grey, and exit hides
 * the tooltip and restores white.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TG_ButtonEventManager : MonoBehaviour
{
    public static void AddButtonEventTrigger(Button button, EventTriggerType eventType, UnityEngine.Events.UnityAction function)
    {
        if (button.gameObject.GetComponent<EventTrigger>() == null) button.gameObject.AddComponent<EventTrigger>();
        
        EventTrigger trigger = button.gameObject.GetComponent<EventTrigger>();

        EventTrigger.Entry newEvent = new EventTrigger.Entry();

        newEvent.eventID = eventType;
        // The lambda discards the BaseEventData so callers can pass a plain UnityAction.
        newEvent.callback.AddListener((eventData) => { function.Invoke(); });

        trigger.triggers.Add(newEvent);
    }

    public static void AddButtonBasicEvent(Button button, string labelTooltip, AudioClip hoverSfxClip = null)
    {
        //Event On Mouse Enter
        AddButtonEventTrigger(button, EventTriggerType.PointerEnter, delegate ()
        {
            TG_CursorManager.Instance.ShowToolTip(labelTooltip);
			if (hoverSfxClip != null)
				TG_AudioManager.Instance.PlaySfx (hoverSfxClip);
			else
				TG_AudioManager.Instance.PlaySfx (TG_AudioManager.Instance.buttonHoverSfxClip);
            // This requires an Image on the button's GameObject, and the tint replaces whatever
            // colour the Image had before.
            button.gameObject.GetComponent<Image>().color = Color.grey;
        });

        //Event On Mouse Exit
        AddButtonEventTrigger(button, EventTriggerType.PointerExit, delegate ()
        {
            TG_CursorManager.Instance.HideToolTip();
            button.gameObject.GetComponent<Image>().color = Color.white;
        });
    }
}
