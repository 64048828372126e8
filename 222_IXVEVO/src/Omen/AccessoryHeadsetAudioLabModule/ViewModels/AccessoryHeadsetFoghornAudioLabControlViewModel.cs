/*
 * Reuses all of the Sombra audio lab behaviour for the Foghorn headset, changing only the HID
 * identity the model uses to find the device and the module name reported to analytics.
 */
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib.Enums;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Interfaces;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.ViewModels
{
    public class AccessoryHeadsetFoghornAudioLabControlViewModel : AccessoryHeadsetSombraAudioLabControlViewModel
    {
       public AccessoryHeadsetFoghornAudioLabControlViewModel(IAccessoryHeadsetAudioLabControlModel AccModel, IAnalyticsService analyticsService) : base(AccModel, analyticsService)
        {
        }

        protected override void SetHeadsetHIDInfo()
        {
            _audioDataFlow = AudioDataFlow.eAll;
            // Both render and capture flows are enabled, so the inherited GetGUIValueFromDriver
            // fills both the headphone and mic sliders; the PID and VID are later formatted with
            // x4 for endpoint matching.
            _audioLabModel.SetHeadsetHIDInfo(new HeadsetInformation { HeadsetType = OMENHeadsets.OMEN_ACCESSORY_HP_FOGHORN, PID = 0x4941, VID = 0x03F0, HIDIndex = -1 });
        }

        protected override string GetGAModuleName()
        {
            return GaConstants.AccessoryHeadsetFoghornModuleName;
        }
    }
}
