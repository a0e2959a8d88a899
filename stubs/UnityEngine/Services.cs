// Stand-in of the Unity engine (not Unity's code): Social, analytics, local notifications and WWW, logged and kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            internal bool signedIn;
            public string userName => "Player";
            public string id => "local";
            public bool authenticated => signedIn;
            public void Authenticate(Action<bool> callback)
            {
                signedIn = true;
                Host.log("[social] signed in as " + userName);
                callback?.Invoke(true);
            }
        }

        static readonly LocalUser user = new LocalUser();
        public static ILocalUser localUser => user;
        public static Dictionary<string, long> scores = new Dictionary<string, long>();
        public static Dictionary<string, double> achievements = new Dictionary<string, double>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Host.log("[social] score " + score + " on " + board);
            scores[board] = score;
            // The callback here always gets true and the score is only kept in memory; in Unity
            // the callback reports whether the active social platform accepted the score.
            callback?.Invoke(true);
        }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Host.log(string.Format(CultureInfo.InvariantCulture, "[social] achievement {0} progress {1}", achievementID, progress));
            if (!achievements.TryGetValue(achievementID, out double old) || progress > old) achievements[achievementID] = progress;
            callback?.Invoke(true);
        }
        public static void ShowAchievementsUI()
        {
            Host.log("[social] achievements UI: " + achievements.Count + " achievement(s)");
            foreach (var a in achievements)
                Host.log(string.Format(CultureInfo.InvariantCulture, "[social]   {0}: {1}%", a.Key, a.Value));
        }
        internal static void ResetStandIn() { user.signedIn = false; scores.Clear(); achievements.Clear(); }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool done;
        byte[] data;
        string failure;
        public readonly string url;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try
                {
                    var uri = new Uri(url);
                    if (uri.IsFile) data = File.ReadAllBytes(uri.LocalPath);
                    else if (uri.Scheme == "http" || uri.Scheme == "https")
                    {
                        using (var response = await http.GetAsync(uri))
                        {
                            if (response.IsSuccessStatusCode) data = await response.Content.ReadAsByteArrayAsync();
                            else failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                    else failure = "Unsupported URL: " + url;
                }
                catch (Exception e) { failure = e.Message; }
                done = true;
            });
        }
        public bool isDone => done;
        public string error => done ? failure : null;
        public byte[] bytes => done ? data ?? new byte[0] : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        public override bool keepWaiting => !done;
        public void Dispose() { data = null; }
    }

    internal static class ServicesReset
    {
        internal static void Run()
        {
            Social.ResetStandIn();
            Analytics.Analytics.events.Clear();
            iOS.NotificationServices.CancelAllLocalNotifications();
            AudioListener.volume = 1f;
            AudioListener.pause = false;
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static List<string> events = new List<string>();
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var line = customEventName + string.Concat((eventData ?? new Dictionary<string, object>())
                .Select(p => " " + p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
            events.Add(line);
            Host.log("[analytics] " + line);
            // Always Ok in this stub, whatever the name or data; Unity's CustomEvent can also
            // return other results, such as TooManyItems or NotInitialized.
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.iOS
{
    public class LocalNotification
    {
        public DateTime fireDate;
        public string alertBody;
    }

    public static class NotificationServices
    {
        static readonly List<LocalNotification> scheduled = new List<LocalNotification>();
        public static LocalNotification[] scheduledLocalNotifications => scheduled.ToArray();
        public static void ScheduleLocalNotification(LocalNotification notification)
        {
            scheduled.Add(notification);
            Host.log("[notification] " + notification.fireDate.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + " " + notification.alertBody);
        }
        public static void CancelAllLocalNotifications() { scheduled.Clear(); }
    }
}
