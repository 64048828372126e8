/*
 * Reports whether Gallery search by author is enabled. The constructor starts a thread-pool task
 * that asks the global-disable handler about the search-by-author key and negates the answer.
 * Callers read the result by awaiting IsEnabledTask.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Handles the feature toggle state for the Gallery Search by Author feature.
    /// </summary>
    public sealed class GallerySearchByAuthorFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public Task<bool> IsEnabledTask { get; }

        public GallerySearchByAuthorFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            // The handler must be stored before RunInitializeIsEnabledAsync runs, because the
            // background task dereferences it. Null throws ArgumentNullException.
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GALLERY_SEARCH_BY_AUTHOR_FEATURE);
            });
        }
    }
}
