/*
 * Decides whether the improved gallery detail feature is enabled, as the negation of the
 * globally-disabled handler's answer for GALLERY_DETAIL_IMPROVE_FEATURE, looked up on a
 * thread-pool task.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class GalleryDetailImproveFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        public GalleryDetailImproveFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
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
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GALLERY_DETAIL_IMPROVE_FEATURE, isDisabledDefault, isDisabledForProduction);
            });
        }

        /// <summary>
        /// The plain default sent to the handler is true and the production default is false. Field
        /// initializers set both before the constructor starts the task.
        /// </summary>
        private bool isDisabledDefault = true;
        private bool isDisabledForProduction = false;
    }
}
