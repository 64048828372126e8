/*
 * Connects the firmware-update control to device events. The constructor announces the view model,
 * then forwards device arrival, device state changes and power changes to the
 * FirmwareUpdateCommonLib. The load command creates the library. When all devices are removed, the
 * reference is dropped and _initialized is cleared, so the next load builds a new one. Until the
 * library exists, these handlers do nothing.
 */
using System;
using System.Windows;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Events;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities;
using IXVEVO.Omen.Core.Model.Device;

namespace IXVEVO.Omen.FirmwareUpdateModule.ViewModels
{
    public partial class FirmwareUpdateControlViewModel : BindableBase
    {

        public FirmwareUpdateCommonLib.FirmwareUpdateCommonLib FirmwareUpdateCommonLib => _firmwareUpdateCommonLib;

        /// <summary>
        /// The chained constructor runs before this body, so the subscriptions are added only after
        /// it finishes.
        /// </summary>
        public FirmwareUpdateControlViewModel(IFirmwareUpdateControlModel firmwareUpdateControlModel, IDialogService dialogService, IEventAggregator ea)
            : this(firmwareUpdateControlModel, ea, IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService)
        {
            // Publishing this instance is how FirmwareUpdateModule.ViewModelChange gets hold of
            // the view model.
            ea.GetEvent<ViewModelChangeEvent>().Publish(this);
            ea.GetEvent<DevicesArrivalEvent>().Subscribe(DevicesPreparedToUpdateHandler);
            ea.GetEvent<AllDevicesRemovalEvent>().Subscribe(DeviceLostHandler);
            ea.GetEvent<IXVEVO.Omen.FirmwareUpdateCommonLib.Events.DeviceStateChangedEvent>().Subscribe(DeviceStateChangeHandler);
            ea.GetEvent<PowerStateChangeEvent>().Subscribe(PowerStateChangeHandler);
        }

        public void DevicesPreparedToUpdateHandler(string instanceIds)
        {
            if (_firmwareUpdateCommonLib != null)
                _firmwareUpdateCommonLib.DevicesArrival();
        }

        /// <summary>
        /// Like the arrival handler, this does nothing until the library exists.
        /// </summary>
        private void DeviceStateChangeHandler(DeviceStateChangeEventData eventData) 
        {
            _firmwareUpdateCommonLib?.DeviceStateChangedHandler(eventData);
        }

        /// <summary>
        /// The library is dropped first, then the flag is reset, so the next load creates a new
        /// library.
        /// </summary>
        private void DeviceLostHandler()
        {
            CommonHelper.TraceLogInfo("DeviceLostHandler");

            DisposeFirmwareUpdateCommonLib();

            _initialized = false;
        }

        /// <summary>
        /// Only clears the field. The log line is written even when the field was already null.
        /// </summary>
        private void DisposeFirmwareUpdateCommonLib()
        {
            if (_firmwareUpdateCommonLib != null)
            {
                _firmwareUpdateCommonLib = null;
            }
            CommonHelper.TraceLogInfo("FirmwareUpdate::Dispose()");
        }

        /// <summary>
        /// Only DeviceAdded and DeviceRemoved reach the library. Any other state just writes the
        /// enter and End log lines.
        /// </summary>
        private void PowerStateChangeHandler(DPS.DpsState dpsState)
        {
            CommonHelper.TraceLogInfo("enter");

            if (dpsState == DPS.DeviceAdded)
            {
                _firmwareUpdateCommonLib?.PowerOn();
                CommonHelper.TraceLogInfo("PowerOn Finish.");
            }
            else if (dpsState == DPS.DeviceRemoved)
            {
                _firmwareUpdateCommonLib?.PowerOff();
                CommonHelper.TraceLogInfo("PowerOff Finish.");
            }

            CommonHelper.TraceLogInfo("End.");
        }

        /// <summary>
        /// The trace and the App Center event come before the guard, so every load is counted, even
        /// when no library is created.
        /// </summary>
        private void ExecuteControlLoadCommand()
        {
            CommonHelper.TraceLogInfo("Execute Control Load Command");

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "UpdatesControl Loaded");

            if (_initialized) return;

            _firmwareUpdateCommonLib = new FirmwareUpdateCommonLib.FirmwareUpdateCommonLib(_firmwareUpdateControlModel, _ea);
            _initialized = true;
        }
    }
}
