using UnityEngine;

namespace Common.Utils
{
    /// <summary>
    /// Reads and writes Time.timeScale through one property.
    /// </summary>
    public static class TimeScaleHelper
    {
        public static float value
        {
            get { return Time.timeScale; }
            set { Time.timeScale = value; }
        }
    }
}
