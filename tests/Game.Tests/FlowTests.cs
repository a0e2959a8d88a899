/*
 * End-to-end tests of the game's screen flow, each on a freshly started game: title and map,
 * tutorial or rules, winning and losing, the rewarded-ad skip, pause, the rate reminder, the
 * remembered sound switch and ranking best times. Progress is seeded with FinishLevels, screens
 * are driven by clicking active buttons, and Run advances time so timed transitions happen. Each
 * test checks the current state, visible texts, PlayerPrefs, Social scores or the log, and ends by
 * asserting that no error was logged.
 */
using System.Linq;
using Common.Managers;
using Common.Managers.Audio;
using Gameplay;
using Gameplay.Enemies;
using Gameplay.Rules;
using Gameplay.States;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class FlowTests : GameDriver
    {
        [Fact]
        public void StartReachesTitleThenLevelMapWithFinishedAvailableAndBlockedLevels()
        {
            // Half a second lets the start sequence settle before the title and its background are
            // checked.
            Run(0.5f);
            Assert.IsType<TitleState>(current);
            Assert.True(BackgroundShown());
            // With level 1 finished, the map offers buttons 1 and 2, while level 3 has no active
            // button and is checked as BLOCKED through LevelsManager.
            FinishLevels(1);
            Click("playButton");
            Assert.IsType<ChooseLevelState>(current);
            Assert.NotNull(FindButton("1"));
            Assert.NotNull(FindButton("2"));
            Assert.Null(FindButton("3"));
            Assert.Equal(LevelsManager.LevelState.BLOCKED, Manager.Get<LevelsManager>().GetStateFor(Manager.Get<LevelsManager>().GetConfigWithNo(3)));
            AssertNoErrors();
        }

        [Fact]
        public void LevelLoadsSceneryAndStartsWithTutorialOnLevelOneAndRulesOnOthers()
        {
            FinishLevels(1);
            Click("playButton");
            Click("1");
            Run(0.5f);
            Assert.Equal(MainScene.SceneryName, Application.loadedLevelName);
            Assert.NotNull(Object.FindObjectOfType<Scenery>());
            // Level 1 opens with the tutorial, during which time is stopped; closing it with ok
            // starts gameplay at timeScale 1.
            Assert.IsType<TutorialState>(current);
            Assert.Equal(0f, Time.timeScale);
            Click("okButton");
            Assert.IsType<GameplayState>(current);
            Assert.Equal(1f, Time.timeScale);

            Click("pauseButton");
            Click("backToMapButton");
            // Back on the map from a level, no background image is expected, unlike on the title.
            Assert.False(BackgroundShown());
            Click("2");
            Run(0.5f);
            Assert.IsType<DisplayRulesState>(current);
            // Empty texts are dropped; the rest must come in this order: level number, tagline,
            // points goal and time limit.
            Assert.Equal(new[] { "2", "Mind the wind!", "Get <b>150</b> points. Aim for the heart!", "You have <b>60</b> seconds" }, Texts().Where(t => t.Length > 0));
            Assert.Contains("[audio] play Sounds/ChooseLevel", Host.logs);
            Assert.Contains("[audio] play Sounds/DisplayRules", Host.logs);
            Click("startButton");
            Assert.IsType<GameplayState>(current);
            Assert.Equal(1f, Time.timeScale);
            AssertNoErrors();
        }

        [Fact]
        public void WinningSavesProgressShowsSuccessAndNextLevelLoadsIt()
        {
            PlayLevel(1);
            // Level 1 has a single soldier that a centred shot kills; three seconds let the level
            // end in success.
            Shoot();
            Run(3f);
            Assert.IsType<SuccessState>(current);
            // The win is saved: levelsFinished becomes 1 and level 2 turns available (the enum
            // spells it AVAIBLE).
            Assert.Equal(1, PlayerPrefs.GetInt("levelsFinished"));
            Assert.Equal(LevelsManager.LevelState.AVAIBLE, Levels.GetStateFor(Levels.GetConfigWithNo(2)));
            Click("nextLevelButton");
            Run(0.5f);
            Assert.IsType<DisplayRulesState>(current);
            Assert.Equal(2, Levels.lastPlayedLevelNo);
            Assert.Contains("2", Texts());
            AssertNoErrors();
        }

        [Fact]
        public void LosingShowsReasonThenRestartAndBackToMapWork()
        {
            PlayLevel(1);
            Lose();
            Assert.IsType<FailureState>(current);
            // Lose empties both ammo and time, and the failure screen names ammo as the reason;
            // nothing is saved as finished.
            Assert.Contains("OUT OF AMMO", Texts());
            Assert.Equal(0, Levels.levelsFinished);
            Click("restartButton");
            Run(0.5f);
            Assert.IsType<TutorialState>(current);
            Click("okButton");
            // Restarting refills the ammo to the level's 5 arrows.
            Assert.Equal(5, Rules.stats.remainingAmmo);
            Lose();
            Click("backToMapButton");
            Assert.IsType<ChooseLevelState>(current);
            AssertNoErrors();
        }

        [Fact]
        public void AfterEnoughFailuresRewardedAdSkipsLevelOnlyOnceADay()
        {
            PlayLevel(1);
            // Worked through: the skip button is absent after failures 1 and 2 and present after
            // failure 3; in between, restart, wait for the level and close the tutorial.
            for (int failure = 1; failure <= 3; failure++)
            {
                Lose();
                Assert.Equal(failure == 3, FindButton("skipButton") != null);
                if (failure < 3)
                {
                    Click("restartButton");
                    Run(0.5f);
                    Click("okButton");
                }
            }
            // Skipping goes through the rewarded-ad offer; watching it moves on to level 2 and
            // counts level 1 as finished.
            Click("skipButton");
            Assert.IsType<PreRewardedAdState>(current);
            Click("watchButton");
            Run(0.5f);
            Assert.Contains(Host.logs, l => l.StartsWith("[ads] rewarded"));
            Assert.IsType<DisplayRulesState>(current);
            Assert.Equal(2, Levels.lastPlayedLevelNo);
            Assert.Equal(1, Levels.levelsFinished);

            Click("startButton");
            // Three failures on level 2, each followed by restart and start, then a fourth loss:
            // the skip button must stay hidden, as a second rewarded skip the same day is refused.
            for (int failure = 1; failure <= 3; failure++)
            {
                Lose();
                Click("restartButton");
                Run(0.5f);
                Click("startButton");
            }
            Lose();
            Assert.IsType<FailureState>(current);
            Assert.Null(FindButton("skipButton"));
            AssertNoErrors();
        }

        [Fact]
        public void PauseStopsTimeResumeRunsItAgainAndRestartReloadsLevel()
        {
            FinishLevels(1);
            Click("playButton");
            Click("2");
            Run(0.5f);
            Click("startButton");
            // One second of play so the clock runs before pausing.
            Run(1f);
            Click("pauseButton");
            Assert.IsType<PauseState>(current);
            float remaining = Rules.stats.remainingTime;
            Run(2f);
            // While paused, two seconds pass without the remaining time changing.
            Assert.Equal(remaining, Rules.stats.remainingTime);
            Click("resumeButton");
            Assert.IsType<GameplayState>(current);
            Run(1f);
            // After resuming, one second of play takes one second off the clock, within 0.1 s
            // either way.
            Assert.InRange(Rules.stats.remainingTime, remaining - 1.1f, remaining - 0.9f);

            Click("pauseButton");
            Click("restartButton");
            Run(0.5f);
            Assert.IsType<DisplayRulesState>(current);
            Click("startButton");
            // Restart reloads the level and its clock starts again from 60 seconds, less at most
            // half a second.
            Assert.InRange(Rules.stats.remainingTime, 59.5f, 60f);
            AssertNoErrors();
        }

        [Fact]
        public void RateReminderFeedbackSendsTextThenGoesOn()
        {
            WinLevelFour();
            // After winning level 4, the next-level button leads to the rate reminder first.
            Click("nextLevelButton");
            Assert.IsType<RateUsState>(current);
            Click("feedbackButton");
            Assert.IsType<FeedbackState>(current);
            Object.FindObjectOfType<InputField>().text = "Nice game";
            Click("sendButton");
            // The feedback goes out as a mailto link with the typed text percent-encoded in its
            // body (the space as %20); then level 5's rules follow.
            Assert.Contains("[url] mailto:feedback@example.com?body=Nice%20game", Host.logs);
            Run(0.5f);
            Assert.Equal(5, Levels.lastPlayedLevelNo);
            Assert.IsType<DisplayRulesState>(current);
            AssertNoErrors();
        }

        [Fact]
        public void RateReminderLaterAndRateEndInOnDone()
        {
            WinLevelFour();
            Click("restartButton");
            // Restarting after the win also meets the reminder; Later dismisses it and the rules
            // follow.
            Click("laterButton");
            Run(0.5f);
            Assert.IsType<DisplayRulesState>(current);

            PlayerPrefs.DeleteKey("shownRateReminder4"); // as at the next reminder level
            Click("startButton");
            // A zero time limit makes the level fail within the next two seconds.
            Rules.stats.maxTime = 0f;
            Run(2f);
            Click("backToMapButton");
            Assert.IsType<RateUsState>(current);
            Click("rateButton");
            Assert.Contains(Host.logs, l => l.StartsWith("[url] ") && !l.Contains("mailto:"));
            Assert.IsType<ChooseLevelState>(current);
            // Rating opens a link other than mail, returns to the map, and no reminder is due any
            // more at level 8.
            Assert.False(Manager.Get<ModelManager>().HasToShowRateReminderForLevel(8));
            AssertNoErrors();
        }

        [Fact]
        public void SoundSwitchIsRememberedAndMenuMusicPlaysOnMapOnly()
        {
            Run(0.5f);
            // Muting silences the mixer and the menu music; the map starts the music and entering
            // a level stops it.
            Click("soundOnOffButton");
            Assert.True(Manager.Get<MixersManager>().isMainMuted);
            Assert.False(Manager.Get<MusicManager>().IsPlaying());
            Click("playButton");
            Assert.True(Manager.Get<MusicManager>().IsPlaying());
            Click("1");
            Run(0.5f);
            Assert.False(Manager.Get<MusicManager>().IsPlaying());

            // All root objects are destroyed and the scene is loaded again without Host.Reset,
            // like a relaunch in which the mute setting must come back from what the game stored.
            foreach (GameObject root in Host.Roots())
            {
                Object.DestroyImmediate(root);
            }
            MainScene.Load();
            Run(0.5f);
            // The reloaded game starts muted at -80 and the switch brings the volume back to 0.
            Assert.Equal(-80f, MainVolume());
            Click("soundOnOffButton");
            Assert.Equal(0f, MainVolume());
            Assert.False(Manager.Get<MixersManager>().isMainMuted);
            AssertNoErrors();
        }

        [Fact]
        public void RankingLevelShowsBestTimeAndWinningSavesIt()
        {
            FinishLevels(4);
            Click("playButton");
            Click("5");
            Assert.IsType<StartLevelState>(current);
            // A ranking level's start screen shows --:-- while there is no best time yet.
            Assert.Contains("--:--", Texts());
            Click("playButton");
            Run(0.5f);
            Click("startButton");
            Run(3f);
            // Three kills after three seconds of play end the level in success.
            Rules.stats.kills = 3;
            Run(2f);
            Assert.IsType<SuccessState>(current);
            float time = PlayerPrefs.GetFloat("LEADERBOARD_ID_LEVEL_5");
            Assert.InRange(time, 3f, 4.5f); // played 3 s, then the clock runs on until the success screen
            // The same time goes to the level's leaderboard as the score
            // RankingsHelper.TimeToScore makes of it, and shows as 00:04.
            Assert.Equal(RankingsHelper.TimeToScore(time), Social.scores["LEADERBOARD_ID_LEVEL_5"]);
            Assert.Contains("00:04", Texts());

            Click("backToMapButton");
            Click("5");
            Assert.Contains("00:04", Texts());
            AssertNoErrors();
        }

        private static LevelsManager Levels
        {
            get { return Manager.Get<LevelsManager>(); }
        }

        private static RulesManager Rules
        {
            get { return Manager.Get<RulesManager>(); }
        }

        /// Out of ammo and of time: the level is lost, the failure screen shows.
        private static void Lose()
        {
            // Both limits are emptied so the level is lost whichever the rules check; a second of
            // play lets the failure screen come up.
            Rules.stats.remainingAmmo = 0;
            Rules.stats.maxTime = 0f;
            Run(1f);
            Assert.IsType<FailureState>(current);
        }

        /// Level 4 is won by surviving its time, killing every attacker as it comes.
        private static void WinLevelFour()
        {
            FinishLevels(3);
            PlayLevel(4);
            // Up to 30 one-second rounds, hitting every live enemy at its best target; the loop
            // stops as soon as gameplay ends.
            for (int i = 0; i < 30 && current is GameplayState; i++)
            {
                foreach (Enemy enemy in LiveEnemies())
                {
                    enemy.GotHit(enemy.bestTargetTransform.position, Vector3.forward);
                }
                Run(1f);
            }
            Assert.IsType<SuccessState>(current);
            // The death sound in the log shows the enemies were killed by those hits.
            Assert.Contains("[audio] play Sounds/Die", Host.logs);
        }

        private static bool BackgroundShown()
        {
            return Object.FindObjectsOfType<BackgroundController>().Any(b => b.GetComponent<Image>().isActiveAndEnabled);
        }

        private static float MainVolume()
        {
            float volume;
            Assert.True(Manager.Get<MixersManager>().mixer.GetFloat("MainVolume", out volume));
            return volume;
        }
    }
}
