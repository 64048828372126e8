/*
 * Converts a TimeSpan to fractional microseconds; a tick is 100 ns, so TicksPerMicrosecond is 10.
 */
using System;

namespace GoogleAnalytics.Extensions
{
    internal static class TimeSpanExtension
    {
        public const long TicksPerMicrosecond = TimeSpan.TicksPerMillisecond / 1000L;

        public static double TotalMicroseconds(this TimeSpan self)
        {
            return self.Ticks * (1.0 / TicksPerMicrosecond);
        }
    }
}
