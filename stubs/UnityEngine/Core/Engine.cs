// Stand-in for Unity's player loop (engine not present): the frame loop, messages, coroutines, invokes, destroys and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>A Component (not MonoBehaviour) implementing this is ticked once a frame while active (and enabled if a Behaviour).</summary>
    internal interface IEngineUpdate { void EngineUpdate(); }

    public static class Time
    {
        internal static double t, ut, lastLevelLoad, fixedT;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Always the frame time here, even inside FixedUpdate, since the fixed loop only advances
        /// fixedT; Unity returns Time.fixedTime when this is read from FixedUpdate.
        /// </summary>
        public static float time => (float)t;
        public static float unscaledTime => (float)ut;
        /// <summary>
        /// Advanced only by the deltaTime handed to RunFrame, so it counts simulated time, while
        /// Unity's realtimeSinceStartup reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup => (float)ut;
        public static float timeSinceLevelLoad => (float)(t - lastLevelLoad);
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> ticked = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
        static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        static int deferDepth;
        static bool quitSent;
        const double Eps = 1e-5;

        public static bool QuitRequested { get; set; }

        /// <summary>Runs one frame: scene loads, Start, FixedUpdate, engine ticks, Update, coroutines/invokes, LateUpdate, end of frame, destroys.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.t += Time.deltaTime;
            Time.ut += deltaTime;

            SceneManager.ProcessPending();
            StartPass();

            var dt = Time.deltaTime;
            // At most 50 fixed steps run in one frame; Unity bounds the catch-up through
            // Time.maximumDeltaTime, which has no counterpart in this stub.
            for (int steps = 0; Time.fixedDeltaTime > 0 && Time.fixedT + Time.fixedDeltaTime <= Time.t + Eps && steps < 50; steps++)
            {
                Time.fixedT += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Phase("FixedUpdate");
                ResumeCoroutines(Wait.FixedUpdate);
            }
            // When the cap stops the loop early, the fixed time that was not run is dropped by
            // moving fixedT up to the frame time, so later frames do not try to catch it up.
            if (Time.fixedT + Time.fixedDeltaTime <= Time.t) Time.fixedT = Time.t;
            Time.deltaTime = dt;

            foreach (var c in ticked.ToArray())
            {
                if (c.destroyed || c.gameObject == null || !c.gameObject.Live || (c is Behaviour b && !b.enabledField)) continue;
                try { ((IEngineUpdate)c).EngineUpdate(); } catch (Exception e) { Debug.LogException(e, c); }
            }

            StartPass();
            Phase("Update");
            ResumeCoroutines(Wait.Frame);
            RunInvokes();
            Phase("LateUpdate");
            ResumeCoroutines(Wait.EndOfFrame);
            ProcessDestroys();

            if (QuitRequested && !quitSent) ApplicationQuit();
        }

        /// <summary>Destroys everything (no messages) and clears scenes, time, coroutines, caches. Scene registrations stay.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            foreach (var so in ScriptableObject.live) so.destroyed = true;
            ScriptableObject.live.Clear();
            objects.Clear(); behaviours.Clear(); ticked.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); deferred.Clear();
            deferDepth = 0;
            SceneManager.ResetState();
            Time.t = Time.ut = Time.lastLevelLoad = Time.fixedT = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0; Time.frameCount = 0; Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f;
            QuitRequested = false; quitSent = false;
            Resources.ClearCache();
            PlayerPrefs.ClearCache();
        }

        /// <summary>Sends OnApplicationQuit to the live scripts (once) and sets QuitRequested.</summary>
        public static void ApplicationQuit() { QuitRequested = true; if (quitSent) return; quitSent = true; Broadcast("OnApplicationQuit"); }
        /// <summary>Sends OnApplicationPause(paused) to the live scripts.</summary>
        public static void ApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);
        /// <summary>Sends OnApplicationFocus(focused) to the live scripts.</summary>
        public static void ApplicationFocus(bool focused) => Broadcast("OnApplicationFocus", focused);

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.gameObject.Live) Call(mb, message, args);
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            lock (methodCache)
            {
                if (methodCache.TryGetValue(key, out var m)) return m;
                for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethodDefinition);
                return methodCache[key] = m;
            }
        }

        /// <summary>Calls a script message if the script has it; an exception is logged, as Unity does.</summary>
        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            var m = FindMethod(mb.GetType(), name, args.Length) ?? (args.Length > 0 ? FindMethod(mb.GetType(), name, 0) : null);
            if (m == null) return null;
            try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null); }
            catch (Exception e) { Debug.LogException(e, mb); return null; }
        }

        internal static bool Send(GameObject[] gos, string name, object value)
        {
            bool any = false;
            foreach (var go in gos)
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    var m1 = FindMethod(mb.GetType(), name, 1);
                    if (m1 != null && (value == null ? !m1.GetParameters()[0].ParameterType.IsValueType : m1.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                    { any = true; Call(mb, name, value); }
                    else if (FindMethod(mb.GetType(), name, 0) != null) { any = true; Call(mb, name); }
                }
            }
            return any;
        }

        // ---- lifecycle ----
        internal static void BeginDefer() => deferDepth++;
        internal static void EndDefer()
        {
            if (--deferDepth > 0) return;
            var list = deferred.ToArray(); deferred.Clear();
            foreach (var mb in list) mb.pendingInit = false;
            foreach (var mb in list) Refresh(mb);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is IEngineUpdate) ticked.Add(c);
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (deferDepth > 0) { mb.pendingInit = true; deferred.Add(mb); }
            else Refresh(mb);
        }

        /// <summary>Brings a script's Awake/OnEnable/OnDisable state in line with its object's active state.</summary>
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.pendingInit || mb.gameObject == null) return;
            var go = mb.gameObject;
            if (go.Live && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.destroyed) return;
            }
            bool want = mb.awoken && go.Live && mb.enabledField;
            if (want && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
            else if (!want && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
            if (!go.Live) StopCoroutines(mb, c => true);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) Refresh(mb);
            foreach (var ch in go.transform.children.ToArray()) RefreshTree(ch.gameObject);
        }

        static bool Ready(MonoBehaviour mb) => !mb.destroyed && mb.onEnabled && !mb.pendingInit && mb.gameObject.Live;

        static void StartPass()
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.started || !Ready(mb)) continue;
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, "Start");
            }
        }

        static void Phase(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && Ready(mb) && FindMethod(mb.GetType(), message, 0) != null) Call(mb, message);
        }

        internal static void ApplicationLevelLoaded(int buildIndex) => Broadcast("OnLevelWasLoaded", buildIndex);

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float delay) => pendingDestroy.Add((obj, Time.t + Math.Max(0f, delay)));

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = pendingDestroy.Where(p => p.at <= Time.t + Eps).ToList();
                if (due.Count == 0) break;
                pendingDestroy.RemoveAll(p => p.at <= Time.t + Eps);
                foreach (var p in due) DestroyNow(p.obj);
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            ticked.RemoveAll(c => c.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    var tree = DisableTree(go);
                    foreach (var g in tree)
                    {
                        foreach (var c in g.components.ToArray()) KillComponent(c);
                        g.destroyed = true;
                    }
                    go.transform.parentT?.children.Remove(go.transform);
                    go.transform.parentT = null;
                    objects.RemoveAll(o => o.destroyed);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not allowed. Destroy the GameObject instead (" + t.name + ").");
                    break;
                case Component comp:
                    if (comp is MonoBehaviour m && m.onEnabled) { m.onEnabled = false; Call(m, "OnDisable"); }
                    KillComponent(comp);
                    comp.gameObject?.components.Remove(comp);
                    break;
                case ScriptableObject so:
                    ScriptableObject.SendMessage(so, "OnDisable");
                    ScriptableObject.SendMessage(so, "OnDestroy");
                    so.destroyed = true;
                    ScriptableObject.live.Remove(so);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        /// <summary>OnDisable for every enabled script of the tree; the tree is returned.</summary>
        internal static List<GameObject> DisableTree(GameObject go)
        {
            var tree = new List<GameObject>(); Collect(go, tree);
            foreach (var g in tree) foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour mb && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
            return tree;
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var c in go.transform.children.ToArray()) Collect(c.gameObject, into);
        }

        static void KillComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, x => true);
                invokes.RemoveAll(i => i.owner == mb);
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- coroutines ----
        internal enum Wait { None, Frame, Seconds, Realtime, EndOfFrame, FixedUpdate, Poll }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.gameObject == null || !owner.gameObject.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in coroutines.ToArray())
                if (c.owner == owner && match(c)) { c.done = true; coroutines.Remove(c); }
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.owner); Finish(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                co.frame = Time.frameCount;
                co.poll = null;
                switch (y)
                {
                    case WaitForSeconds w: co.wait = Wait.Seconds; co.until = Time.t + w.seconds; return;
                    case WaitForEndOfFrame _: co.wait = Wait.EndOfFrame; return;
                    case WaitForFixedUpdate _: co.wait = Wait.FixedUpdate; return;
                    case CustomYieldInstruction c: co.wait = Wait.Poll; co.poll = () => !c.keepWaiting; return;
                    case AsyncOperation a: co.wait = Wait.Poll; co.poll = () => a.isDone; return;
                    case Coroutine other: if (other.done) continue; co.wait = Wait.Poll; co.poll = () => other.done; other.waiters.Add(co); return;
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    default: co.wait = Wait.Frame; return;
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true; coroutines.Remove(co);
            foreach (var w in co.waiters.ToArray()) if (!w.done && w.owner.gameObject.Live) Step(w);
            co.waiters.Clear();
        }

        static void ResumeCoroutines(Wait phase)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || co.owner.gameObject == null || !co.owner.gameObject.Live) { Finish(co); continue; }
                bool go = co.wait == phase && (phase != Wait.Frame || co.frame < Time.frameCount);
                if (co.wait == Wait.Seconds) go = phase == Wait.Frame && co.frame < Time.frameCount && Time.t + Eps >= co.until;
                if (co.wait == Wait.Poll) go = phase == Wait.Frame && co.frame < Time.frameCount && SafePoll(co);
                if (go) Step(co);
            }
        }

        static bool SafePoll(Coroutine co)
        {
            try { return co.poll(); } catch (Exception e) { Debug.LogException(e, co.owner); Finish(co); return false; }
        }

        // ---- invokes ----
        internal sealed class InvokeEntry { public MonoBehaviour owner; public string method; public double at; public float rate; }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
            => invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.t + Math.Max(0f, time), rate = rate });

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || Time.t + Eps < inv.at) continue;
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (inv.rate > 0) inv.at += inv.rate; else invokes.Remove(inv);
                if (FindMethod(inv.owner.GetType(), inv.method, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else Call(inv.owner, inv.method);
            }
        }
    }
}
