/*
 * Makes opting the application out of analytics also call the inherited Clear method; opting back
 * in only stores the flag.
 */
using GoogleAnalytics;


using IXVEVO.Omen.Logger.APIs;




namespace IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4
{
    public sealed class GoogleAnalyticsApplicationManager : TrackerManager
    {
        public GoogleAnalyticsApplicationManager(IPlatformInfoProvider platformInfoProvider, ITrace trace)
            : base(platformInfoProvider, trace)
        {
        }

        public override bool AppOptOut
        {
            get => base.AppOptOut;
            set
            {
                base.AppOptOut = value;
                // Clear runs after the base setter, so the opt-out flag is already stored when it
                // executes.
                if (value)
                {
                    Clear();
                }
            }
        }
	}
}
