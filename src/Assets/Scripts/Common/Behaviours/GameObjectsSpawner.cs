/*
 * Maps integer ids to prefabs loaded from Resources by name, and instantiates them through
 * GameObjectExtensions.Spawn. Registering an id again replaces its prefab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Common.Behaviours
{
    public class GameObjectsSpawner : MonoBehaviour
    {
        private readonly Dictionary<int, GameObject> prefabs = new Dictionary<int, GameObject>();

        public void RegisterPrefab(int id, string name)
        {
            prefabs[id] = Resources.Load<GameObject>(name);
        }

        public GameObject Spawn(int id, Vector3 position, Quaternion rotation)
        {
            // An id that was never registered throws KeyNotFoundException.
            return prefabs[id].Spawn(position, rotation);
        }
    }
}
