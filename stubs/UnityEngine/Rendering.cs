// Stand-in for UnityEngine's rendering, camera, animation, audio and particle types: property bags that keep what scripts read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // ---------------- rendering ----------------
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [SerializeField] private int m_SortingOrder;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }

        [NonSerialized] private Material ownedMaterial;

        public Material sharedMaterial
        {
            get
            {
                EnsureMaterial();
                return m_Materials[0];
            }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }

        // Like Unity, the first read of material gives this renderer its own copy of the shared one.
        public Material material
        {
            get
            {
                EnsureMaterial();
                if (!ReferenceEquals(m_Materials[0], ownedMaterial))
                {
                    ownedMaterial = new Material(m_Materials[0]) { name = m_Materials[0].name + " (Instance)" };
                    m_Materials[0] = ownedMaterial;
                }
                return ownedMaterial;
            }
            set => sharedMaterial = value;
        }

        public Material[] sharedMaterials
        {
            get
            {
                EnsureMaterial();
                return (Material[])m_Materials.Clone();
            }
            set => m_Materials = value ?? new Material[0];
        }

        public Material[] materials
        {
            get
            {
                EnsureMaterial();
                _ = material;
                return (Material[])m_Materials.Clone();
            }
            set => sharedMaterials = value;
        }

        /// <summary>
        /// When no material is assigned, the first read through any getter creates and stores a
        /// "Default-Material", so these getters never return null. Unity returns null for a
        /// renderer that has no material.
        /// </summary>
        private void EnsureMaterial()
        {
            if (m_Materials.Length == 0 || m_Materials[0] == null)
            {
                sharedMaterial = new Material((Shader)null) { name = "Default-Material" };
            }
        }

        /// <summary>
        /// A plain Renderer, and so every MeshRenderer, reports a zero-size box at the transform's
        /// position here. Unity computes renderer bounds from the geometry it draws.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal Bounds WorldBounds(Bounds local)
        {
            Vector3 min = local.min;
            Vector3 max = local.max;
            Transform t = transform;
            Vector3 a = t.TransformPoint(min);
            Bounds result = new Bounds(a, Vector3.zero);
            result.Encapsulate(t.TransformPoint(new Vector3(max.x, min.y, min.z)));
            result.Encapsulate(t.TransformPoint(new Vector3(min.x, max.y, min.z)));
            result.Encapsulate(t.TransformPoint(new Vector3(max.x, max.y, min.z)));
            result.Encapsulate(t.TransformPoint(new Vector3(min.x, min.y, max.z)));
            result.Encapsulate(t.TransformPoint(max));
            return result;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_FlipX;
        [SerializeField] private bool m_FlipY;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public bool flipX { get => m_FlipX; set => m_FlipX = value; }
        public bool flipY { get => m_FlipY; set => m_FlipY = value; }

        public override Bounds bounds
        {
            get
            {
                if (m_Sprite == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = m_Sprite.bounds;
                Vector3 c = local.center;
                local.center = new Vector3(m_FlipX ? -c.x : c.x, m_FlipY ? -c.y : c.y, c.z);
                return WorldBounds(local);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[0];

        /// <summary>
        /// Nothing here resizes m_Positions, which starts empty, so every call logs the error and
        /// returns. Unity's LineRenderer lets positionCount size the line before positions are set.
        /// </summary>
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;

        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                }
                return m_Mesh;
            }
            set => m_Mesh = value;
        }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector2[] m_Uv = new Vector2[0];
        private int[] m_Triangles = new int[0];

        public Mesh() { }

        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        public Vector3[] normals { get => (Vector3[])m_Normals.Clone(); set => m_Normals = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        public Vector2[] uv { get => (Vector2[])m_Uv.Clone(); set => m_Uv = (Vector2[])(value ?? new Vector2[0]).Clone(); }
        public int[] triangles { get => (int[])m_Triangles.Clone(); set => m_Triangles = (int[])(value ?? new int[0]).Clone(); }
        public Bounds bounds { get; set; }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Uv = new Vector2[0];
            m_Triangles = new int[0];
        }

        /// <summary>
        /// Every normal becomes Vector3.back whatever the triangles are, so only flat meshes facing
        /// -z come out right. Unity derives each vertex normal from the faces around it.
        /// </summary>
        public void RecalculateNormals()
        {
            m_Normals = new Vector3[m_Vertices.Length];
            for (int i = 0; i < m_Normals.Length; i++)
            {
                m_Normals[i] = Vector3.back;
            }
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                bounds = default;
                return;
            }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }

        /// <summary>
        /// Only vertices, uv and triangles are merged, and normals keep their previous array,
        /// whereas Unity carries normals into the combined mesh as well. Entries with a null mesh
        /// are skipped.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            var vertices = new List<Vector3>();
            var uvs = new List<Vector2>();
            var triangles = new List<int>();
            foreach (var ci in combine)
            {
                if (ci.mesh == null)
                {
                    continue;
                }
                int start = vertices.Count;
                foreach (var v in ci.mesh.m_Vertices)
                {
                    vertices.Add(ci.transform.MultiplyPoint3x4(v));
                }
                uvs.AddRange(ci.mesh.m_Uv);
                foreach (var t in ci.mesh.m_Triangles)
                {
                    triangles.Add(start + t);
                }
            }
            m_Vertices = vertices.ToArray();
            m_Uv = uvs.ToArray();
            m_Triangles = triangles.ToArray();
            RecalculateBounds();
        }
    }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        [SerializeField] private protected int m_Width;
        [SerializeField] private protected int m_Height;
        [SerializeField] private FilterMode m_FilterMode = FilterMode.Bilinear;
        [SerializeField] private TextureWrapMode m_WrapMode;

        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode { get => m_FilterMode; set => m_FilterMode = value; }
        public TextureWrapMode wrapMode { get => m_WrapMode; set => m_WrapMode = value; }
    }

    public sealed class Texture2D : Texture
    {
        private Color[] pixels;
        // A copy made by Instantiate shares the pixel array until its first write.
        private Texture2D pixelsOwner;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = Math.Max(1, width);
            m_Height = Math.Max(1, height);
            pixels = new Color[m_Width * m_Height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Color.white;
            }
            pixelsOwner = this;
        }

        private Texture2D() : this(4, 4) { }

        public override int width { get => m_Width; set { } }
        public override int height { get => m_Height; set { } }

        private int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Mathf.Clamp(x, 0, m_Width - 1);
                y = Mathf.Clamp(y, 0, m_Height - 1);
            }
            else
            {
                x = ((x % m_Width) + m_Width) % m_Width;
                y = ((y % m_Height) + m_Height) % m_Height;
            }
            return y * m_Width + x;
        }

        private void Own()
        {
            if (!ReferenceEquals(pixelsOwner, this))
            {
                pixels = (Color[])pixels.Clone();
                pixelsOwner = this;
            }
        }

        public Color GetPixel(int x, int y) => pixels[Index(x, y)];

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                Array.Copy(pixels, (y + j) * m_Width + x, block, j * blockWidth, blockWidth);
            }
            return block;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
            {
                return;
            }
            Own();
            pixels[y * m_Width + x] = color;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length)
            {
                throw new ArgumentException("Texture2D.SetPixels: array size does not match the texture");
            }
            Own();
            Array.Copy(colors, pixels, pixels.Length);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Texture2D.SetPixels: array is too small for the block");
            }
            Own();
            for (int j = 0; j < blockHeight; j++)
            {
                Array.Copy(colors, j * blockWidth, pixels, (y + j) * m_Width + x, blockWidth);
            }
        }

        private void CheckBlock(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
            {
                throw new ArgumentException("Texture2D: block (" + x + ", " + y + ", " + blockWidth + ", " + blockHeight + ") is outside the "
                    + m_Width + "x" + m_Height + " texture");
            }
        }

        /// <summary>
        /// Does nothing, because writes already land in the array that GetPixel reads. Unity's
        /// Apply uploads the CPU-side pixel changes to the GPU.
        /// </summary>
        public void Apply() { }

        // The headless screen is blank: reading it gives opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Own();
            for (int j = 0; j < (int)source.height; j++)
            {
                for (int i = 0; i < (int)source.width; i++)
                {
                    int x = destX + i;
                    int y = destY + j;
                    if (x >= 0 && y >= 0 && x < m_Width && y < m_Height)
                    {
                        pixels[y * m_Width + x] = Color.black;
                    }
                }
            }
        }
    }

    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_Pivot;
        private float m_PixelsPerUnit = 100f;

        private Sprite() { }

        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;
        public Rect textureRect => m_Rect;
        public Vector2 pivot => m_Pivot;
        public float pixelsPerUnit => m_PixelsPerUnit;

        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0.2f);
                Vector3 center = new Vector3((m_Rect.width * 0.5f - m_Pivot.x) / m_PixelsPerUnit, (m_Rect.height * 0.5f - m_Pivot.y) / m_PixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null)
            {
                Debug.LogError("Sprite.Create: texture is null");
                return null;
            }
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError("Sprite.Create: rect is outside the texture");
                return null;
            }
            return new Sprite
            {
                name = texture.name ?? "",
                m_Texture = texture,
                m_Rect = rect,
                m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                m_PixelsPerUnit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f,
            };
        }
    }

    public sealed class Shader : Object
    {
        private Shader() { }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader)
        {
            this.shader = shader;
            colors["_Color"] = Color.white;
            name = "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            keywords = new HashSet<string>(source.keywords);
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            renderQueue = source.renderQueue;
        }

        private Material() : this((Shader)null) { }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; } = 2000;

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default;
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
    }

    public class Font : Object
    {
        /// <summary>
        /// Always succeeds, with an advance of half the size rounded and at least 1: size 16 gives
        /// 8, size 3 gives 2 and size 1 gives 1. Unity returns false for a character not yet
        /// requested into the font texture.
        /// </summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo { advance = Math.Max(1, (int)Math.Round(size * 0.5f)) };
            return true;
        }
    }

    public struct CharacterInfo
    {
        public int advance { get; set; }
    }

    public sealed class Camera : Behaviour
    {
        private static readonly List<Camera> cameras = new List<Camera>();
        private static Camera fallback;

        [SerializeField] private bool m_Orthographic = true;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_FieldOfView = 60f;
        [NonSerialized] private float aspectOverride = -1f;

        static Camera()
        {
            EngineHost.Resetting += () =>
            {
                cameras.Clear();
                fallback = null;
            };
        }

        // The enabled camera tagged MainCamera, else any enabled camera, else a default one outside the scenes.
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (var c in cameras)
                {
                    if (!c || !c.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                    if (any == null)
                    {
                        any = c;
                    }
                }
                // Unity's Camera.main returns only an enabled camera tagged MainCamera, and null
                // when there is none. Here the first enabled untagged camera is used instead, and
                // failing that a camera at (0, 0, -10) is built once and reused until the engine
                // resets.
                if (any != null)
                {
                    return any;
                }
                if (!fallback)
                {
                    var go = new GameObject("Main Camera", false) { tag = "MainCamera" };
                    go.transform.position = new Vector3(0f, 0f, -10f);
                    fallback = (Camera)Engine.AddComponent(go, typeof(Camera));
                }
                return fallback;
            }
        }

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public float aspect
        {
            get => aspectOverride > 0f ? aspectOverride : (float)Screen.width / Math.Max(1, Screen.height);
            set => aspectOverride = value;
        }

        // Half the view's height and width in world units at the given view depth.
        private Vector2 HalfView(float depthFromCamera)
        {
            float halfHeight = m_Orthographic
                ? m_OrthographicSize
                : depthFromCamera * (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfView(position.z);
            float vx = position.x / Math.Max(1, pixelWidth) * 2f - 1f;
            float vy = position.y / Math.Max(1, pixelHeight) * 2f - 1f;
            Transform t = transform;
            return t.position + t.rotation * new Vector3(vx * half.x, vy * half.y, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            Vector2 half = HalfView(local.z);
            float vx = half.x != 0f ? local.x / half.x : 0f;
            float vy = half.y != 0f ? local.y / half.y : 0f;
            return new Vector3((vx + 1f) * 0.5f * pixelWidth, (vy + 1f) * 0.5f * pixelHeight, local.z);
        }

        private void OnEnable()
        {
            if (!cameras.Contains(this))
            {
                cameras.Add(this);
            }
        }

        private void OnDisable() => cameras.Remove(this);
    }

    public sealed class Light : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private float m_Intensity = 1f;
        [SerializeField] private float m_Range = 10f;
        public Color color { get => m_Color; set => m_Color = value; }
        public float intensity { get => m_Intensity; set => m_Intensity = value; }
        public float range { get => m_Range; set => m_Range = value; }
    }

    // ---------------- animation ----------------
    public class Motion : Object { }

    public sealed class AnimationClip : Motion
    {
        [SerializeField] private float m_Length = 1f;

        public AnimationClip() { }

        public float length { get => m_Length; set => m_Length = value; }
    }

    public class RuntimeAnimatorController : Object
    {
        [SerializeField] private AnimationClip[] m_AnimationClips = new AnimationClip[0];

        public AnimationClip[] animationClips { get => (AnimationClip[])m_AnimationClips.Clone(); set => m_AnimationClips = value ?? new AnimationClip[0]; }
    }

    public struct AnimatorStateInfo
    {
        private float m_Length;

        internal AnimatorStateInfo(float length)
        {
            m_Length = length;
        }

        public float length => m_Length;
    }

    // Holds the current state, whose length comes from the controller's clip of that name.
    public class Animator : Behaviour
    {
        private const float DefaultStateLength = 1f;

        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private float m_Speed = 1f;
        [NonSerialized] private string stateName = "";

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set
            {
                m_Controller = value;
                stateName = "";
            }
        }

        public float speed { get => m_Speed; set => m_Speed = value; }

        /// <summary>
        /// Parameters and triggers are dropped, so no transition ever runs and the state changes
        /// only through Play and Rebind. In Unity these calls drive the controller's transitions.
        /// </summary>
        public void SetBool(string name, bool value) { }
        public void SetFloat(string name, float value) { }
        public void SetTrigger(string name) { }
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);

        /// <summary>
        /// The layer and normalizedTime are ignored; only the state name is kept.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            this.stateName = stateName ?? "";
        }

        public void Rebind()
        {
            stateName = "";
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(StateLength());

        /// <summary>
        /// A state whose clip carries a different name, or a clip of length 0, reads the 1-second
        /// default here. Unity takes the length from the motion the state actually plays.
        /// </summary>
        private float StateLength()
        {
            if (m_Controller != null)
            {
                foreach (var clip in m_Controller.animationClips)
                {
                    if (clip != null && clip.name == stateName && clip.length > 0f)
                    {
                        return clip.length;
                    }
                }
            }
            return DefaultStateLength;
        }
    }

    // ---------------- audio ----------------
    public sealed class AudioClip : Object
    {
        [SerializeField] private float m_Length = 1f;

        private AudioClip() { }

        public float length => m_Length;
    }

    // Plays in real time: isPlaying stays true until the clip's length (scaled by pitch) has elapsed, or forever when looping.
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;
        [NonSerialized] private bool playing;
        [NonSerialized] private float playTime;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool isPlaying => playing;

        public void Play()
        {
            if (m_Clip == null || !isActiveAndEnabled)
            {
                playing = false;
                return;
            }
            playing = true;
            playTime = 0f;
        }

        public void Stop()
        {
            playing = false;
            playTime = 0f;
        }

        private void OnEnable()
        {
            if (m_PlayOnAwake && m_Clip != null)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            playing = false;
        }

        private void Update()
        {
            float dt = Time.unscaledDeltaTime;
            if (!playing)
            {
                return;
            }
            if (m_Clip == null)
            {
                playing = false;
                return;
            }
            playTime += dt * Math.Abs(m_Pitch);
            if (playTime >= m_Clip.length)
            {
                if (m_Loop && m_Clip.length > 0f)
                {
                    playTime %= m_Clip.length;
                }
                else
                {
                    playing = false;
                    playTime = 0f;
                }
            }
        }
    }

    // ---------------- particles ----------------
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Looping = true;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private int m_MaxParticles = 1000;
        [SerializeField] private float m_SimulationSpeed = 1f;
        [SerializeField] private float m_ShapeRadius = 1f;
        [SerializeField] private float m_EmissionRate = 10f;
        [SerializeField] private Color m_StartColor = Color.white;
        [NonSerialized] private bool playing;
        [NonSerialized] private float elapsed;

        public bool isPlaying => playing;

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);

        [Obsolete] public float emissionRate { get => m_EmissionRate; set => m_EmissionRate = value; }
        [Obsolete] public Color startColor { get => m_StartColor; set => m_StartColor = value; }

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            if (!playing)
            {
                elapsed = 0f;
                playing = true;
            }
            if (withChildren)
            {
                foreach (var child in ChildSystems())
                {
                    child.Play(false);
                }
            }
        }

        /// <summary>
        /// No particles are simulated, so this always returns 0 and leaves the array untouched.
        /// Unity copies the live particles into the array and returns their count.
        /// </summary>
        public int GetParticles(Particle[] particles) => 0;

        private IEnumerable<ParticleSystem> ChildSystems()
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>())
            {
                if (!ReferenceEquals(ps, this))
                {
                    yield return ps;
                }
            }
        }

        private void OnEnable()
        {
            if (m_PlayOnAwake)
            {
                Play(false);
            }
        }

        private void OnDisable()
        {
            playing = false;
        }

        /// <summary>
        /// Only elapsed time is tracked. Emission, start color, maxParticles and shape radius are
        /// stored but never produce particles, unlike Unity.
        /// </summary>
        private void Update()
        {
            if (!playing)
            {
                return;
            }
            elapsed += Time.deltaTime * m_SimulationSpeed;
            if (!m_Looping && elapsed >= m_Duration)
            {
                playing = false;
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration { get => system.m_Duration; set => system.m_Duration = value; }
            public int maxParticles { get => system.m_MaxParticles; set => system.m_MaxParticles = value; }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float radius { get => system.m_ShapeRadius; set => system.m_ShapeRadius = value; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
        }
    }
}
