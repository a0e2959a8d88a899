/*
 * Spawns particle effects through the attached spawner and destroys each one once its particle
 * system's duration has passed. Time is measured in real time, so Time.timeScale does not affect
 * it.
 */
using System.Collections.Generic;
using Common.Behaviours;
using Common.Managers;
using UnityEngine;

namespace Gameplay
{
    [RequireComponent(typeof(ParticlesSpawner))]
    public class ParticlesManager : Manager
    {
        private class SpawnedParticleInfo
        {
            public ParticleSystem system;
            public float startTime;
        }

        private ParticlesSpawner spawner;
        private List<SpawnedParticleInfo> spawnedParticles = new List<SpawnedParticleInfo>();

        public override void Init()
        {
            spawner = GetComponent<ParticlesSpawner>();
        }

        public void Spawn(ParticleType type, Vector3 position, Quaternion rotation = new Quaternion(), Transform parent = null)
        {
            var particleObject = spawner.Spawn((int)type, position, rotation);
            // The effect is reparented after spawning; with the default null parent it sits at the
            // scene root.
            particleObject.transform.parent = parent;
            spawnedParticles.Add(new SpawnedParticleInfo()
            {
                system = particleObject.GetComponentInChildren<ParticleSystem>(),
                startTime = Time.realtimeSinceStartup,
            });
        }

        void Update()
        {
            // The index advances only when no entry is removed, so a removal does not skip the
            // next element.
            for (int i = 0; i < spawnedParticles.Count; )
            {
                var particle = spawnedParticles[i];
                // Entries whose system is already gone, whether destroyed elsewhere or never found
                // as a child, are simply dropped from tracking.
                if (particle.system == null)
                {
                    spawnedParticles.RemoveAt(i);
                    continue;
                }
                var system = particle.system;
                if (Time.realtimeSinceStartup > particle.startTime + system.duration)
                {
                    Destroy(system.gameObject);
                    spawnedParticles.RemoveAt(i);
                    continue;
                }
                i++;
            }
        }
    }
}
