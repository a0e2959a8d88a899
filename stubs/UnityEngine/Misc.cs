// Stand-in of the Unity engine (not Unity's code): Time, Input, Screen, PlayerPrefs, Resources, Application, Debug, LayerMask, yield instructions, inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, fixedNow, realNow;
        internal static float frameDelta, realDelta;
        internal static bool inFixedStep;
        static float scale = 1f;

        public static float time { get { return (float)(inFixedStep ? fixedNow : now); } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        public static float unscaledDeltaTime { get { return realDelta; } }
        public static float realtimeSinceStartup { get { return (float)realNow; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            now = fixedNow = realNow = 0;
            frameDelta = realDelta = 0;
            inFixedStep = false;
            scale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    public static class Input
    {
        static readonly Queue<bool> edges = new Queue<bool>();
        static bool held, down, up;

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 can ever read as pressed here, whereas Unity also reports the right (1)
        /// and middle (2) mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        internal static void Press(Vector2 p) { mousePosition = new Vector3(p.x, p.y, 0); edges.Enqueue(true); }
        internal static void Move(Vector2 p) { mousePosition = new Vector3(p.x, p.y, 0); }
        internal static void Release() { edges.Enqueue(false); }

        // One pending edge per frame, so that a press and a release between two frames are seen in two frames.
        internal static void BeginFrame()
        {
            while (edges.Count > 0)
            {
                bool press = edges.Dequeue();
                if (press == held) continue;
                held = press;
                if (press) down = true; else up = true;
                break;
            }
        }
        internal static void EndFrame() { down = up = false; }
        internal static void Reset() { edges.Clear(); held = down = up = false; mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 pixels and 160 dpi in this stub, whereas Unity reports the real
        /// screen or window size and the display's dpi.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static float dpi { get { return 160f; } }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this in-memory dictionary and are lost when the process ends,
        /// whereas Unity writes them to persistent storage.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> made = new Dictionary<string, Object>();
        static GameObject store;

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        /// <summary>
        /// Any path yields an object here: it is made on the first request and cached per type and
        /// path. Unity instead returns null when no resource exists at that path.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (made.TryGetValue(key, out Object o) && o) return o;
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (!store)
                {
                    store = new GameObject("Resources") { hidden = true, keep = true };
                    store.SetActive(false);
                }
                var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                go.transform.SetParent(store.transform, false);
                o = type == typeof(Object) || type == typeof(GameObject) ? go : (Object)go.AddComponent(type);
            }
            else
            {
                o = (Object)Activator.CreateInstance(type, true);
                o.name = path;
            }
            made[key] = o;
            return o;
        }

        internal static void Reset() { made.Clear(); store = null; }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static void LoadLevel(string name) { Host.pendingLevel = name; }
        /// <summary>
        /// This stub only writes the URL to the log, whereas Unity opens it with the system's
        /// default handler, such as a browser.
        /// </summary>
        public static void OpenURL(string url) { Host.log("[url] " + url); }
    }

    public static class Debug
    {
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
        public static void Log(object message) { Host.log(Text(message)); }
        public static void LogWarning(object message) { Host.log("[warning] " + Text(message)); }
        public static void LogError(object message) { Host.log("[error] " + Text(message)); }
        public static void LogException(Exception exception) { Host.log("[error] " + exception); }
    }

    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        int mask;

        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int m) { return new LayerMask { mask = m }; }

        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? "" : ""; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) m |= 1 << l;
            }
            return m;
        }

        internal static void SetName(int layer, string name) { names[layer] = name; }
        internal static void Reset()
        {
            Array.Clear(names, 0, names.Length);
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
        }
        static LayerMask() { Reset(); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int yieldFrame;
        internal double resumeAt = double.NegativeInfinity;
        internal CustomYieldInstruction custom;
        internal Coroutine waitingFor;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal Coroutine() { }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return keepWaiting; }
        void IEnumerator.Reset() { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
}
