/*
 * Decides which levels have leaderboards and maps a level number to its leaderboard id.
 */
using Common.Managers;

namespace Gameplay
{
    public static class RankingsIdentifiers
    {
        public static bool RankingsEnabledForLevelNo(int levelNo)
        {
            // Requires a logged-in social user and a level number that is a multiple of 5, so
            // level 10 qualifies and level 12 does not; 0 also passes the modulo test.
            return Manager.Get<SocialPlatformManager>().social.isLoggedIn && levelNo%5 == 0;
        }

        public static string RankingIdForLevelNo(int levelNo)
        {
            // Only the multiples of 5 from 5 to 40 have their own ids.
            switch (levelNo)
            {
                case 5:
                    return "LEADERBOARD_ID_LEVEL_5";
                case 10:
                    return "LEADERBOARD_ID_LEVEL_10";
                case 15:
                    return "LEADERBOARD_ID_LEVEL_15";
                case 20:
                    return "LEADERBOARD_ID_LEVEL_20";
                case 25:
                    return "LEADERBOARD_ID_LEVEL_25";
                case 30:
                    return "LEADERBOARD_ID_LEVEL_30";
                case 35:
                    return "LEADERBOARD_ID_LEVEL_35";
                case 40:
                    return "LEADERBOARD_ID_LEVEL_40";
                default:
                    // Any other number, such as 45 or 3, gets the level 5 id.
                    return "LEADERBOARD_ID_LEVEL_5";
            }
        }
    }
}
