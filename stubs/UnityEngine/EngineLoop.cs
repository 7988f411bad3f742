// Stand-in for Unity's player loop: object registry, lifecycle messages, activation, destruction, frames and scene switches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine
{
    internal sealed class Messages
    {
        private static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
        internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit;

        internal static Messages Get(Type t)
        {
            if (!cache.TryGetValue(t, out var m))
            {
                m = new Messages
                {
                    Awake = Find(t, "Awake"),
                    OnEnable = Find(t, "OnEnable"),
                    Start = Find(t, "Start"),
                    Update = Find(t, "Update"),
                    LateUpdate = Find(t, "LateUpdate"),
                    FixedUpdate = Find(t, "FixedUpdate"),
                    OnDisable = Find(t, "OnDisable"),
                    OnDestroy = Find(t, "OnDestroy"),
                    OnApplicationQuit = Find(t, "OnApplicationQuit"),
                };
                cache[t] = m;
            }
            return m;
        }

        private static MethodInfo Find(Type t, string name)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var k = t; k != null && k != typeof(Object) && k != typeof(Component) && k != typeof(Behaviour)
                && k != typeof(MonoBehaviour) && k != typeof(ScriptableObject) && k != typeof(Transform); k = k.BaseType)
            {
                var m = k.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (m != null && !m.IsAbstract && !m.ContainsGenericParameters)
                {
                    return m;
                }
            }
            return null;
        }
    }

    internal sealed class SceneRecord
    {
        internal string name;
        internal int handle;
        internal bool loaded;
    }

    internal static class Engine
    {
        /// <summary>
        /// Each frame advances time, unscaled time and realtime by exactly this step, so these
        /// values do not follow the wall clock as they do in Unity; realtime, unlike
        /// Time.realtimeSinceStartup, also stands still between frames.
        /// </summary>
        internal const float FrameStep = 1f / 60f;
        internal const int DontDestroyHandle = -1;

        private static int nextId;
        internal static double time, unscaledTime, realtime;
        internal static float timeScale = 1f;
        internal static int frameCount;
        internal static bool inFrame, quitRequested, loading;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Component> updaters = new List<Component>();
        private static readonly List<Component> lateUpdaters = new List<Component>();
        private static readonly List<Component> fixedUpdaters = new List<Component>();
        private static readonly List<Component> startQueue = new List<Component>();
        private static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        internal static readonly List<AsyncOperation> asyncOps = new List<AsyncOperation>();
        internal static string pendingLoad;
        internal static readonly Dictionary<int, SceneRecord> scenes = new Dictionary<int, SceneRecord>();
        internal static SceneRecord active;
        private static int nextSceneHandle;

        private static readonly Dictionary<string, int> repeats = new Dictionary<string, int>();

        internal static int NextId() => ++nextId;

        internal static void Reset()
        {
            foreach (var r in roots.ToArray())
            {
                MarkTreeDestroyed(r);
            }
            roots.Clear();
            updaters.Clear();
            lateUpdaters.Clear();
            fixedUpdaters.Clear();
            startQueue.Clear();
            destroyQueue.Clear();
            asyncOps.Clear();
            pendingLoad = null;
            repeats.Clear();
            EngineCoroutines.Reset();
            nextId = 0;
            Application.targetFrameRate = -1;
            time = unscaledTime = realtime = 0;
            timeScale = 1f;
            frameCount = 0;
            inFrame = false;
            loading = false;
            quitRequested = false;
            scenes.Clear();
            scenes[DontDestroyHandle] = new SceneRecord { name = "DontDestroyOnLoad", handle = DontDestroyHandle, loaded = true };
            active = new SceneRecord { name = "", handle = ++nextSceneHandle, loaded = true };
            scenes[active.handle] = active;
            Screen.Reset();
            EngineInput.Reset();
            QualitySettings.level = 5;
        }

        private static void MarkTreeDestroyed(GameObject g)
        {
            foreach (var c in g.comps)
            {
                c.destroyed = true;
            }
            g.destroyed = true;
            foreach (var child in g.tr.children)
            {
                MarkTreeDestroyed(child.go);
            }
        }

        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null)
            {
                e = t.InnerException;
            }
            EngineHost.Exceptions.Add(e);
            var stack = (e.StackTrace ?? "").Split('\n');
            var text = "[exception] " + e.GetType().Name + ": " + e.Message;
            var key = text + stack[0];
            repeats.TryGetValue(key, out int seen);
            repeats[key] = seen + 1;
            if (seen >= 3)
            {
                if (seen == 3)
                {
                    EngineHost.Write(text + " (repeats; further ones not shown)");
                }
                return;
            }
            int shown = 0;
            foreach (var line in stack)
            {
                if (shown < 6 && !line.Contains(" System.Reflection.") && !line.Contains(" InvokeStub_") && !line.Contains(" UnityEngine.Engine.Call("))
                {
                    text += "\n" + line.TrimEnd();
                    shown++;
                }
            }
            EngineHost.Write(text);
        }

        // ---------- objects ----------
        internal static void InitGameObject(GameObject go, string name, bool rect)
        {
            go.name = name;
            go.tr = rect ? new RectTransform() : new Transform();
            go.tr.go = go;
            go.comps.Add(go.tr);
            go.sceneHandle = active != null ? active.handle : 0;
        }

        internal static bool IsEnabled(Component c) => !(c is Behaviour b) || b.enabledSelf;

        // Registers a built hierarchy with the loop; lifecycle starts with Activate.
        internal static void MakeLive(GameObject go)
        {
            go.live = true;
            go.asset = false;
            if (go.tr.parentT == null && !roots.Contains(go))
            {
                roots.Add(go);
            }
            foreach (var c in go.comps)
            {
                Register(c);
            }
            foreach (var child in go.tr.children)
            {
                MakeLive(child.go);
            }
        }

        internal static void Activate(GameObject go)
        {
            if (go.live && !go.destroyed && go.activeInHierarchy)
            {
                ActivateHierarchy(go);
            }
        }

        private static void Register(Component c)
        {
            if (c is Transform)
            {
                return;
            }
            var m = Messages.Get(c.GetType());
            if (m.Update != null)
            {
                updaters.Add(c);
            }
            if (m.LateUpdate != null)
            {
                lateUpdaters.Add(c);
            }
            if (m.FixedUpdate != null)
            {
                fixedUpdaters.Add(c);
            }
        }

        internal static void Call(object target, MethodInfo m)
        {
            if (m == null)
            {
                return;
            }
            try
            {
                var r = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                if (r is IEnumerator e && target is MonoBehaviour mb)
                {
                    EngineCoroutines.Start(mb, e);
                }
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        private static void CallAwake(Component c)
        {
            c.awoken = true;
            Call(c, Messages.Get(c.GetType()).Awake);
        }

        private static void CallEnable(Component c)
        {
            c.onEnabled = true;
            Call(c, Messages.Get(c.GetType()).OnEnable);
            if (!c.started && !c.startQueued)
            {
                c.startQueued = true;
                startQueue.Add(c);
            }
        }

        private static void CallDisable(Component c)
        {
            c.onEnabled = false;
            Call(c, Messages.Get(c.GetType()).OnDisable);
        }

        private static void ActivateHierarchy(GameObject go)
        {
            foreach (var c in go.comps.ToArray())
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (!c.awoken)
                {
                    CallAwake(c);
                }
                if (go.activeInHierarchy && !c.destroyed && IsEnabled(c) && !c.onEnabled)
                {
                    CallEnable(c);
                }
            }
            foreach (var child in go.tr.children.ToArray())
            {
                if (child.go.activeSelfField && go.activeInHierarchy)
                {
                    ActivateHierarchy(child.go);
                }
            }
        }

        private static void DeactivateHierarchy(GameObject go)
        {
            foreach (var c in go.comps.ToArray())
            {
                if (c.onEnabled)
                {
                    CallDisable(c);
                }
                if (c is MonoBehaviour mb)
                {
                    EngineCoroutines.StopAll(mb);
                }
            }
            foreach (var child in go.tr.children.ToArray())
            {
                if (child.go.activeSelfField)
                {
                    DeactivateHierarchy(child.go);
                }
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfField == value || go.destroyed)
            {
                return;
            }
            bool was = go.live && go.activeInHierarchy;
            go.activeSelfField = value;
            if (!go.live)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (!was && now)
            {
                ActivateHierarchy(go);
            }
            else if (was && !now)
            {
                DeactivateHierarchy(go);
            }
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledSelf == value)
            {
                return;
            }
            b.enabledSelf = value;
            if (b.go == null || !b.go.live || b.destroyed || !b.awoken || !b.go.activeInHierarchy)
            {
                return;
            }
            if (value && !b.onEnabled)
            {
                CallEnable(b);
            }
            else if (!value && b.onEnabled)
            {
                CallDisable(b);
            }
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (Exception e)
            {
                LogException(e);
                return null;
            }
            c.go = go;
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.tr is RectTransform))
                {
                    ReplaceWithRect(go);
                }
                return go.tr;
            }
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add " + type.Name);
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.m_Type0 != null && !req.m_Type0.IsAbstract && go.GetComponent(req.m_Type0) == null)
                {
                    AddComponent(go, req.m_Type0);
                }
            }
            var c = CreateComponent(go, type);
            if (c == null)
            {
                return null;
            }
            go.comps.Add(c);
            if (go.live)
            {
                Register(c);
                if (go.activeInHierarchy)
                {
                    CallAwake(c);
                    if (go.activeInHierarchy && !c.destroyed && IsEnabled(c) && !c.onEnabled)
                    {
                        CallEnable(c);
                    }
                }
            }
            return c;
        }

        private static void ReplaceWithRect(GameObject go)
        {
            var old = go.tr;
            var rt = new RectTransform { go = go, parentT = old.parentT, localRot = old.localRot, localScl = old.localScl };
            if (old.parentT != null)
            {
                old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            }
            foreach (var c in old.children)
            {
                c.parentT = rt;
                rt.children.Add(c);
            }
            rt.SetLocalPosition(old.localPos);
            go.tr = rt;
            go.comps[0] = rt;
            old.destroyed = true;
        }

        // ---------- hierarchy ----------
        internal static void SetParent(Transform t, Transform parent, bool stays)
        {
            if (parent is null || parent.destroyed)
            {
                parent = null;
            }
            if (t.go == null)
            {
                t.parentT = parent;
                return;
            }
            if (parent == t.parentT)
            {
                return;
            }
            for (var p = parent; p != null; p = p.parentT)
            {
                if (p == t)
                {
                    Debug.LogError("SetParent: a transform cannot be its own ancestor");
                    return;
                }
            }
            var go = t.go;
            bool was = go.live && go.activeInHierarchy;
            Vector3 wp = default, ws = default;
            Quaternion wr = default;
            if (stays)
            {
                wp = t.position;
                wr = t.rotation;
                ws = t.lossyScale;
            }
            int scene = t.root.go.sceneHandle;
            if (t.parentT != null)
            {
                t.parentT.children.Remove(t);
            }
            else
            {
                roots.Remove(go);
            }
            t.parentT = parent;
            if (parent != null)
            {
                parent.children.Add(t);
            }
            else
            {
                go.sceneHandle = scene;
                if (go.live)
                {
                    roots.Add(go);
                }
            }
            if (stays)
            {
                t.rotation = wr;
                t.localScl = parent == null ? ws : TMath.Divide(ws, parent.lossyScale);
                t.position = wp;
            }
            if (go.live)
            {
                bool now = go.activeInHierarchy;
                if (!was && now)
                {
                    ActivateHierarchy(go);
                }
                else if (was && !now)
                {
                    DeactivateHierarchy(go);
                }
            }
        }

        internal static int RootIndex(GameObject go) => go == null ? 0 : Math.Max(0, roots.IndexOf(go));

        internal static void SetSiblingIndex(Transform t, int index)
        {
            if (t.go == null)
            {
                return;
            }
            List<Transform> list = t.parentT?.children;
            if (list != null)
            {
                list.Remove(t);
                list.Insert(Math.Max(0, Math.Min(list.Count, index)), t);
            }
            else if (roots.Remove(t.go))
            {
                roots.Insert(Math.Max(0, Math.Min(roots.Count, index)), t.go);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.go;
            if (go == null || go.destroyed)
            {
                return;
            }
            if (go.tr.parentT != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.sceneHandle = DontDestroyHandle;
        }

        // ---------- finding ----------
        internal static void Walk(GameObject g, bool includeInactive, Func<GameObject, bool> visit)
        {
            WalkInner(g, includeInactive, visit);
        }

        private static bool WalkInner(GameObject g, bool includeInactive, Func<GameObject, bool> visit)
        {
            if (!includeInactive && !g.activeSelfField)
            {
                return false;
            }
            if (visit(g))
            {
                return true;
            }
            var kids = g.tr.children;
            for (int i = 0; i < kids.Count; i++)
            {
                if (WalkInner(kids[i].go, includeInactive, visit))
                {
                    return true;
                }
            }
            return false;
        }

        internal static void WalkAll(bool includeInactive, Func<GameObject, bool> visit)
        {
            foreach (var r in roots.ToArray())
            {
                if (WalkInner(r, includeInactive, visit))
                {
                    return;
                }
            }
        }

        internal static Object FindObjectOfType(Type type)
        {
            var all = FindObjects(type);
            return all.Count > 0 ? all[0] : null;
        }

        internal static List<Object> FindObjects(Type type, bool firstOnly = true)
        {
            var result = new List<Object>();
            if (type == typeof(GameObject))
            {
                WalkAll(false, g =>
                {
                    if (!g.destroyed)
                    {
                        result.Add(g);
                    }
                    return firstOnly && result.Count > 0;
                });
                return result;
            }
            WalkAll(false, g =>
            {
                foreach (var c in g.comps)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        result.Add(c);
                        return firstOnly;
                    }
                }
                return false;
            });
            return result;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (name.IndexOf('/') < 0)
            {
                GameObject found = null;
                WalkAll(false, g =>
                {
                    if (g.name == name && !g.destroyed)
                    {
                        found = g;
                    }
                    return found != null;
                });
                return found;
            }
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            GameObject result = null;
            WalkAll(false, g =>
            {
                if (g.name == parts[0] && (!rooted || g.tr.parentT == null))
                {
                    result = Descend(g, parts, 1, false);
                }
                return result != null;
            });
            return result;
        }

        // Path from a root object, inactive objects included.
        internal static GameObject FindByPath(string path, IEnumerable<GameObject> rootSet)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            var parts = path.Trim('/').Split('/');
            foreach (var r in rootSet)
            {
                if (!r.destroyed && r.name == parts[0])
                {
                    var g = Descend(r, parts, 1, true);
                    if (g != null)
                    {
                        return g;
                    }
                }
            }
            return null;
        }

        internal static GameObject Descend(GameObject g, string[] parts, int index, bool includeInactive)
        {
            if (index == parts.Length)
            {
                return g;
            }
            foreach (var c in g.tr.children)
            {
                if (c.go.name == parts[index] && (includeInactive || c.go.activeSelfField) && !c.go.destroyed)
                {
                    var r = Descend(c.go, parts, index + 1, includeInactive);
                    if (r != null)
                    {
                        return r;
                    }
                }
            }
            return null;
        }

        internal static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            Walk(go, includeInactive, g =>
            {
                foreach (var c in g.comps)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        list.Add(c);
                        if (firstOnly)
                        {
                            return true;
                        }
                    }
                }
                return false;
            });
        }

        // ---------- destruction ----------
        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject g && g.asset)
            {
                return;
            }
            destroyQueue.Add((obj, time + Math.Max(0f, t)));
        }

        private static void ProcessDestroys()
        {
            if (destroyQueue.Count == 0)
            {
                return;
            }
            var due = new List<Object>();
            destroyQueue.RemoveAll(e =>
            {
                if (e.due <= time + 1e-6)
                {
                    due.Add(e.obj);
                    return true;
                }
                return false;
            });
            foreach (var o in due)
            {
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            switch (obj)
            {
                case GameObject g:
                    if (g.live && g.activeInHierarchy)
                    {
                        DeactivateHierarchy(g);
                    }
                    DestroyTree(g);
                    if (g.tr.parentT != null)
                    {
                        g.tr.parentT.children.Remove(g.tr);
                    }
                    else
                    {
                        roots.Remove(g);
                    }
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    break;
                case Component c:
                    if (c.onEnabled)
                    {
                        CallDisable(c);
                    }
                    if (c.awoken && c.go != null && c.go.live)
                    {
                        Call(c, Messages.Get(c.GetType()).OnDestroy);
                    }
                    c.go?.comps.Remove(c);
                    MarkComponentDestroyed(c);
                    break;
                case ScriptableObject so:
                    var m = Messages.Get(so.GetType());
                    Call(so, m.OnDisable);
                    Call(so, m.OnDestroy);
                    so.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyTree(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
            {
                if (c.awoken && g.live && !(c is Transform))
                {
                    Call(c, Messages.Get(c.GetType()).OnDestroy);
                }
                MarkComponentDestroyed(c);
            }
            g.destroyed = true;
            foreach (var child in g.tr.children.ToArray())
            {
                DestroyTree(child.go);
            }
        }

        private static void MarkComponentDestroyed(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                EngineCoroutines.StopAll(mb);
                EngineCoroutines.CancelInvoke(mb);
            }
        }

        internal static void AwakeScriptable(ScriptableObject so)
        {
            var m = Messages.Get(so.GetType());
            Call(so, m.Awake);
            Call(so, m.OnEnable);
        }

        /// <summary>
        /// This only runs OnApplicationQuit, sets a flag and saves PlayerPrefs, so frames can still
        /// be run afterwards, which a Unity player that has quit no longer does.
        /// </summary>
        internal static void Quit()
        {
            if (quitRequested)
            {
                return;
            }
            var list = new List<Component>();
            WalkAll(true, g =>
            {
                list.AddRange(g.comps);
                return false;
            });
            foreach (var c in list)
            {
                if (!c.destroyed && c.awoken)
                {
                    Call(c, Messages.Get(c.GetType()).OnApplicationQuit);
                }
            }
            quitRequested = true;
            PlayerPrefs.Save();
        }

        // ---------- scenes ----------
        internal static void LoadSceneNow(string name, AsyncOperation op)
        {
            foreach (var r in roots.ToArray())
            {
                if (r.sceneHandle != DontDestroyHandle)
                {
                    DestroyNow(r);
                }
            }
            active.loaded = false;
            active = new SceneRecord { name = name, handle = ++nextSceneHandle, loaded = true };
            scenes[active.handle] = active;
            EngineHost.Write("[scene] " + name);
            loading = true;
            try
            {
                var built = SceneLoader.BuildScene(name);
                foreach (var r in built)
                {
                    MakeLive(r);
                }
                foreach (var r in built)
                {
                    Activate(r);
                }
            }
            finally
            {
                loading = false;
            }
            if (op != null)
            {
                op.done = true;
                op.progressValue = 1f;
            }
        }

        private static void SwitchScenes()
        {
            if (pendingLoad != null)
            {
                var name = pendingLoad;
                pendingLoad = null;
                LoadSceneNow(name, null);
                return;
            }
            if (asyncOps.Count == 0)
            {
                return;
            }
            var op = asyncOps[0];
            // Async loads gain a fixed 0.3 of progress per frame rather than following real
            // loading work as in Unity. Starting from 0, progress reaches 0.9 on the third frame
            // (the Math.Min clamps 0.3 + 0.3 + 0.3 to 0.9), and the scene loads on the fourth if
            // activation is allowed. Only the first queued operation advances each frame.
            if (op.progressValue < 0.9f)
            {
                op.progressValue = Math.Min(0.9f, op.progressValue + 0.3f);
            }
            else if (op.allowActivation)
            {
                asyncOps.RemoveAt(0);
                LoadSceneNow(op.sceneName, op);
            }
        }

        // ---------- frame ----------
        private static void RunStarts()
        {
            // A Start that enables other components queues further Starts, and those run in extra
            // rounds of the same pass. This is capped at 100 rounds, and anything still queued
            // after that waits for the next RunStarts call; Unity has no such cap.
            for (int guard = 0; startQueue.Count > 0 && guard < 100; guard++)
            {
                var batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (var c in batch)
                {
                    c.startQueued = false;
                    if (c.destroyed || c.started || !c.onEnabled || !c.go.live)
                    {
                        continue;
                    }
                    c.started = true;
                    Call(c, Messages.Get(c.GetType()).Start);
                }
            }
        }

        private static void RunList(List<Component> list, int kind)
        {
            int n = list.Count;
            for (int i = 0; i < n; i++)
            {
                var c = list[i];
                if (c.destroyed || !c.started || !c.onEnabled)
                {
                    continue;
                }
                try
                {
                    switch (kind)
                    {
                        case 0:
                            (c.updateFn ??= (Action)Messages.Get(c.GetType()).Update.CreateDelegate(typeof(Action), c))();
                            break;
                        case 1:
                            (c.lateUpdateFn ??= (Action)Messages.Get(c.GetType()).LateUpdate.CreateDelegate(typeof(Action), c))();
                            break;
                        default:
                            (c.fixedUpdateFn ??= (Action)Messages.Get(c.GetType()).FixedUpdate.CreateDelegate(typeof(Action), c))();
                            break;
                    }
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
        }

        private static void Raise(Action a)
        {
            if (a == null)
            {
                return;
            }
            try
            {
                a();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        internal static void Frame()
        {
            if (inFrame)
            {
                throw new InvalidOperationException("EngineHost.Frame() called from inside a frame");
            }
            inFrame = true;
            try
            {
                frameCount++;
                time += FrameStep * timeScale;
                unscaledTime += FrameStep;
                realtime += FrameStep;
                EngineInput.BeginFrame();
                Raise(EngineHost.AfterInputHandlers);
                RunStarts();
                // FixedUpdate runs exactly once per frame here, whereas Unity runs it zero or more
                // times per frame depending on elapsed time and Time.fixedDeltaTime (0.02 s by
                // default).
                RunList(fixedUpdaters, 2);
                Raise(EngineHost.FixedStepHandlers);
                EngineCoroutines.Pass(EngineCoroutines.Fixed);
                RunStarts();
                RunList(updaters, 0);
                EngineCoroutines.Pass(EngineCoroutines.Frame);
                EngineCoroutines.RunInvokes();
                RunList(lateUpdaters, 1);
                EngineCoroutines.Pass(EngineCoroutines.EndOfFrame);
                ProcessDestroys();
                SwitchScenes();
                updaters.RemoveAll(c => c.destroyed);
                lateUpdaters.RemoveAll(c => c.destroyed);
                fixedUpdaters.RemoveAll(c => c.destroyed);
            }
            finally
            {
                inFrame = false;
            }
        }
    }
}
