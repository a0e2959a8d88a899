using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Common.Utils
{
    /// <summary>
    /// Endless enumerators over a list, plus a coroutine that waits in real time. The list
    /// enumerators never finish, so callers take items with MoveNext as needed. Both list
    /// enumerators need a non-empty list.
    /// </summary>
    public static class Enumerators
    {
        public static IEnumerator<T> Loop<T>(IList<T> list)
        {
            // Cycles in order: [a, b, c] gives a, b, c, a, b, …
            for (int i = 0; ; i = (i + 1) % list.Count)
            {
                yield return list[i];
            }
        }

        public static IEnumerator<T> RandomButNotPrevious<T>(IList<T> list)
        {
            int previous = -1;
            while (true)
            {
                // After the first pick, adds an offset from 1 to Count-1 (the integer Range
                // excludes its maximum), so the same index never comes twice in a row. With Count
                // 3 and previous 2, the offset 1 or 2 gives index 0 or 1. A single-item list
                // always gives index 0.
                int index = list.Count > 1 && previous >= 0
                    ? (previous + Random.Range(1, list.Count)) % list.Count
                    : Random.Range(0, list.Count);
                previous = index;
                yield return list[index];
            }
        }

        public static IEnumerator WaitForRealSeconds(float seconds)
        {
            // Uses realtimeSinceStartup, so the wait is unaffected by Time.timeScale, even at 0.
            // Zero or negative seconds end without yielding.
            float end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < end)
            {
                yield return null;
            }
        }
    }
}
