using IXVEVO.Omen.Core.Analytics;
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Google Analytics is on unless the analytics library reports analytics as blocked.
    /// </summary>
    public sealed class AnalyticsFeatureToggle : IIsFeatureEnabled
    {
        private readonly IAnalyticsLibraryHelper _analyticsLibraryHelper;

        public AnalyticsFeatureToggle(IAnalyticsLibraryHelper analyticsLibraryHelper)
        {
            _analyticsLibraryHelper = analyticsLibraryHelper ?? throw new ArgumentNullException(nameof(analyticsLibraryHelper));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(async () =>
            {
                return !(await _analyticsLibraryHelper.IsAnalyticsBlockedAsync().ConfigureAwait(false));
            });
        }
    }
}
