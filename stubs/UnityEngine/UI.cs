// Signatures the game's scripts call, as a starting point for the stand-in; every body still has to be written.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { public virtual bool IsActive() => throw null; }
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public abstract class AbstractEventData { }
    public class BaseEventData : AbstractEventData { public BaseEventData(EventSystem eventSystem) { } }
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
    public abstract class BaseRaycaster : UIBehaviour { public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList); }
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { } public bool IsPointerOverGameObject() => throw null;
    }
    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerClick = 4 }
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable] public class Entry { public EventTriggerType eventID = EventTriggerType.PointerClick; public TriggerEvent callback = new TriggerEvent(); }
        public List<Entry> triggers { get; set; }
        public virtual void OnPointerEnter(PointerEventData eventData) { } public virtual void OnPointerExit(PointerEventData eventData) { } public virtual void OnPointerDown(PointerEventData eventData) { }
    }
}
namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } public virtual bool raycastTarget { get; set; } public virtual Material material { get; set; } public Canvas canvas => throw null; public RectTransform rectTransform => throw null;
        public virtual void SetNativeSize() { }
    }
    public abstract class MaskableGraphic : Graphic { }
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } public Font font { get; set; } public int fontSize { get; set; } public TextAnchor alignment { get; set; } public int resizeTextMinSize { get; set; } public int resizeTextMaxSize { get; set; }
        public TextGenerator cachedTextGenerator => throw null;
    }
    public class TextGenerator { public int fontSizeUsedForBestFit => throw null; }
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; } public float fillAmount { get; set; }
        public override void SetNativeSize() { }
    }
    [Serializable] public struct SpriteState { public Sprite highlightedSprite { get; set; } public Sprite pressedSprite { get; set; } }
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public bool interactable { get; set; } public SpriteState spriteState { get; set; } public Image image { get; set; }
        public virtual void OnPointerDown(PointerEventData eventData) { } public virtual void OnPointerEnter(PointerEventData eventData) { } public virtual void OnPointerExit(PointerEventData eventData) { }
    }
    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; }
    }
    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public bool isOn { get; set; } public ToggleEvent onValueChanged = new ToggleEvent();
    }
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public float value { get; set; } public float minValue { get; set; } public float maxValue { get; set; } public SliderEvent onValueChanged { get; set; }
    }
    public class Scrollbar : Selectable
    {
        public float value { get; set; }
    }
    public class ScrollRect : UIBehaviour
    {
        public Scrollbar horizontalScrollbar { get; set; }
    }
    public class Dropdown : Selectable
    {
        [Serializable] public class OptionData { public OptionData(string text) { } }
        public List<OptionData> options { get; set; }
        public void RefreshShownValue() { }
    }
    public abstract class LayoutGroup : UIBehaviour
    {
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } public Vector2 spacing { get; set; } public int constraintCount { get; set; }
    }
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, PreferredSize = 2 }
        public FitMode horizontalFit { get; set; }
    }
    public static class LayoutRebuilder { public static void MarkLayoutForRebuild(RectTransform rect) { } }
    public class GraphicRaycaster : BaseRaycaster { public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { } }
    public abstract class BaseMeshEffect : UIBehaviour { }
    public class Shadow : BaseMeshEffect { }
    public class Outline : Shadow { }
}
namespace UnityEngine.Video
{
    public enum VideoAudioOutputMode { AudioSource = 1 }
    public sealed class VideoClip : Object { public double length => throw null; }
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public VideoClip clip { get; set; } public double time { get; set; }
        public void Play() { } public void Stop() { } public VideoAudioOutputMode audioOutputMode { get; set; } public void EnableAudioTrack(ushort trackIndex, bool enabled) { } public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }
        public event EventHandler loopPointReached;
    }
}
namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) => throw null;
    }
}
