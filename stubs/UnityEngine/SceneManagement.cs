// Stand-in for UnityEngine.Events (UnityEvent, UnityAction) and UnityEngine.SceneManagement (SceneManager, Scene).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine.Events;
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // A listener wired in scene data: a method of a target object, with an optional fixed argument.
    [Serializable]
    internal sealed class PersistentCall
    {
        [SerializeField] internal Object target;
        [SerializeField] internal string methodName;
        [SerializeField] internal string argument;
        [SerializeField] internal bool hasArgument;

        internal void Invoke(object[] dynamicArgs)
        {
            if (!target)
            {
                return;
            }
            MethodInfo best = null;
            for (var t = target.GetType(); t != null && best == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != methodName || m.ContainsGenericParameters)
                    {
                        continue;
                    }
                    int n = m.GetParameters().Length;
                    if ((hasArgument && n == 1) || (!hasArgument && (n == 0 || n == dynamicArgs.Length)))
                    {
                        if (best == null || n > best.GetParameters().Length)
                        {
                            best = m;
                        }
                    }
                }
            }
            if (best == null)
            {
                Debug.LogError("UnityEvent: no method " + methodName + " on " + target.GetType().Name);
                return;
            }
            var ps = best.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                args = new[] { hasArgument ? Convert(argument, ps[0].ParameterType) : dynamicArgs[0] };
            }
            else if (ps.Length > 1)
            {
                args = dynamicArgs;
            }
            best.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        private static object Convert(string s, Type t)
        {
            if (t == typeof(string))
            {
                return s;
            }
            if (t == typeof(bool))
            {
                return bool.Parse(s);
            }
            if (t.IsEnum)
            {
                return Enum.Parse(t, s, true);
            }
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }
    }

    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
        internal readonly List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners() => calls.Clear();

        internal void AddPersistent(Object target, string methodName, string argument)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = argument != null });
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);

        public void Invoke()
        {
            foreach (var p in persistentCalls.ToArray())
            {
                p.Invoke(Array.Empty<object>());
            }
            foreach (var d in calls.ToArray())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var p in persistentCalls.ToArray())
            {
                p.Invoke(new object[] { arg0 });
            }
            foreach (var d in calls.ToArray())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly int sceneHandle;

        internal Scene(int handle)
        {
            sceneHandle = handle;
        }

        private SceneRecord Record => Engine.scenes.TryGetValue(sceneHandle, out var r) ? r : null;
        public string name => Record?.name;
        public bool isLoaded => Record?.loaded ?? false;
        public override bool Equals(object other) => other is Scene s && s.sceneHandle == sceneHandle;
        public override int GetHashCode() => sceneHandle;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Engine.active.handle);

        public static Scene GetSceneByName(string name)
        {
            // Only the active scene's name is compared here, whereas Unity's GetSceneByName
            // searches every loaded scene, so another loaded scene's name gives the default Scene
            // in this stub; a name matching no loaded scene gives an invalid default Scene in
            // both.
            return Engine.active.name == name ? new Scene(Engine.active.handle) : default;
        }

        // As in Unity, the scene switches at the end of the (next) frame.
        public static void LoadScene(string sceneName)
        {
            Engine.pendingLoad = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            Engine.asyncOps.Add(op);
            return op;
        }
    }
}
