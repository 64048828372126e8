/*
 * View model for one device entry. The load command creates a FirmwareUpdateCommonLib once, and
 * the update button runs that device's firmware update on a worker thread. Load must run before
 * any update, because the update handler uses the library without a null check. After each update
 * it sends the duration and the result to analytics and App Center, then refreshes the UI status
 * of the shared device list.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.FirmwareUpdateCommonLib;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Events;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Models;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.FirmwareUpdateModule.ViewModels
{
    public class DeviceItemViewModel : BindableBase
    {
        private FirmwareUpdateCommonLib.FirmwareUpdateCommonLib _firmwareUpdateCommonLib;
        private DelegateCommand<DeviceInformation> _updateOneButtonCommand;
        private DelegateCommand _controlLoadCommand;

        /// <summary>
        /// The command is built on first access and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public DelegateCommand<DeviceInformation> UpdateOneButtonCommand =>
            _updateOneButtonCommand ?? (_updateOneButtonCommand =
                new DelegateCommand<DeviceInformation>(ExecuteUpdateOneButtonCommand));

        public DelegateCommand ControlLoadCommand =>
            (_controlLoadCommand ?? (_controlLoadCommand = new DelegateCommand(ExecuteControlLoadCommand)));

        private IFirmwareUpdateControlModel _firmwareUpdateControlModel;
        private IEventAggregator _ea;

        public DeviceItemViewModel(IFirmwareUpdateControlModel firmwareUpdateControlModel,
            IRegionManager regionManager, IEventAggregator ea)
        {
            _firmwareUpdateControlModel = firmwareUpdateControlModel;
            _ea = ea;
        }

        /// <summary>
        /// Returns null if the injected model is a different implementation of the interface.
        /// </summary>
        public FirmwareUpdateControlModel FirmwareModel => _firmwareUpdateControlModel as FirmwareUpdateControlModel;

        private bool _initialized = false;

        private void ExecuteControlLoadCommand()
        {
            // Repeated load events return here, so the library is created only once per view
            // model.
            if (_initialized) return;
            _firmwareUpdateCommonLib = new FirmwareUpdateCommonLib.FirmwareUpdateCommonLib(
                _firmwareUpdateControlModel, _ea);
            _initialized = true;
        }

        /// <summary>
        /// Sets the device's Updating flag and refreshes the list before the await so the change
        /// shows at once. It then runs UpdateFirmware with 0 as the second argument and records the
        /// outcome.
        /// </summary>
        private async void ExecuteUpdateOneButtonCommand(DeviceInformation deviceInfo)
        {
            CommonHelper.TraceLogInfo("Execute Update One Firmware Button Command");
            // The timing covers the UI refresh and the whole update, and its milliseconds become
            // the analytics event value.
            var stopWatch = Stopwatch.StartNew();

           
            if (deviceInfo != null)
            {
                deviceInfo.Updating = true;
                _firmwareUpdateCommonLib.FirmwareModel.AllDeviceInformationList.UpdateFirmwareUIStatus();

                // Task.Run keeps the long update off the UI thread. In WPF the await resumes on
                // the UI thread, so the refresh afterwards runs there.
                await Task.Run(() => _firmwareUpdateCommonLib.UpdateFirmware(deviceInfo,0));

                stopWatch.Stop();

                var milliseconds = stopWatch.ElapsedMilliseconds;
                // A new GUID for each click ties the custom dimension below to this one tracked
                // event.
                var trackId = Guid.NewGuid().ToString();
                var update_action = GaConstants.ActionFirmwareUpdateClicked;

                // A device "A" on version "1.0" gives "A - 1.0". Any non-empty UpdatingErrorMsg
                // replaces the label with "error - " plus MsgForGA.
                var label = $"{deviceInfo.ExternalName} - {deviceInfo.CurrentVersion}";

                if (deviceInfo.UpdatingErrorMsg != null && !string.IsNullOrEmpty(deviceInfo.UpdatingErrorMsg))
                {
                    label = "error - " + deviceInfo.MsgForGA;
                }

                AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, GaConstants.Cd19_ModuleName,
                    GaConstants.UPDATESModuleName, false); //cd19 module name

                AnalyticsLocator.AnalyticsService.TrackEvent(
                    trackId,
                    GaConstants.CategoryUpdates, 
                    update_action,
                    label,
                    milliseconds,
                    false);

                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                    $"TrackID={trackId}, Category={GaConstants.CategoryUpdates}, Action={update_action}");


                // force update
                _firmwareUpdateCommonLib.FirmwareModel.AllDeviceInformationList.UpdateFirmwareUIStatus();
            }
        }

    }
}
