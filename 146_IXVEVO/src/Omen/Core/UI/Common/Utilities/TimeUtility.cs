/*
 * Formats durations and dates into short display strings: hour and minute clocks from a second
 * count, the year found in a date string, and the time left until a parsed end date.
 */
using IXVEVO.Omen.Core.UI.Common.Properties;
using System;
using System.Text.RegularExpressions;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    public static class TimeUtility
    {
        const string DOUBLE_ZERO = "00";
        const int SECONDS_IN_MIN = 60;
        const int SECONDS_IN_HOUR = 3600;
        const string ZERO_TIME_LEFT = "0d 0h 0m";

        public static string ConvertSecondsToHrsMins(long seconds)
        {
            // Hours are not capped at 24 and leftover seconds are dropped: 3725 gives "01" and
            // "02", so "01:02", while 360000 gives "100:00".
            string hrs = (seconds / SECONDS_IN_HOUR).ToString(DOUBLE_ZERO);
            string min = (seconds % SECONDS_IN_HOUR / SECONDS_IN_MIN).ToString(DOUBLE_ZERO);

            return $"{hrs}:{min}";
        }

        public static string ConvertSecondsToHrsMinsWithLabel(long seconds)
        {
            string hrs = (seconds / SECONDS_IN_HOUR).ToString(DOUBLE_ZERO);
            string min = (seconds % SECONDS_IN_HOUR / SECONDS_IN_MIN).ToString(DOUBLE_ZERO);

            return $"{string.Format(Resources.GameTimeFormat, hrs, min)}";
        }

        public static string RetrieveYearFromDate(string date)
        {
            if(date != null)
            {
                // Matching right to left returns the last four-digit run, so "12/05/2021" yields
                // "2021"; null input or no match gives an empty string.
                Regex regex = new Regex(@"\d{4}", RegexOptions.RightToLeft);
                Match match = regex.Match(date);

                if (match.Success)
                {
                    return match.Value;
                }
            }
            return string.Empty;
        }

        public static string GetRemainingTime(string endDate)
        {
            if (DateTime.TryParse(endDate, out var dt))
            {
                // Parsing uses the current culture and the difference is taken against local time.
                // Seconds are dropped, so 1 day 2 h 3 m 50 s shows as "1d 2h 3m".
                var remainingTime = dt - DateTime.Now;
                if (remainingTime.TotalMilliseconds <= 0) { return ZERO_TIME_LEFT; }
                return $"{remainingTime.Days}d {remainingTime.Hours}h {remainingTime.Minutes}m";
            }

            return string.Empty;
        }

        public static TimeSpan GetRemainingTimeAsTimeSpan(string endDate)
        {
            if (DateTime.TryParse(endDate, out var dt))
            {
                // A past date gives a negative span, and an unparseable date gives zero.
                return (dt - DateTime.Now);
            }

            return TimeSpan.Zero;
        }
    }
}
