/*
 * Decides whether anonymous likes in the gallery are allowed. The device-and-country check on
 * GalleryAnonymousLikeConfig must pass, and the globally-disabled handler must not report
 * GALLERY_ANONYMOUS_LIKE as disabled.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public  class GalleryAnonymousLikeFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        private IConfigAccess ConfigAccess { get; set; }

        private IPolicyAccess PolicyAccess { get; }

        private ISystemInfoUtil SystemInfoUtil { get; }
        public GalleryAnonymousLikeFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, ISystemInfoUtil systemInfoUtil, IConfigAccess configAccess, IPolicyAccess policyAccess)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler
                ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            SystemInfoUtil = systemInfoUtil;
            ConfigAccess = configAccess;
            PolicyAccess = policyAccess;
            // Assigned after the three collaborators because the async method starts running at
            // once on this thread and reads them before its first incomplete await.
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }
      
        public Task<bool> IsEnabledTask { get; }

        private async Task<bool> RunInitializeIsEnabledAsync()
        {

           // The handler is consulted only when the awaited check yields true, and both defaults
           // passed to it are false.
           var ret= await FeatureConfigModel.CheckEnabledDeviceAndCountry(ConfigAccess.GalleryAnonymousLikeConfig, SystemInfoUtil,PolicyAccess)
                && !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.GALLERY_ANONYMOUS_LIKE,isDisabledDefault,isDisabledForProduction);
            return  ret;
        }

        private bool isDisabledDefault = false;
        private bool isDisabledForProduction = false;
    }
}
