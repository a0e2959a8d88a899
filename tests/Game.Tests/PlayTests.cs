/*
 * Gameplay tests on a freshly started game: firing only once the weapon is ready and along the
 * aim, points by distance from the heart with the HUD counters and timer, the movement kind of
 * each of levels 1 to 5, an attacker killing the player, and achievements reported during play.
 * Enter starts a new game inside a test to reach a later level, Track records an enemy's position
 * frame by frame, and Near compares a position with a point on the ground.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Managers;
using Gameplay;
using Gameplay.Enemies;
using Gameplay.Player;
using Gameplay.Rules;
using Gameplay.States;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class PlayTests : GameDriver
    {
        private static readonly Vector2 centre = new Vector2(640f, 360f);

        [Fact]
        public void ArrowLeavesAlongTheAimAndHitsWhatItIsAimedAtButNotBeforeTheWeaponIsReady()
        {
            PlayLevel(1);
            Stats stats = Manager.Get<RulesManager>().stats;
            // A press released after 0.1 s fires nothing: no arrow exists and the ammo stays at 5.
            Host.MouseDown(centre);
            Run(0.1f);
            Host.MouseUp();
            Run(0.1f);
            Assert.Equal(5, stats.remainingAmmo);
            Assert.Empty(Object.FindObjectsOfType<Arrow>());

            Transform weapon = Object.FindObjectOfType<PlayerWeapon>().weaponTransform;
            Host.MouseDown(centre);
            Host.Frame();
            // Dragging 300 pixels right and holding 0.4 s turns the weapon; the aim is read just
            // before release.
            Host.MouseMove(centre + new Vector2(300f, 0f));
            Run(0.4f);
            Vector3 aim = weapon.forward;
            Host.MouseUp();
            Run(0.05f);
            Assert.True(aim.x > 0.2f, "a drag to the right turns the weapon right: " + aim);
            Vector3 velocity = Object.FindObjectsOfType<Arrow>().Single().GetComponent<Rigidbody>().velocity;
            // A dot product above 0.999 between unit vectors means the arrow leaves within about
            // 2.6 degrees of the aim.
            Assert.True(Vector3.Dot(velocity.normalized, aim) > 0.999f, velocity + " along " + aim);
            Assert.Equal(4, stats.remainingAmmo);
            // The angled arrow flies past level 1's soldier, so no kill is counted; a centred shot
            // then kills it.
            Run(1.5f);
            Assert.Equal(0, stats.kills);

            Shoot();
            Run(0.2f);
            Assert.Equal(1, stats.kills);
            AssertNoErrors();
        }

        [Fact]
        public void HitScoresByDistanceToTheHeartKillsAndIsCountedInTheHud()
        {
            PlayLevel(1);
            Enemy soldier = LiveEnemies().Single();
            Assert.Equal("0 / 1", Hud().killsText.text);
            Shoot();
            Run(0.2f);
            Assert.True(soldier.isDead);
            Assert.Equal("1 / 1", Hud().killsText.text);

            Enter(2);
            // The heart is read before the shot, because the killed enemy is knocked away.
            Vector3 heart = LiveEnemies().Single().bestTargetTransform.position;
            Shoot();
            Run(0.2f);
            Text popup = Object.FindObjectsOfType<Text>().Single(t => t.name == "PointsText");
            int points = Manager.Get<RulesManager>().stats.points;
            float distance = Vector3.Distance(popup.transform.position, heart);
            Assert.InRange(points, 1, GlobalConfig.get.bestTargetPoints);
            // The popup sits where the arrow hit; points are bestTargetPoints scaled by how far
            // inside the bounding sphere that is, rounded up: with 100 best points, radius 1 and a
            // hit 0.25 from the heart, ceil(100 × 0.75) gives 75.
            Assert.Equal(Mathf.CeilToInt(GlobalConfig.get.bestTargetPoints * (1f - distance / GlobalConfig.get.enemyBoundingSphereRadius)), points);
            Assert.Equal(points.ToString(), popup.text);
            Assert.Equal(points + " / 150", Hud().pointsText.text);
            Vector3 knockoff = Object.FindObjectsOfType<Enemy>().Single().GetComponent<Rigidbody>().velocity;
            Assert.True(knockoff.z > 1f, "a killed target is knocked away from the camera: " + knockoff);

            // About a second into level 2's 60 seconds the white timer reads 00:59; after 56 s
            // more it is hidden and the red timer shows 00:03.
            Assert.Equal("00:59", Hud().whiteTimerText.text);
            Run(56f);
            Assert.False(Hud().whiteTimerGameObject.activeSelf);
            Assert.Equal("00:03", Hud().redTimerText.text);
            AssertNoErrors();
        }

        [Fact]
        public void EachMovementKindMovesItsEnemies()
        {
            // level 1, standing: stays where its path starts, facing along the path
            PlayLevel(1);
            Enemy standing = LiveEnemies().Single();
            // Standing: within 0.05 of (0, 15) for a whole second and facing along -z.
            Assert.True(Track(standing, 1f).All(p => Near(p, 0f, 15f)));
            Assert.True(Near(standing.transform.forward, 0f, -1f));

            // level 2, static start points: one target at each point in turn, staying there
            Enter(2);
            // 2.2 s give time for three targets, one at each point, checked in the order found.
            Run(2.2f);
            Vector3[] targets = LiveEnemies().Select(e => e.transform.position).ToArray();
            Assert.True(targets.Length == 3 && Near(targets[0], 0f, 15f) && Near(targets[1], 4f, 20f) && Near(targets[2], -4f, 20f), string.Join(" ", targets));

            // level 3, eased back and forth between its points; show/hide: shown at its point, gone after its time
            Enter(3);
            Enemy eased = LiveEnemies().First(e => !e.forbiddenToShoot);
            Enemy ally = LiveEnemies().Single(e => e.forbiddenToShoot);
            Run(2.5f);
            // The ally is the one enemy marked forbiddenToShoot; it is still at its point after
            // 2.5 s.
            Assert.True(ally != null && Near(ally.transform.position, -3f, 12f));
            Vector3[] path = Track(eased, 4.5f);
            // The eased enemy keeps to z 15 and |x| ≤ 5, passes x 4.9 and is back under 1.5 at the
            // end.
            Assert.True(path.All(p => p.z == 15f && Mathf.Abs(p.x) <= 5.001f) && path.Max(p => p.x) > 4.9f && path.Last().x < 1.5f, string.Join(" ", path));
            // Relies on a destroyed object comparing equal to null.
            Assert.True(ally == null, "the show/hide ally is gone after its visible time");

            // level 4, nav mesh: runs from its first point at the player
            Enter(4);
            path = Track(LiveEnemies().Single(), 3f);
            // The nav mesh attacker gains more than 2.5 units towards the player in 3 s, straight
            // along x = 0.
            Assert.True(path[0].z - path.Last().z > 2.5f && path.All(p => p.x == 0f), string.Join(" ", path));

            // level 5, accumulated: the first stands, the next eases; show-ease-hide eases in past its end (out-back),
            // stops there and goes
            Enter(5);
            standing = LiveEnemies().Single(e => Near(e.transform.position, 0f, 15f));
            Enemy showEaseHide = LiveEnemies().Single(e => e.transform.position.z == 20f && e.transform.position.x < -6f);
            path = Track(showEaseHide, 4.5f);
            // Starting left of x -6 at z 20, it overshoots past x 0.3 before settling at (0, 20).
            Assert.True(path.Max(p => p.x) > 0.3f && Near(path.Last(), 0f, 20f), string.Join(" ", path));
            Assert.True(Near(standing.transform.position, 0f, 15f));
            Enemy accumulatedEased = LiveEnemies().Single(e => e != standing && e.transform.position.z == 15f);
            path = Track(accumulatedEased, 1f);
            Assert.True(path.Last().x - path[0].x > 1.5f, string.Join(" ", path));
            Run(2f);
            Assert.True(showEaseHide == null, "the show-ease-hide enemy is gone after its path");
            AssertNoErrors();
        }

        [Fact]
        public void AttackerReachingThePlayerKillsHimAndTheLevelIsLost()
        {
            Enter(4);
            // Up to 300 steps of 0.1 s, 30 s in all, for the attacker to reach the player; the
            // loop ends when gameplay does.
            for (int i = 0; i < 300 && current is GameplayState; i++)
            {
                Run(0.1f);
            }
            Assert.IsType<FailureState>(current);
            Assert.True(MonoBehaviourSingleton<Player>.get.dieAnimator.GetBool("Dead"));
            Assert.Contains("YOU DIED", Texts());
            AssertNoErrors();
        }

        [Fact]
        public void AchievementsAreReportedFromPlay()
        {
            PlayLevel(1);
            // Entering level 1 already reports 10 for the levels-played achievement; the first-hit
            // one comes only with a hit.
            Assert.Equal(10, Social.achievements["ACHIEVEMENT_10_LEVELS_PLAYED"]);
            Assert.False(Social.achievements.ContainsKey("ACHIEVEMENT_FIRST_HIT"));
            Shoot();
            Run(0.2f);
            Assert.Equal(100, Social.achievements["ACHIEVEMENT_FIRST_HIT"]);
            Assert.Equal(20, Social.achievements["ACHIEVEMENT_5_HITS_IN_ROW"]);
            Assert.False(Social.achievements.ContainsKey("ACHIEVEMENT_LEVEL_1"));
            Run(1.5f);
            Assert.IsType<SuccessState>(current);
            // The level's achievement is reported only once the level is won.
            Assert.Equal(100, Social.achievements["ACHIEVEMENT_LEVEL_1"]);
            AssertNoErrors();
        }

        /// A fresh start, the levels before finished, into the level.
        private static void Enter(int levelNo)
        {
            // Starting again inside a test gives a clean game; levels 1 to levelNo - 1 are
            // finished so the level can be opened.
            StartGame();
            FinishLevels(levelNo - 1);
            PlayLevel(levelNo);
        }

        private static GameplayStateConnector Hud()
        {
            return Object.FindObjectOfType<GameplayStateConnector>();
        }

        /// The enemy's position each frame for that long.
        private static Vector3[] Track(Enemy enemy, float seconds)
        {
            List<Vector3> path = new List<Vector3>();
            // Ends when the time is up or the enemy is destroyed and compares equal to null;
            // relies on each frame advancing realtimeSinceStartup.
            for (float end = Time.realtimeSinceStartup + seconds; Time.realtimeSinceStartup < end && enemy != null;)
            {
                Host.Frame();
                path.Add(enemy.transform.position);
            }
            return path.ToArray();
        }

        private static bool Near(Vector3 position, float x, float z)
        {
            return Vector3.Distance(position, new Vector3(x, 0f, z)) < 0.05f;
        }
    }
}
