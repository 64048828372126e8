/*
 * Adds one key/value pair to a GA4 request as a user property and returns the same request, so
 * calls can be chained.
 */
using System.Collections.Generic;
using GoogleAnalytics;

namespace IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4.Internal
{
    public static class HitExtensions
    {
        public static IGA4Request InsertData(this IGA4Request request, string key, string value)
        {
            request.AddUserProperty(new Dictionary<string, string>() { { key, value } });
            return request;
        }
    }
}
