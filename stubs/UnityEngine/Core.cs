// Signatures the game's scripts call, as a starting point for the stand-in; every body still has to be written.
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    // ---------------- attributes ----------------
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class CreateAssetMenuAttribute : Attribute { public string fileName; public string menuName; public int order; }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }

    // ---------------- object model ----------------
    public class Object
    {
        public string name { get; set; }
        public static bool operator ==(Object x, Object y) => throw null;
        public static bool operator !=(Object x, Object y) => throw null;
        public static implicit operator bool(Object exists) => throw null;
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => 0;
        public static T Instantiate<T>(T original) where T : Object => throw null;
        public static T Instantiate<T>(T original, Transform parent) where T : Object => throw null;
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => throw null;
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => throw null;
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => throw null;
        public static void Destroy(Object obj) { }
        public static void Destroy(Object obj, float t) { }
        public static void DestroyImmediate(Object obj) { }
        public static void DontDestroyOnLoad(Object target) { }
        public static T FindObjectOfType<T>() where T : Object => throw null;
    }
    public class Component : Object
    {
        public GameObject gameObject => throw null;
        public Transform transform => throw null;
        public string tag { get; set; }
        public T GetComponent<T>() => throw null;
        public T GetComponentInChildren<T>() => throw null;
        public T GetComponentInParent<T>() => throw null;
        public T[] GetComponents<T>() => throw null;
        public T[] GetComponentsInChildren<T>() => throw null;
    }
    public class Behaviour : Component
    {
        public bool enabled { get; set; }
        public bool isActiveAndEnabled => throw null;
    }
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => throw null;
        public Coroutine StartCoroutine(string methodName) => throw null;
        public void StopCoroutine(Coroutine routine) { }
        public void Invoke(string methodName, float time) { }
    }
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => throw null;
    }
    public sealed class GameObject : Object
    {
        public GameObject() { }
        public GameObject(string name) { }
        public Transform transform => throw null;
        public GameObject gameObject => throw null;
        public bool activeSelf => throw null;
        public bool activeInHierarchy => throw null;
        public void SetActive(bool value) { }
        public string tag { get; set; }
        public int layer { get; set; }
        public T GetComponent<T>() => throw null;
        public T GetComponentInChildren<T>() => throw null;
        public T[] GetComponentsInChildren<T>() => throw null;
        public Component[] GetComponentsInChildren(Type type) => throw null;
        public T AddComponent<T>() where T : Component => throw null;
        public Component AddComponent(Type componentType) => throw null;
        public static GameObject Find(string name) => throw null;
    }
    public class Transform : Component, IEnumerable
    {
        public Vector3 position { get; set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Quaternion rotation { get; set; }
        public Quaternion localRotation { get; set; }
        public Vector3 localScale { get; set; }
        public Vector3 lossyScale => throw null;
        public Vector3 right { get; set; }
        public Vector3 up { get; set; }
        public Transform parent { get; set; }
        public Transform root => throw null;
        public int childCount => throw null;
        public Matrix4x4 localToWorldMatrix => throw null;
        public void SetParent(Transform p) { }
        public void SetParent(Transform parent, bool worldPositionStays) { }
        public Transform GetChild(int index) => throw null;
        public Transform Find(string n) => throw null;
        public int GetSiblingIndex() => throw null;
        public void SetSiblingIndex(int index) { }
        public void SetAsFirstSibling() { }
        public void SetAsLastSibling() { }
        public void Translate(Vector3 translation) { }
        public Vector3 TransformPoint(Vector3 position) => throw null;
        public Vector3 InverseTransformPoint(Vector3 position) => throw null;
        public IEnumerator GetEnumerator() => throw null;
    }
    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Rect rect => throw null;
    }
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => throw null;
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) => throw null;
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) => throw null;
    }

    // ---------------- coroutines ----------------
    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { public WaitForSeconds(float seconds) { } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator { public abstract bool keepWaiting { get; } public object Current => null; public bool MoveNext() => keepWaiting; public void Reset() { } }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction { public WaitForSecondsRealtime(float time) { } public override bool keepWaiting => throw null; }
    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation { get; set; }
    }

    // ---------------- engine services ----------------
    public static class Time
    {
        public static float time => throw null; public static float deltaTime => throw null; public static float unscaledDeltaTime => throw null;
        public static float timeScale { get; set; } public static float realtimeSinceStartup => throw null;
    }
    public struct Touch { public Vector2 position { get; set; } public Vector2 deltaPosition { get; set; } }
    public static class Input
    {
        public static Vector3 mousePosition => throw null;
        public static bool GetKey(KeyCode key) => throw null; public static bool GetKeyDown(KeyCode key) => throw null; public static bool GetKeyUp(KeyCode key) => throw null;
        public static bool GetMouseButton(int button) => throw null; public static bool GetMouseButtonDown(int button) => throw null; public static bool GetMouseButtonUp(int button) => throw null;
        public static float GetAxis(string axisName) => throw null;
        public static bool anyKeyDown => throw null;
        public static int touchCount => throw null; public static Touch GetTouch(int index) => throw null; public static bool touchSupported => throw null;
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
        public static void Log(object message) { }
        public static void LogWarning(object message) { }
        public static void LogError(object message) { }
    }
    public static class Gizmos { public static Color color { get; set; } public static void DrawLine(Vector3 from, Vector3 to) { } public static void DrawWireSphere(Vector3 center, float radius) { } }
    public static class Application
    {
        public static string version => throw null;
        public static int targetFrameRate { get; set; }
        public static void Quit() { }
    }
    public struct Resolution { public int width { get; set; } public int height { get; set; } }
    public static class Screen
    {
        public static int width => throw null; public static int height => throw null;
        public static Resolution[] resolutions => throw null;
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }
    public static class QualitySettings
    {
        public static string[] names => throw null; public static int GetQualityLevel() => throw null; public static void SetQualityLevel(int index) { } public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
        public static int vSyncCount { get; set; }
    }
    public enum DeviceType { Desktop = 3 }
    public static class SystemInfo { public static DeviceType deviceType => throw null; }
    public static class PlayerPrefs
    {
        public static bool HasKey(string key) => throw null; public static void DeleteAll() { }
        public static void SetInt(string key, int value) { }
        public static float GetFloat(string key) => throw null; public static void SetFloat(string key, float value) { }
        public static string GetString(string key, string defaultValue) => throw null;
    }
    public static class Resources
    {
        public static Object Load(string path) => throw null;
        public static T[] LoadAll<T>(string path) where T : Object => throw null;
    }
    public static class JsonUtility
    {
        public static string ToJson(object obj) => throw null;
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { }
    }
    public static class Cursor { public static bool visible { get; set; } public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { } }
    public enum CursorMode { Auto }
    public class LayerMask
    {
        public static int NameToLayer(string layerName) => throw null;
        public static implicit operator int(LayerMask mask) => throw null; public static implicit operator LayerMask(int intVal) => throw null;
    }

}
