// Stand-in for Unity's coroutine scheduler and MonoBehaviour.Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine
{
    internal static class EngineCoroutines
    {
        internal const int Frame = 0, Seconds = 1, EndOfFrame = 2, Fixed = 3, Custom = 4, Routine = 5, Async = 6;

        private sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
            internal bool cancelled;
        }

        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static int eofPasses, fixedPasses, depth;

        internal static void Reset()
        {
            foreach (var c in running)
            {
                c.done = true;
            }
            running.Clear();
            invokes.Clear();
            eofPasses = fixedPasses = depth = 0;
        }

        private static bool OwnerAlive(MonoBehaviour owner) =>
            !owner.destroyed && owner.go != null && owner.go.live && !owner.go.destroyed && owner.go.activeInHierarchy;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (!OwnerAlive(owner))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            running.Add(co);
            Step(co);
            return co;
        }

        internal static Coroutine StartByName(MonoBehaviour owner, string methodName)
        {
            for (var t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != methodName || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                    {
                        continue;
                    }
                    if (m.GetParameters().Length != 0)
                    {
                        continue;
                    }
                    var routine = (IEnumerator)m.Invoke(owner, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return Start(owner, routine);
                }
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        private static void Step(Coroutine co)
        {
            if (co.done || co.stepping)
            {
                return;
            }
            if (depth > 200)
            {
                co.waitKind = Frame;
                co.waitFrame = Engine.frameCount;
                return;
            }
            co.stepping = true;
            depth++;
            try
            {
                bool moved;
                try
                {
                    moved = co.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    moved = false;
                }
                if (!moved)
                {
                    Finish(co);
                    return;
                }
                SetWait(co, co.routine.Current);
            }
            finally
            {
                depth--;
                co.stepping = false;
            }
            if (co.waitKind == Routine && co.waitObj is Coroutine child && child.done)
            {
                co.waitKind = Frame;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            if (co.waiters == null)
            {
                return;
            }
            var ws = co.waiters.ToArray();
            co.waiters = null;
            foreach (var w in ws)
            {
                if (!w.done && !w.stepping && w.waitKind == Routine && w.waitObj == co && OwnerAlive(w.owner))
                {
                    Step(w);
                }
            }
        }

        private static void SetWait(Coroutine co, object current)
        {
            co.waitFrame = Engine.frameCount;
            co.waitObj = current;
            switch (current)
            {
                case null:
                    co.waitKind = Frame;
                    break;
                case WaitForSeconds w:
                    co.waitKind = Seconds;
                    co.waitUntil = Engine.time + w.seconds;
                    break;
                case WaitForEndOfFrame _:
                    co.waitKind = EndOfFrame;
                    co.waitMark = eofPasses;
                    break;
                case WaitForFixedUpdate _:
                    co.waitKind = Fixed;
                    co.waitMark = fixedPasses;
                    break;
                case Coroutine c:
                    co.waitKind = Routine;
                    (c.waiters ??= new List<Coroutine>()).Add(co);
                    break;
                case AsyncOperation _:
                    co.waitKind = Async;
                    break;
                case CustomYieldInstruction _:
                    co.waitKind = Custom;
                    break;
                case IEnumerator e:
                    var nested = new Coroutine { owner = co.owner, routine = e, nested = true };
                    co.child = nested;
                    co.waitKind = Routine;
                    co.waitObj = nested;
                    nested.waiters = new List<Coroutine> { co };
                    running.Add(nested);
                    Step(nested);
                    break;
                default:
                    co.waitKind = Frame;
                    break;
            }
        }

        private static bool Ready(Coroutine co, int pass)
        {
            switch (co.waitKind)
            {
                case EndOfFrame:
                    return pass == EndOfFrame && eofPasses > co.waitMark;
                case Fixed:
                    return pass == Fixed && fixedPasses > co.waitMark;
            }
            if (pass != Frame || Engine.frameCount <= co.waitFrame)
            {
                return false;
            }
            switch (co.waitKind)
            {
                case Seconds:
                    return Engine.time >= co.waitUntil - 1e-6;
                case Custom:
                    try
                    {
                        return !((CustomYieldInstruction)co.waitObj).keepWaiting;
                    }
                    catch (Exception e)
                    {
                        Engine.LogException(e);
                        co.done = true;
                        return false;
                    }
                case Routine:
                    return ((Coroutine)co.waitObj).done;
                case Async:
                    return ((AsyncOperation)co.waitObj).isDone;
                default:
                    return true;
            }
        }

        internal static void Pass(int pass)
        {
            if (pass == EndOfFrame)
            {
                eofPasses++;
            }
            else if (pass == Fixed)
            {
                fixedPasses++;
            }
            var snapshot = running.ToArray();
            foreach (var co in snapshot)
            {
                if (co.done)
                {
                    continue;
                }
                if (!OwnerAlive(co.owner))
                {
                    co.done = true;
                    continue;
                }
                if (Ready(co, pass))
                {
                    Step(co);
                }
            }
            running.RemoveAll(c => c.done);
        }

        internal static void Stop(Coroutine co)
        {
            if (co == null)
            {
                return;
            }
            co.done = true;
            if (co.child != null && co.child.nested)
            {
                Stop(co.child);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in running)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.done = true;
                }
            }
        }

        // ---------- Invoke ----------
        internal static void Invoke(MonoBehaviour owner, string methodName, float time)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = methodName, due = Engine.time + Math.Max(0f, time) });
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            foreach (var e in invokes)
            {
                if (ReferenceEquals(e.owner, owner))
                {
                    e.cancelled = true;
                }
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        internal static void RunInvokes()
        {
            foreach (var e in invokes.ToArray())
            {
                if (e.cancelled || Engine.time < e.due - 1e-6)
                {
                    continue;
                }
                if (e.owner.destroyed)
                {
                    e.cancelled = true;
                    continue;
                }
                e.cancelled = true;
                var m = FindMethod(e.owner.GetType(), e.method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                    e.cancelled = true;
                    continue;
                }
                Engine.Call(e.owner, m);
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        private static MethodInfo FindMethod(Type t, string name)
        {
            for (var k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
            {
                var m = k.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }
    }
}
