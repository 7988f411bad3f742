// Stand-in for UnityEngine's 2D physics (colliders, Rigidbody2D, Physics2D queries, trigger messages) and for Canvas/CanvasGroup.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Mimics Unity's 2D physics with every collider reduced to a world-space axis-aligned box.
    /// Colliders and rigidbodies add themselves to static lists when enabled, and queries such as
    /// linecasts, raycasts, box casts and overlaps scan those lists. On each fixed step, the stub
    /// moves bodies by their stored velocity, then compares the current trigger overlaps with the
    /// previous step's pairs and sends enter, stay and exit messages by reflection. Canvas and
    /// CanvasGroup only store their settings.
    /// </summary>
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;
        [NonSerialized] private int cacheFrame = -1;
        [NonSerialized] private Physics2D.Shape cacheShape;
        [NonSerialized] private Vector3 cachePos;
        [NonSerialized] private Quaternion cacheRot;
        [NonSerialized] private Vector3 cacheScale;
        [NonSerialized] private Transform cacheParent;

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set { m_Offset = value; cacheFrame = -1; } }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public Bounds bounds => Physics2D.ShapeOf(this).Bounds;

        internal virtual Physics2D.Shape WorldShape() => Physics2D.Shape.Box(transform.position, Vector2.zero);

        internal void Invalidate() => cacheFrame = -1;

        // The world shape, reused within a frame while the collider's own transform and parent stay the same.
        internal Physics2D.Shape CachedShape()
        {
            Transform t = go.tr;
            Vector3 pos = t is RectTransform ? t.localPosition : t.localPos;
            Quaternion rot = t.localRot;
            Vector3 scale = t.localScl;
            Transform parent = t.parentT;
            if (cacheFrame == Engine.frameCount && pos.Equals(cachePos) && rot.Equals(cacheRot) && scale.Equals(cacheScale) && ReferenceEquals(parent, cacheParent))
            {
                return cacheShape;
            }
            cacheShape = WorldShape();
            cacheFrame = Engine.frameCount;
            cachePos = pos;
            cacheRot = rot;
            cacheScale = scale;
            cacheParent = parent;
            return cacheShape;
        }

        private void OnEnable() => Physics2D.Register(this);
        private void OnDisable() => Physics2D.Unregister(this);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size { get => m_Size; set { m_Size = value; Invalidate(); } }

        /// <summary>
        /// A rotated transform turns the box into the axis-aligned box around its four transformed
        /// corners, so it is larger than the real one. Unity keeps the box oriented, so contacts
        /// and query hits near the corners of a rotated box differ from Unity.
        /// </summary>
        internal override Physics2D.Shape WorldShape()
        {
            Transform t = transform;
            Vector2 half = m_Size * 0.5f;
            Vector2 o = offset;
            Vector3 a = t.TransformPoint(new Vector3(o.x - half.x, o.y - half.y, 0f));
            Vector3 b = t.TransformPoint(new Vector3(o.x + half.x, o.y - half.y, 0f));
            Vector3 c = t.TransformPoint(new Vector3(o.x + half.x, o.y + half.y, 0f));
            Vector3 d = t.TransformPoint(new Vector3(o.x - half.x, o.y + half.y, 0f));
            return Physics2D.Shape.FromPoints(new Vector2[] { a, b, c, d });
        }
    }

    public sealed class Rigidbody2D : Component
    {
        // Unity applies a Force over one fixed step of its default length.
        private const float ForceStep = 0.02f;

        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_LinearDrag;
        [SerializeField] private bool m_Simulated = true;
        [NonSerialized] private Vector2 m_Velocity;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            float scale = mode == ForceMode2D.Impulse ? 1f / m_Mass : ForceStep / m_Mass;
            m_Velocity += force * scale;
        }

        /// <summary>
        /// Moves the body only by its velocity, with linear drag for Dynamic bodies. There is no
        /// gravity and no collision response, unlike Unity, where a Dynamic body falls under
        /// gravity and is pushed out of other colliders.
        /// </summary>
        internal void Step(float dt)
        {
            if (!m_Simulated || m_BodyType == RigidbodyType2D.Static)
            {
                m_Velocity = Vector2.zero;
                return;
            }
            if (m_Velocity.sqrMagnitude == 0f)
            {
                return;
            }
            if (m_BodyType == RigidbodyType2D.Dynamic)
            {
                m_Velocity *= 1f / (1f + dt * m_LinearDrag);
            }
            position += m_Velocity * dt;
            if (m_Velocity.sqrMagnitude < 1E-08f)
            {
                m_Velocity = Vector2.zero;
            }
        }

        private void OnEnable() => Physics2D.Register(this);
        private void OnDisable() => Physics2D.Unregister(this);
    }

    public struct RaycastHit2D
    {
        private Collider2D m_Collider;
        private float m_Distance;

        internal RaycastHit2D(Collider2D collider, float distance)
        {
            m_Collider = collider;
            m_Distance = distance;
        }

        public Collider2D collider => m_Collider;
        public float distance { get => m_Distance; set => m_Distance = value; }
    }

    public class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        private static readonly List<Collider2D> colliders = new List<Collider2D>();
        private static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        private static Dictionary<(Collider2D, Collider2D), bool> touching = new Dictionary<(Collider2D, Collider2D), bool>();
        private static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;

        static Physics2D()
        {
            EngineHost.FixedStep += Step;
            EngineHost.Resetting += () =>
            {
                colliders.Clear();
                bodies.Clear();
                touching.Clear();
            };
        }

        internal static void Register(Collider2D c)
        {
            if (!colliders.Contains(c))
            {
                colliders.Add(c);
            }
        }

        internal static void Unregister(Collider2D c) => colliders.Remove(c);

        internal static void Register(Rigidbody2D b)
        {
            if (!bodies.Contains(b))
            {
                bodies.Add(b);
            }
        }

        internal static void Unregister(Rigidbody2D b) => bodies.Remove(b);

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            Vector2 delta = end - start;
            float length = delta.magnitude;
            var hits = Cast(start, length > 0f ? delta / length : Vector2.zero, length, Vector2.zero, layerMask);
            return hits.Count > 0 ? hits[0] : default;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, Mathf.Infinity, DefaultRaycastLayers);

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, direction.normalized, distance, Vector2.zero, layerMask).ToArray();

        /// <summary>
        /// The angle only widens an axis-aligned box, through BoxExtents. For example, size (2, 0)
        /// at 45 degrees sweeps extents of about (0.707, 0.707), a square, where Unity sweeps a
        /// rotated thin box.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            var hits = Cast(origin, direction.normalized, distance, BoxExtents(size, angle), layerMask);
            return hits.Count > 0 ? hits[0] : default;
        }

        /// <summary>
        /// As with BoxCast, a nonzero angle tests the enclosing axis-aligned box, so this can
        /// report overlaps that Unity's rotated box would miss.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            var found = Overlap(Shape.Box(point, BoxExtents(size, angle)), layerMask);
            return found.Count > 0 ? found[0] : null;
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            var found = Overlap(Shape.Box(point, Vector2.zero), layerMask);
            return found.Count > 0 ? found[0] : null;
        }

        private static Vector2 BoxExtents(Vector2 size, float angle)
        {
            float rad = angle * Mathf.Deg2Rad;
            float c = Math.Abs((float)Math.Cos(rad));
            float s = Math.Abs((float)Math.Sin(rad));
            float hx = Math.Abs(size.x) * 0.5f;
            float hy = Math.Abs(size.y) * 0.5f;
            return new Vector2(hx * c + hy * s, hx * s + hy * c);
        }

        private static bool Usable(Collider2D c, int layerMask)
        {
            if (c.destroyed || c.go == null || ((1 << c.go.layerField) & layerMask) == 0 || (c.isTrigger && !queriesHitTriggers))
            {
                return false;
            }
            return c.isActiveAndEnabled;
        }

        private static List<Collider2D> Overlap(Shape query, int layerMask)
        {
            var result = new List<Collider2D>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D c = colliders[i];
                if (Usable(c, layerMask) && ShapeOf(c).Overlaps(query))
                {
                    result.Add(c);
                }
            }
            if (result.Count > 1)
            {
                result.Sort((a, b) => (ShapeOf(a).center - query.center).sqrMagnitude.CompareTo((ShapeOf(b).center - query.center).sqrMagnitude));
            }
            return result;
        }

        // Sweeps a point (extents zero) or an axis-aligned box of the given half extents from origin along dir.
        private static List<RaycastHit2D> Cast(Vector2 origin, Vector2 dir, float distance, Vector2 extents, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            bool pointQuery = dir.sqrMagnitude == 0f;
            bool bounded = !float.IsInfinity(distance);
            Vector2 end = bounded ? origin + dir * distance : origin;
            Vector2 lo = Vector2.Min(origin, end) - extents;
            Vector2 hi = Vector2.Max(origin, end) + extents;
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D c = colliders[i];
                if (c.destroyed || c.go == null || ((1 << c.go.layerField) & layerMask) == 0 || (c.isTrigger && !queriesHitTriggers))
                {
                    continue;
                }
                Shape s = ShapeOf(c);
                if ((bounded || pointQuery) && (s.center.x + s.half.x < lo.x || s.center.x - s.half.x > hi.x || s.center.y + s.half.y < lo.y || s.center.y - s.half.y > hi.y))
                {
                    continue;
                }
                if (!c.isActiveAndEnabled)
                {
                    continue;
                }
                Shape grown = s.Grow(extents);
                if (grown.Contains(origin))
                {
                    if (queriesStartInColliders)
                    {
                        hits.Add(new RaycastHit2D(c, 0f));
                    }
                    continue;
                }
                if (pointQuery)
                {
                    continue;
                }
                if (grown.Ray(origin, dir, distance, out float t))
                {
                    hits.Add(new RaycastHit2D(c, t));
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // ---------- simulation and triggers ----------

        internal static Shape ShapeOf(Collider2D c) => c.CachedShape();

        private static void Step()
        {
            float dt = Time.deltaTime;
            if (dt > 0f)
            {
                foreach (var b in bodies.ToArray())
                {
                    if (b && b.gameObject.activeInHierarchy)
                    {
                        b.Step(dt);
                    }
                }
            }
            Triggers();
        }

        /// <summary>
        /// Overlap is tested on the axis-aligned boxes, so trigger messages for rotated colliders
        /// can come earlier and last longer than in Unity.
        /// </summary>
        private static void Triggers()
        {
            var live = new List<Collider2D>();
            var shapes = new Dictionary<Collider2D, Shape>();
            var owners = new Dictionary<Collider2D, Rigidbody2D>();
            foreach (var c in colliders)
            {
                if (c && c.isActiveAndEnabled)
                {
                    live.Add(c);
                    shapes[c] = c.WorldShape();
                    owners[c] = c.attachedRigidbody;
                }
            }
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < live.Count; i++)
            {
                Collider2D a = live[i];
                Rigidbody2D ra = owners[a];
                if (ra == null)
                {
                    continue;
                }
                for (int j = 0; j < live.Count; j++)
                {
                    Collider2D b = live[j];
                    Rigidbody2D rb = owners[b];
                    if ((rb != null && j <= i) || ReferenceEquals(ra, rb) || (!a.isTrigger && !b.isTrigger))
                    {
                        continue;
                    }
                    if (shapes[a].Overlaps(shapes[b]))
                    {
                        var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                        now[key] = true;
                    }
                }
            }
            var before = touching;
            touching = now;
            foreach (var pair in before.Keys)
            {
                if (!now.ContainsKey(pair) && pair.Item1 && pair.Item2)
                {
                    Send(pair.Item1, pair.Item2, "OnTriggerExit2D");
                }
            }
            foreach (var pair in now.Keys)
            {
                if (!pair.Item1 || !pair.Item2)
                {
                    continue;
                }
                Send(pair.Item1, pair.Item2, before.ContainsKey(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
        }

        private static void Send(Collider2D a, Collider2D b, string message)
        {
            Deliver(a, b, message);
            if (a && b)
            {
                Deliver(b, a, message);
            }
        }

        // Calls the message on every script of the collider's object (and of its rigidbody's object), passing the other collider.
        private static void Deliver(Collider2D self, Collider2D other, string message)
        {
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                targets.Add(body.gameObject);
            }
            foreach (var go in targets)
            {
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                {
                    if (!mb || !other)
                    {
                        continue;
                    }
                    MethodInfo m = FindMessage(mb.GetType(), message);
                    if (m == null)
                    {
                        continue;
                    }
                    try
                    {
                        m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, new object[] { other }, null);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        private static MethodInfo FindMessage(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out var cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (var k = type; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
            {
                found = k.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null, new[] { typeof(Collider2D) }, null);
                if (found != null)
                {
                    break;
                }
            }
            messageCache[(type, name)] = found;
            return found;
        }

        // A world-space collider shape: an axis-aligned box (center, half extents).
        internal struct Shape
        {
            internal Vector2 center;
            internal Vector2 half;

            internal static Shape Box(Vector2 center, Vector2 half) => new Shape { center = center, half = half };

            internal static Shape FromPoints(Vector2[] points)
            {
                Vector2 min = points[0];
                Vector2 max = points[0];
                foreach (var p in points)
                {
                    min = Vector2.Min(min, p);
                    max = Vector2.Max(max, p);
                }
                return Box((min + max) * 0.5f, (max - min) * 0.5f);
            }

            internal Bounds Bounds => new Bounds(center, new Vector3(half.x * 2f, half.y * 2f, 0f));

            internal Shape Grow(Vector2 extents)
            {
                if (extents == Vector2.zero)
                {
                    return this;
                }
                return Box(center, half + extents);
            }

            internal bool Contains(Vector2 p)
            {
                return Math.Abs(p.x - center.x) <= half.x && Math.Abs(p.y - center.y) <= half.y;
            }

            internal bool Overlaps(Shape o)
            {
                return Math.Abs(center.x - o.center.x) <= half.x + o.half.x && Math.Abs(center.y - o.center.y) <= half.y + o.half.y;
            }

            internal bool Ray(Vector2 origin, Vector2 dir, float maxDistance, out float t)
            {
                t = 0f;
                float tMin = float.NegativeInfinity;
                float tMax = float.PositiveInfinity;
                for (int axis = 0; axis < 2; axis++)
                {
                    float o = origin[axis];
                    float d = dir[axis];
                    float lo = center[axis] - half[axis];
                    float hi = center[axis] + half[axis];
                    if (Math.Abs(d) < 1E-12f)
                    {
                        if (o < lo || o > hi)
                        {
                            return false;
                        }
                        continue;
                    }
                    float t1 = (lo - o) / d;
                    float t2 = (hi - o) / d;
                    if (t1 > t2)
                    {
                        (t1, t2) = (t2, t1);
                    }
                    tMin = Math.Max(tMin, t1);
                    tMax = Math.Min(tMax, t2);
                    if (tMin > tMax)
                    {
                        return false;
                    }
                }
                if (tMin < 0f || tMin > maxDistance)
                {
                    return false;
                }
                t = tMin;
                return true;
            }
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private float m_ScaleFactor = 1f;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private bool m_OverrideSorting;

        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public Camera worldCamera { get => m_Camera; set => m_Camera = value; }
        public float scaleFactor { get => m_ScaleFactor; set => m_ScaleFactor = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public bool overrideSorting { get => m_OverrideSorting; set => m_OverrideSorting = value; }
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null)
                    {
                        root = c;
                    }
                }
                return root;
            }
        }

        /// <summary>
        /// Empty in this stub, while Unity rebuilds the layout and content of all canvases when
        /// this is called.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }
    }
}
