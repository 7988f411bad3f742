// Signatures the game's scripts call, as a starting point for the stand-in; every body still has to be written.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public abstract class UnityEventBase { public void RemoveAllListeners() { } }
    [Serializable] public class UnityEvent : UnityEventBase { public void AddListener(UnityAction call) { } public void RemoveListener(UnityAction call) { } public void Invoke() { } }
    [Serializable] public abstract class UnityEvent<T0> : UnityEventBase { public void AddListener(UnityAction<T0> call) { } }
}
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name => throw null; public bool isLoaded => throw null;
        public override bool Equals(object other) => false; public override int GetHashCode() => 0;
    }
    public static class SceneManager
    {
        public static Scene GetActiveScene() => throw null; public static Scene GetSceneByName(string name) => throw null;
        public static void LoadScene(string sceneName) { }
        public static AsyncOperation LoadSceneAsync(string sceneName) => throw null;
    }
}
