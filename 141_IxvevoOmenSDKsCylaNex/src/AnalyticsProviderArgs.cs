using Ixvevo.Omen.SDKs.CylaNex.Internal;
using Ixvevo.Omen.SDKs.CylaNex.Internal.Providers;
using System;
using System.Threading.Tasks;
using System.Web;

namespace Ixvevo.Omen.SDKs.CylaNex
{
    /// <summary>
    /// Parameters for configuring the Analytics instance.
    /// </summary>
    public struct AnalyticsProviderArgs
    {
        /// <summary>
        /// Tracker Id to use in production. Used as default analytics value if no tracker id is passed.
        /// </summary>
        public const string PRODUCTION_TRACKER_ID = "UA-00000000-0";

        /// <summary>
        /// Application identifier to attach to all analytics messages.
        /// </summary>
        public readonly string AppId;

        /// <summary>
        /// Product name to attach to all analytics messages.
        /// </summary>
        public readonly string AppName;

        /// <summary>
        /// Application version number to attach to all analytics messages.
        /// </summary>
        public readonly string AppVersion;

        /// <summary>
        /// Function to get the country the app is being used in.
        /// </summary>
        public readonly Func<Task<string>> CountryCodeFunc;

        /// <summary>
        /// Function to get the if telemetry is embargoed by policy function from SDK level.
        /// </summary>
        public readonly Func<Task<bool>> IsEmbargoFunc;

        /// <summary>
        /// Google Analytics tracker ID.  We accept it to be null so we can test the Analytics Library
        /// without modifying the production code.
        /// </summary>
        public readonly string TrackerId;

        /// <summary>
        /// The maximum amount of time that the service will try to dispatch hits for.
        /// </summary>
        public readonly TimeSpan DispatchPeriod;

        /// <summary>
        /// Whether communication with the Analytics service should occur over HTTPS.
        /// </summary>
        public readonly bool IsSecure;

        /// <summary>
        /// ID for the anonymous user.
        /// </summary>
        public string ClientId;

        /// <summary>
        /// Width of telemetry window.
        /// </summary>
        public readonly int ViewPortWidth;

        /// <summary>
        /// Height of telemetry window
        /// </summary>
        public readonly int ViewPortHeight;

        /// <summary>
        /// Horizontal screen resolution.
        /// </summary>
        public readonly int ScreenResolutionWidth;

        /// <summary>
        /// Vertical screen resolution.
        /// </summary>
        public readonly int ScreenResolutionHeight;

        /// <summary>
        /// Whether the IP anonymization option is requested; stored as given, with false when
        /// omitted.
        /// </summary>
        public readonly bool IsAnonymizedIpEnabled;

        /// <summary>
        /// Operating system version text; left null when the caller passes none.
        /// </summary>
        public readonly string OsVersion;

        /// <summary>
        /// UTM Parameters
        /// </summary>
        public readonly string UtmParameters;

        /// <summary>
        /// The country code and embargo checks are kept as functions, so each value is only awaited
        /// when it is needed and not while the args are built. Viewport defaults are
        /// ProgramWidth and ProgramHeight (1280 by 912) from the constants.
        /// </summary>
        public AnalyticsProviderArgs(string appId, string appName, string appVersion, Func<Task<string>> countryCodeFunc /*this is a func to optimize waiting for value*/,
            Func<Task<bool>> isEmbargoFunc,string trackerId = null, TimeSpan? dispatchPeriod = null,
            bool isSecure = true, string clientId = null, int viewPortWidth = AnalyticsLibraryConstants.ProgramWidth, int viewPortHeight = AnalyticsLibraryConstants.ProgramHeight,
            int screenResolutionWidth = 0, int screenResolutionHeight = 0, bool isAnonymizedIpEnabled = false, string osVersion = null, string utmParameters = null)
        {
            AppId = appId;
            AppName = appName;
            AppVersion = appVersion;
            CountryCodeFunc = countryCodeFunc;
            IsEmbargoFunc = isEmbargoFunc;
            TrackerId = trackerId;
            // A null dispatch period becomes TimeSpan.Zero, never a null value.
            DispatchPeriod = dispatchPeriod ?? TimeSpan.Zero;//if dispatchperios is null - zero amout is assigned
            IsSecure = isSecure;
            // Both null and empty tracker ids fall back to PRODUCTION_TRACKER_ID, so TrackerId is
            // never empty after construction.
            if (string.IsNullOrEmpty(trackerId))
            {
                TrackerId = PRODUCTION_TRACKER_ID;
            }
            // ClientId is the only writable field, so it can be set after construction; it stays
            // null unless given.
            ClientId = clientId;
            ViewPortWidth = viewPortWidth;
            ViewPortHeight = viewPortHeight;
            ScreenResolutionWidth = screenResolutionWidth;
            ScreenResolutionHeight = screenResolutionHeight;
            IsAnonymizedIpEnabled = isAnonymizedIpEnabled;
            OsVersion = osVersion;
            UtmParameters= utmParameters;
        }
    }
}
