/*
 * Reports whether the Gallery new-wallpaper tag is shown. The constructor starts a thread-pool
 * task that negates the global-disable handler's flag for that key. IsEnabledTask carries the
 * result to callers and ends in an exception if the handler throws.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Handles the feature toggle state for the New Wallpapers Tag within Gallery.
    /// </summary>
    public sealed class GalleryNewWallpaperTagToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public Task<bool> IsEnabledTask { get; }

        public GalleryNewWallpaperTagToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            // Null is rejected. The handler is assigned before the task starts, because the task
            // reads it.
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GALLERY_NEW_WALLPAPER_TAG);
            });
        }
    }
}
