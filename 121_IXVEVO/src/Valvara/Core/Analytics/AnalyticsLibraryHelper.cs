using System;
using System.Threading.Tasks;
using Hp.Valvara.AnalyticsLibrary.APIs;

namespace IXVEVO.Omen.Core.Analytics
{
    /// <summary>
    /// Wraps the same Lazy instance so that blocking checks share the tracker the owner builds.
    /// </summary>
    public class AnalyticsLibraryHelper: IAnalyticsLibraryHelper
    {
        readonly Lazy<IAnalyticsTrackingService> _analyticsLibrary;
        public AnalyticsLibraryHelper(Lazy<Hp.Valvara.AnalyticsLibrary.APIs.IAnalyticsTrackingService> analyticsLibrary)
        {
            _analyticsLibrary = analyticsLibrary;
        }

        public Task<bool> IsAnalyticsBlockedAsync()
        {
            return _analyticsLibrary.Value.AnalyticsBlockedAsync();
        }
    }

}
