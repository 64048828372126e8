/*
 * Reports whether GA4 analytics logging is on. The constructor starts a thread-pool task that asks
 * the analytics library helper whether analytics is blocked and negates the answer, and no
 * globally-disabled key is involved.
 */
using IXVEVO.Omen.Core.Analytics;
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Class to indecate flatus of ga4 logging
    /// </summary>
    public sealed class GA4FeatureToggle : IIsFeatureEnabled
    {
        /// <summary>
        /// Contructor GA4FeatureToggle
        /// </summary>
        public GA4FeatureToggle(IAnalyticsLibraryHelper analyticsLibraryHelper)
        {
            _analyticsLibraryHelper = analyticsLibraryHelper ?? throw new ArgumentNullException(nameof(analyticsLibraryHelper));
            // The helper field is set on the line above first, since the task reads it.
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        /// <summary>
        /// Parameter to indecate flatus of ga4 logging
        /// </summary>
        public Task<bool> IsEnabledTask { get; }
        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(async () =>
            {
                // ConfigureAwait(false) lets the continuation run on any thread-pool thread
                // instead of a captured context.
                return await InitializeIsEnabledAsync().ConfigureAwait(false);
            });
        }
        private async Task<bool> InitializeIsEnabledAsync()
        {
            // A blocked result gives false, and a fault from the helper faults IsEnabledTask.
            return !(await _analyticsLibraryHelper.IsAnalyticsBlockedAsync().ConfigureAwait(false));
        }

        private readonly IAnalyticsLibraryHelper _analyticsLibraryHelper;
    }
}
