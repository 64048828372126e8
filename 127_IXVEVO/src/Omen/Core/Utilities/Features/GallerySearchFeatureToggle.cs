/*
 * Reports whether Gallery search is enabled. The constructor starts a thread-pool task that
 * queries the global-disable handler for the search key, with the extra arguments true and false,
 * and negates the answer. That answer is exposed as IsEnabledTask.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Handles the feature toggle state for the New Search Feature.
    /// </summary>
    public sealed class GallerySearchFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public Task<bool> IsEnabledTask { get; }

        public GallerySearchFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            // Assigned before the task is started, because the task reads it. Null throws
            // ArgumentNullException.
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GALLERY_SERACH_FEATURE, true, false);
            });
        }
    }
}
