// Stand-in for the Unity engine: the player loop (lifecycle, frames, coroutines, Invoke, destroy) that host/ and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        class InvokeEntry { public MonoBehaviour mb; public string method; public float at, repeat; }
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        /// <summary>Every line written through Debug, in order.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Where log lines go besides Log (host: standard error).</summary>
        public static Action<string> LogSink;
        public static bool QuitRequested;
        public static string ResourcesRoot;

        internal static void Register(GameObject g) { objects.Add(g); }
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.dormant).ToList();
        public static IEnumerable<GameObject> Roots() => SceneObjects().Where(g => g.transform.parent == null);

        internal static bool Matches(GameObject g, string name)
        {
            if (!name.Contains('/')) return g.name == name;
            var parts = name.Trim('/').Split('/');
            var t = g.transform;
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != parts[i]) return false;
            return !name.StartsWith("/") || t == null;
        }

        internal static MethodInfo Method(Type t, string name)
        {
            if (methodCache.TryGetValue((t, name), out var m)) return m;
            for (var k = t; k != null && m == null && k != typeof(MonoBehaviour); k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
            return methodCache[(t, name)] = m;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }
        internal static void Message(MonoBehaviour mb, string name)
        {
            var m = Method(mb.GetType(), name);
            if (m != null) Call(mb, m, null);
        }
        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (c.gameObject.activeInHierarchy) Wake(mb);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
            if (mb.enabledValue && !mb.onEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.onEnabled = true; Message(mb, "OnEnable"); }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (mb.onEnabled) { mb.onEnabled = false; Message(mb, "OnDisable"); }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.gameObject.activeInHierarchy) return;
            if (mb.enabledValue) Wake(mb); else Sleep(mb);
        }

        internal static void ActivationChanged(GameObject g, bool before)
        {
            if (g.dormant || before == g.activeInHierarchy) return;
            Walk(g, g.activeInHierarchy);
        }

        static void Walk(GameObject g, bool active)
        {
            if (!g.activeSelfValue) return;
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (active) Wake(mb);
                else { Sleep(mb); StopCoroutines(mb); }
            }
            foreach (var ch in g.transform.children.ToList()) Walk(ch.gameObject, active);
        }

        /// <summary>Brings a tree built dormant (a scene or a fresh copy) to life: Awake and OnEnable in tree order.</summary>
        internal static void Awaken(GameObject root)
        {
            var all = new List<GameObject>();
            void Gather(GameObject g) { all.Add(g); foreach (var ch in g.transform.children) Gather(ch.gameObject); }
            Gather(root);
            foreach (var g in all) { g.dormant = false; objects.Add(g); behaviours.AddRange(g.components.OfType<MonoBehaviour>()); }
            if (root.activeInHierarchy) Walk(root, true);
        }

        // ---- destroy
        internal static void QueueDestroy(Object obj, float t) { destroyQueue.Add((obj, Time.time + t)); }
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (var ch in g.transform.children.ToList()) DestroyNow(ch.gameObject);
                foreach (var c in g.components.ToList()) DestroyComponent(c);
                if (g.transform.parentRef != null) g.transform.parentRef.children.Remove(g.transform);
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnabled && !c.gameObject.dormant) { mb.onEnabled = false; Message(mb, "OnDisable"); }
                if (mb.awoken) Message(mb, "OnDestroy");
                StopCoroutines(mb);
                CancelInvoke(mb, null);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, root = routine };
            if (routine == null) { co.done = true; return co; }
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }
        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co, IEnumerator routine)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && (c == co || (routine != null && c.root == routine))).ToList()) { c.done = true; coroutines.Remove(c); }
        }
        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner).ToList()) { c.done = true; coroutines.Remove(c); }
        }
        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0 && !co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); }
                if (!more) { if (co.stack.Count > 0) co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.waitFor = Time.time + w.seconds;
                else if (y is WaitForSecondsRealtime wr) co.waitFor = -(Time.unscaledTime + wr.seconds) - 1;
                else co.waitFor = y;
                if (coroutines.Remove(co)) coroutines.Add(co); // waits ending in one frame resume in the order they began, as in Unity
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }
        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed) { coroutines.Remove(co); continue; }
                var w = co.waitFor;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (w is float f) ready = f >= 0 ? Time.time >= f - 1e-5f : Time.unscaledTime >= -f - 1 - 1e-5f;
                else if (w is Coroutine other) ready = other.done;
                else ready = true;
                if (ready) { co.waitFor = null; Advance(co); }
            }
        }

        // ---- Invoke
        internal static void AddInvoke(MonoBehaviour mb, string method, float t, float repeat) { invokes.Add(new InvokeEntry { mb = mb, method = method, at = Time.time + t, repeat = repeat }); }
        internal static void CancelInvoke(MonoBehaviour mb, string method) { invokes.RemoveAll(i => i.mb == mb && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour mb, string method) => invokes.Any(i => i.mb == mb && i.method == method);
        static void StepInvokes()
        {
            foreach (var i in invokes.ToList())
            {
                if (Time.time + 1e-5f < i.at || !invokes.Contains(i)) continue;
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                if (!i.mb.destroyed && i.mb.gameObject.activeInHierarchy) Message(i.mb, i.method);
            }
        }

        // ---- the frame
        public static float FrameTime => Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 30;

        /// <summary>Runs one frame: Start for new behaviours, Update, coroutines, Invoke, LateUpdate, end of frame, destroys.</summary>
        public static void Step()
        {
            // No FixedUpdate or physics step runs in this loop, unlike Unity, which calls
            // FixedUpdate at fixedDeltaTime intervals before Update.
            Time.Advance(FrameTime);
            Input.BeginFrame();
            foreach (var mb in behaviours.ToList())
                if (!mb.started && Live(mb)) { mb.started = true; Message(mb, "Start"); }
            foreach (var mb in behaviours.ToList())
                if (mb.started && Live(mb)) Message(mb, "Update");
            StepCoroutines(false);
            StepInvokes();
            foreach (var mb in behaviours.ToList())
                if (mb.started && Live(mb)) Message(mb, "LateUpdate");
            StepCoroutines(true);
            foreach (var d in destroyQueue.ToList())
                if (d.at <= Time.time + 1e-5f) { destroyQueue.Remove(d); DestroyNow(d.obj); }
            Input.EndFrame();
        }
        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabledValue && mb.onEnabled && mb.gameObject.activeInHierarchy;

        /// <summary>Runs frames for that many seconds of game time.</summary>
        public static void Wait(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end - 1e-4f && !QuitRequested) Step();
        }

        /// <summary>OnApplicationQuit to every behaviour (as Unity does on quit).</summary>
        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (var mb in behaviours.ToList()) if (!mb.destroyed) Message(mb, "OnApplicationQuit");
            foreach (var g in Roots().ToList()) DestroyNow(g);
        }
        public static void Pause(bool paused) => Send("OnApplicationPause", paused);
        public static void Focus(bool focused) => Send("OnApplicationFocus", focused);
        static void Send(string method, bool value)
        {
            foreach (var mb in behaviours.ToList())
            {
                if (mb.destroyed) continue;
                var m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null) Call(mb, m, new object[] { value });
            }
        }

        /// <summary>Drops every object and all state: a fresh player for the next scene load.</summary>
        internal static void UnloadScene()
        {
            foreach (var g in Roots().Where(g => !g.keepOnLoad).ToList()) DestroyNow(g);
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// Time moves only when Engine.Step advances it by a whole frame; in Unity it tracks the
        /// running player.
        /// </summary>
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
            frameCount++;
        }
    }
}
