using System;

namespace Common.Utils
{
    /// <summary>
    /// Fractional days from date until now, negative when date is in the future.
    /// </summary>
    public static class DateTimeExtensions
    {
        public static double GetDaysSince(this DateTime date)
        {
            // Measured against local time, so date should be local too.
            return (DateTime.Now - date).TotalDays;
        }
    }
}
