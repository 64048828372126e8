using System;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Conversions between times and Unix epoch seconds / milliseconds.
    /// </summary>
    public static class DateTimeUtil
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long GetEpochSeconds(DateTime time)
        {
            return (long)(time.ToUniversalTime() - Epoch).TotalSeconds;
        }

        public static DateTime EpochSecondsToDateTime(long seconds)
        {
            return Epoch.AddSeconds(seconds).ToLocalTime();
        }

        /// <summary>
        /// Local time of a stored timestamp in Unix epoch seconds (a game's last-used time, a cache time).
        /// </summary>
        public static DateTime TransformTimeStamp(long seconds)
        {
            return EpochSecondsToDateTime(seconds);
        }

        public static long GetCurrentSecondSinceEpochUtc()
        {
            return (long)(DateTime.UtcNow - Epoch).TotalSeconds;
        }

        /// <summary>
        /// Seconds from the epoch to the local wall-clock time, read as if it were UTC.
        /// </summary>
        public static long GetCurrentSecondSinceEpochNow()
        {
            return (long)(DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc) - Epoch).TotalSeconds;
        }

        public static long GetCurrentMilliSecondSinceEpochUtc()
        {
            return (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
        }
    }
}
