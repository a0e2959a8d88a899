using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common.Managers;
using Common.Utils;
using Gameplay;
using Gameplay.Enemies;
using Gameplay.Rules;
using Gameplay.States;
using UnityEngine;
using UnityEngine.iOS;
using Xunit;
using LoseType = Gameplay.Rules.SerializedLevelLoseRule.LoseRuleType;

namespace Game.Tests
{
    public class RulesTests : GameDriver
    {
        [Fact]
        public void EachWinAndLoseRuleFiresAtItsLimit()
        {
            // Each rule must stay quiet at the "before" stats and fire at the "at" stats.
            // Remaining time fires at 0 but not at 0.1.
            AssertFiresAt(new TargetKillsRule { targetKills = 2 }, s => s.kills = 1, s => s.kills = 2);
            AssertFiresAt(new TargetPointsRule { targetPoints = 150 }, s => s.points = 149, s => s.points = 150);
            AssertFiresAt(new OutOfTimeRule { time = 20f }, s => s.remainingTime = 0.1f, s => s.remainingTime = 0f);
            // Initialize sets remaining ammo from the rule's ammo, 5 here.
            AssertFiresAt(new OutOfAmmoRule { ammo = 5 }, s => Assert.Equal(5, s.remainingAmmo), s => s.remainingAmmo = 0);
            AssertFiresAt(new DieRule(), s => { }, s => s.hp--);
            AssertFiresAt(new ForbiddenTargetKilledRule(), s => { }, s => s.killedForbiddenTarget = true);
            AssertFiresAt(new OutOfTargetsRule(), s => s.remainingTargets = 1, s => s.remainingTargets = 0);
        }

        [Fact]
        public void LoseRulesAddDeathAndForbiddenTargetsWhenTheLevelSaysAndAlwaysOutOfTargets()
        {
            // The level's own lose rule comes first. DieRule and ForbiddenTargetKilledRule follow
            // only when the level says so, and never twice when one of them is the level's rule.
            // OutOfTargetsRule is always last.
            Assert.Equal(new[] { typeof(OutOfAmmoRule), typeof(DieRule), typeof(ForbiddenTargetKilledRule), typeof(OutOfTargetsRule) }, LoseRules(LoseType.OUT_OF_AMMO, true, true));
            Assert.Equal(new[] { typeof(OutOfTimeRule), typeof(OutOfTargetsRule) }, LoseRules(LoseType.OUT_OF_TIME, false, false));
            Assert.Equal(new[] { typeof(DieRule), typeof(ForbiddenTargetKilledRule), typeof(OutOfTargetsRule) }, LoseRules(LoseType.DIE, true, true));
            Assert.Equal(new[] { typeof(ForbiddenTargetKilledRule), typeof(DieRule), typeof(OutOfTargetsRule) }, LoseRules(LoseType.FORBIDDEN_TARGET_KILLED, true, true));
            LevelConfig survive = new LevelConfig { winRule = new SerializedLevelWinRule { ruleType = SerializedLevelWinRule.WinRuleType.OUT_OF_TIME } };
            // An out-of-time win rule means surviving, and its tutorial text says so.
            Assert.StartsWith("Survive for", survive.GetWinRules().Single().GetTutorialDescription());
        }

        [Fact]
        public void RulesManagerChecksItsRulesCountsTimeDownAndDescribesTheLoss()
        {
            RulesManager rules = Manager.Get<RulesManager>();
            rules.InitializeWithRules(new List<Rule> { new OutOfTimeRule { time = 1f } }, new List<Rule> { new OutOfAmmoRule(), new DieRule(), new OutOfTargetsRule() });
            rules.stats.remainingTargets = 1;
            Assert.False(rules.CheckWinRules() || rules.CheckLoseRules());
            // With no lose rule fired, the description is empty.
            Assert.Equal(string.Empty, rules.GetLoseDescription());
            Assert.True(rules.HasScoreRules() && !rules.ShowsPoints());
            rules.stats.hp = 0;
            Assert.True(rules.CheckLoseRules());
            Assert.Equal("YOU DIED", rules.GetLoseDescription());
            rules.stats.remainingAmmo = 0;
            // With both hp and ammo spent, the ammo description is expected. Out of ammo comes
            // first in the lose list.
            Assert.Equal("OUT OF AMMO", rules.GetLoseDescription());
            // Time counts down with play: 0.9 s of a 1 s limit does not win, 1.1 s does.
            Run(0.9f);
            Assert.False(rules.CheckWinRules());
            Run(0.2f);
            Assert.True(rules.CheckWinRules());

            rules.InitializeWithRules(new List<Rule> { new TargetPointsRule() }, new List<Rule> { new OutOfAmmoRule() });
            Assert.True(rules.ShowsPoints() && !rules.HasScoreRules());
            Assert.False(rules.CheckLoseRules());
        }

        [Fact]
        public void LevelsAreFinishedAvailableOrBlockedAndSkippableAfterEnoughFailuresOnceADay()
        {
            LevelsManager levels = Manager.Get<LevelsManager>();
            levels.FinishedLevel(levels.GetConfigWithNo(1), new Stats());
            // Finishing a level twice keeps it finished. Only the next level opens and the one
            // after stays blocked.
            levels.FinishedLevel(levels.GetConfigWithNo(1), new Stats());
            Assert.Equal(new[] { LevelsManager.LevelState.FINISHED, LevelsManager.LevelState.AVAIBLE, LevelsManager.LevelState.BLOCKED },
                new[] { 1, 2, 3 }.Select(n => levels.GetStateFor(levels.GetConfigWithNo(n))));

            levels.FailedLevel(levels.GetConfigWithNo(1));
            Fail(levels, 2, 2);
            // Two failures are not enough; the third makes level 2 skippable. A finished level is
            // never skippable.
            Assert.False(levels.IsSkippable(2));
            Fail(levels, 2, 1);
            Assert.True(levels.IsSkippable(2));
            Assert.False(levels.IsSkippable(1));
            levels.SkipLevel(2);
            Assert.Equal(LevelsManager.LevelState.FINISHED, levels.GetStateFor(levels.GetConfigWithNo(2)));
            // After one skip, three failures of level 3 on the same day do not make it skippable.
            Fail(levels, 3, 3);
            Assert.False(levels.IsSkippable(3));
        }

