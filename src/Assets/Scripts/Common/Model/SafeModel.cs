/*
 * Holds settings seeded from a description's defaults and can overwrite them from a plain-text
 * key=value file fetched from homeURL. StartDownloadFromServer runs the download as a coroutine on
 * the given MonoBehaviour and calls onDone when it ends, on success or failure alike. With no URL,
 * onDone runs at once and nothing is fetched.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Common.Model
{
    public class SafeModel
    {
        public enum Mode
        {
            GET_CONTENT
        }

        public readonly ModelSettings settings;

        private readonly string gameName;
        private readonly string homeURL;

        public SafeModel(string gameName, string homeURL, ModelDescription description, Mode mode)
        {
            this.gameName = gameName;
            this.homeURL = homeURL;
            settings = new ModelSettings(description.defaults);
        }

        public void StartDownloadFromServer(MonoBehaviour runner, Action onDone)
        {
            if (string.IsNullOrEmpty(homeURL))
            {
                onDone();
                return;
            }
            runner.StartCoroutine(Download(onDone));
        }

        private IEnumerator Download(Action onDone)
        {
            WWW www = new WWW(homeURL);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                // Each line is trimmed and split at its first '='. For example, " speed = 3 " sets
                // key speed to 3, and "a=b=c" sets a to b=c. Empty lines, lines starting with #
                // and lines without = are skipped.
                foreach (string rawLine in www.text.Split('\n'))
                {
                    string line = rawLine.Trim();
                    int separator = line.IndexOf('=');
                    if (line.Length == 0 || line.StartsWith("#") || separator < 0)
                    {
                        continue;
                    }
                    settings.Set(line.Substring(0, separator).Trim(), line.Substring(separator + 1).Trim());
                }
            }
            else
            {
                Debug.LogWarning(gameName + " model download from " + homeURL + " failed: " + www.error);
            }
            www.Dispose();
            onDone();
        }
    }
}
