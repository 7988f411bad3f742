// Stand-in for UnityEngine.UI, UnityEngine.EventSystems (pointer events over RectTransform rects), UnityEngine.Video and UnityEngine.Analytics.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
        /// <summary>
        /// The event system argument is dropped in this stub, while Unity's BaseEventData keeps it
        /// and reads the current input module and selected object through it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
    }

    public struct RaycastResult
    {
        private GameObject m_GameObject;
        public int depth;
        public int sortingOrder;

        public GameObject gameObject { get => m_GameObject; set => m_GameObject = value; }

        public override string ToString() => "Name: " + (m_GameObject != null ? m_GameObject.name : "null") + " depth: " + depth;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> active = new List<BaseRaycaster>();

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        private void OnEnable()
        {
            if (!active.Contains(this))
            {
                active.Add(this);
            }
        }

        private void OnDisable() => active.Remove(this);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, e) => h.OnPointerEnter((PointerEventData)e);
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, e) => h.OnPointerExit((PointerEventData)e);
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, e) => h.OnPointerUp((PointerEventData)e);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, e) => h.OnBeginDrag((PointerEventData)e);
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, e) => h.OnDrag((PointerEventData)e);
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, e) => h.OnEndDrag((PointerEventData)e);
        public static EventFunction<IDropHandler> dropHandler { get; } = (h, e) => h.OnDrop((PointerEventData)e);

        // Calls the function on every enabled component of the target that implements T.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            bool handled = false;
            foreach (var c in target.GetComponents<Component>())
            {
                if (!(c is T handler) || (c is Behaviour b && !b.isActiveAndEnabled))
                {
                    continue;
                }
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                handled = true;
            }
            return handled;
        }

        // Executes on the first object, from the root up the parents, that handles T; returns that object.
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            if (handler != null)
            {
                Execute(handler, eventData, callbackFunction);
            }
            return handler;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            foreach (var c in go.GetComponents<Component>())
            {
                if (c is T && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    return true;
                }
            }
            return false;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                if (CanHandleEvent<T>(t.gameObject))
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }

    // The current EventSystem also runs the mouse pointer: each frame after input it raycasts the UI under
    // Input.mousePosition and sends enter/exit, down/up/click and drag events for the three mouse buttons.
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        private static readonly PointerState[] buttons = { new PointerState(), new PointerState(), new PointerState() };
        private static GameObject hovered;
        private static Vector2 lastPosition;

        private sealed class PointerState
        {
            internal GameObject press;
            internal GameObject rawPress;
            internal GameObject drag;
            internal bool dragging;
            internal Vector2 pressPosition;
        }

        static EventSystem()
        {
            EngineHost.AfterInput += ProcessPointer;
            EngineHost.Resetting += () =>
            {
                systems.Clear();
                BaseRaycaster.active.Clear();
                hovered = null;
                pointerOverThisFrame = false;
                foreach (var b in buttons)
                {
                    b.press = b.rawPress = b.drag = null;
                    b.dragging = false;
                }
            };
        }

        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => !s);
                return systems.Count > 0 ? systems[0] : null;
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                systems.Remove(value);
                systems.Insert(0, value);
            }
        }

        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);

        // As in Unity, the answer comes from this frame's pointer raycast, made before the scripts' Update.
        public bool IsPointerOverGameObject(int pointerId)
        {
            // pointerId is ignored in this stub, so every id gets the same mouse answer; in Unity
            // the input module answers for the pointer with that id.
            return pointerOverThisFrame;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var module in BaseRaycaster.active.ToArray())
            {
                if (module && module.IsActive())
                {
                    module.Raycast(eventData, raycastResults);
                }
            }
            raycastResults.Sort(CompareTopmostFirst);
        }

        private static int CompareTopmostFirst(RaycastResult a, RaycastResult b)
        {
            if (a.sortingOrder != b.sortingOrder)
            {
                return b.sortingOrder.CompareTo(a.sortingOrder);
            }
            if (a.gameObject == null || b.gameObject == null)
            {
                return 0;
            }
            return CompareDrawOrder(b.gameObject.transform, a.gameObject.transform);
        }

        // Negative when x is drawn before (below) y: roots in scene order, parents before children, siblings in order.
        internal static int CompareDrawOrder(Transform x, Transform y)
        {
            var px = SiblingPath(x);
            var py = SiblingPath(y);
            for (int i = 0; i < Math.Min(px.Count, py.Count); i++)
            {
                if (px[i] != py[i])
                {
                    return px[i].CompareTo(py[i]);
                }
            }
            return px.Count.CompareTo(py.Count);
        }

        private static List<int> SiblingPath(Transform t)
        {
            var path = new List<int>();
            for (; t != null; t = t.parent)
            {
                path.Insert(0, t.GetSiblingIndex());
            }
            return path;
        }

        private void OnEnable()
        {
            if (!systems.Contains(this))
            {
                systems.Add(this);
            }
        }

        private void OnDisable() => systems.Remove(this);

        private static bool pointerOverThisFrame;

        private static void ProcessPointer()
        {
            pointerOverThisFrame = false;
            EventSystem es = current;
            if (es == null || !es.isActiveAndEnabled)
            {
                return;
            }
            Vector2 position = Input.mousePosition;
            var results = new List<RaycastResult>();
            var data = new PointerEventData(es) { position = position, delta = position - lastPosition };
            es.RaycastAll(data, results);
            lastPosition = position;
            GameObject over = results.Count > 0 ? results[0].gameObject : null;
            pointerOverThisFrame = over != null;
            if (results.Count > 0)
            {
                data.pointerCurrentRaycast = results[0];
            }
            UpdateHover(data, over);
            for (int i = 0; i < buttons.Length; i++)
            {
                data.button = (PointerEventData.InputButton)i;
                ProcessButton(data, buttons[i], i, over);
            }
        }

        private static void UpdateHover(PointerEventData data, GameObject over)
        {
            if (hovered == over || (!hovered && over == null))
            {
                hovered = over;
                return;
            }
            var oldChain = Chain(hovered);
            var newChain = Chain(over);
            foreach (var go in oldChain)
            {
                if (!newChain.Contains(go))
                {
                    ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
                }
            }
            hovered = over;
            data.pointerEnter = over;
            for (int i = newChain.Count - 1; i >= 0; i--)
            {
                if (!oldChain.Contains(newChain[i]))
                {
                    ExecuteEvents.Execute(newChain[i], data, ExecuteEvents.pointerEnterHandler);
                }
            }
        }

        private static List<GameObject> Chain(GameObject go)
        {
            var chain = new List<GameObject>();
            for (Transform t = go ? go.transform : null; t != null; t = t.parent)
            {
                chain.Add(t.gameObject);
            }
            return chain;
        }

        private static void ProcessButton(PointerEventData data, PointerState state, int button, GameObject over)
        {
            data.pointerEnter = over;
            if (Input.GetMouseButtonDown(button))
            {
                data.pressPosition = data.position;
                data.eligibleForClick = true;
                data.pointerPressRaycast = data.pointerCurrentRaycast;
                GameObject press = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler);
                if (press == null)
                {
                    press = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                }
                state.press = press;
                state.rawPress = over;
                state.pressPosition = data.position;
                state.drag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
                state.dragging = false;
            }
            data.pointerPress = state.press;
            data.rawPointerPress = state.rawPress;
            data.pointerDrag = state.drag;
            data.pressPosition = state.pressPosition;
            if (Input.GetMouseButton(button) && state.drag != null && !Input.GetMouseButtonDown(button))
            {
                // A drag begins here on any nonzero mouse movement after the press. Unity waits
                // until the pointer has moved past EventSystem.pixelDragThreshold, which is 10
                // pixels by default, and also sends initializePotentialDrag on press, which this
                // stub never sends.
                if (!state.dragging && data.delta.sqrMagnitude > 0f)
                {
                    state.dragging = true;
                    data.dragging = true;
                    ExecuteEvents.Execute(state.drag, data, ExecuteEvents.beginDragHandler);
                }
                if (state.dragging && data.delta.sqrMagnitude > 0f)
                {
                    data.dragging = true;
                    ExecuteEvents.Execute(state.drag, data, ExecuteEvents.dragHandler);
                }
            }
            if (Input.GetMouseButtonUp(button))
            {
                data.dragging = state.dragging;
                ExecuteEvents.Execute(state.press, data, ExecuteEvents.pointerUpHandler);
                GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                if (state.press != null && state.press == click)
                {
                    // clickCount is always 1 in this stub. Unity's standalone input module raises
                    // it for presses that come within 0.3 seconds of the last click, so double
                    // clicks never show here.
                    data.clickCount = 1;
                    data.clickTime = Time.unscaledTime;
                    ExecuteEvents.Execute(state.press, data, ExecuteEvents.pointerClickHandler);
                }
                if (state.dragging)
                {
                    ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.dropHandler);
                    ExecuteEvents.Execute(state.drag, data, ExecuteEvents.endDragHandler);
                }
                state.press = state.rawPress = state.drag = null;
                state.dragging = false;
            }
        }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6,
        Scroll = 7, UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12,
        BeginDrag = 13, EndDrag = 14, Submit = 15, Cancel = 16,
    }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers
        {
            get => m_Delegates ?? (m_Delegates = new List<Entry>());
            set => m_Delegates = value;
        }

        private void Fire(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in triggers.ToArray())
            {
                if (entry != null && entry.eventID == id && entry.callback != null)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => Fire(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Fire(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Fire(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Fire(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Fire(EventTriggerType.PointerClick, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Fire(EventTriggerType.BeginDrag, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Fire(EventTriggerType.Drag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Fire(EventTriggerType.EndDrag, eventData);
        public virtual void OnDrop(PointerEventData eventData) => Fire(EventTriggerType.Drop, eventData);
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        [SerializeField] private Material m_Material;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public virtual Material material { get => m_Material; set => m_Material = value; }
        public Canvas canvas => GetComponentInParent<Canvas>();
        public RectTransform rectTransform => transform as RectTransform;

        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class TextGenerator
    {
        private readonly Text owner;

        internal TextGenerator(Text owner)
        {
            this.owner = owner;
        }

        public TextGenerator() { }

        /// <summary>
        /// This is an estimate that only clamps fontSize into resizeTextMinSize..resizeTextMaxSize,
        /// for example 60 with a range of 10..40 gives 40. Unity reports the size its generator
        /// actually chose to fit the text into the rect.
        /// </summary>
        public int fontSizeUsedForBestFit => owner == null ? 0 : owner.resizeTextForBestFit ? Mathf.Clamp(owner.fontSize, owner.resizeTextMinSize, owner.resizeTextMaxSize) : owner.fontSize;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private TextAnchor m_Alignment;
        [SerializeField] private bool m_BestFit;
        [SerializeField] private int m_MinSize = 10;
        [SerializeField] private int m_MaxSize = 40;
        [SerializeField] private float m_LineSpacing = 1f;
        [NonSerialized] private TextGenerator generator;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get => m_Font; set => m_Font = value; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }
        public bool resizeTextForBestFit { get => m_BestFit; set => m_BestFit = value; }
        public int resizeTextMinSize { get => m_MinSize; set => m_MinSize = value; }
        public int resizeTextMaxSize { get => m_MaxSize; set => m_MaxSize = value; }
        public TextGenerator cachedTextGenerator => generator ?? (generator = new TextGenerator(this));
        /// <summary>
        /// The width is a guess of half the font size per character, with no font metrics, so
        /// "Play" at size 14 gives 4 * 14 * 0.5 = 28. Unity measures the font's glyphs.
        /// </summary>
        public float preferredWidth => m_Text.Length * m_FontSize * 0.5f;
        /// <summary>
        /// The height counts only '\n'-separated lines, with no word wrap, so "a\nb" at size 20
        /// with spacing 1 gives 40. Unity lays out the text with the font and the rect width.
        /// </summary>
        public float preferredHeight => m_FontSize * m_LineSpacing * m_Text.Split('\n').Length;
    }

    public class Image : MaskableGraphic
    {

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        [NonSerialized] private Sprite m_OverrideSprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Sprite overrideSprite { get => m_OverrideSprite ?? m_Sprite; set => m_OverrideSprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        public override void SetNativeSize()
        {
            Sprite s = overrideSprite;
            RectTransform rt = rectTransform;
            if (s == null || rt == null)
            {
                return;
            }
            // A fixed 100 stands where Unity divides by the canvas's referencePixelsPerUnit, which
            // is 100 by default. For example, a 64-pixel sprite at 32 pixels per unit becomes 200
            // wide.
            float scale = 100f / s.pixelsPerUnit;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(s.rect.width * scale, s.rect.height * scale);
        }
    }

    [Serializable]
    public struct SpriteState
    {
        [SerializeField] private Sprite m_HighlightedSprite;
        [SerializeField] private Sprite m_PressedSprite;

        public Sprite highlightedSprite { get => m_HighlightedSprite; set => m_HighlightedSprite = value; }
        public Sprite pressedSprite { get => m_PressedSprite; set => m_PressedSprite = value; }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private SpriteState m_SpriteState;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public SpriteState spriteState { get => m_SpriteState; set => m_SpriteState = value; }
        public Graphic targetGraphic { get => m_TargetGraphic ? m_TargetGraphic : GetComponent<Graphic>(); set => m_TargetGraphic = value; }
        public Image image { get => targetGraphic as Image; set => m_TargetGraphic = value; }

        // Interactable, and not inside a CanvasGroup that turns interaction off.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled)
                    {
                        continue;
                    }
                    if (!group.interactable)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// These four handlers are empty in this stub, so there is no selection state and no color
        /// tint, sprite swap or animation transition. In Unity they drive those changes.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick ?? (m_OnClick = new ButtonClickedEvent());
            set => m_OnClick = value;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set => Set(value);
        }

        private void Set(bool value)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            onValueChanged?.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }

    public class Slider : Selectable, IDragHandler
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        [SerializeField] private Direction m_Direction;
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();
        public SliderEvent onValueChanged { get => m_OnValueChanged ?? (m_OnValueChanged = new SliderEvent()); set => m_OnValueChanged = value; }

        public float minValue
        {
            get => m_MinValue;
            set
            {
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public virtual float value
        {
            get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value;
            set => Set(value);
        }

        public float normalizedValue
        {
            get => Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value);
            set => this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value);
        }

        private void Set(float input)
        {
            float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers)
            {
                v = Mathf.Round(v);
            }
            if (m_Value == v)
            {
                return;
            }
            m_Value = v;
            onValueChanged.Invoke(v);
        }

        public override void OnPointerDown(PointerEventData eventData) => UpdateDrag(eventData);

        public virtual void OnDrag(PointerEventData eventData) => UpdateDrag(eventData);

        private void UpdateDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable() || rectTransform == null)
            {
                return;
            }
            // The slider's own rect serves as the track here. Unity maps the pointer over the
            // handle's container rect, or the fill's container rect when there is no handle.
            Rect r = UIHit.ScreenRect(rectTransform);
            bool horizontal = m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft;
            float size = horizontal ? r.width : r.height;
            if (size <= 0f)
            {
                return;
            }
            float t = horizontal ? (eventData.position.x - r.xMin) / size : (eventData.position.y - r.yMin) / size;
            t = Mathf.Clamp01(t);
            if (m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom)
            {
                t = 1f - t;
            }
            normalizedValue = t;
        }

        private RectTransform rectTransform => transform as RectTransform;
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] private float m_Value;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged { get => m_OnValueChanged ?? (m_OnValueChanged = new ScrollEvent()); set => m_OnValueChanged = value; }

        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_Value == v)
                {
                    return;
                }
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private Scrollbar m_HorizontalScrollbar;
        public Scrollbar horizontalScrollbar { get => m_HorizontalScrollbar; set => m_HorizontalScrollbar = value; }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }

            public string text { get => m_Text; set => m_Text = value; }
        }

        [SerializeField] private Text m_CaptionText;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();
        public List<OptionData> options { get => m_Options ?? (m_Options = new List<OptionData>()); set => m_Options = value; }
        public DropdownEvent onValueChanged { get => m_OnValueChanged ?? (m_OnValueChanged = new DropdownEvent()); set => m_OnValueChanged = value; }

        public int value
        {
            get => m_Value;
            set
            {
                int v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (m_Value == v)
                {
                    return;
                }
                m_Value = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText != null)
            {
                m_CaptionText.text = m_Value >= 0 && m_Value < options.Count ? options[m_Value].text ?? "" : "";
            }
        }

        // Without a drop-down list on screen, a click picks the next option.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable() || options.Count == 0)
            {
                return;
            }
            value = (m_Value + 1) % options.Count;
        }
    }

    // Layout groups place their active children each frame (after LateUpdate-time changes show on the next pass):
    // children keep their own size (grid cells set it), are anchored to the group's top-left and laid out in order.
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] private RectOffset m_Padding = new RectOffset();
        [SerializeField] private TextAnchor m_ChildAlignment;

        public RectOffset padding { get => m_Padding ?? (m_Padding = new RectOffset()); set => m_Padding = value; }

        protected RectTransform rectTransform => transform as RectTransform;

        internal List<RectTransform> LayoutChildren()
        {
            var list = new List<RectTransform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i) is RectTransform rt && rt.gameObject.activeSelf)
                {
                    var element = rt.GetComponent<LayoutElement>();
                    if (element == null || !element.isActiveAndEnabled || !element.ignoreLayout)
                    {
                        list.Add(rt);
                    }
                }
            }
            return list;
        }

        // Fraction of free space before the content along x (0 left, 0.5 centre, 1 right) and along y (0 top .. 1 bottom).
        internal float AlignX => (int)m_ChildAlignment % 3 * 0.5f;
        internal float AlignY => (int)m_ChildAlignment / 3 * 0.5f;

        internal abstract void Layout();
        internal abstract Vector2 PreferredSize();

        internal static void Place(RectTransform child, float left, float top, float width, float height)
        {
            child.anchorMin = new Vector2(0f, 1f);
            child.anchorMax = new Vector2(0f, 1f);
            child.sizeDelta = new Vector2(width, height);
            Vector2 pivot = child.pivot;
            child.anchoredPosition = new Vector2(left + width * pivot.x, -(top + height * (1f - pivot.y)));
        }

        private void LateUpdate() => LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);

        protected virtual void OnEnable() => LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] private float m_Spacing;
        [SerializeField] private bool m_ChildForceExpandWidth = true;
        [SerializeField] private bool m_ChildForceExpandHeight = true;

        public float spacing { get => m_Spacing; set => m_Spacing = value; }

        internal abstract bool Vertical { get; }

        internal override Vector2 PreferredSize()
        {
            var children = LayoutChildren();
            float along = 0f;
            float across = 0f;
            foreach (var c in children)
            {
                Vector2 size = c.sizeDelta;
                along += Vertical ? size.y : size.x;
                across = Math.Max(across, Vertical ? size.x : size.y);
            }
            along += Math.Max(0, children.Count - 1) * m_Spacing;
            return Vertical
                ? new Vector2(across + padding.horizontal, along + padding.vertical)
                : new Vector2(along + padding.horizontal, across + padding.vertical);
        }

        internal override void Layout()
        {
            var children = LayoutChildren();
            if (children.Count == 0)
            {
                return;
            }
            Rect r = rectTransform.rect;
            float innerW = r.width - padding.horizontal;
            float innerH = r.height - padding.vertical;
            float total = 0f;
            foreach (var c in children)
            {
                total += Vertical ? c.sizeDelta.y : c.sizeDelta.x;
            }
            total += (children.Count - 1) * m_Spacing;
            float free = (Vertical ? innerH : innerW) - total;
            bool expand = Vertical ? m_ChildForceExpandHeight : m_ChildForceExpandWidth;
            float extra = expand && free > 0f ? free / children.Count : 0f;
            float cursor = expand && free > 0f ? 0f : free * (Vertical ? AlignY : AlignX);
            foreach (var c in children)
            {
                Vector2 size = c.sizeDelta;
                float slot = (Vertical ? size.y : size.x) + extra;
                if (Vertical)
                {
                    float inSlot = (slot - size.y) * AlignY;
                    float x = (innerW - size.x) * AlignX;
                    Place(c, padding.left + x, padding.top + cursor + inSlot, size.x, size.y);
                }
                else
                {
                    float inSlot = (slot - size.x) * AlignX;
                    float y = (innerH - size.y) * AlignY;
                    Place(c, padding.left + cursor + inSlot, padding.top + y, size.x, size.y);
                }
                cursor += slot + m_Spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override bool Vertical => false;
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override bool Vertical => true;
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Spacing;
        [SerializeField] private Constraint m_Constraint;
        [SerializeField] private int m_ConstraintCount = 2;

        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
        public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = Math.Max(1, value); }

        private int Columns(int count)
        {
            if (m_Constraint == Constraint.FixedColumnCount)
            {
                return m_ConstraintCount;
            }
            if (m_Constraint == Constraint.FixedRowCount)
            {
                return Math.Max(1, (count + m_ConstraintCount - 1) / m_ConstraintCount);
            }
            float width = rectTransform.rect.width - padding.horizontal;
            return Math.Max(1, (int)Math.Floor((width + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
        }

        internal override Vector2 PreferredSize()
        {
            int count = LayoutChildren().Count;
            int columns = Math.Max(1, Math.Min(Columns(count), Math.Max(1, count)));
            int rows = Math.Max(1, (count + columns - 1) / columns);
            return new Vector2(
                padding.horizontal + columns * m_CellSize.x + (columns - 1) * m_Spacing.x,
                padding.vertical + rows * m_CellSize.y + (rows - 1) * m_Spacing.y);
        }

        internal override void Layout()
        {
            var children = LayoutChildren();
            if (children.Count == 0)
            {
                return;
            }
            int columns = Columns(children.Count);
            int usedColumns = Math.Min(columns, children.Count);
            int rows = (children.Count + columns - 1) / columns;
            Rect r = rectTransform.rect;
            float blockW = usedColumns * m_CellSize.x + (usedColumns - 1) * m_Spacing.x;
            float blockH = rows * m_CellSize.y + (rows - 1) * m_Spacing.y;
            float startX = padding.left + (r.width - padding.horizontal - blockW) * AlignX;
            float startY = padding.top + (r.height - padding.vertical - blockH) * AlignY;
            for (int i = 0; i < children.Count; i++)
            {
                int col = i % columns;
                int row = i / columns;
                Place(children[i], startX + col * (m_CellSize.x + m_Spacing.x), startY + row * (m_CellSize.y + m_Spacing.y), m_CellSize.x, m_CellSize.y);
            }
        }
    }

    // Sizes its object to the preferred size of its layout group or Text.
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        [SerializeField] private FitMode m_HorizontalFit;
        [SerializeField] private FitMode m_VerticalFit;

        public FitMode horizontalFit { get => m_HorizontalFit; set => m_HorizontalFit = value; }

        internal void Fit()
        {
            if (!(transform is RectTransform rt) || (m_HorizontalFit == FitMode.Unconstrained && m_VerticalFit == FitMode.Unconstrained))
            {
                return;
            }
            Vector2 preferred;
            var group = GetComponent<LayoutGroup>();
            var text = GetComponent<Text>();
            if (group != null && group.isActiveAndEnabled)
            {
                preferred = group.PreferredSize();
            }
            else if (text != null)
            {
                preferred = new Vector2(text.preferredWidth, text.preferredHeight);
            }
            else
            {
                return;
            }
            Vector2 size = rt.sizeDelta;
            // In this stub, MinSize is given the preferred size too, where Unity's MinSize fits
            // the object to its minimum layout size.
            rt.sizeDelta = new Vector2(
                m_HorizontalFit == FitMode.Unconstrained ? size.x : preferred.x,
                m_VerticalFit == FitMode.Unconstrained ? size.y : preferred.y);
        }

        private void LateUpdate() => Fit();
    }

    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private bool m_IgnoreLayout;

        public bool ignoreLayout { get => m_IgnoreLayout; set => m_IgnoreLayout = value; }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Nothing is queued here; the layout is rebuilt at once. Unity only marks the layout and
        /// rebuilds it at the next canvas update.
        /// </summary>
        public static void MarkLayoutForRebuild(RectTransform rect) => ForceRebuildLayoutImmediate(rect);

        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null)
            {
                return;
            }
            // Only the root's own fitters and groups run here, so nested groups and fitters below
            // it are not rebuilt. Unity's immediate rebuild walks the whole subtree under the
            // layout root.
            foreach (var fitter in layoutRoot.GetComponents<ContentSizeFitter>())
            {
                fitter.Fit();
            }
            foreach (var group in layoutRoot.GetComponents<LayoutGroup>())
            {
                group.Layout();
            }
        }
    }

    // Clips raycasts of the graphics under it to its own rect.
    public class Mask : UIBehaviour
    {
    }

    public class RectMask2D : UIBehaviour { }

    public class GraphicRaycaster : BaseRaycaster
    {
        // Appends the graphics of this canvas under the pointer, topmost first.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isActiveAndEnabled)
            {
                return;
            }
            int sortingOrder = canvas.rootCanvas.sortingOrder;
            if (canvas.overrideSorting || canvas.isRootCanvas)
            {
                sortingOrder = canvas.sortingOrder;
            }
            var hits = new List<RaycastResult>();
            Collect(transform, eventData.position, canvas, sortingOrder, hits);
            for (int i = hits.Count - 1; i >= 0; i--)
            {
                resultAppendList.Add(hits[i]);
            }
        }

        private void Collect(Transform t, Vector2 point, Canvas canvas, int sortingOrder, List<RaycastResult> hits)
        {
            GameObject go = t.gameObject;
            if (!go.activeInHierarchy)
            {
                return;
            }
            if (t != transform && go.GetComponent<GraphicRaycaster>() != null && go.GetComponent<Canvas>() != null)
            {
                return;
            }
            if (!UIHit.BlocksRaycasts(t))
            {
                return;
            }
            foreach (var g in go.GetComponents<Graphic>())
            {
                if (g.isActiveAndEnabled && g.raycastTarget && g.rectTransform != null && UIHit.Contains(g.rectTransform, point, canvas))
                {
                    hits.Add(new RaycastResult
                    {
                        gameObject = go,
                        depth = hits.Count,
                        sortingOrder = sortingOrder,
                    });
                    break;
                }
            }
            for (int i = 0; i < t.childCount; i++)
            {
                Collect(t.GetChild(i), point, canvas, sortingOrder, hits);
            }
        }
    }

    // UI hit-testing over RectTransform rects: on screen-space canvases world units are screen pixels.
    internal static class UIHit
    {
        internal static Rect ScreenRect(RectTransform rt)
        {
            Rect world = rt.GetWorldRect();
            Canvas canvas = rt.GetComponentInParent<Canvas>();
            if (canvas == null || canvas.rootCanvas.renderMode != RenderMode.WorldSpace)
            {
                return world;
            }
            Camera cam = canvas.rootCanvas.worldCamera != null ? canvas.rootCanvas.worldCamera : Camera.main;
            Vector3 a = cam.WorldToScreenPoint(new Vector3(world.xMin, world.yMin, rt.position.z));
            Vector3 b = cam.WorldToScreenPoint(new Vector3(world.xMax, world.yMax, rt.position.z));
            return Rect.MinMaxRect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.x, b.x), Math.Max(a.y, b.y));
        }

        internal static bool Contains(RectTransform rt, Vector2 point, Canvas canvas)
        {
            Rect r = ScreenRect(rt);
            if (r.width <= 0f || r.height <= 0f || point.x < r.xMin || point.x > r.xMax || point.y < r.yMin || point.y > r.yMax)
            {
                return false;
            }
            for (Transform t = rt.parent; t != null; t = t.parent)
            {
                var mask = t.GetComponent<Mask>();
                var rectMask = t.GetComponent<RectMask2D>();
                bool clips = (mask != null && mask.isActiveAndEnabled) || (rectMask != null && rectMask.isActiveAndEnabled);
                if (clips && t is RectTransform mrt)
                {
                    Rect m = ScreenRect(mrt);
                    if (point.x < m.xMin || point.x > m.xMax || point.y < m.yMin || point.y > m.yMax)
                    {
                        return false;
                    }
                }
                if (t.GetComponent<Canvas>() == canvas)
                {
                    break;
                }
            }
            return true;
        }

        // False when a CanvasGroup on the object or above it turns raycast blocking off.
        internal static bool BlocksRaycasts(Transform t)
        {
            foreach (var group in t.GetComponents<CanvasGroup>())
            {
                if (group.enabled && !group.blocksRaycasts)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect
    {
    }

    public class Outline : Shadow { }
}

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        [SerializeField] private int m_Left;
        [SerializeField] private int m_Right;
        [SerializeField] private int m_Top;
        [SerializeField] private int m_Bottom;

        public RectOffset() { }

        public int left { get => m_Left; set => m_Left = value; }
        public int top { get => m_Top; set => m_Top = value; }
        public int horizontal => m_Left + m_Right;
        public int vertical => m_Top + m_Bottom;
    }
}

