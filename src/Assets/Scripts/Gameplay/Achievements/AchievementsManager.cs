using Common.Managers;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Reports achievement progress in percent through Unity's Social API. The result of each
    /// report is ignored. The hit streak and the session count live in PlayerPrefs, so they carry
    /// across runs.
    /// </summary>
    public class AchievementsManager : Manager
    {
        private const string hitsInRowPrefID = "achievements.hitsInRow";
        private const string sessionsPrefID = "achievements.sessions";

        public void NotifyHit(int points)
        {
            // Reported as complete again on every hit.
            Report("ACHIEVEMENT_FIRST_HIT", 100);

            if (points >= GlobalConfig.get.bestTargetPoints)
                Report("ACHIEVEMENT_HEART_SHOT", 100);

            // The streak adds 20 % per hit up to 100, so 3 hits give 60 and 5 or more give 100.
            // NotifyMiss resets it to 0.
            int hitsInRow = PlayerPrefs.GetInt(hitsInRowPrefID, 0) + 1;
            PlayerPrefs.SetInt(hitsInRowPrefID, hitsInRow);
            Report("ACHIEVEMENT_5_HITS_IN_ROW", System.Math.Min(100, hitsInRow * 20));
        }

        public void NotifyMiss()
        {
            PlayerPrefs.SetInt(hitsInRowPrefID, 0);
        }

        public void NotifyNewSession()
        {
            int sessions = PlayerPrefs.GetInt(sessionsPrefID, 0) + 1;
            PlayerPrefs.SetInt(sessionsPrefID, sessions);
            // Each session adds 10 %, so 10 sessions complete it.
            Report("ACHIEVEMENT_10_LEVELS_PLAYED", System.Math.Min(100, sessions * 10));
        }

        public void NotifyLevelFinished(int levelNo, bool success)
        {
            if (success)
                Report("ACHIEVEMENT_LEVEL_" + levelNo, 100);
        }

        private void Report(string id, double percent)
        {
            Social.ReportProgress(id, percent, reported => { });
        }
    }
}
