/*
 * Keeps one text per day offset. InformTextsReady cancels the app's scheduled local notifications,
 * then schedules one notification per non-empty text at that many days from now. The texts
 * therefore take effect only when InformTextsReady is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine.iOS;

namespace Common.Managers
{
    public class RetentionNotificationsManager : Manager
    {
        private readonly Dictionary<int, string> texts = new Dictionary<int, string>();

        public void SetTextForRetentionNotification(int days, string text)
        {
            // Setting the same day again replaces its text, and an empty text drops that day from
            // the next schedule.
            texts[days] = text;
        }

        public void InformTextsReady()
        {
            // Cancels every local notification, not only the ones scheduled here.
            NotificationServices.CancelAllLocalNotifications();
            foreach (KeyValuePair<int, string> text in texts)
            {
                if (!string.IsNullOrEmpty(text.Value))
                {
                    NotificationServices.ScheduleLocalNotification(new LocalNotification
                    {
                        fireDate = DateTime.Now.AddDays(text.Key),
                        alertBody = text.Value
                    });
                }
            }
        }
    }
}
