/*
 * Wraps the main service's Lazy and answers IsAnalyticsBlockedAsync by reading Value, which builds
 * the service on first call or rethrows a cached build exception.
 */
using System;
using System.Threading.Tasks;
using Ixvevo.Omen.AnalyticsLibrary.APIs;

namespace IXVEVO.Omen.Core.Analytics
{
    public class AnalyticsLibraryHelper: IAnalyticsLibraryHelper
    {
        readonly Lazy<IAnalyticsTrackingService> _analyticsLibrary;
        public AnalyticsLibraryHelper(Lazy<Ixvevo.Omen.AnalyticsLibrary.APIs.IAnalyticsTrackingService> analyticsLibrary)
        {
            _analyticsLibrary = analyticsLibrary;
        }

        public Task<bool> IsAnalyticsBlockedAsync()
        {
            return _analyticsLibrary.Value.AnalyticsBlockedAsync();
        }
    }

}
