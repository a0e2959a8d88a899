/*
 * Registers the "Blood" prefab under the BLOOD particle type id on wake.
 */
using Common.Behaviours;
using UnityEngine;

namespace Gameplay
{
    public class ParticlesSpawner : GameObjectsSpawner
    {
        void Awake()
        {
            RegisterPrefab((int)ParticleType.BLOOD, "Blood");
        }
    }
}
