using GoogleAnalytics;
using IXVEVO.Omen.Logger.APIs;
namespace IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_UA
{
    /// <summary>
    /// GA
    /// </summary>
    /// <seealso cref="GoogleAnalytics.TrackerManager" />
    public sealed class GoogleAnalyticsApplicationManager : TrackerManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GoogleAnalyticsApplicationManager"/> class.
        /// </summary>
        /// <param name="platformInfoProvider">The platform information provider.</param>
        /// <param name="trace">The trace.</param>
        public GoogleAnalyticsApplicationManager(IPlatformInfoProvider platformInfoProvider, ITrace trace)
        : base(platformInfoProvider, trace) {}

        /// <summary>
        /// Gets or sets a value indicating whether [application opt out].
        /// </summary>
        /// <value><c>true</c> if [application opt out]; otherwise, <c>false</c>.</value>
        public override bool AppOptOut
        {
            // Turning opt-out on also clears whatever the tracker manager still holds, so hits
            // queued before the user opted out are not sent afterwards. Turning it off clears
            // nothing.
            get { return base.AppOptOut; }
            set
            {
                base.AppOptOut = value;
                // Only the transition to true clears; setting false leaves queued state alone.
                if (value)
                {
                    Clear();
                }
            }
        }
    }
    
}
