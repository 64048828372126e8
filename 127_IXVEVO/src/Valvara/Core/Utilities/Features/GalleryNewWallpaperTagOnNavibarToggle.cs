/*
 * Reports whether the GALLERY_NEW_WALLPAPER_TAG_ON_NAVIBAR feature is on by negating the
 * globally-disabled handler's answer for that key, computed once on a thread-pool task.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class GalleryNewWallpaperTagOnNavibarToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        public Task<bool> IsEnabledTask { get; }
        public GalleryNewWallpaperTagOnNavibarToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler
                ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            // The result is fixed once the task completes, and later changes to the handler's
            // answer do not reach this instance.
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GALLERY_NEW_WALLPAPER_TAG_ON_NAVIBAR, isDisabledDefault, isDisabledForProduction);
            });
        }

        /// <summary>
        /// Both defaults are false and are passed to the handler with the key.
        /// </summary>
        private bool isDisabledDefault = false;
        private bool isDisabledForProduction = false;
    }
}
