using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    // ---------------- physics 2D ----------------
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; } public Vector2 offset { get; set; }
    }
    public sealed class BoxCollider2D : Collider2D { public Vector2 size { get; set; } }
    public sealed class Rigidbody2D : Component
    {
        public void AddForce(Vector2 force) { }
    }
    public struct RaycastHit2D
    {
        public Collider2D collider => throw null;
    }
    public class Physics2D
    {
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => throw null;
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) => throw null;
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) => throw null;
    }
    public interface ISerializationCallbackReceiver { void OnBeforeSerialize(); void OnAfterDeserialize(); }
    public enum TextAnchor { MiddleLeft = 3, MiddleCenter }
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; } public float scaleFactor { get; set; }
        public static void ForceUpdateCanvases() { }
    }
    public sealed class CanvasGroup : Behaviour { public float alpha { get; set; } }
}
