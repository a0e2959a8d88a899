// Stand-in of the Unity engine (not Unity's code): Component, Behaviour, MonoBehaviour, RequireComponent.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal bool awoken, started;
        readonly GameObject owner;

        public Component() { owner = GameObject.constructing; }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

        internal virtual void Wake()
        {
            if (awoken) return;
            awoken = true;
            Host.Send(this, "Awake");
        }
        internal virtual void Sleep() { }

        internal virtual void EngineFixedUpdate(float dt) { }
        internal virtual void EngineUpdate(float dt) { }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true, enabledCalled;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (!awoken || destroyed || !gameObject.activeInHierarchy) return;
                if (value) Wake(); else Disable();
            }
        }
        public bool isActiveAndEnabled { get { return enabledField && gameObject.activeInHierarchy; } }

        internal override void Wake()
        {
            base.Wake();
            if (enabledField && !enabledCalled && !destroyed && gameObject.activeInHierarchy)
            {
                enabledCalled = true;
                Host.Send(this, "OnEnable");
            }
        }
        internal override void Sleep() { Disable(); }
        void Disable()
        {
            if (!enabledCalled) return;
            enabledCalled = false;
            Host.Send(this, "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Host.StopCoroutines(this); }

        public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time); }

        internal override void Sleep()
        {
            Host.StopCoroutines(this);
            base.Sleep();
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }
}
