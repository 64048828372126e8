/*
 * Reports whether worldwide Gallery user uploads are enabled. The constructor rejects null
 * dependencies and starts a thread-pool task. That task, exposed as IsEnabledTask, returns the
 * negation of the global-disable flag for the worldwide-uploads key.
 */
using IXVEVO.Omen.Core.Utilities.Extensions;
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Handles the feature toggle state for the Gallery World Wide User Uploads within Gallery.
    /// </summary>
    internal class GalleryWorldWideUserUploadsFeatureToggle : IIsFeatureEnabled
    {
        private readonly IConfigAccess _configAccess;
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public GalleryWorldWideUserUploadsFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, IConfigAccess configAccess)
        {
            // Both arguments are validated and stored before the task begins, because the task
            // reads the handler.
            _configAccess = configAccess ?? throw new ArgumentNullException(nameof(configAccess));
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GALLERY_WORLD_WIDE_USER_UPLOADS_FEATURE);
            });
        }
    }
}