        [Fact]
        public void AdsNeedTheirContextsSessionsLevelsDividerAndProbability()
        {
            // The settings are served from a temp file. Each ad context gets the thresholds
            // checked below.
            string url = Manager.Get<ConnectionInfoManager>().homeURL = Serve(
                "ad.chooselevel.minsessions=1\nad.chooselevel.probability=1\nad.loadscenery.minlevels=1\nad.loadscenery.probability=1\n" +
                "ad.displayrules.levelsdivider=2\nad.displayrules.probability=1\nad.gameplay.probability=1\nlocalnotification.retention.1day=x\n");
            ModelManager model = Manager.Get<ModelManager>();
            // A scheduled retention notification shows that the settings arrived. The wait is up
            // to 400 × 5 ms plus frames.
            for (int i = 0; i < 400 && NotificationServices.scheduledLocalNotifications.Length == 0; i++)
            {
                Thread.Sleep(5);
                Host.Frame();
            }
            File.Delete(new Uri(url).LocalPath);
            Assert.True(Ad<GameplayState>(model));
            Assert.False(Ad<FailureState>(model));
            Assert.False(Ad<TitleState>(model));
            Assert.False(Ad<ChooseLevelState>(model));
            // chooselevel needs at least one session.
            PlayerSession.IncrementSessionNo();
            Assert.True(Ad<ChooseLevelState>(model));
            Assert.False(Ad<LoadSceneryState>(model));
            // loadscenery needs one finished level.
            FinishLevels(1);
            Assert.True(Ad<LoadSceneryState>(model));
            // With a divider of 2, rules-screen ads come for level 2 but not level 1.
            Manager.Get<LevelsManager>().lastPlayedLevelNo = 1;
            Assert.False(Ad<DisplayRulesState>(model));
            Manager.Get<LevelsManager>().lastPlayedLevelNo = 2;
            Assert.True(Ad<DisplayRulesState>(model));
        }

        [Fact]
        public void RateReminderComesOnTheFirstLevelThenEveryDividerOnceEachAndNeverAfterRating()
        {
            ModelManager model = Manager.Get<ModelManager>();
            // With the defaults, levels 4 and 8 are picked from 1 to 10. Asking counts as showing:
            // the second ask for 4 is false.
            Assert.Equal(new[] { 4, 8 }, Enumerable.Range(1, 10).Where(model.HasToShowRateReminderForLevel));
            Assert.False(model.HasToShowRateReminderForLevel(4));
            model.RatedAlready();
            // Once rated, no level asks again.
            Assert.False(model.HasToShowRateReminderForLevel(12));
        }

        [Fact]
        public void PointsForAHitFallFromTheBestAtTheHeartToNothingAtTheBoundingSphere()
        {
            Enemy enemy = new GameObject("Enemy").AddComponent<Enemy>();
            // Without a heart transform every hit scores the full 100.
            Assert.Equal(100, enemy.GetPointsForHitIn(Vector3.zero));
            enemy.bestTargetTransform = new GameObject("Heart").transform;
            enemy.bestTargetTransform.position = new Vector3(0f, 1.35f, 0f);
            // The numbers fit ceil(100 × (1 − d / 2)). 0.5 gives 75, 1.99 gives ceil(0.5) = 1, and
            // 2 or more gives 0, never negative.
            Assert.Equal(new[] { 100, 75, 50, 1, 0, 0 },
                new[] { 0f, 0.5f, 1f, 1.99f, 2f, 5f }.Select(d => enemy.GetPointsForHitIn(enemy.bestTargetTransform.position + new Vector3(0f, 0f, -d))));
        }

        private static void AssertFiresAt(Rule rule, Action<Stats> before, Action<Stats> at)
        {
            Stats stats = new Stats();
            stats.Clear();
            rule.Initialize(stats);
            before(stats);
            Assert.False(rule.CheckRule(stats), rule.GetType().Name + " fired early");
            at(stats);
            Assert.True(rule.CheckRule(stats), rule.GetType().Name + " did not fire");
        }

        private static Type[] LoseRules(LoseType type, bool canDie, bool cantHitForbiddenTargets)
        {
            LevelConfig config = new LevelConfig
            {
                loseRule = new SerializedLevelLoseRule { ruleType = type },
                canDie = canDie,
                cantHitForbiddenTargets = cantHitForbiddenTargets
            };
            return config.GetLoseRules().Select(r => r.GetType()).ToArray();
        }

        private static void Fail(LevelsManager levels, int levelNo, int times)
        {
            for (int i = 0; i < times; i++)
            {
                levels.FailedLevel(levels.GetConfigWithNo(levelNo));
            }
        }

        private static bool Ad<TState>(ModelManager model) where TState : Common.Managers.States.State
        {
            return model.HasToShowAdForState(UnityEngine.Object.FindObjectOfType<TState>());
        }

        private static string Serve(string settings)
        {
            // A fresh name for each call, so a file left from an earlier run is never read.
            string file = Path.Combine(Path.GetTempPath(), "t2-rules-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, settings);
            return new Uri(file).AbsoluteUri;
        }
    }
}
