/*
 * Tracks sequential level progress as one count of finished levels stored in PlayerPrefs, and
 * derives each level's blocked, available or finished state from it. Finishing or skipping
 * advances the count only for the next unfinished level and resets the shared failure counter; for
 * ranked levels, finishing also posts a time-based score. A level becomes skippable after enough
 * failures, at most once per day, with the threshold read from ModelManager.
 */
using System;
using System.Collections.Generic;
using Common.Managers;
using Common.Managers.States;
using Common.Utils;
using Gameplay.Rules;
using UnityEngine;

namespace Gameplay
{
    public class LevelsManager : Manager
    {
        private const string levelsFinishedKey = "levelsFinished";
        private const string failuresKey = "failures-for-current-level";
        private const string lastSkipDayKey = "last-skip-day-since-2015";

        public enum LevelState
        {
            BLOCKED,
            AVAIBLE,
            FINISHED
        }

        private int currentLevelsFinished = 0;
        
        public int levelsFinished
        {
            get { return currentLevelsFinished; }
        }

        public int lastPlayedLevelNo;

        public List<LevelConfig> levels = new List<LevelConfig>()
        {
            new LevelConfig(),
        };

        /// <summary>
        /// Must run before the other calls: it numbers the levels 1-based in list order and loads
        /// the saved count.
        /// </summary>
        public override void Init()
        {
            for (var i = 0; i < levels.Count; i++)
            {
                levels[i].levelNo = (i + 1);
            }
            currentLevelsFinished = PlayerPrefs.GetInt(levelsFinishedKey, 0);
        }

        public LevelConfig GetConfigWithNo(int levelNo)
        {
            var index = levelNo - 1;
            // A levelNo past the end of the list yields null; with three levels, levelNo 4 gives
            // index 3 and returns null.
            if (index < levels.Count)
            {
                return levels[index];
            }

            return null;
        }

        public LevelState GetStateFor(LevelConfig config)
        {
            // With two levels finished, indexes 0 and 1 are finished, index 2 is available and
            // index 3 onward are blocked.
            if (config.levelIndex < currentLevelsFinished)
            {
                return LevelState.FINISHED;
            }
            else if (config.levelIndex == currentLevelsFinished)
            {
                return LevelState.AVAIBLE;
            }
            else
            {
                return LevelState.BLOCKED;
            }
        }

        public void FinishedLevel(LevelConfig config, Stats stats)
        {
            FinishIfLast(config.levelNo);
            if (RankingsIdentifiers.RankingsEnabledForLevelNo(config.levelNo))
            {
                var social = Get<SocialPlatformManager>();
                var leaderboardId = RankingsIdentifiers.RankingIdForLevelNo(config.levelNo);
                var score = RankingsHelper.TimeToScore(stats.passedTime);
                social.social.SaveScore(leaderboardId, score);
                // The raw passed time is also stored locally, using the leaderboard id as its key.
                PlayerPrefs.SetFloat(leaderboardId, stats.passedTime);
            }
        }

        public void SkipLevel(int levelNo)
        {
            FinishIfLast(levelNo);
            int day = GetToday();
            // Recording the day makes WasSkipUsedToday true until the day number changes.
            PlayerPrefs.SetInt(lastSkipDayKey, day);
        }

        public void FailedLevel(LevelConfig levelConfig)
        {
            // Failures on levels already finished are not counted.
            if (IsLevelUnfinished(levelConfig.levelNo))
            {
                PlayerPrefs.SetInt(failuresKey, PlayerPrefs.GetInt(failuresKey) + 1);
            }
        }

        private void FinishIfLast(int levelNo)
        {
            // Advances by one only when levelNo is above the finished count. With two finished,
            // finishing level 3 raises it to 3, while replaying level 2 changes nothing.
            if (IsLevelUnfinished(levelNo))
            {
                this.currentLevelsFinished++;
                PlayerPrefs.SetInt(levelsFinishedKey, this.currentLevelsFinished);
                Get<StatsManager>().QuestCompleted(levelNo);
                PlayerPrefs.SetInt(failuresKey, 0);
            }
        }

        public bool IsSkippable(int levelNo)
        {
            bool isNextLevelUnfinished = IsLevelUnfinished(levelNo);
            // Needs strictly more failures than the threshold; with the model default of 2, the
            // third failure qualifies.
            bool failuresConditionOk = PlayerPrefs.GetInt(failuresKey) > Get<ModelManager>().GetFailuresCountToSeeRewardedAd();
            bool notUsedToday = !WasSkipUsedToday();

            Debug.LogWarning("No wiec, unfinished: " + isNextLevelUnfinished + " , failures: " + PlayerPrefs.GetInt(failuresKey) + " failuresOK: " + failuresConditionOk + " , today: " + GetToday() + " lastSkipDay: " + PlayerPrefs.GetInt(lastSkipDayKey) + " notUsedToday: " + notUsedToday);

            return isNextLevelUnfinished && failuresConditionOk && notUsedToday;
        }

        private bool IsLevelUnfinished(int levelNo)
        {
            return currentLevelsFinished < levelNo;
        }
        
        private bool WasSkipUsedToday()
        {
            int today = GetToday();
            // A missing key reads as 0, which differs from today's day number, so a player who has
            // never skipped is not blocked.
            int lastSkipDay = PlayerPrefs.GetInt(lastSkipDayKey);
            return today == lastSkipDay;
        }

        private int GetToday()
        {
            // Day numbers are whole days counted from a fixed start date, so the once-per-day
            // limit resets when that count changes.
            var startDate = new DateTime(2015, 1, 1);
            return (int)DateTimeExtensions.GetDaysSince(startDate);
        }
    }
}
