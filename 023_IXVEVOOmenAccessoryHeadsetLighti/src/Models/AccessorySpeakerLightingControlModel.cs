/*
 * Lighting model for speakers and the wired headset. It shares the base headset model but sends
 * its commands through AudioDeviceCommandHelper and McuGeneralHelper. Initialize only stores the
 * device info and opens profile storage; it does no HID lookup, so the HIDIndex already in the
 * info passed in is used by SetHeadsetLED and StoreToFlash.
 */
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Models.AudioDevice;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using System;

namespace IXVEVO.Omen.AccessoryHeadsetLightingModule.Models
{
    using IXVEVO.Omen.Core.Model.Device.Models;
    using IXVEVO.Omen.Features.Services.Profiles.Common;
    public class AccessorySpeakerLightingControlModel : BaseHeadsetLightingModel, IAccessorySpeakerLightingControlModel
    {
        public void Initialize(HeadsetInformation headsetInfo)
        {
            _headsetInfoData = headsetInfo;
            _storage = ProfileService.ProfileFactory.CreateProfileStorage(GetHeadsetRegRootPath());
        }

        public void GetFWHIDInfo()
        {
        }

        public async Task<HeadSetErrorCode> SetHeadsetLED(HeadsetLightingData headsetSettings)
        {
            // A pending profile change refuses the request with IS_BUSY before anything is sent.
            if (IsProfileChanged)
            {
                return HeadSetErrorCode.IS_BUSY;
            }
            bool result = await AudioDeviceCommandHelper.SetHeadsetLED(_headsetInfoData.HIDIndex, headsetSettings);
            // The helper's boolean result is mapped so that any failure is reported as IS_BUSY.
            return result ? HeadSetErrorCode.Success : HeadSetErrorCode.IS_BUSY;
        }

        public async Task StoreToFlash() 
        {
            // Saves the current lighting of every LED area to the device's flash.
            await McuGeneralHelper.StoreLightingToFlash(_headsetInfoData.HIDIndex, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingEffectTarget.ALL_LED_AREA);
        }

        public IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType GetHeadsetType()
        {
            // Defaults to Speaker_Viper; only OMEN_WIRED maps to Headset.
            IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType retVal = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType.Speaker_Viper;
            if (_headsetInfoData.HeadsetType == OMENHeadsets.OMEN_WIRED)
                retVal = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType.Headset;
            return retVal;
        }
        protected override void SetInitializeLightingColor(LightingData lightingSet)
        {
        }
    }
}
