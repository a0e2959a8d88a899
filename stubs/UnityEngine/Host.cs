// Stand-in of the Unity engine (not Unity's code): the host API and the player loop (messages, coroutines, Invoke, deferred destroy, scene loading).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs a simulated player loop in which each Frame call advances time by a fixed 1/60 s,
    /// scaled by timeScale, where Unity measures real frame time. Each frame sends Start, then
    /// catch-up FixedUpdate steps, then Update, Invoke calls, coroutines, LateUpdate and OnGUI, and
    /// finally runs due destroys and any pending scene load. Host itself, with Run, Reset, the
    /// scene registry and the mouse helpers, has no counterpart in Unity.
    /// </summary>
    public static class Host
    {
        public const float FrameTime = 1f / 60f;
        const double Eps = 1e-6;

        static Action<string> sink = Console.WriteLine;
        static readonly Action<string> record = s => { logs.Add(s); sink?.Invoke(s); };
        // Everything logged goes through here (kept in logs, then given to the assigned sink; assign null for silence).
        public static Action<string> log
        {
            get { return record; }
            set { sink = (Action<string>)Delegate.Remove(value, record); }
        }
        public static List<string> logs = new List<string>();

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static Component[] snapshot;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        internal static string pendingLevel;

        class Invocation { public MonoBehaviour owner; public string method; public double due; }

        // ---- host API

        public static void Frame()
        {
            Time.frameCount++;
            Input.BeginFrame();
            Time.realDelta = FrameTime;
            Time.frameDelta = FrameTime * Time.timeScale;
            Time.realNow += FrameTime;
            Time.now += Time.frameDelta;

            foreach (Component c in Snapshot())
                if (!c.started && Runs(c)) { c.started = true; Send(c, "Start"); }

            if (Time.timeScale > 0)
                while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + Eps)
                {
                    Time.fixedNow += Time.fixedDeltaTime;
                    Time.inFixedStep = true;
                    try
                    {
                        foreach (Component c in Snapshot()) if (c.started && Runs(c)) Send(c, "FixedUpdate");
                        foreach (Component c in Snapshot()) if (Runs(c)) Guard(() => c.EngineFixedUpdate(Time.fixedDeltaTime));
                    }
                    finally { Time.inFixedStep = false; }
                }

            foreach (Component c in Snapshot()) if (c.started && Runs(c)) Send(c, "Update");
            foreach (Component c in Snapshot()) if (Runs(c)) Guard(() => c.EngineUpdate(Time.deltaTime));
            RunInvokes();
            RunCoroutines();
            foreach (Component c in Snapshot()) if (c.started && Runs(c)) Send(c, "LateUpdate");
            // OnGUI is sent exactly once per frame here, whereas Unity calls it once per GUI
            // event, which is usually several times a frame.
            foreach (Component c in Snapshot()) if (c.started && Runs(c)) Send(c, "OnGUI");

            RunDestroys();
            if (pendingLevel != null) LoadLevelNow();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            double end = Time.realNow + seconds - Eps;
            while (Time.realNow < end) Frame();
        }

        public static void Reset()
        {
            foreach (GameObject go in objects) go.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            objects.Clear(); components.Clear(); snapshot = null;
            foreach (Coroutine co in coroutines) co.done = true;
            coroutines.Clear(); invokes.Clear(); destroys.Clear(); scenes.Clear();
            pendingLevel = null;
            Application.loadedLevelName = "";
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Resources.Reset();
            LayerMask.Reset();
            logs.Clear();
            Random.InitState(0);
            ServicesReset.Run();
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void SetLayerName(int layer, string name) { LayerMask.SetName(layer, name); }

        public static void MouseDown(Vector2 pos) { Input.Press(pos); }
        public static void MouseMove(Vector2 pos) { Input.Move(pos); }
        public static void MouseUp() { Input.Release(); }

        public static IEnumerable<GameObject> Roots()
        {
            return objects.Where(go => !go.destroyed && !go.hidden && go.transform.parentT == null).ToList();
        }

        // ---- engine glue

        internal static IEnumerable<T> All<T>() where T : Component
        {
            foreach (Component c in Snapshot()) if (c is T t && Runs(c)) yield return t;
        }

        internal static IEnumerable<Object> Live(Type type)
        {
            if (type.IsAssignableFrom(typeof(GameObject)))
                foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.activeInHierarchy) yield return go;
            foreach (Component c in Snapshot())
                if (type.IsInstanceOfType(c) && !c.destroyed && !c.gameObject.destroyed && c.gameObject.activeInHierarchy) yield return c;
        }

        static bool Runs(Component c)
        {
            return !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabledField);
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void Register(Component c) { components.Add(c); snapshot = null; }

        static Component[] Snapshot()
        {
            if (snapshot == null)
            {
                components.RemoveAll(c => c.destroyed);
                objects.RemoveAll(go => go.destroyed);
                snapshot = components.ToArray();
            }
            return snapshot;
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // A message: instance method found up the class hierarchy, private ones too, most-derived first.
        static MethodInfo FindMethod(Type type, string name, Type argType)
        {
            var key = (type, name, argType);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null && found == null && name != "Reset"; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (argType != null && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType)) { found = m; break; }
                    if (ps.Length == 0 && found == null) found = m;
                }
            methods[key] = found;
            return found;
        }

        internal static void Send(Component c, string message, object arg = null, bool withArg = false)
        {
            MethodInfo m = FindMethod(c.GetType(), message, withArg ? (arg?.GetType() ?? typeof(object)) : null);
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- destroy and scenes

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
        }

        static void RunDestroys()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (var d in destroys.ToArray())
                    if (d.Value <= Time.now + Eps)
                    {
                        destroys.Remove(d);
                        any = true;
                        if (!d.Key.destroyed) DestroyNow(d.Key, true);
                    }
            }
        }

        internal static void DestroyNow(Object obj, bool messages)
        {
            if (obj is GameObject go) DestroyTree(go, messages);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (messages && c is Behaviour b) { if (c is MonoBehaviour mb) StopCoroutines(mb); if (b.enabledCalled) { b.enabledCalled = false; Send(c, "OnDisable"); } }
                if (messages && c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                snapshot = null;
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject root, bool messages)
        {
            var all = new List<GameObject>();
            CollectTree(root.transform, all);
            if (messages && root.activeInHierarchy) root.Deactivate();
            foreach (GameObject go in all) go.destroyed = true;
            foreach (GameObject go in all)
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb) StopCoroutines(mb);
                    if (messages && c.awoken && !c.destroyed) Send(c, "OnDestroy");
                    c.destroyed = true;
                }
            root.transform.parentT?.children.Remove(root.transform);
            snapshot = null;
        }

        static void CollectTree(Transform t, List<GameObject> all)
        {
            all.Add(t.gameObject);
            foreach (Transform child in t.children) CollectTree(child, all);
        }

        static void LoadLevelNow()
        {
            string name = pendingLevel;
            pendingLevel = null;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentT == null && !go.keep) DestroyTree(go, true);
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            Application.loadedLevelName = name;
            build();
        }

        // ---- Invoke

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.now + delay });
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.due > Time.now + Eps || !invokes.Remove(i)) continue;
                if (FindMethod(i.owner.GetType(), i.method, null) == null)
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Send(i.owner, i.method);
            }
        }

        // ---- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (ReferenceEquals(co.owner, owner)) co.done = true;
        }

        // Runs the routine to its next yield and records what it waits for.
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                bool more;
                try { more = co.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (co.done) return;
                if (!more) { Finish(co); return; }
                object y = co.routine.Current;
                co.yieldFrame = Time.frameCount;
                co.resumeAt = double.NegativeInfinity;
                co.custom = null;
                if (y is WaitForSeconds w) co.resumeAt = Time.now + w.seconds;
                else if (y is Coroutine inner)
                {
                    if (inner.done) continue;
                    co.waitingFor = inner;
                    inner.waiters.Add(co);
                }
                else if (y is CustomYieldInstruction custom)
                {
                    if (!custom.keepWaiting) continue;
                    co.custom = custom;
                }
                else if (y is IEnumerator nested)
                {
                    var child = new Coroutine { owner = co.owner, routine = nested };
                    coroutines.Add(child);
                    Step(child);
                    if (child.done) continue;
                    co.waitingFor = child;
                    child.waiters.Add(co);
                }
                // Any yield value not matched above, such as null or a WaitForFixedUpdate or
                // WaitForEndOfFrame, resumes at the next frame's coroutine pass after Update.
                // Unity instead resumes WaitForFixedUpdate after the physics step and
                // WaitForEndOfFrame after rendering.
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (Coroutine w in co.waiters.ToArray())
                if (!w.done && w.waitingFor == co)
                {
                    w.waitingFor = null;
                    if (w.owner.gameObject.activeInHierarchy && !w.owner.destroyed) Step(w);
                }
            co.waiters.Clear();
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.waitingFor != null || co.yieldFrame >= Time.frameCount) continue;
                if (co.owner.destroyed) { co.done = true; continue; }
                if (co.resumeAt > Time.now + Eps) continue;
                if (co.custom != null && co.custom.keepWaiting) continue;
                Step(co);
            }
            coroutines.RemoveAll(co => co.done);
        }
    }
}
