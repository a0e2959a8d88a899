using UnityEngine;

namespace Common.Utils
{
    /// <summary>
    /// A session counter stored in PlayerPrefs that starts at 0. Incrementing reads the current
    /// value and writes it back plus one.
    /// </summary>
    public static class PlayerSession
    {
        private const string SESSION_NO_KEY = "sessionNo";

        public static void IncrementSessionNo()
        {
            PlayerPrefs.SetInt(SESSION_NO_KEY, GetSessionNo() + 1);
        }

        public static int GetSessionNo()
        {
            return PlayerPrefs.GetInt(SESSION_NO_KEY, 0);
        }
    }
}
