// Stand-in for Unity's player loop on a simulated clock: Awake/OnEnable when a component becomes
// active, Start before its first Update, Update, FixedUpdate, OnDisable/OnDestroy, Invoke and
// coroutines by name on that clock, destruction at the end of the frame and scene loads between
// frames. Message methods are private, so they are found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 1f / 30f;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal float resumeAt;
        internal Stack<IEnumerator> nested = new Stack<IEnumerator>();
        internal Coroutine waitingFor;
        internal bool done;
    }

    /// <summary>Finds a script's message methods, private ones and those of base classes too.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + "." + name;
            lock (cache)
            {
                MethodInfo found;
                if (cache.TryGetValue(key, out found)) return found;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (found != null) break;
                }
                cache[key] = found;
                return found;
            }
        }

        /// <summary>Calls the message if the script has it; an IEnumerator result runs as a coroutine.</summary>
        internal static void Send(MonoBehaviour target, string name)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return;
            MainThread.Run(() =>
            {
                object result = Call(m, target, null);
                // Any message whose method returns IEnumerator starts a coroutine here, whatever
                // its name. Unity does this only for messages that may be coroutines, such as
                // Start, and does not run Awake or Update that way.
                if (result is IEnumerator) Loop.StartCoroutine(target, (IEnumerator)result);
            });
        }

        internal static object Call(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }
    }

    internal static class Loop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();

        /// <summary>The components of type T under the active scene roots, in hierarchy order, found root by root.</summary>
        internal static IEnumerable<T> Active<T>()
        {
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.activeInHierarchy) continue;
                foreach (T c in root.GetComponentsInChildren<T>()) yield return c;
            }
        }

        private class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float at;
            public float repeat;
        }

        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> doomed = new List<Object>();

        // ---- activation ----

        /// <summary>A game object became active in the hierarchy: wake its scripts and children.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Activate(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Activate(child.gameObject);
            }
        }

        internal static void Activate(Component c)
        {
            // Unity's Animation plays its clip when it becomes active ("Play Automatically").
            if (c is Animation && ((Animation)c).enabled) ((Animation)c).Play();
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb.enabled && !mb.enabledSent && mb.gameObject.activeInHierarchy && !mb.destroyed)
            {
                mb.enabledSent = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                Deactivate(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour) SendDisable((MonoBehaviour)c);
            }
        }

        internal static void SendDisable(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.enabledSent) return;
            mb.enabledSent = false;
            // Unity stops a script's coroutines when its object is deactivated.
            if (!mb.gameObject.activeInHierarchy) StopCoroutines(mb);
            Messages.Send(mb, "OnDisable");
        }

        // ---- destruction ----

        private static void DestroyDue()
        {
            foreach (Object obj in doomed.ToArray())
            {
                doomed.Remove(obj);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                MarkDestroyed(go);
                Transform parent = go.transform.parent;
                if (parent != null) parent.children.Remove(go.transform);
                roots.Remove(go);
                return;
            }
            Component c = (Component)obj;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                SendDisable(mb);
                if (mb.awoken) Messages.Send(mb, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                MarkDestroyed(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.awoken) Messages.Send(mb, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
        }

        // ---- invoke and coroutines ----

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            invokes.Add(new Invocation { target = target, method = method, at = Time.time + Math.Max(0f, delay), repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }

        internal static bool HasInvoke(MonoBehaviour target, string method)
        {
            return invokes.Exists(i => i.target == (object)target && i.method == method);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, resumeAt = Time.time };
            co.nested.Push(routine);
            coroutines.Add(co);
            // Unity runs a coroutine up to its first yield at once.
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner != (object)owner) continue;
                co.done = true;
                coroutines.Remove(co);
            }
        }

        private static void Step(Coroutine co)
        {
            MainThread.Run(() =>
            {
                while (!co.done && co.nested.Count > 0)
                {
                    IEnumerator top = co.nested.Peek();
                    if (!top.MoveNext())
                    {
                        co.nested.Pop();
                        continue;
                    }
                    object y = top.Current;
                    if (y is WaitForSeconds)
                    {
                        co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                        return;
                    }
                    if (y is IEnumerator)
                    {
                        co.nested.Push((IEnumerator)y);
                        continue;
                    }
                    if (y is Coroutine)
                    {
                        co.waitingFor = (Coroutine)y;
                        return;
                    }
                    // A yielded WWW is passed over at once, and the routine goes on within the
                    // same step. Unity instead waits until the download has finished.
                    if (y is WWW) continue;
                    // null or anything else: the next frame.
                    co.resumeAt = Time.time + 1e-6f;
                    return;
                }
                co.done = true;
            });
            if (co.done) coroutines.Remove(co);
        }

        private static void RunTimers()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.at > Time.time + 1e-4f || !invokes.Contains(inv)) continue;
                if (inv.target.destroyed)
                {
                    invokes.Remove(inv);
                    continue;
                }
                if (inv.repeat > 0) inv.at += inv.repeat;
                else invokes.Remove(inv);
                MethodInfo m = Messages.Find(inv.target.GetType(), inv.method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                    continue;
                }
                MonoBehaviour target = inv.target;
                MainThread.Run(() => Messages.Call(m, target, null));
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed)
                {
                    coroutines.Remove(co);
                    continue;
                }
                if (co.waitingFor != null)
                {
                    if (!co.waitingFor.done) continue;
                    co.waitingFor = null;
                }
                else if (co.resumeAt > Time.time + 1e-4f) continue;
                Step(co);
            }
        }

        // ---- the frame ----

        internal static string pendingScene;

        private static void EachScript(Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour mb in new List<MonoBehaviour>(Active<MonoBehaviour>()))
            {
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) action(mb);
            }
        }

        internal static void Frame(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            MainThread.Drain();
            EachScript(mb =>
            {
                if (!mb.started)
                {
                    mb.started = true;
                    Messages.Send(mb, "Start");
                }
            });
            // FixedUpdate runs exactly once per frame here, with the frame's deltaTime. Unity
            // calls it on its own fixed timestep, zero or more times per frame, and reports
            // fixedDeltaTime inside it.
            EachScript(mb => Messages.Send(mb, "FixedUpdate"));
            EachScript(mb =>
            {
                if (mb.started) Messages.Send(mb, "Update");
            });
            RunTimers();
            EachScript(mb => Messages.Send(mb, "LateUpdate"));
            Input.EndFrame();
            Animation.Advance();
            DestroyDue();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                SceneManagement.SceneManager.Load(scene);
            }
        }
    }
}
