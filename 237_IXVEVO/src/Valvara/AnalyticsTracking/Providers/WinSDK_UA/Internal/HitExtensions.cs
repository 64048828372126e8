using GoogleAnalytics;
using System.Collections.Generic;

namespace IXVEVO.Valvara.AnalyticsTracking.Providers.WinSDK_UA.Internal
{
    /// <summary>
    /// Fluent helpers so several values can be chained onto one hit.
    /// </summary>
    public static class HitExtensions
    {
        /// <summary>
        /// Adds or overwrites the key, so repeated retries update the same count and cause fields
        /// rather than throwing on a duplicate key.
        /// </summary>
        public static Hit InsertData(this Hit hit, string key, string value)
        {
            // Need to get reference to the dictionary for these values
            IDictionary<string, string> hitData = hit.Data;

            // Need to check that the key isn't already present
            if (!hitData.ContainsKey(key))
            {
                hitData.Add(key, value);
            }
            else
            {
                // Override the current value
                hitData[key] = value;
            }

            return hit;
        }
    }
}
