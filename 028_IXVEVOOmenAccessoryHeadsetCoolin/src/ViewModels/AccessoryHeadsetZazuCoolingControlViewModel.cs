/*
 * Reuses the whole cooling page unchanged for the PRO headset. Only the headset type, VID and PID
 * passed to the model differ from the base class, and so does the model name reported to
 * analytics.
 */
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using IXVEVO.Omen.AccessoryHeadsetCoolingModule.Models;
using IXVEVO.Omen.AccessoryHeadsetCoolingModule.Properties;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System.Windows;

namespace IXVEVO.Omen.AccessoryHeadsetCoolingModule.ViewModels
{
    public class AccessoryHeadsetZazuCoolingControlViewModel : AccessoryHeadsetCoolingControlViewModel
    {
        public AccessoryHeadsetZazuCoolingControlViewModel(IAccessoryHeadsetCoolingControlModel accessoryHeadsetCoolingControlModel, IAnalyticsService analyticsService)
            : base(accessoryHeadsetCoolingControlModel, analyticsService)
        {
        }

        /// <summary>
        /// Runs from the base constructor before any registry read. Setting OMEN_HEADPHONE_PRO here
        /// makes the base class report "D&amp;A_MINDFRAMEPRIME" with each button event.
        /// </summary>
        protected override void InitializeHeadsetInfo()
        {
            HeadsetType = OMENHeadsets.OMEN_HEADPHONE_PRO;
            _accessoryHeadsetCoolingControlModel.InitializeHeadsetInfo(new HeadsetInformation
            {
                HeadsetType = OMENHeadsets.OMEN_HEADPHONE_PRO,
                PID = AccessoryHeadsetCoolingConst.ZazuPID,
                VID = AccessoryHeadsetCoolingConst.ZazuVID,
                CompareString = string.Empty
            });
        }

    }
}
