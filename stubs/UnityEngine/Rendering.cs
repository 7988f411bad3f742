using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    // ---------------- rendering ----------------
    public class Renderer : Component
    {
        public Material material { get; set; } public Material sharedMaterial { get; set; } public Material[] materials { get; set; }
        public bool enabled { get; set; } public Bounds bounds => throw null;
        public int sortingOrder { get; set; }
    }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; } public Color color { get; set; } public bool flipX { get; set; } public bool flipY { get; set; }
    }
    public class MeshRenderer : Renderer { }
    public struct CombineInstance { public Mesh mesh { get; set; } public Matrix4x4 transform { get; set; } }
    public sealed class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get; set; } }
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } public int[] triangles { get; set; } public Vector2[] uv { get; set; } public Vector3[] normals { get; set; }
        public void Clear() { } public void RecalculateNormals() { } public void RecalculateBounds() { } public void CombineMeshes(CombineInstance[] combine) { } public Mesh() { }
    }
    public class LineRenderer : Renderer
    {
        public void SetPosition(int index, Vector3 position) { }
    }
    public class Texture : Object { public int width { get; set; } public int height { get; set; } public FilterMode filterMode { get; set; } public TextureWrapMode wrapMode { get; set; } }
    public enum FilterMode { Point }
    public enum TextureWrapMode { Clamp = 1 }
    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }
    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { }
        public Color GetPixel(int x, int y) => throw null; public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) => throw null; public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) { } public void SetPixel(int x, int y, Color color) { } public void SetPixels(Color[] colors) { }
        public void Apply() { } public void ReadPixels(Rect source, int destX, int destY) { }
    }
    public sealed class Sprite : Object
    {
        public Texture2D texture => throw null; public Rect rect => throw null; public Rect textureRect => throw null; public Bounds bounds => throw null; public Vector2 pivot => throw null; public float pixelsPerUnit => throw null;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => throw null; public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => throw null;
    }
    public class Material : Object
    {
        public Color color { get; set; } public Texture mainTexture { get; set; } public Vector2 mainTextureOffset { get; set; } public Vector2 mainTextureScale { get; set; } public int renderQueue { get; set; }
        public void SetColor(string name, Color value) { }
        public void DisableKeyword(string keyword) { }
    }
    public class Font : Object { public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) => throw null; }
    public struct CharacterInfo { public int advance { get; set; } }
    public class Camera : Behaviour
    {
        public static Camera main => throw null;
        public float orthographicSize { get; set; } public float aspect { get; set; }
        public int pixelWidth => throw null; public int pixelHeight => throw null;
        public Vector3 ScreenToWorldPoint(Vector3 position) => throw null; public Vector3 WorldToScreenPoint(Vector3 position) => throw null;
    }
    public sealed class Light : Behaviour { public Color color { get; set; } public float intensity { get; set; } public float range { get; set; } }

    // ---------------- animation ----------------
    public class RuntimeAnimatorController : Object { }
    public sealed class AnimationClip : Motion { }
    public class Motion : Object { }
    public struct AnimatorStateInfo { public float length => throw null; }
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; } public float speed { get; set; }
        public void Play(string stateName, int layer) { }
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
        public void SetFloat(string name, float value) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => throw null;
    }

    // ---------------- audio ----------------
    public sealed class AudioClip : Object { }
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; } public float volume { get; set; } public float pitch { get; set; } public bool loop { get; set; } public bool isPlaying => throw null;
        public void Play() { } public void Stop() { }
    }

    // ---------------- particles ----------------
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying => throw null;
        public void Play() { }
        public MainModule main => throw null; [Obsolete] public float emissionRate { get; set; } [Obsolete] public Color startColor { get; set; } public ShapeModule shape => throw null;
        public struct MainModule { public float duration { get; set; } public int maxParticles { get; set; } }
        public struct ShapeModule { public float radius { get; set; } }
        public struct Particle { public Vector3 position { get; set; } }
        public int GetParticles(Particle[] particles) => throw null;
    }

}
