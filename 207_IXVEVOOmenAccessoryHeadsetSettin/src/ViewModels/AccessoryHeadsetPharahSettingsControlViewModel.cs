/*
 * Pharah headset settings view model that takes most of its behaviour from BaseMainViewModel and
 * supplies the headset identity, device type and analytics names it needs. Navigating to the view
 * refreshes device status, subscribes InfoHelper to events and shows the warning when the headset
 * is neither physically attached nor wirelessly connected. Navigating away unsubscribes. The
 * device-change handler repeats the refresh and warning update, but only for broadcasts that pass
 * a chain of vendor, product-table, interface-class and name filters.
 */
using IXVEVO.Omen.AccessoryHeadsetSettingsModule.Models;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using Prism.Regions;
using System;
using System.Linq;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using IXVEVO.Omen.Core.Common.MessageHook.Struct;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.Analytics;

namespace IXVEVO.Omen.AccessoryHeadsetSettingsModule.ViewModels
{
    public class AccessoryHeadsetPharahSettingsControlViewModel : BaseMainViewModel
    {
        private HeadsetInformation _headsetInfo;
        /// <summary>
        /// Built on first access and cached in _headsetInfo, so every later read returns the same
        /// instance.
        /// </summary>
        protected override HeadsetInformation HeadsetInfo => _headsetInfo ?? (_headsetInfo = new HeadsetInformation
        {
            HeadsetType = OMENHeadsets.Pharah,
            PID = 13633,
            VID = 1008,
            CompareString = "mi_03",
        });
        protected override AccessoryEnums.AccessoryType DeviceType => AccessoryEnums.AccessoryType.Headset_Pharah;
        protected override string GAModuleName => GaConstants.AccessoryHeadsetPharahModuleName;
        protected override string GACategory => GaConstants.CategoryHeadset;

        public AccessoryHeadsetPharahSettingsControlViewModel(IAccessoryHeadsetSettingsControlModel model, IAnalyticsService analyticsService) : base(model, analyticsService)
        {
        }

        /// <summary>
        /// All checks must pass. The vendor string is compared case-insensitively, and ContainsKey
        /// is tested before indexing PidTable so unknown product ids are skipped instead of
        /// throwing.
        /// </summary>
        protected override async void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            // filter the device pid and vid
            if (string.Compare("03F0", obj.Vid, StringComparison.OrdinalIgnoreCase) == 0 && DeviceModel.PidTable.ContainsKey(obj.Pid) &&
                DeviceModel.PidTable[obj.Pid] == DeviceType)
            {
                // The payload must box a DEV_BROADCAST_DEVICEINTERFACE value, otherwise this cast
                // throws InvalidCastException.
                var devType = (DEV_BROADCAST_DEVICEINTERFACE)obj.Payload.Object;

                // Guid.ToString() produces lowercase hex, so the comparison ignores case in order
                // to match the uppercase literal.
                if (devType.dbcc_classguid.ToString().Equals("6994AD04-93EF-11D0-A3CC-00A0C9223196", StringComparison.CurrentCultureIgnoreCase))
                {
                    // String.Contains is ordinal and case-sensitive, so the interface name must
                    // contain one of these fragments exactly as written.
                    if (devType.dbcc_name.Contains("MicIn00Wave") || devType.dbcc_name.Contains("HeadSetIn00Wave"))
                    {
                        await InfoHelper.UpdateDeviceStatus();
                        WarningViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;
                    }
                }
            }
        }

        public async override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Status is awaited before the warning is computed, so the first warning value
            // reflects fresh data. Because the method is async void, the base call runs only after
            // the refresh finishes, after the navigation caller has already returned.
            await InfoHelper.UpdateDeviceStatus();
            InfoHelper.RegisterEvents();
            WarningViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;
            base.OnNavigatedTo(navigationContext);
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Unregisters before the base call, which pairs with the RegisterEvents call in
            // OnNavigatedTo.
            InfoHelper.UnRegisterEvents();
            base.OnNavigatedFrom(navigationContext);
        }
    }
}