namespace UnityEngine.Video
{
    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2 }

    public sealed class VideoClip : Object
    {
        [SerializeField] private double m_Length = 1.0;

        private VideoClip() { }

        public double length { get => m_Length; private set => m_Length = value; }
    }

    // Plays in real time: time advances while playing; at the clip's end loopPointReached fires and
    // the player wraps to the start when looping, else stops at the end.
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        [SerializeField] private VideoClip m_Clip;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private bool m_Looping;
        [SerializeField] private float m_PlaybackSpeed = 1f;
        [SerializeField] private VideoAudioOutputMode m_AudioOutputMode = VideoAudioOutputMode.Direct;
        [NonSerialized] private bool playing;
        [NonSerialized] private bool autoPlayPending;
        [NonSerialized] private double playTime;

        public event EventHandler loopPointReached;
        public event EventHandler started;

        public VideoClip clip { get => m_Clip; set => m_Clip = value; }
        public VideoAudioOutputMode audioOutputMode { get => m_AudioOutputMode; set => m_AudioOutputMode = value; }
        public double length => m_Clip != null ? m_Clip.length : 0.0;

        public double time
        {
            get => playTime;
            set => playTime = Math.Max(0.0, Math.Min(value, length));
        }

        public void Play()
        {
            autoPlayPending = false;
            if (m_Clip == null)
            {
                return;
            }
            if (!playing)
            {
                // started fires synchronously inside Play in this stub. Unity raises it once
                // playback actually begins after the clip has been prepared.
                started?.Invoke(this);
            }
            playing = true;
        }

        public void Stop()
        {
            autoPlayPending = false;
            playing = false;
            playTime = 0.0;
        }

        /// <summary>
        /// Both methods are empty, so no audio track is played or routed to an AudioSource in this
        /// stub.
        /// </summary>
        public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }

        private void OnEnable()
        {
            autoPlayPending = m_PlayOnAwake;
        }

        private void OnDisable()
        {
            playing = false;
            playTime = 0.0;
        }

        private void Update()
        {
            if (autoPlayPending && m_Clip != null)
            {
                Play();
            }
            if (!playing || m_Clip == null)
            {
                return;
            }
            playTime += Time.unscaledDeltaTime * m_PlaybackSpeed;
            if (playTime < m_Clip.length)
            {
                return;
            }
            if (m_Looping && m_Clip.length > 0.0)
            {
                playTime %= m_Clip.length;
            }
            else
            {
                playTime = m_Clip.length;
                playing = false;
            }
            loopPointReached?.Invoke(this);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        /// <summary>
        /// This method sends nothing and returns Ok for any name and data. Unity's analytics checks
        /// the event and can return other results such as NotInitialized or TooManyItems.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) => AnalyticsResult.Ok;
    }
}
