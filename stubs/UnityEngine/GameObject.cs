// Stand-in of the Unity engine (not Unity's code): GameObject (components, activation, tag/layer, component queries).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static GameObject constructing;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true, keep, hidden;

        /// <summary>
        /// Any string is accepted as a tag and any int as a layer. Unity throws for a tag that is
        /// not defined and rejects layers outside 0 to 31.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; private set; }
        public GameObject(string name) : this(name, false, true) { }
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)), true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool active)
        {
            this.name = name;
            activeSelfField = active;
            Host.Register(this);
            transform = (Transform)AddRaw(rect ? typeof(RectTransform) : typeof(Transform));
        }

        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get { return activeSelfField && (transform == null || transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            bool now = activeInHierarchy;
            if (!was && now) Activate();
            else if (was && !now) Deactivate();
        }

        // This object just became active in hierarchy: Awake (once) and OnEnable down the hierarchy.
        internal void Activate()
        {
            foreach (Component c in components.ToArray())
            {
                if (!activeInHierarchy || destroyed) return;
                if (!c.destroyed) c.Wake();
            }
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeSelfField && !child.destroyed && activeInHierarchy) child.gameObject.Activate();
        }

        // This object just became inactive in hierarchy: OnDisable down the hierarchy.
        internal void Deactivate()
        {
            foreach (Component c in components.ToArray()) if (!c.destroyed) c.Sleep();
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeSelfField && !child.destroyed) child.gameObject.Deactivate();
        }

        internal Component AddRaw(Type t)
        {
            GameObject previous = constructing;
            constructing = this;
            Component c;
            try { c = (Component)Activator.CreateInstance(t, true); }
            finally { constructing = previous; }
            components.Add(c);
            Host.Register(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (transform != null && type.IsInstanceOfType(transform)) return transform;
            // Asking for a Transform type other than the one already present throws in this stub,
            // unlike Unity, where adding a RectTransform replaces the plain Transform.
            if (typeof(Transform).IsAssignableFrom(type))
                throw new NotSupportedException("stand-in: create UI objects with new GameObject(name, typeof(RectTransform))");
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (need != null && !need.IsAbstract && GetComponent(need) == null) AddComponent(need);
            Component c = AddRaw(type);
            if (activeInHierarchy) c.Wake();
            return c;
        }


        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }

        void Collect(List<Component> list, bool includeInactive)
        {
            if (!includeInactive && !activeSelfField) return;
            list.AddRange(components.Where(c => !c.destroyed));
            foreach (Transform child in transform.children) child.gameObject.Collect(list, includeInactive);
        }
        List<Component> InChildren(bool includeInactive)
        {
            var list = new List<Component>();
            if (includeInactive || activeInHierarchy) Collect(list, includeInactive);
            return list;
        }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return InChildren(includeInactive).OfType<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return InChildren(includeInactive).OfType<T>().ToArray(); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentT)
                if (t.gameObject.activeInHierarchy)
                {
                    T c = t.gameObject.GetComponent<T>();
                    if (c != null) return c;
                }
            return default(T);
        }

        // Engine glue (physics): calls a message on every enabled behaviour of this object.
        internal void SendEngineMessage(string method, object arg)
        {
            // Disabled behaviours are skipped. In Unity, collision and trigger messages also reach
            // disabled MonoBehaviours.
            foreach (Component c in components.ToArray())
                if (!c.destroyed && (!(c is Behaviour b) || b.enabledField)) Host.Send(c, method, arg, true);
        }
    }
}
