/*
 * An immutable settings bundle passed to IAnalyticsProvider.Initialize. It carries app identity,
 * async callbacks for the country code and the embargo check, dispatch timing, viewport and screen
 * sizes, and optional OS and UTM strings. Only the constructor fills it, and optional arguments
 * supply the defaults.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.AnalyticsTracking.Providers
{
    /// <summary>
    /// As a struct, default(AnalyticsProviderArgs) skips the constructor, so its viewport is 0 by 0
    /// rather than 1280 by 912, and its strings and delegates are null.
    /// </summary>
    public struct AnalyticsProviderArgs
    {
        public readonly string AppId;
        public readonly string  AppName;
        public readonly string  AppVersion;
        /// <summary>
        /// Both callbacks are stored unchanged, so any call to them happens later and runs
        /// asynchronously.
        /// </summary>
        public readonly Func<Task<string>> CountryCodeFunc;
        public readonly Func<Task<bool>> IsEmbargoFunc;
        public readonly TimeSpan DispatchPeriod;
        public readonly bool IsSecure;
        public readonly int ViewPortWidth;
        public readonly int ViewPortHeight;
        /// <summary>
        /// Screen resolution defaults to 0 by 0 when the caller gives none.
        /// </summary>
        public readonly int ScreenResolutionWidth;
        public readonly int ScreenResolutionHeight;
        public readonly bool IsAnonymizedIpEnabled;
        public readonly string OsVersion;
        public readonly string UtmParameters;
 
        public AnalyticsProviderArgs(string appId, string appName,
            string appVersion,
            Func<Task<string>> countryCodeFunc,
            Func<Task<bool>> isEmbargoFunc,
            TimeSpan? dispatchPeriod = null,
            bool isSecure = true,
            int viewPortWidth = AnalyticsLibraryConstants.ProgramWidth,
            int viewPortHeight = AnalyticsLibraryConstants.ProgramHeight,
            int screenResolutionWidth = 0,
            int screenResolutionHeight = 0,
            bool isAnonymizedIpEnabled = false,
            string osVersion = null,
            string utmParameters = null)
        {
            this.AppId = appId; 
            this.AppName = appName; 
            this.AppVersion = appVersion;
            this.CountryCodeFunc = countryCodeFunc; 
            this.IsEmbargoFunc = isEmbargoFunc; 
            // A TimeSpan cannot be a constant default parameter, so null stands in for it here. An
            // omitted period becomes TimeSpan.Zero (00:00:00).
            this.DispatchPeriod = dispatchPeriod ?? TimeSpan.Zero;
            this.IsSecure = isSecure;
            this.ViewPortWidth = viewPortWidth;
            this.ViewPortHeight = viewPortHeight;
            this.ScreenResolutionWidth = screenResolutionWidth;
            this.ScreenResolutionHeight = screenResolutionHeight;
            this.IsAnonymizedIpEnabled = isAnonymizedIpEnabled;
            this.OsVersion = osVersion;
            this.UtmParameters = utmParameters;            
        }
    }
}
