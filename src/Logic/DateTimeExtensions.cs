using System;

namespace Logic
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Midnight of the latest startOfWeek day on or before dt; on that day itself, its own
        /// midnight.
        /// </summary>
        public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
        {
            int diff = (7 + (dt.DayOfWeek - startOfWeek)) % 7;
            return dt.AddDays(-diff).Date;
        }
    }
}
