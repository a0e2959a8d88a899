/*
 * A thin wrapper over Unity's Social API. It exposes whether the local user is signed in and
 * reports scores, logging a warning if a report fails.
 */
using UnityEngine;

namespace Common.Managers
{
    public class SocialPlatform
    {
        public bool isLoggedIn
        {
            get { return Social.localUser.authenticated; }
        }

        public void SaveScore(string leaderboardId, long score)
        {
            // Reporting is asynchronous, so a failure shows up only later, as the logged warning.
            Social.ReportScore(score, leaderboardId, success =>
            {
                if (!success)
                {
                    Debug.LogWarning("Could not save score " + score + " to " + leaderboardId);
                }
            });
        }
    }
}
