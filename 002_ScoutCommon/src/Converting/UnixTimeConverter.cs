using System;

namespace Scout.Common.Converting
{
    public static class UnixTimeConverter
    {
        public static readonly DateTime OriginTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static DateTime ConvertFromUnixTimestamp(this double timestamp)
        {
            return OriginTime.AddSeconds(timestamp);
        }

        public static DateTime ConvertFromUnixTimestamp(this int timestamp)
        {
            return OriginTime.AddSeconds(timestamp);
        }

        /// <summary>
        /// A local time is taken to UTC first, so it reads back through ConvertFromUnixTimestamp
        /// and ToLocalTime as the same moment.
        /// </summary>
        public static double ConvertToUnixTimestamp(this DateTime date)
        {
            return ((date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : date) - OriginTime).TotalSeconds;
        }
    }
}
