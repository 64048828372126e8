/*
 * Drives the firmware update screen through three commands that share the model's
 * AllDeviceInformationList with the shared library and the event handlers. The initialize command
 * logs a view, subscribes once to progress and network events, refreshes the local device list and
 * reports each device's versions to analytics. The check command asks the cloud for the latest
 * firmware of the devices in DeviceInfosOnCloud, stores the timings on the results and then
 * reports. The update-all command starts an update for every eligible device concurrently and
 * waits for all of them before restoring the button and the messages. Progress events move each
 * device's bar and switch finished devices to Rebooting, and network events toggle the error
 * banner and the warning messages.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Consts;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Models;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.FirmwareUpdateModule.ViewModels
{
    public partial class FirmwareUpdateControlViewModel : BindableBase
    {
        private DelegateCommand _checkUpdateButtonCommand;
        private DelegateCommand _initializeCommand;
        private DelegateCommand _updateAllButtonCommand;
        private Visibility _networkErrorVisibility;
        private Prism.Events.IEventAggregator _ea;
        private FirmwareUpdateCommonLib.FirmwareUpdateCommonLib _firmwareUpdateCommonLib;
        private IFirmwareUpdateControlModel _firmwareUpdateControlModel;
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Each command is created on first read and then cached, so bindings always receive the
        /// same instance.
        /// </summary>
        public DelegateCommand CheckUpdateButtonCommand => _checkUpdateButtonCommand ?? (_checkUpdateButtonCommand = new DelegateCommand(ExecuteCheckUpdateButtonCommand));
        public DelegateCommand InitializeCommand => _initializeCommand ?? (_initializeCommand = new DelegateCommand(ExecuteIntializeCommand));
        public DelegateCommand UpdateAllButtonCommand => _updateAllButtonCommand ?? (_updateAllButtonCommand = new DelegateCommand(ExecuteUpdateAllButtonCommand));
        public NetworkStatusChangedEvent StatusChangedEvent { get; set; }

        /// <summary>
        /// _initialized makes ControlLoad run its setup once, so running InitializeCommand again
        /// does not subscribe the handlers a second time.
        /// </summary>
        private bool _initialized;
        private DeviceScanner _deviceScanner;
        /// <summary>
        /// The constructor publishes this instance on the global Mediator aggregator, then builds
        /// the shared library with the model and the injected aggregator. Progress events later
        /// arrive on that injected aggregator, while network events arrive on the Mediator one.
        /// </summary>
        public FirmwareUpdateControlViewModel(IFirmwareUpdateControlModel firmwareUpdateControlModel, Prism.Events.IEventAggregator ea, IAnalyticsService analyticsService)
        {
            this._firmwareUpdateControlModel = firmwareUpdateControlModel;
            this._ea = ea;
            _analyticsService = analyticsService;

            Mediator.EventAggregator.GetEvent<ViewModelChangeEvent>().Publish(this);
            _firmwareUpdateCommonLib = new FirmwareUpdateCommonLib.FirmwareUpdateCommonLib(_firmwareUpdateControlModel, _ea);
        }

        public class ViewModelChangeEvent : Prism.Events.PubSubEvent<FirmwareUpdateControlViewModel>
        {
        }

        /// <summary>
        /// Analytics for the click are sent first, then the cloud check runs, then the per-device
        /// report, so SendGAData sees the durations that CheckUpdate has just stored.
        /// </summary>
        private async void ExecuteCheckUpdateButtonCommand()
        {
            string strEventString = GaConstants.ActionCheckForUpdatesClicked;

            var trackID = Guid.NewGuid().ToString();
            var strLabel = GaConstants.LabelNA;

            // track DimensionEvent
            _analyticsService.SetCustomDimension(trackID, GaConstants.Cd19_ModuleName, GaConstants.UPDATESModuleName);
            _analyticsService.TrackEvent(trackID, GaConstants.CategoryUpdates, strEventString, strLabel, 0);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={GaConstants.CategoryUpdates}, Action=" + strEventString);

            await CheckUpdate();
            SendGAData();
        }

        /// <summary>
        /// One-time setup: creates the DeviceScanner if it is absent, subscribes SetUpdateProgress
        /// to progress events, hides the network banner, and subscribes the network handler with
        /// the UIThread option.
        /// </summary>
        private void ControlLoad()
        {
            if (_initialized)
            {
                return;
            }

            if (_deviceScanner == null)
            {
                _deviceScanner = new DeviceScanner();
            }

            _ea.GetEvent<ProgressUpdateChangeEvent>().Subscribe(SetUpdateProgress);

            var ea = Mediator.EventAggregator;
            NetworkErrorVisibility = Visibility.Collapsed;

            StatusChangedEvent = ea.GetEvent<NetworkStatusChangedEvent>();
            StatusChangedEvent.Subscribe(HandleNetworkStatusChanged, Prism.Events.ThreadOption.UIThread);

            // Only execute the first time.
            _initialized = true;
        }

        public FirmwareUpdateCommonLib.FirmwareUpdateCommonLib FwUpdateCommonLib
        {
            get { return _firmwareUpdateCommonLib; }
            set { SetProperty(ref _firmwareUpdateCommonLib, value); }
        }

        /// <summary>
        /// Casts the injected interface to the concrete model and yields null if the injected model
        /// is of another type; only HandleNetworkStatusChanged checks for that null.
        /// </summary>
        public FirmwareUpdateControlModel FirmwareModel
        {
            get
            {
                return _firmwareUpdateControlModel as FirmwareUpdateControlModel;
            }
        }
        public Visibility NetworkErrorVisibility
        {
            get { return _networkErrorVisibility; }
            set { SetProperty(ref _networkErrorVisibility, value); }
        }

        /// <summary>
        /// Item1 is the phase, Item2 identifies the device as its VID concatenated with its FID,
        /// and Item3 is the percent within the phase. The phases share one bar: Download scales
        /// 0–100 to 0–50, Write scales 0–100 to 55–100, and Update adds 50 directly, e.g. 30
        /// becomes 80.
        /// </summary>
        public void SetUpdateProgress(Tuple<ProgressMode, string, int> progress)
        {
            var updatedDeviceInfoList = FirmwareModel.AllDeviceInformationList.DeviceInfoList;
            for (int index = 0; index < updatedDeviceInfoList.Count; index++)
            {
                // The method returns at the first matching device, so only the entries before it
                // get the Rebooting check in this call. Any earlier entry that is Updating with
                // its bar at 100 is moved to Rebooting.
                if (progress.Item2 == updatedDeviceInfoList[index].Hwid.VID + updatedDeviceInfoList[index].FID)
                {
                    switch (progress.Item1)
                    {
                        case ProgressMode.Download:
                            {
                                // Convert.ToInt32 rounds halves to even, e.g. Download 61 gives
                                // 30.5, which becomes 30, and 63 gives 31.5, which becomes 32.
                                updatedDeviceInfoList[index].UpdatingProgressValue = Convert.ToInt32(progress.Item3 * 50d / 100d);
                                return;
                            }
                        case ProgressMode.Update:
                            {
                                updatedDeviceInfoList[index].UpdatingProgressValue = Convert.ToInt32(progress.Item3 + 50d);
                                return;
                            }
                        case ProgressMode.Write:
                            {
                                // E.g. Write 60 gives 27 + 55 = 82, and Write 100 gives 100, which
                                // a later event for another device can turn into Rebooting.
                                updatedDeviceInfoList[index].UpdatingProgressValue = Convert.ToInt32(progress.Item3 * 45d / 100d + 55d);
                                return;
                            }
                        default:
                            // Unknown modes leave the bar unchanged and end the scan.
                            return;
                    }
                }
                else if (updatedDeviceInfoList[index].DeviceState == UpdatingState.Updating && updatedDeviceInfoList[index].UpdatingProgressValue == 100)
                {
                    updatedDeviceInfoList[index].DeviceState = UpdatingState.Rebooting;
                }
            }
        }

        /// <summary>
        /// Handles the network status changed event.
        /// </summary>
        private void HandleNetworkStatusChanged()
        {
            // If the model or either list is missing, the method returns without touching
            // anything, so the banner keeps its last value.
            if (FirmwareModel == null || FirmwareModel.AllDeviceInformationList == null || FirmwareModel.AllDeviceInformationList.DeviceInfoList == null)
            {
                return;
            }

            NetworkErrorVisibility = Networking.IsInternetAvailable ? Visibility.Collapsed : Visibility.Visible;

            // When online, each message is recomputed from the devices: do-not-turn-off if any
            // device is updating, USB-cable if any device asks for it, and critical if any device
            // is behind on a critical update. When offline, all three are hidden.
            if (Networking.IsInternetAvailable)
            {
                FirmwareModel.AllDeviceInformationList.IsDonotTurnoffDeviceMsgVisible = FirmwareModel.AllDeviceInformationList.DeviceInfoList.Any(x => x.Updating);

                FirmwareModel.AllDeviceInformationList.IsConnectToUsbCableToUpdateMsgVisible = FirmwareModel.AllDeviceInformationList.DeviceInfoList.Any(x => x.IsConnectToUsbCableToUpdateMsgVisible());

                FirmwareModel.AllDeviceInformationList.IsCriticalUpdateMsgVisible = FirmwareModel.AllDeviceInformationList.DeviceInfoList.Any(x => !x.IsLatestVersion && x.CriticalUpdate);
            }
            else
            {
                FirmwareModel.AllDeviceInformationList.IsDonotTurnoffDeviceMsgVisible = false;
                FirmwareModel.AllDeviceInformationList.IsConnectToUsbCableToUpdateMsgVisible = false;
                FirmwareModel.AllDeviceInformationList.IsCriticalUpdateMsgVisible = false;
            }
        }

        /// <summary>
        /// Returns false, after logging an error, when the cloud returns null or an empty list; the
        /// lists are then left as they were. On success the cloud result replaces
        /// DeviceInfosOnCloud, the local list is refreshed, and each returned device gets both
        /// timings, which SendGAData reports.
        /// </summary>
        private async Task<bool> CheckUpdate()
        {
            //show device on the list
            var watch = Stopwatch.StartNew();
            // The cloud call works on a copy of the list, and the "local" timing measures only
            // that copy.
            var deviceListToBeCheckedAgainstCloud = new List<DeviceInformation>(FirmwareModel.AllDeviceInformationList.DeviceInfosOnCloud);
            watch.Stop();
            var elaplsedmsOfGettingLocalDevice = watch.ElapsedMilliseconds;
            //check the version info on cloud
            watch.Restart();
            var deviceListWithLatestUpdate = await _firmwareUpdateCommonLib.GetLatestFwInfoFromCloud(deviceListToBeCheckedAgainstCloud);
            watch.Stop();
            var elaplsedmsOfGettingDeviceFromCloud = watch.ElapsedMilliseconds;
            if (deviceListWithLatestUpdate != null && deviceListWithLatestUpdate.Count > 0)
            {
                FirmwareModel.AllDeviceInformationList.DeviceInfosOnCloud = deviceListWithLatestUpdate;
                await _firmwareUpdateCommonLib.UpateLocalDeviceListToLatest(true);

                foreach (var device in deviceListWithLatestUpdate)
                {
                    device.DurationOfReturningDeviceInfoFromCloud = elaplsedmsOfGettingDeviceFromCloud;
                    device.DurationOfReturningDeviceInfoFromLocal = elaplsedmsOfGettingLocalDevice;
                }
            }
            else
            {
                CommonHelper.TraceLogError($"Firmware update module: there is no updated firmware list from cloud when click check for update button.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Logs the view, runs the one-time setup, refreshes the local device list from the shared
        /// library, and then reports each device's current and available versions.
        /// </summary>
        private async void ExecuteIntializeCommand()
        {
            // track viewEvent
            var trackID = Guid.NewGuid().ToString();
            _analyticsService.TrackView(trackID, GaConstants.ScreenNameFirmwareUpdates);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, ViewData=" + GaConstants.ScreenNameFirmwareUpdates);

            ControlLoad();
            await _firmwareUpdateCommonLib.UpateLocalDeviceListToLatest(true);
            SendGAData();
            return;
        }

        private void SendGAData()
        {
            var updatedDeviceInfoList = new List<DeviceInformation>(FirmwareModel.AllDeviceInformationList.DeviceInfoList);
            // Sends two events per device, each under a fresh tracking id. The first carries the
            // current version with the local timing. The second carries the available version, or
            // "up-to-date", with the cloud timing.
            foreach (var deviceInfo in updatedDeviceInfoList)
            {
                //Firmware Update Info Returned (Event Category: Updates | Event Action: Current Device Firmware Returned | Event Label: [String] Device Name - Current Device Firmware Version | Component: New & Updated Firmware UI | Element ID: n/a),
                string strAction = GaConstants.ActionCurrentDeviceFirmwareReturned;
                var trackID = Guid.NewGuid().ToString();
                var strLable = deviceInfo.ExternalName + " - " + deviceInfo.CurrentVersion;
                _analyticsService.SetCustomDimension(trackID, GaConstants.Cd19_ModuleName, GaConstants.UPDATESModuleName);
                _analyticsService.TrackEvent(trackID, GaConstants.CategoryUpdates, strAction, strLable, deviceInfo.DurationOfReturningDeviceInfoFromLocal);


                //Event Action: Available Firmware Versions Returned | Event Label: [String] Device Name - Available Version or up-to-date | Component: New & Updated Firmware UI | Element ID: n/a
                strAction = GaConstants.ActionAvailableDeviceFirmwareReturned;
                trackID = Guid.NewGuid().ToString();
                if (deviceInfo.IsLatestVersion)
                {
                    strLable = "up-to-date";
                }
                else
                {
                    strLable = deviceInfo.ExternalName + " - " + deviceInfo.LatestVersion;
                }
                _analyticsService.SetCustomDimension(trackID, GaConstants.Cd19_ModuleName, GaConstants.UPDATESModuleName);
                _analyticsService.TrackEvent(trackID, GaConstants.CategoryUpdates, strAction, strLable, deviceInfo.DurationOfReturningDeviceInfoFromCloud);
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={GaConstants.CategoryUpdates}, Action=" + strAction);
            }
        }
        /// <summary>
        /// Disables the update-all button and shows the do-not-turn-off message, then starts
        /// UpdateFirmware for every device at once. Only after all of them finish does it refresh
        /// the UI status, recompute the button state and hide the message.
        /// </summary>
        private async void ExecuteUpdateAllButtonCommand()
        {
            CommonHelper.TraceLogInfo("Execute update all Button Command");
            FirmwareModel.AllDeviceInformationList.IsUpdateAllBtnEnabled = false;
            FirmwareModel.AllDeviceInformationList.IsDonotTurnoffDeviceMsgVisible = true;

            List<DeviceInformation> deviceInformationList = FirmwareModel.AllDeviceInformationList.DeviceInfoList;
            var tasks = new List<Task>();
            foreach (var deviceInformation in deviceInformationList)
            {
                tasks.Add(UpdateFirmware(deviceInformation));
            }
            // Awaiting WhenAll waits for every device; if any update throws, the exception
            // surfaces here and the restoring steps below are skipped.
            await Task.WhenAll(tasks.ToArray());

            FirmwareModel.AllDeviceInformationList.UpdateFirmwareUIStatus();

            _firmwareUpdateCommonLib.UpdateIsUpdateAllBtnEnabled(null);

            FirmwareModel.AllDeviceInformationList.IsDonotTurnoffDeviceMsgVisible = false;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "ExecuteUpdateAllButtonCommand");
        }
        /// <summary>
        /// Skips devices that are already updating, disabled or on the latest version, and of these
        /// only the latest ones are reported, as "up-to-date" with value 0. Every other device is
        /// flagged Updating before the library call, so a repeated update-all skips it. It is then
        /// updated with 30 passed through and reported with the elapsed milliseconds.
        /// </summary>
        private async Task UpdateFirmware(DeviceInformation deviceInfo)
        {
            Stopwatch stopWatch = Stopwatch.StartNew();
            string gaAction = GaConstants.ActionFirmwareUpdateAllClicked;
            var trackID = Guid.NewGuid().ToString();

            string strLable = deviceInfo.ExternalName + " - " + deviceInfo.CurrentVersion;
            if (deviceInfo.Updating || !deviceInfo.IsEnabled || deviceInfo.IsLatestVersion)
            {
                if (deviceInfo.IsLatestVersion)
                {
                    strLable = "up-to-date";

                    //track uptodate item
                    //Firmware Update Requested (Event Category: Updates | Event Action: Firmware Update All Clicked | Event Label: [String] Device Name - Current Version OR up-to-date | Component: New & Updated Firmware UI | Element ID: n/a),
                    _analyticsService.SetCustomDimension(trackID, GaConstants.Cd19_ModuleName, GaConstants.UPDATESModuleName);
                    _analyticsService.TrackEvent(trackID, GaConstants.CategoryUpdates, gaAction, strLable, 0);
                    VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={GaConstants.CategoryUpdates}, Action={gaAction}");
                }
                return;
            }

            deviceInfo.Updating = true;

            _firmwareUpdateCommonLib.UpdateDeviceInfoByUpdateFirmware(deviceInfo);
            await _firmwareUpdateCommonLib.UpdateFirmware(deviceInfo, 30);

            stopWatch.Stop();
            long elapsedOfUpdateFirmware = stopWatch.ElapsedMilliseconds;

            //track
            strLable = deviceInfo.ExternalName + " - " + deviceInfo.CurrentVersion;
            //Firmware Update Requested (Event Category: Updates | Event Action: Firmware Update All Clicked | Event Label: [String] Device Name - Current Version OR up-to-date | Component: New & Updated Firmware UI | Element ID: n/a),
            if (deviceInfo.UpdatingErrorMsg != null && !string.IsNullOrEmpty(deviceInfo.UpdatingErrorMsg))
            {
                //Firmware Update Results Returned (Event Category: Updates | Event Action: Firmware Update All Results Returned | Event Label: [String] Device Name - Error Reason | Component: New & Updated Firmware UI | Element ID: n/a)
                strLable = "error - " + deviceInfo.MsgForGA;
            }

            // The label is rebuilt after the update, so it holds whatever CurrentVersion is then.
            // A non-empty UpdatingErrorMsg replaces the label with "error - " plus MsgForGA.
            _analyticsService.SetCustomDimension(trackID, GaConstants.Cd19_ModuleName, GaConstants.UPDATESModuleName);
            _analyticsService.TrackEvent(trackID, GaConstants.CategoryUpdates, gaAction, strLable, elapsedOfUpdateFirmware);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={GaConstants.CategoryUpdates}, Action={gaAction}");
        }
    }
}
