/*
 * Zazu headset lighting page logic, derived from the base headset view model. It keeps the
 * parent's model type, picture, hidden reset menu and headset category, and changes only the
 * device record and the analytics module name.
 */
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;

using IXVEVO.Omen.AccessoryHeadsetLightingModule.Models;

using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.AccessoryHeadsetLightingModule.ViewModels
{
    public class AccessoryHeadsetZazuLightingControlViewModel : AccessoryHeadsetLightingControlViewModel
    {
        public AccessoryHeadsetZazuLightingControlViewModel(IAnalyticsService analyticsService)
            : base(analyticsService)
        {
            // Requests firmware HID information from the model as soon as the view model is
            // constructed, before any navigation to the page.
            this._accModel.GetFWHIDInfo();
        }

        protected override void InitializeHeadsetInfo()
        {
            this.HeadsetType = OMENHeadsets.ZazuHSWireless;
            this._accModel.Initialize(new HeadsetInformation()
            {
                HeadsetType = this.HeadsetType,
                PID = 0x3241,
                VID = 0x3F0,
                CompareString = string.Empty
            });
        }
        protected override string GetGAModuleName()
        {
            return GaConstants.AccessoryHeadsetLightingZazuModuleName;
        }
    }
}
