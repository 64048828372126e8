/*
 * Runs the Pharah earbuds audio lab page on top of the Zazu view model, adding device-status
 * tracking through InfoHelper. Navigating in refreshes the status, copies InfoHelper.Handle into
 * the model's HIDIndex and registers InfoHelper events before the base page loads; navigating away
 * unregisters them first. Device-change notifications are narrowed to audio interfaces of this
 * headset before the same refresh runs and the base handler is called.
 */
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib.Enums;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Interfaces;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Structures;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using Prism.Regions;
using System;
using System.Linq;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.ViewModels
{
    public class AccessoryHeadsetPharahAudioLabControlViewModel : AccessoryHeadsetZazuAudioLabControlViewModel
    {
        public AccessoryHeadsetPharahAudioLabControlViewModel(IAccessoryHeadsetAudioLabControlModel accModel, IAnalyticsService analyticsService) : base(accModel, analyticsService)
        {
        }

        protected override void SetHeadsetHIDInfo()
        {
            _audioDataFlow = AudioDataFlow.eAll;
            _audioLabModel.SetHeadsetHIDInfo(new HeadsetInformation { HeadsetType = OMENHeadsets.OMEN_ACCESSORY_PHX_EARBUDS, PID = 0x3541, VID = 0x03f0, HIDIndex = -1 });
        }

        /// <summary>
        /// async void: the awaited status refresh completes before HIDIndex, event registration,
        /// the warning flag and base navigation run, so the base sees the handle from InfoHelper
        /// rather than the -1 set in SetHeadsetHIDInfo.
        /// </summary>
        public override async void OnNavigatedTo(NavigationContext navigationContext)
        {
            await InfoHelper.UpdateDeviceStatus();
            _audioLabModel.GetAudioDeviceInfo().HIDIndex = InfoHelper.Handle;

            InfoHelper.RegisterEvents();

            // The warning shows when the earbuds are neither physically attached nor wirelessly
            // connected.
            WarningViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;
            base.OnNavigatedTo(navigationContext);
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            InfoHelper.UnRegisterEvents();
            base.OnNavigatedFrom(navigationContext);
        }

        protected override string GetGAModuleName()
        {
            return GaConstants.AccessoryHeadsetPharahModuleName;
        }

        protected override string GetGACategoryName()
        {
            return GaConstants.CategoryHeadset;
        }

        protected override async void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            // All filters must pass: the VID text equals 03F0 ignoring case, PidTable knows the
            // PID, and that PID maps to this view model's headset type; an unknown PID stops at
            // ContainsKey before the indexer is reached.
            if (string.Compare("03F0", obj.Vid, StringComparison.OrdinalIgnoreCase) == 0 &&
                DeviceModel.PidTable.ContainsKey(obj.Pid) && DeviceModel.PidTable[obj.Pid] == GetHeadsetType())
            {
                Core.Common.MessageHook.Struct.DEV_BROADCAST_DEVICEINTERFACE device_interface = (Core.Common.MessageHook.Struct.DEV_BROADCAST_DEVICEINTERFACE)obj.Payload.Object;
                if (device_interface.dbcc_classguid.ToString().Equals("6994AD04-93EF-11D0-A3CC-00A0C9223196", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Only interface names containing MicIn00Wave or HeadSetIn00Wave trigger the
                    // refresh; other interfaces of the same device are ignored.
                    if (device_interface.dbcc_name.Contains("MicIn00Wave") || device_interface.dbcc_name.Contains("HeadSetIn00Wave"))
                    {
                        await InfoHelper.UpdateDeviceStatus();
                        _audioLabModel.GetAudioDeviceInfo().HIDIndex = InfoHelper.Handle;
                        WarningViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;
                        base.DeviceChangeEventHandler(obj);
                    }
                }
            }
        }
             
    }
}
