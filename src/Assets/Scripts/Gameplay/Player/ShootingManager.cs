/*
 * Spawns arrows and scores what they hit. RequestShoot spawns an arrow from the prefab, parents it
 * under this manager and records it for Clear; the arrow later reports back through OnHitEnemy or
 * OnHitScenery. An enemy hit plays a sound, updates points, achievements and kills, spawns blood
 * and then calls the shooter's callback. A scenery hit records a miss, plays a sound and calls
 * back. The callback receives a ShootOutput whose points are -1 when no points are to be shown.
 */
using System.Collections.Generic;
using UnityEngine;
using Common.Managers;
using Common.Managers.Audio;

namespace Gameplay.Player {

    public class ShootingManager : Manager {

        public GameObject arrowPrefab;

        public class ShootInput {
            public Vector3 position;
            public Vector3 direction;
            public float wind;
            public float speed;
            public OnHit onHitCallback;
        }

        public class ShootOutput {
            public bool gotEnemy;
            /// <summary>
            /// -1 means no points to show; CallCallback always sets this value explicitly.
            /// </summary>
            public int points = -1;
            public Vector3 hitPosition;
            public Vector3 hitDir;
        }

        public delegate void OnHit(ShootOutput output);

        /// <summary>
        /// Every spawned arrow stays here until Clear destroys them all; Init must run before
        /// RequestShoot or Clear.
        /// </summary>
        List<GameObject> spawnedArrows;

        /// Sounds

        public Sound soundConfig;

        /// Managers

        AchievementsManager achievementsManager;
        Gameplay.Rules.RulesManager rulesManager;

        public override void Init() {
            rulesManager = Get<Gameplay.Rules.RulesManager>();
            achievementsManager = Get<AchievementsManager>();

            spawnedArrows = new List<GameObject>();
        }
        
        public void Clear() {
            foreach (GameObject obj in spawnedArrows) {
                Destroy(obj);
            }

            spawnedArrows.Clear();
        }

        /// <summary>
        /// Deferred shooting in request-op pattern
        /// </summary>
        /// <param name="input">Shoot input data</param>
        public void RequestShoot(ShootInput input) {
            Quaternion arrowRotation = Quaternion.LookRotation(input.direction, Vector3.up);
            
            Arrow arrow = arrowPrefab.Spawn(input.position, arrowRotation).GetComponent<Arrow>();
            // The arrow keeps its world position while moving under this manager.
            arrow.transform.SetParent(transform, true);
            arrow.Go(input, OnHitEnemy, OnHitScenery);
            
            spawnedArrows.Add(arrow.gameObject);
        }

        void OnHitEnemy(ShootInput input, Arrow.HitInfo hitInfo) {
            Gameplay.Enemies.Enemy enemy = hitInfo.hitGameObject.GetComponentInParent<Gameplay.Enemies.Enemy>();
            bool alreadyDead = enemy.isDead;

            // Hitting an enemy that is already dead spawns an effect with 0 points and returns
            // without sound, scoring or calling the shooter back.
            if (alreadyDead) {
                SpawnEffect(hitInfo, 0);
                return;
            }
            
            // isDead is read before and after GotHit to tell whether this arrow made the kill.
            enemy.GotHit(hitInfo.hitPoint, hitInfo.hitDir);

            bool nowDead = enemy.isDead;

            PlaySound(hitInfo);

            int points = 0;

            // Enemies marked forbiddenToShoot give no points and count no kill, but they still
            // take the hit, play a sound and are reported back.
            if (!enemy.forbiddenToShoot) {
                points = enemy.GetPointsForHitIn(hitInfo.hitPoint);
                achievementsManager.NotifyHit(points);

                rulesManager.stats.points += points;
            }
            
            SpawnEffect(hitInfo, points);

            if (!enemy.forbiddenToShoot && !alreadyDead) {
                if (nowDead) {
                    rulesManager.stats.kills++;
                }
            }

            // When the rules hide points, an enemy hit is reported with gotEnemy false and -1
            // points, the same as a miss, so the shooter shows a plain hit camera.
            if (rulesManager.ShowsPoints()) {
                CallCallback(input, hitInfo, points, true);
            }
            else {
                CallCallback(input, hitInfo, -1, false);
            }
        }

        void OnHitScenery(ShootInput input, Arrow.HitInfo hitInfo) {
            achievementsManager.NotifyMiss();

            PlaySound(hitInfo);

            CallCallback(input, hitInfo, -1, false);
        }

        void CallCallback(ShootInput input, Arrow.HitInfo hitInfo, int points, bool gotEnemy) {
            ShootOutput output = new ShootOutput()
            {
                gotEnemy = gotEnemy,
                points = points,
                hitPosition = hitInfo.hitPoint,
                hitDir = hitInfo.hitDir
            };

            if (input.onHitCallback != null) {
                input.onHitCallback(output);
            }
        }

        void PlaySound(Arrow.HitInfo info) {
            Gameplay.Audio.GameSound sound = Gameplay.Audio.GameSound.HIT_DIRT;

            // Tags other than the four listed fall back to the dirt sound.
            switch (info.hitGameObject.tag) {
                case "Water": sound = Gameplay.Audio.GameSound.HIT_WATER; break;
                case "Stone": sound = Gameplay.Audio.GameSound.HIT_STONE; break;
                case "Wood": sound = Gameplay.Audio.GameSound.HIT_WOOD; break;
                case "Flesh": sound = Gameplay.Audio.GameSound.HIT_FLESH; break;
            }

            if (soundConfig != null) {
                soundConfig.clip = Manager.Get<Gameplay.Audio.ClipsManager>().GetClipFor(sound);
                soundConfig.Play(info.arrow.transform);
            }
        }

        void SpawnEffect(Arrow.HitInfo info, int points) {
            // Only objects tagged Flesh get blood; the particles are given the hit object's
            // transform.
            if (info.hitGameObject.tag == "Flesh") {
                Quaternion hitRotation = Quaternion.LookRotation(info.hitNormal);

                Manager.Get<ParticlesManager>().Spawn(
                    ParticleType.BLOOD,
                    info.hitPoint,
                    hitRotation,
                    info.hitGameObject.transform);

                // The comparison is strict: a hit worth exactly minPointsToDoubleBlood gets one
                // blood burst, and one point more gets two.
                if (points > MonoBehaviourSingleton<GlobalConfig>.get.minPointsToDoubleBlood) {
                    Manager.Get<ParticlesManager>().Spawn(
                        ParticleType.BLOOD,
                        info.hitPoint,
                        hitRotation,
                        info.hitGameObject.transform);
                }
            }
        }
    }
}
