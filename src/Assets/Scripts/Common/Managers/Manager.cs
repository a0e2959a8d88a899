/*
 * Base for single components reached by type. Get<T> returns the cached instance for T, or
 * searches the scene with FindObjectOfType when none is cached or the cached one was destroyed.
 * Init is run the first time Get returns an instance. Setup in Init is therefore lazy and waits
 * for the first Get, not for scene load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common.Managers
{
    public class Manager : MonoBehaviour
    {
        /// <summary>
        /// Keyed by the requested type, so Get&lt;Manager&gt; and Get&lt;MusicManager&gt; are
        /// cached separately even when they resolve to the same object.
        /// </summary>
        private static readonly Dictionary<Type, Manager> instances = new Dictionary<Type, Manager>();

        private bool initialized;

        public virtual void Init()
        {
        }

        public static T Get<T>() where T : Manager
        {
            Manager manager;
            // The comparison uses Unity's equality, so a destroyed instance is searched for again.
            // A missing manager is cached as null and searched for on every call.
            if (!instances.TryGetValue(typeof(T), out manager) || manager == null)
            {
                manager = FindObjectOfType<T>();
                instances[typeof(T)] = manager;
            }
            if (manager != null && !manager.initialized)
            {
                // The flag is set before Init, so a Get<T> made from inside Init returns the
                // instance instead of running Init again.
                manager.initialized = true;
                manager.Init();
            }
            return (T)manager;
        }
    }
}
