using System.Collections.Generic;

namespace Common.Managers
{
    /// <summary>
    /// Sends a "QuestCompleted" analytics event with the level number.
    /// </summary>
    public class StatsManager : Manager
    {
        public void QuestCompleted(int levelNo)
        {
            UnityEngine.Analytics.Analytics.CustomEvent("QuestCompleted", new Dictionary<string, object>
            {
                { "levelNo", levelNo }
            });
        }
    }
}
