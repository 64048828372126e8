/*
 * Keeps one accessory's open device handle in step with whichever hardware ID the device model
 * reports, and tracks its connection, battery, wireless and DPI state. UpdateDeviceStatus drives
 * it. When the ID changes, it drops the old callbacks and opens the device through ConnectDevice,
 * which turns on device-side auto reports and then registers the callback table. When there is no
 * ID, it goes through DisconnectDevice. After that, UpdateDeviceInfo decides the connected flag
 * and refreshes the polled values, and Handle together with the registered flag gates both
 * registration and every device query.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class AccessoryAutoReportHelper
    {
        /// <summary>
        /// Set in the constructor only when the device type is in _wirelessSupportList; wired-only
        /// types skip the battery and wireless queries and count as connected once opened.
        /// </summary>
        private bool _hasWirelessMode;
        /// <summary>
        /// Set when the enum name contains "Mouse_", so for example Mouse_UltraFast_OFMS_906B gets
        /// both this flag and the wireless flag.
        /// </summary>
        private bool _hasMouseDpi;
        /// <summary>
        /// Keeps the callback table from being added or dismissed twice for the same handle.
        /// </summary>
        private bool _isRegistered = false;

        /// <summary>
        /// -1 means no device is open; every check uses Handle &gt; 0, so 0 is treated the same
        /// way.
        /// </summary>
        public int Handle { get; protected set; } = -1;
        public HWID CurrentHWID { get; protected set; }
        public int DPILevel { get; set; } = 1;
        public bool IsPhysicalAttachedOrWirelessConnected { get; set; }

        public BatteryInfo BatteryInfo { get; set; } = new BatteryInfo();
        public WirelessInfo WirelessStatus { get; set; } = new WirelessInfo();

        /// <summary>
        /// Report types mapped to receivers; the keys also decide which auto reports
        /// EnableAutoReport turns on, and null values are skipped when registering.
        /// </summary>
        protected Dictionary<ReportType, ReceiveMsg> CallbackTable { get; set; }
        protected AccessoryType DeviceType { get; set; }
        private int BatteryInterval { get; set; } = 30;

        private static readonly List<AccessoryType> _wirelessSupportList = new List<AccessoryType>
            {
                AccessoryType.Keyboard_Wireless_OFKB_9005,
                AccessoryType.Mouse_Wireless_OFMS_906A,
                AccessoryType.Mouse_UltraFast_OFMS_906B,
                AccessoryType.KeyBoard_UltraFast_OFKB_9009
            };

        public AccessoryAutoReportHelper(AccessoryType deviceType, Dictionary<ReportType, ReceiveMsg> callbackTable, int batteryInterval = 30)
        {
            CallbackTable = callbackTable;
            DeviceType = deviceType;
            BatteryInterval = batteryInterval;

            if (_wirelessSupportList.Contains(deviceType))
            {
                _hasWirelessMode = true;
            }

            if (deviceType.ToString().Contains("Mouse_"))
            {
                _hasMouseDpi = true;
            }
        }

        public void RegisterEvents()
        {
            this.LogInfo($"[AccessoryAutoReportHelper] RegisterEvents: DeviceType={DeviceType.ToString()}, _isRegistered={_isRegistered}, Handle={Handle}");
            // Registers only once per open handle; the flag is set even when every callback value
            // is null.
            if (!_isRegistered && Handle > 0)
            {
                // Iterates a copied list, so changes to CallbackTable during the loop cannot break
                // the enumeration.
                var cbList = CallbackTable.ToList();
                foreach (var cb in cbList)
                {
                    if (cb.Value != null)
                    {
                        HardwareEventHelper.AddReportCallback(Handle, cb.Key, cb.Value);
                        this.LogInfo($"[AccessoryAutoReportHelper] RegisterEvents: AddReportCallback={cb.Key}");
                    }
                }
                _isRegistered = true;
            }
        }

        public void UnRegisterEvents()
        {
            // Does nothing unless callbacks were registered on an open handle.
            if (_isRegistered && Handle > 0)
            {
                this.LogInfo("Enter UnRegisterEvents()");
                var cbList = CallbackTable.ToList();
                foreach (var cb in cbList)
                {
                    if (cb.Value != null)
                    {
                        HardwareEventHelper.DismissReportCallback(Handle, cb.Key, cb.Value);
                    }
                }
                _isRegistered = false;
            }
        }

        public async Task UpdateDeviceStatus()
        {
            bool isPhysicalAttachedOrWirelessConnected = false;
            HWID hwid = DeviceModel.GetCurrentlyUsingHWID(DeviceType);
            if (hwid != null)
            {
                this.LogInfo($"[{DeviceType.ToString()}] GetCurrentlyUsingHWID OK");
                // A changed ID drops the callbacks tied to the old handle before opening the new
                // one; if the open fails, CurrentHWID stays unchanged, so the next call tries
                // again.
                if (!hwid.Equals(CurrentHWID))
                {
                    this.LogInfo($"[{DeviceType.ToString()}] Call ConnectDevice");
                    UnRegisterEvents();
                    await ConnectDevice(hwid);
                }

                // Runs on every call, also when the ID is unchanged, and returns false if no
                // handle is open.
                isPhysicalAttachedOrWirelessConnected = await UpdateDeviceInfo();
            }
            else
            {
                // With no current ID, callbacks are dismissed and the handle is closed, leaving
                // the connected flag false.
                await DisconnectDevice();
            }

            IsPhysicalAttachedOrWirelessConnected = isPhysicalAttachedOrWirelessConnected;

            this.LogInfo($"[{DeviceType.ToString()}] isPhysicalAttachedOrWirelessConnected={isPhysicalAttachedOrWirelessConnected}");
        }

        protected virtual async Task EnableAutoReport()
        {
            if (Handle > 0)
            {
                // Only battery and wireless report types start a device-side report and other keys
                // are ignored here; each type has its own try, so one failing request does not
                // stop the rest.
                foreach (var type in CallbackTable.Keys)
                {
                    try
                    {
                        switch (type)
                        {
                            case ReportType.General_BatteryStatus:
                                this.LogInfo("EnableAutoReport: General_BatteryStatus");
                                // BatteryInterval defaults to 30 and is passed through unchanged.
                                await McuGeneralHelper.RegisterBatteryInfoAutoReport(Handle, BatteryInterval);
                                break;
                            case ReportType.General_WirelessStatus:
                                this.LogInfo("EnableAutoReport: General_WirelessStatus");
                                await McuGeneralHelper.RegisterWirelessStatusAutoReport(Handle, true);
                                break;
                        }
                    }
                    catch
                    {
                        this.LogError($"EnableAutoReport: Exception: {type}");
                    }
                }
            }
        }

        private async Task<bool> UpdateDeviceInfo()
        {
            bool isPhysicalAttachedOrWirelessConnected = false;
            if (Handle > 0)
            {
                // Wired-only devices are reported as connected whenever the handle is open.
                if (!_hasWirelessMode)
                {
                    isPhysicalAttachedOrWirelessConnected = true;
                }
                else
                {
                    // For wireless devices the connected flag comes from the battery query alone,
                    // after a one-second wait; UpdateWirelessStatus only refreshes WirelessStatus,
                    // and its result is not used here.
                    await Task.Delay(1000);
                    isPhysicalAttachedOrWirelessConnected = await UpdateBatteryInfo();
                    await UpdateWirelessStatus();
                }

                if (_hasMouseDpi)
                {
                    await UpdateDPILevel();
                }
            }

            return isPhysicalAttachedOrWirelessConnected;
        }

        protected virtual async Task ConnectDevice(HWID hwid)
        {
            this.LogInfo("Enter ConnectDevice()");
            // PID and VID are hex strings, for example "2D41" parses to 11585; Convert.ToInt32
            // throws FormatException on text that is not hex.
            var pid = System.Convert.ToInt32(hwid.PID, 16);
            var vid = System.Convert.ToInt32(hwid.VID, 16);
            Handle = await McuGeneralHelper.OpenDevice(pid, vid, hwid.InterfaceString, "");
            // Auto reports are enabled before callbacks are added, and CurrentHWID is recorded
            // only after a successful open.
            if (Handle > 0)
            {
                await EnableAutoReport();
                RegisterEvents();
                CurrentHWID = hwid;
            }
        }

        protected virtual async Task DisconnectDevice()
        {
            this.LogInfo("Enter DisconnectDevice()");
            UnRegisterEvents();
            // CloseDevice gets whatever Handle holds, including -1 when nothing was opened.
            await McuGeneralHelper.CloseDevice(Handle);
            Handle = -1;
            CurrentHWID = null;
        }

        protected virtual async Task<bool> UpdateBatteryInfo()
        {
            bool isPhysicalAttachedOrWirelessConnected = false;
            // True only when the result exists, its success flag is set and its data is non-null;
            // the BatteryInfo property is not updated from the result.
            var batteryInfoResult = await McuGeneralHelper.GetBatteryInfo(Handle);
            if (batteryInfoResult != null)
            {
                if (batteryInfoResult.Item1)
                {
                    if (batteryInfoResult.Item2 != null)
                    {
                        isPhysicalAttachedOrWirelessConnected = true;
                    }
                    else
                    {
                        this.LogError($"[{DeviceType.ToString()}] batteryInfoResult.Item2 is null");
                    }
                }
                else
                {
                    this.LogError($"[{DeviceType.ToString()}] batteryInfoResult.Item1 is false");
                }
            }
            else
            {
                this.LogError($"[{DeviceType.ToString()}] batteryInfoResult is null");
            }

            return isPhysicalAttachedOrWirelessConnected;
        }

        protected virtual async Task<bool> UpdateWirelessStatus()
        {
            var wirelessStatusResult = await McuGeneralHelper.GetWirelessStatusInfo(Handle);
            // On a failed or null result WirelessStatus keeps its previous value and the method
            // returns false.
            if (wirelessStatusResult?.Item1 == true)
            {
                WirelessStatus = wirelessStatusResult.Item2;
                return WirelessStatus != null && WirelessStatus.IsConnected;
            }
            return false;
        }

        protected virtual async Task UpdateDPILevel()
        {
            var deviceInfoResult = await McuGeneralHelper.GetDeviceInfo(Handle);
            // DPILevel keeps its previous value, initially 1, when the query fails or returns no
            // data.
            if (deviceInfoResult?.Item1 == true && deviceInfoResult.Item2 != null)
            {
                DPILevel = deviceInfoResult.Item2._resolutionLevel;
            }
        }
    }
}
