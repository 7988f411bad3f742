// Stand-in for UnityEngine core: object model, GameObject/Component/Transform, coroutine yields, Time, Input, Debug, Application, Screen, PlayerPrefs, Resources, LayerMask.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
namespace UnityEngine
{
    // ---------------- attributes ----------------
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class SerializeField : Attribute { }
    /// <summary>
    /// The constructor arguments of these attributes are dropped and no fields keep them. In Unity,
    /// HeaderAttribute exposes header, SpaceAttribute height, RangeAttribute min and max,
    /// TextAreaAttribute minLines and maxLines, and TooltipAttribute tooltip. Code that reads those
    /// values through reflection finds nothing here.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class CreateAssetMenuAttribute : Attribute { public string fileName; public string menuName; public int order; }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }

    // ---------------- object model ----------------
    public class Object
    {
        // private fields behind ref properties, so that reflection over a game component's fields doesn't see them
        private int instanceIdField;
        internal ref int instanceId => ref instanceIdField;
        private bool destroyedField;
        internal ref bool destroyed => ref destroyedField;
        private string objectName;

        public Object()
        {
            instanceId = Engine.NextId();
        }

        public string name
        {
            get
            {
                if (this is Component c && c.go != null)
                {
                    return c.go.objectName;
                }
                return objectName;
            }
            set
            {
                if (this is Component c && c.go != null)
                {
                    c.go.objectName = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public int GetInstanceID() => instanceId;

        internal static bool Alive(Object o) => !(o is null) && !o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            if (x is null || y is null)
            {
                return !Alive(x) && !Alive(y);
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => Alive(exists);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => instanceId;
        public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

        internal Object CloneRaw()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = Engine.NextId();
            copy.destroyed = false;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)EngineClone.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineClone.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)EngineClone.Instantiate(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)EngineClone.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)EngineClone.Instantiate(original, parent, true, position, rotation);
        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);
        public static T FindObjectOfType<T>() where T : Object => (T)Engine.FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T), false).ConvertAll(o => (T)o).ToArray();
    }

    public class Component : Object
    {
        private GameObject goField;
        internal ref GameObject go => ref goField;
        private bool awokenField;
        internal ref bool awoken => ref awokenField;
        private bool onEnabledField;
        internal ref bool onEnabled => ref onEnabledField;
        private bool startedField;
        internal ref bool started => ref startedField;
        private bool startQueuedField;
        internal ref bool startQueued => ref startQueuedField;
        private Action updateFnField;
        internal ref Action updateFn => ref updateFnField;
        private Action lateUpdateFnField;
        internal ref Action lateUpdateFn => ref lateUpdateFnField;
        private Action fixedUpdateFnField;
        internal ref Action fixedUpdateFn => ref fixedUpdateFnField;

        public GameObject gameObject => go;
        public Transform transform => go != null ? go.tr : this as Transform;
        public string tag { get => go != null ? go.tag : null; set { if (go != null) go.tag = value; } }
        public bool CompareTag(string tag) => go != null && go.CompareTag(tag);
        public T GetComponent<T>() => go != null ? go.GetComponent<T>() : default;

        public T GetComponentInChildren<T>() => go != null ? go.GetComponentInChildren<T>() : default;
        public T GetComponentInChildren<T>(bool includeInactive) => go != null ? go.GetComponentInChildren<T>(includeInactive) : default;
        public T GetComponentInParent<T>() => go != null ? go.GetComponentInParent<T>() : default;
        public T[] GetComponents<T>() => go != null ? go.GetComponents<T>() : new T[0];
        public T[] GetComponentsInChildren<T>() => go != null ? go.GetComponentsInChildren<T>() : new T[0];
    }

    public class Behaviour : Component
    {
        private bool enabledSelfField = true;
        internal ref bool enabledSelf => ref enabledSelfField;

        public bool enabled
        {
            get => enabledSelf;
            set => Engine.SetEnabled(this, value);
        }

        public bool isActiveAndEnabled => enabledSelf && go != null && go.live && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineCoroutines.Start(this, routine);
        public Coroutine StartCoroutine(string methodName) => EngineCoroutines.StartByName(this, methodName);
        public void StopCoroutine(Coroutine routine) => EngineCoroutines.Stop(routine);
        public void StopAllCoroutines() => EngineCoroutines.StopAll(this);
        public void Invoke(string methodName, float time) => EngineCoroutines.Invoke(this, methodName, time);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Engine.AwakeScriptable(so);
            return so;
        }
    }

    public sealed class GameObject : Object
    {
        internal Transform tr;
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeSelfField = true;
        internal string tagField = "Untagged";
        internal int layerField;
        internal bool live;
        internal bool asset;
        internal int sceneHandle;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            Engine.InitGameObject(this, name, false);
            Engine.MakeLive(this);
        }

        internal GameObject(string name, bool rect)
        {
            Engine.InitGameObject(this, name, rect);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = tr; t != null; t = t.parentT)
                {
                    if (!t.go.activeSelfField)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value) => Engine.SetActive(this, value);
        public string tag { get => tagField; set => tagField = value; }
        public int layer { get => layerField; set => layerField = value; }
        public bool CompareTag(string tag) => tagField == tag;

        public T GetComponent<T>()
        {
            foreach (var c in comps)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in comps)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in comps)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var list = new List<Component>();
            Engine.CollectInChildren(this, typeof(T), includeInactive, list, true);
            return list.Count > 0 ? (T)(object)list[0] : default;
        }

        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.parentT)
            {
                if (t.go.activeInHierarchy || !live)
                {
                    var c = t.go.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<Component>();
            Engine.CollectInChildren(this, typeof(T), includeInactive, list, false);
            var result = new T[list.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (T)(object)list[i];
            }
            return result;
        }

        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            Engine.CollectInChildren(this, type, includeInactive, list, false);
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));
        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);
        public static GameObject Find(string name) => Engine.FindGameObject(name);
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPos;
        internal Quaternion localRot = new Quaternion(0, 0, 0, 1);
        internal Vector3 localScl = new Vector3(1, 1, 1);
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        internal virtual Vector3 GetLocalPosition() => localPos;
        internal virtual void SetLocalPosition(Vector3 v) => localPos = v;

        public Vector3 localPosition { get => GetLocalPosition(); set => SetLocalPosition(value); }

        public Vector3 position
        {
            get => parentT == null ? GetLocalPosition() : parentT.TransformPoint(GetLocalPosition());
            set => SetLocalPosition(parentT == null ? value : parentT.InverseTransformPoint(value));
        }

        public Quaternion localRotation { get => localRot; set => localRot = value; }

        public Quaternion rotation
        {
            get => parentT == null ? localRot : TMath.Mul(parentT.rotation, localRot);
            set => localRot = parentT == null ? value : TMath.Mul(TMath.Inverse(parentT.rotation), value);
        }

        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 lossyScale => parentT == null ? localScl : TMath.Scale(parentT.lossyScale, localScl);
        public Vector3 right { get => TMath.Rotate(rotation, new Vector3(1, 0, 0)); set => rotation = Quaternion.FromToRotation(new Vector3(1, 0, 0), value); }
        public Vector3 up { get => TMath.Rotate(rotation, new Vector3(0, 1, 0)); set => rotation = Quaternion.FromToRotation(new Vector3(0, 1, 0), value); }
        public Transform parent { get => parentT; set => SetParent(value, true); }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.parentT != null)
                {
                    t = t.parentT;
                }
                return t;
            }
        }

        public int childCount => children.Count;
        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform parent, bool worldPositionStays) => Engine.SetParent(this, parent, worldPositionStays);
        public Transform GetChild(int index) => children[index];

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (var c in t.children)
                {
                    if (c.go.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public int GetSiblingIndex() => parentT != null ? parentT.children.IndexOf(this) : Engine.RootIndex(go);
        public void SetSiblingIndex(int index) => Engine.SetSiblingIndex(this, index);
        public void SetAsFirstSibling() => Engine.SetSiblingIndex(this, 0);
        public void SetAsLastSibling() => Engine.SetSiblingIndex(this, int.MaxValue);
        public void Translate(Vector3 translation) => position = TMath.Add(position, TMath.Rotate(rotation, translation));

        public Vector3 TransformPoint(Vector3 position)
        {
            var p = TMath.Add(GetLocalPosition(), TMath.Rotate(localRot, TMath.Scale(localScl, position)));
            return parentT == null ? p : parentT.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var p = parentT == null ? position : parentT.InverseTransformPoint(position);
            p = TMath.Rotate(TMath.Inverse(localRot), TMath.Sub(p, GetLocalPosition()));
            return TMath.Divide(p, localScl);
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 anchored;
        internal float localZ;
        internal Vector2 size = new Vector2(100, 100);
        internal Vector2 aMin = new Vector2(0.5f, 0.5f);
        internal Vector2 aMax = new Vector2(0.5f, 0.5f);
        internal Vector2 pivotF = new Vector2(0.5f, 0.5f);

        public RectTransform() { }

        private Vector2 AnchorReference()
        {
            if (!(parentT is RectTransform p))
            {
                return default;
            }
            var r = p.rect;
            return new Vector2(
                r.x + r.width * (aMin.x + (aMax.x - aMin.x) * pivotF.x),
                r.y + r.height * (aMin.y + (aMax.y - aMin.y) * pivotF.y));
        }

        // A root canvas in screen space covers the current screen, as in Unity.
        private bool FillsScreen => parentT == null && GetComponent<Canvas>() is Canvas c && c.renderMode != RenderMode.WorldSpace;

        internal override Vector3 GetLocalPosition()
        {
            if (FillsScreen)
            {
                return new Vector3(Screen.width * pivotF.x, Screen.height * pivotF.y, localZ);
            }
            var a = AnchorReference();
            return new Vector3(a.x + anchored.x, a.y + anchored.y, localZ);
        }

        internal override void SetLocalPosition(Vector3 v)
        {
            var a = AnchorReference();
            anchored = new Vector2(v.x - a.x, v.y - a.y);
            localZ = v.z;
        }

        public Vector2 anchoredPosition { get => anchored; set => anchored = value; }
        public Vector2 sizeDelta { get => size; set => size = value; }
        public Vector2 anchorMin { get => aMin; set => aMin = value; }
        public Vector2 anchorMax { get => aMax; set => aMax = value; }
        public Vector2 pivot { get => pivotF; set => pivotF = value; }

        public Vector2 offsetMin
        {
            get => new Vector2(anchored.x - size.x * pivotF.x, anchored.y - size.y * pivotF.y);
            set
            {
                var max = offsetMax;
                size = new Vector2(max.x - value.x, max.y - value.y);
                anchored = new Vector2(value.x + size.x * pivotF.x, value.y + size.y * pivotF.y);
            }
        }

        public Vector2 offsetMax
        {
            get => new Vector2(anchored.x + size.x * (1 - pivotF.x), anchored.y + size.y * (1 - pivotF.y));
            set
            {
                var min = offsetMin;
                size = new Vector2(value.x - min.x, value.y - min.y);
                anchored = new Vector2(min.x + size.x * pivotF.x, min.y + size.y * pivotF.y);
            }
        }

        public Rect rect
        {
            get
            {
                if (FillsScreen)
                {
                    return new Rect(-pivotF.x * Screen.width, -pivotF.y * Screen.height, Screen.width, Screen.height);
                }
                float pw = 0, ph = 0;
                if (parentT is RectTransform p)
                {
                    var pr = p.rect;
                    pw = pr.width;
                    ph = pr.height;
                }
                float w = pw * (aMax.x - aMin.x) + size.x;
                float h = ph * (aMax.y - aMin.y) + size.y;
                return new Rect(-pivotF.x * w, -pivotF.y * h, w, h);
            }
        }

        // World-space rectangle of this RectTransform (for a Screen Space Overlay canvas: screen pixels).
        public Rect GetWorldRect()
        {
            var r = rect;
            var a = TransformPoint(new Vector3(r.x, r.y, 0));
            var b = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0));
            return new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            var s = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(s.x, s.y);
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Canvas canvas = rect.GetComponentInParent<Canvas>();
            if (canvas == null || canvas.rootCanvas.renderMode != RenderMode.WorldSpace)
            {
                cam = null;
            }
            var world = cam == null ? new Vector3(screenPoint.x, screenPoint.y, 0) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
            var local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            // This always returns true. Unless the root canvas is in world space, it drops the
            // camera and uses the screen point as a world point. Unity returns false when the
            // screen ray misses the rectangle's plane.
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var p);
            var r = rect.rect;
            return p.x >= r.x && p.x <= r.x + r.width && p.y >= r.y && p.y <= r.y + r.height;
        }
    }

    internal static class TMath
    {
        internal static Vector3 Add(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        internal static Vector3 Sub(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        internal static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        internal static Quaternion Normalize(Quaternion q)
        {
            float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            if (m < 1e-6f)
            {
                return new Quaternion(0, 0, 0, 1);
            }
            return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }

        internal static bool IsIdentity(Quaternion q) => q.x == 0 && q.y == 0 && q.z == 0 && (q.w == 1 || q.w == 0);

        internal static Quaternion Mul(Quaternion a, Quaternion b)
        {
            a = Normalize(a);
            b = Normalize(b);
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        internal static Quaternion Inverse(Quaternion q)
        {
            q = Normalize(q);
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        internal static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            if (IsIdentity(q))
            {
                return v;
            }
            q = Normalize(q);
            float tx = 2 * (q.y * v.z - q.z * v.y);
            float ty = 2 * (q.z * v.x - q.x * v.z);
            float tz = 2 * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + (q.y * tz - q.z * ty),
                v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }
    }

    // ---------------- coroutines ----------------
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, stepping, nested;
        internal int waitKind, waitFrame, waitMark;
        internal double waitUntil;
        internal object waitObj;
        internal Coroutine child;
        internal List<Coroutine> waiters;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly double until;
        public WaitForSecondsRealtime(float time)
        {
            until = Engine.realtime + time;
        }

        public override bool keepWaiting => Engine.realtime < until - 1e-6;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal bool done;
        internal float progressValue;
        internal bool allowActivation = true;

        public bool isDone => done;
        public bool allowSceneActivation { get => allowActivation; set => allowActivation = value; }
    }

    // ---------------- engine services ----------------
    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime => Engine.timeScale * Engine.FrameStep;
        public static float unscaledDeltaTime => Engine.FrameStep;
        public static float unscaledTime => (float)Engine.unscaledTime;
        public static float timeScale { get => Engine.timeScale; set => Engine.timeScale = value < 0 ? 0 : value; }
        public static float realtimeSinceStartup => (float)Engine.realtime;
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition => new Vector3(EngineInput.mouseX, EngineInput.mouseY, 0);
        public static bool GetKey(KeyCode key) => EngineInput.held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => EngineInput.down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => EngineInput.up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// Only the "Mouse ScrollWheel" axis has a value, and every other name, defined or not,
        /// gives 0. Unity reads the configured axes and throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? EngineInput.scroll : 0f;
        public static bool anyKey => EngineInput.held.Count > 0;
        public static bool anyKeyDown => EngineInput.down.Count > 0;
        public static Vector2 mouseScrollDelta => new Vector2(0f, EngineInput.scroll);
        /// <summary>
        /// Touch is never reported: touchCount is fixed at 0 and touchSupported at false, and
        /// GetTouch returns a zeroed Touch for any index, where Unity throws for an index past the
        /// active touches.
        /// </summary>
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => default;
        public static bool touchSupported => false;
    }

    internal static class EngineInput
    {
        internal static float mouseX, mouseY, scroll, pendingScroll;
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        internal static readonly List<(KeyCode key, bool press)> pending = new List<(KeyCode, bool)>();
        internal static readonly HashSet<KeyCode> autoRelease = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> releaseNext = new HashSet<KeyCode>();

        internal static void Reset()
        {
            mouseX = Screen.width / 2f;
            mouseY = Screen.height / 2f;
            scroll = pendingScroll = 0f;
            held.Clear();
            down.Clear();
            up.Clear();
            pending.Clear();
            autoRelease.Clear();
            releaseNext.Clear();
        }

        // Sets this frame's edges from the queued presses and releases; a key gets at most one edge a frame.
        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            scroll = pendingScroll;
            pendingScroll = 0f;
            foreach (var k in releaseNext)
            {
                if (held.Remove(k))
                {
                    up.Add(k);
                }
            }
            releaseNext.Clear();
            var queued = pending.ToArray();
            pending.Clear();
            foreach (var (key, press) in queued)
            {
                if (up.Contains(key) || down.Contains(key))
                {
                    pending.Add((key, press));
                }
                else if (press)
                {
                    if (held.Add(key))
                    {
                        down.Add(key);
                    }
                }
                else if (held.Remove(key))
                {
                    up.Add(key);
                }
            }
            foreach (var k in down)
            {
                if (autoRelease.Remove(k))
                {
                    releaseNext.Add(k);
                }
            }
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift = 304, RightShift = 303, LeftControl = 306, RightControl = 305, LeftAlt = 308, RightAlt = 307,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to EngineHost.Write as plain text, with a "[warning] " or "[error] " prefix
        /// for the other two levels, instead of to Unity's log.
        /// </summary>
        public static void Log(object message) => EngineHost.Write(Text(message));
        public static void LogWarning(object message) => EngineHost.Write("[warning] " + Text(message));
        public static void LogError(object message) => EngineHost.Write("[error] " + Text(message));
        public static void LogException(Exception exception) => Engine.LogException(exception);
        private static string Text(object message) => message == null ? "Null" : message.ToString();
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Both drawing methods have empty bodies, so nothing is drawn and setting color only
        /// stores it.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed at "1.0.0" rather than the project's configured version, as in Unity.
        /// </summary>
        public static string version => "1.0.0";
        public static string persistentDataPath => EngineHost.DataDir;
        public static string dataPath => EngineHost.AssetsDir;
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() => Engine.Quit();
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        internal static int w = 1920, h = 1080;

        internal static void Reset()
        {
            w = 1920;
            h = 1080;
        }

        public static int width => w;
        public static int height => h;

        /// <summary>
        /// A fixed list of three 60 Hz modes, rebuilt on each read, instead of the display's
        /// supported modes as in Unity. SetResolution below can still set a size that is not on
        /// this list.
        /// </summary>
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };

        /// <summary>
        /// The fullscreen argument is ignored, and the new size shows at once in Screen.width and
        /// height. Through them it also affects screen-filling canvases and the mouse centring in
        /// EngineInput.Reset.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            w = width;
            h = height;
        }
    }

    public static class QualitySettings
    {
        internal static int level = 5;
        /// <summary>
        /// Fixed level names, not the project's quality levels as in Unity. SetQualityLevel clamps
        /// any index into 0 to 5, so 9 gives 5 and -2 gives 0, and it ignores
        /// applyExpensiveChanges.
        /// </summary>
        private static readonly string[] qualityNames = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static string[] names => (string[])qualityNames.Clone();
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = Math.Max(0, Math.Min(qualityNames.Length - 1, index));
        public static int vSyncCount { get; set; }
    }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    public static class SystemInfo
    {
        /// <summary>
        /// Always Desktop, whatever machine runs the code, where Unity reports the actual device.
        /// </summary>
        public static DeviceType deviceType => DeviceType.Desktop;
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string file;

        /// <summary>
        /// Unity keeps prefs in a platform store, but this stub reads PlayerPrefs.json from the
        /// given directory. Strings, whole numbers and {"float": x} objects become string, int and
        /// float values, and a file that fails to parse only logs a warning.
        /// </summary>
        internal static void Load(string dataDir)
        {
            values.Clear();
            file = Path.Combine(dataDir, "PlayerPrefs.json");
            if (!File.Exists(file))
            {
                return;
            }
            try
            {
                using var doc = JsonDocument.Parse(File.ReadAllText(file));
                foreach (var p in doc.RootElement.EnumerateObject())
                {
                    var v = p.Value;
                    if (v.ValueKind == JsonValueKind.String)
                    {
                        values[p.Name] = v.GetString();
                    }
                    else if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("float", out var f))
                    {
                        values[p.Name] = f.GetSingle();
                    }
                    else if (v.ValueKind == JsonValueKind.Number)
                    {
                        values[p.Name] = v.GetInt32();
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: cannot read " + file + ": " + e.Message);
            }
        }

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            Save();
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetFloat(string key, float value)
        {
            values[key] = value;
            Save();
        }

        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static void SetString(string key, string value)
        {
            values[key] = value ?? "";
            Save();
        }

        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        /// <summary>
        /// Unity writes to disk on Save or on quit, but here every SetInt, SetFloat, SetString and
        /// DeleteAll calls this at once and rewrites the whole file. Before Load has set the path,
        /// nothing is written.
        /// </summary>
        public static void Save()
        {
            if (file == null)
            {
                return;
            }
            using var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (var kv in values)
                {
                    switch (kv.Value)
                    {
                        case int i: w.WriteNumber(kv.Key, i); break;
                        case float f: w.WritePropertyName(kv.Key); w.WriteStartObject(); w.WriteNumber("float", f); w.WriteEndObject(); break;
                        case string s: w.WriteString(kv.Key, s); break;
                    }
                }
                w.WriteEndObject();
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, stream.ToArray());
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => SceneLoader.LoadAsset("Resources/" + path);
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            return SceneLoader.AsType(Load(path), systemTypeInstance);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = SceneLoader.LoadAll("Resources/" + path, typeof(T));
            var result = new T[found.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (T)found[i];
            }
            return result;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        /// <summary>
        /// Empty body: the texture, hotspot and mode are ignored, and visible above is only stored.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public struct LayerMask
    {
        [SerializeField] private int m_Mask;

        /// <summary>
        /// Layer names are fixed in this table rather than read from project settings as in Unity,
        /// and indices 3, 6 and 7 are unnamed. So NameToLayer("Zombie") gives 10 and
        /// GetMask("Zombie", "Human") gives 1&lt;&lt;10 | 1&lt;&lt;11 = 3072. A name not listed
        /// gives -1 and adds nothing to a mask.
        /// </summary>
        private static readonly string[] layerNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "ObstacleWall", "ObstacleLevelObject", "Zombie", "Human",
        };

        public int value { get => m_Mask; set => m_Mask = value; }

        public static int NameToLayer(string layerName)
        {
            if (layerName == null)
            {
                return -1;
            }
            return Array.IndexOf(layerNames, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0)
                {
                    mask |= 1 << l;
                }
            }
            return mask;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
    }
}
