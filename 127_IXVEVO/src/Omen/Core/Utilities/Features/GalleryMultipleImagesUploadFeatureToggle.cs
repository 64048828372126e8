/*
 * Decides whether multiple-image gallery upload is on by combining two checks: a
 * device-and-country check driven by the upload config, and the global disabled-features list. The
 * check starts in the constructor, and callers await its result through IsEnabledTask.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public class GalleryMultipleImagesUploadFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public GalleryMultipleImagesUploadFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, ISystemInfoUtil systemInfoUtil, IConfigAccess configAccess,
            IPolicyAccess policyAccess)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            SystemInfoUtil = systemInfoUtil;
            ConfigAccess = configAccess;
            PolicyAccess = policyAccess;
            // Started last because the check reads the three properties above. This async method
            // runs on the constructing thread until its first incomplete await.
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private IConfigAccess ConfigAccess { get; set; }

        private IPolicyAccess PolicyAccess { get; }

        private ISystemInfoUtil SystemInfoUtil { get; }


        private async Task<bool> RunInitializeIsEnabledAsync()
        {
            var Countrycode = await FeatureConfigModel.CheckEnabledDeviceAndCountry(ConfigAccess.MultipleImagesUploadConfig, SystemInfoUtil, PolicyAccess);
            // Both flags are false here, so when offline or with an empty disabled list the
            // handler reports not disabled, and the device-and-country result alone decides.
            return Countrycode && !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GALLERY_IMAGES_MULTIPLE_UPLOAD,
                isDisabledDefault: false, isDisabledForProduction: false);
        }
    }
}
