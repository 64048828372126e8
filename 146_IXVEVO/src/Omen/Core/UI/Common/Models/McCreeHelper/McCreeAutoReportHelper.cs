/*
 * Drives a mouse through the MCU mouse SDK helpers for the shared auto-report base class.
 * Connecting parses the hex PID and VID from the hardware ID and opens the device. When the handle
 * is positive, it then enables auto reports, registers events and records the hardware ID.
 * Disconnecting unregisters events, closes the device, resets Handle to -1 and clears the hardware
 * ID. The Update methods poll battery, wireless status and DPI level through the same handle and
 * store the results in the base class's properties.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using Ixvevo.Bridge.Client.SDKs;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.UI.Common.Models.McCreeHelper
{
    public class McCreeAutoReportHelper : AccessoryAutoReportHelper
    {
        public McCreeAutoReportHelper(AccessoryType deviceType, Dictionary<ReportType, Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts.ReceiveMsg> callbackTable)
            :base(deviceType, callbackTable)
        {
        }

        protected override async Task EnableAutoReport()
        {
            // A handle of zero or below means no open device, so nothing is registered.
            if (Handle > 0)
            {
                foreach (var type in CallbackTable.Keys)
                {
                    // Each report type has its own try, so one failed registration is logged and
                    // reported and the loop goes on to the next type.
                    try
                    {
                        // Callback-table keys other than these two fall through without any SDK
                        // call.
                        switch (type)
                        {
                            case ReportType.Mouse_Battery:
                                this.LogInfo("EnableAutoReport: Mouse_Battery");
                                await McuMouseHelper.RegisterBatteryInfoAutoReport(Handle, 3);
                                break;
                            case ReportType.Mouse_WirelessStatus:
                                this.LogInfo("EnableAutoReport: Mouse_WirelessStatus");
                                await McuMouseHelper.RegisterWirelessStatusAutoReport(Handle, true);
                                break;
                        }
                    }
                    catch
                    {
                        this.LogError($"EnableAutoReport: Exception: {type}");
                        VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"EnableAutoReport: Exception: {type}");
                    }
                }
            }
        }

        protected override async Task ConnectDevice(HWID hwid)
        {
            this.LogInfo("Enter ConnectDevice()");

            // PID and VID arrive as hex strings; for example "1A" parses to 26. A string that
            // isn't valid hex throws FormatException out of this method before any open is tried.
            int PID = Convert.ToInt32(hwid.PID, 16);
            int VID = Convert.ToInt32(hwid.VID, 16);

            Handle = await McuMouseHelper.OpenDevice(PID, VID, hwid.InterfaceString);
            // Only a handle above zero counts as a successful open; otherwise auto reports, events
            // and CurrentHWID are left untouched.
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
            UnRegisterEvents();

            await McuMouseHelper.CloseDevice(Handle);
            // -1 is the closed state that the Handle > 0 checks in this class test for.
            Handle = -1;
            CurrentHWID = null;
        }

        protected override async Task<bool> UpdateBatteryInfo()
        {
            BatteryInfo = await McuMouseHelper.GetBatteryInfo(Handle);
            return BatteryInfo != null;
        }

        protected override async Task<bool> UpdateWirelessStatus()
        {
            WirelessStatus = await McuMouseHelper.GetWirelessStatusInfo(Handle);
            // Returns true only when a status was read and it reports connected; a null read also
            // leaves WirelessStatus null.
            return (WirelessStatus != null) && WirelessStatus.IsConnected;
        }

        protected override async Task UpdateDPILevel()
        {
            var deviceInfo = await McuMouseHelper.GetDeviceInfo(Handle);
            // A failed read leaves the previous DPILevel in place; otherwise the DPILv enum is
            // stored as its numeric value.
            if (deviceInfo != null)
            {
                DPILevel = (int)deviceInfo.DPILv;
            }
        }
        
    }
}
