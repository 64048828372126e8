/*
 * Keyboard-SDK counterpart of the mouse auto-report helper. It opens and closes the device through
 * the keyboard helper, following the same connect order: open, enable auto reports, register
 * events, record the hardware ID. It uses the same -1 handle reset on disconnect, while its
 * enable-auto-report step does nothing.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using Ixvevo.Bridge.Client.SDKs;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class Woody2AutoReportHelper : AccessoryAutoReportHelper
    {
        public Woody2AutoReportHelper(AccessoryType deviceType, Dictionary<ReportType, Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts.ReceiveMsg> callbackTable)
            : base(deviceType, callbackTable)
        {

        }

        protected override Task EnableAutoReport()
        {
            //no need for wired device.
            return Task.CompletedTask;
        }

        protected override async Task ConnectDevice(HWID hwid)
        {
            this.LogInfo("Enter ConnectDevice()");

            // PID and VID are hex strings; a non-hex value throws FormatException before any open
            // is tried.
            int PID = Convert.ToInt32(hwid.PID, 16);
            int VID = Convert.ToInt32(hwid.VID, 16);

            Handle = await McuKeyboardHelper.OpenDevice(PID, VID, hwid.InterfaceString);
            // Only a positive handle counts as opened; on failure events stay unregistered and
            // CurrentHWID keeps its previous value.
            if (Handle > 0)
            {
                await EnableAutoReport();
                RegisterEvents();
                CurrentHWID = hwid;
            }
        }

        protected override async Task DisconnectDevice()
        {
            this.LogInfo("Enter DisconnectDevice()");
            // Events are unregistered before the handle is closed and reset.
            UnRegisterEvents();

            await McuKeyboardHelper.CloseDevice(Handle);
            Handle = -1;
            CurrentHWID = null;
        }
    }
}
