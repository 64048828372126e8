/*
 * Reports whether the AWS analytic tracker is enabled by negating the globally-disabled handler's
 * answer for AWS_ANALYTIC_TRACKER, computed once on a thread-pool task started by the constructor.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class AwsAnalyticTrackerFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        public AwsAnalyticTrackerFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler
                ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.AWS_ANALYTIC_TRACKER, isDisabledDefault, isDisabledForProduction);
            });
        }

        /// <summary>
        /// Both defaults are false and are handed to the handler with the key. The field
        /// initializers have run before the constructor starts the task.
        /// </summary>
        private bool isDisabledDefault = false;
        private bool isDisabledForProduction = false;
    }
}
