/*
 * Reports whether Gallery user uploads are enabled. The constructor rejects null dependencies and
 * starts a thread-pool task. That task's result, exposed as IsEnabledTask, is the negation of the
 * global-disable flag for the user-uploads key. If the handler throws, the task ends in that
 * exception when awaited.
 */
using IXVEVO.Omen.Core.Utilities.Extensions;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Handles the feature toggle state for the Gallery User Uploads within Gallery.
    /// </summary>
    internal class GalleryUserUploadsFeatureToggle : IIsFeatureEnabled
    {
        private readonly IConfigAccess _configAccess;
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public GalleryUserUploadsFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, IConfigAccess configAccess)
        {
            // Both dependencies are checked for null and stored before the task starts, because
            // the task reads the handler as soon as it runs.
            _configAccess = configAccess ?? throw new ArgumentNullException(nameof(configAccess));
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GALLERY_USER_UPLOADS_FEATURE);
            });
        }

        private bool IsCountryCodeEnabled()
        {
            if (_configAccess.UploadsSupportedCountries == null)
            {
                return false;
            }

            return _configAccess.UploadsSupportedCountries.Any(sc => string.Equals(FeatureToggle.Instance.GetCountryCodeSync(), sc, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
