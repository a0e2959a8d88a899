/*
 * Converts level times in seconds to whole-millisecond leaderboard scores, converts them back, and
 * formats times as minutes and seconds.
 */
using UnityEngine;

namespace Gameplay
{
    public static class RankingsHelper
    {
        public const float TIME_DIVIDER = 1000f;

        public static long TimeToScore(float time)
        {
            // Floors after scaling: 12.3456 seconds gives 12345.
            return Mathf.FloorToInt(time * TIME_DIVIDER);
        }

        public static float ScoreToTime(long score)
        {
            // Float division, so 12345 becomes 12.345 seconds.
            return score / TIME_DIVIDER;
        }

        public static string FormatTime(float time)
        {
            // Fractions are dropped before splitting: 125.7 gives 125 seconds, so 2 minutes and 5
            // seconds, shown as "02:05".
            var seconds = Mathf.FloorToInt(time);
            var minutes = seconds / 60;
            seconds = seconds % 60;
            return minutes.ToString("00") + ":" + seconds.ToString("00");
        }
    }
}
