// Stand-in of the Unity engine (not Unity's code): UnityEngine.Object (fake null, Destroy, Find, Instantiate as a serializer-like clone).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj, float t = 0f) { if (!IsNull(obj)) Host.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Host.DestroyNow(obj, true); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the topmost ancestor, so calling it on a child keeps the whole hierarchy.
            // Unity applies DontDestroyOnLoad only to root objects and logs a warning for a child.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static Object FindObjectOfType(Type type) { return Host.Live(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Host.Live(typeof(T)).Cast<T>().ToArray(); }

        public static Object Instantiate(Object original) { return Clone(original, null, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, position, rotation); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, null, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, position, rotation); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, null, null); }

        // Like Unity's serializer: new objects and components, then serialized fields copied with references into the copy re-pointed.
        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Serializer.New(original.GetType());
                map[original] = copy;
                Serializer.CopyFields(original, copy, typeof(Object), map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<KeyValuePair<GameObject, GameObject>>();
            GameObject root = CloneTree(source.transform, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                {
                    Serializer.CopyFields(c, pair.Value, typeof(Component), map, 0);
                    if (c is Behaviour b) ((Behaviour)pair.Value).enabledField = b.enabledField;
                }
            foreach (var pair in pairs) if (pair.Value != root) pair.Value.activeSelfField = pair.Key.activeSelfField;
            if (parent != null) root.transform.SetParent(parent, false);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            root.activeSelfField = source.activeSelfField;
            if (root.activeInHierarchy) root.Activate();
            return map[original];
        }

        static GameObject CloneTree(Transform t, Dictionary<Object, Object> map, List<KeyValuePair<GameObject, GameObject>> pairs)
        {
            GameObject src = t.gameObject;
            var go = new GameObject(src.name, t is RectTransform, false) { tag = src.tag, layer = src.layer };
            map[src] = go;
            map[t] = go.transform;
            pairs.Add(new KeyValuePair<GameObject, GameObject>(src, go));
            go.transform.CopyLocal(t);
            foreach (Component c in src.components.ToArray())
                if (!(c is Transform) && !c.destroyed) map[c] = go.AddRaw(c.GetType());
            foreach (Transform child in t.children.ToArray())
                if (!child.destroyed) CloneTree(child, map, pairs).transform.SetParent(go.transform, false);
            return go;
        }
    }

    static class Serializer
    {
        internal static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // Public and [SerializeField] instance fields of src's class and its bases (up to 'stop'), copied into dst.
        internal static void CopyFields(object src, object dst, Type stop, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    if (!Serializable(f.FieldType, true)) continue;
                    f.SetValue(dst, Copy(f.GetValue(src), map, depth));
                }
        }

        static bool Serializable(Type t, bool allowCollection)
        {
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
            // Any non-nullable value type passes here, including user structs without
            // [Serializable], whereas Unity's serializer skips such structs.
            if (t.IsValueType) return Nullable.GetUnderlyingType(t) == null;
            if (t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && Serializable(t.GetGenericArguments()[0], false);
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && t.Namespace?.StartsWith("System") != true;
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the copy, whereas Unity's serializer fills a null field
            // of a serializable custom class with a new default instance.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth), i);
                return r;
            }
            if (v is IList list)
            {
                var r = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) r.Add(Copy(item, map, depth));
                return r;
            }
            if (depth >= 10) return null;
            object copy = New(v.GetType());
            CopyFields(v, copy, typeof(object), map, depth + 1);
            return copy;
        }
    }
}
