/*
 * Decides whether gallery game-name prediction is enabled by negating the globally-disabled
 * handler's GALLERY_GAME_NAME_PREDICTION answer on a background task.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class GalleryGameNamePredictionToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public Task<bool> IsEnabledTask { get; }
        public GalleryGameNamePredictionToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            // A null handler throws in the constructor. Past that point the lookup runs off this
            // thread, and IsEnabledTask holds its result or exception.
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GALLERY_GAME_NAME_PREDICTION, isDisabledDefault, isDisabledForProduction);
            });
        }
        /// <summary>
        /// Both defaults are false.
        /// </summary>
        private bool isDisabledDefault = false;
        private bool isDisabledForProduction = false;
    }
}
