/*
 * Extends the analytics library's TrackerManager so that setting AppOptOut to true also calls
 * Clear on the base; setting it to false only stores the value.
 */
using GoogleAnalytics;

namespace Ixvevo.Omen.SDKs.CylaNex.Internal.Providers
{
    public sealed class GoogleAnalyticsApplicationManager : TrackerManager
    {
        public GoogleAnalyticsApplicationManager(IPlatformInfoProvider platformInfoProvider) : base(platformInfoProvider)
        {
        }
        public override bool AppOptOut
        {
            get { return base.AppOptOut; }
            set
            {
                base.AppOptOut = value;
                if(value)
                {
                    base.Clear();
                }
            }
        }
    }
}
