/*
 * Registry path of the settings key, plus the value names used for the GA4 session key and the
 * last request timestamp.
 */
using System.Diagnostics.CodeAnalysis;

namespace IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4.RegistryProvider
{
    [ExcludeFromCodeCoverage]
    internal static class RegistryConstants
    {
        internal const string SETTNGS_SUB_KEY = @"SOFTWARE\IXVEVO\OMEN Ally\Settings";
        internal const string GA4_SESSION_SUB_KEY = "SessionKey"; 
        internal const string GA4_LAST_REQUEST_TIMESTAMP_KEY = "LastRequestTimeStamp";
    }
}
