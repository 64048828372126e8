/*
 * Static helper that opens one mouse accessory and routes lighting, report callback, DPI and
 * connection queries to it. UpdateMouseHwid must run first: it finds the attached mouse, opens it
 * with the interface string matching its PID, and stores the result in the shared CreateFileIndex.
 * Every other method does nothing, or returns false or a default value, while that index is not
 * positive. Several SDK calls are completed synchronously through Task.Result, so those callers
 * block until the device answers.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class MouseLightingHelperV2Ex
    {
        /// <summary>
        /// Keys are upper-case hex PID strings compared with the default case-sensitive comparer,
        /// so a PID reported as "2d41" finds no entry; WiredMousePid and DongleMousePid are the
        /// same two values as numbers.
        /// </summary>
        public static readonly Dictionary<string, string> PIDInterfaceStringTable = new Dictionary<string, string> { { "2D41", "mi_01" }, { "2F41", "mi_02" } };

        public const int WiredMousePid = 0x2D41;
        public const int DongleMousePid = 0x2F41;

        /// <summary>
        /// Stays 0 until UpdateMouseHwid finds and opens a mouse; it is static, so all callers
        /// share it.
        /// </summary>
        public static int CreateFileIndex;

        public static void UpdateMouseHwid()
        {
            // Starting from 0 means a missing mouse or an unlisted PID clears any earlier index.
            int createFileIndex = 0;
            HWID attachedHwid = GetAttachedByType(AccessoryType.Mouse_Wireless_OFMS_906A);
            if (attachedHwid != null)
            {
                int pid = Convert.ToInt32(attachedHwid.PID, 16);
                int vid = Convert.ToInt32(attachedHwid.VID, 16);

                if (PIDInterfaceStringTable.ContainsKey(attachedHwid.PID))
                {
                    string interfaceString = PIDInterfaceStringTable[attachedHwid.PID];

                    createFileIndex = McuMouseHelper.OpenDevice(pid, vid, interfaceString).Result;
                }
            }

            CreateFileIndex = createFileIndex;
        }

        private static HWID GetAttachedByType(AccessoryType type)
        {
            // The return value is discarded; the result is the first attached entry whose flag is
            // true, or null if none is.
            DeviceModel.Instance.IsAccessoryAttached(type);

            foreach (var hwid in DeviceModel.GetAttachedByType(type))
            {
                if (hwid.Value == true)
                {
                    return hwid.Key;
                }
            }

            return null;
        }

        public static async Task<bool> RestartLightingEffect(int zone)
        {
            bool isSucceeded = false;

            if (CreateFileIndex > 0)
            {
                // zone is cast to byte, so values above 255 wrap; for example 257 becomes 1.
                isSucceeded = await McuMouseHelper.RestartLightingEffect(CreateFileIndex, (byte)zone);
            }

            return isSucceeded;
        }

        public static bool AddReportCallback(ReportType reportType, ReceiveMsg callback)
        {
            bool isAdded = false;

            if (CreateFileIndex > 0)
            {
                isAdded = HardwareEventHelper.AddReportCallback(CreateFileIndex, reportType, callback);

                // Wireless-status callbacks also switch on the device's auto report; that task is
                // not awaited, and its outcome does not affect the returned value.
                if (reportType == ReportType.Mouse_WirelessStatus)
                {
                    McuMouseHelper.RegisterWirelessStatusAutoReport(CreateFileIndex, true);
                }
            }

            return isAdded;
        }

        public static void DismissReportCallback(ReportType reportType, ReceiveMsg callback)
        {
            if (CreateFileIndex > 0)
            {
                HardwareEventHelper.DismissReportCallback(CreateFileIndex, reportType, callback);
            }
        }

        public static DPILv GetDPILv()
        {
            DPILv dPILv = default(DPILv);
            if (CreateFileIndex > 0)
            {
                var getDeviceInfoTask = McuMouseHelper.GetDeviceInfo(CreateFileIndex);
                // IsFaulted is checked before Result, which then blocks until the query finishes;
                // a faulted task, null info or no open index all yield default(DPILv).
                if (!getDeviceInfoTask.IsFaulted)
                {
                    DeviceInfo deviceInfo = getDeviceInfoTask.Result;
                    if (deviceInfo != null)
                    {
                        dPILv = deviceInfo.DPILv;
                    }
                }
            }

            return dPILv;
        }
        public static bool IsConnected()
        {
            bool isConnected = false;

            if (CreateFileIndex > 0)
            {
                var getDeviceInfoTask = McuMouseHelper.GetDeviceInfo(CreateFileIndex);
                if (!getDeviceInfoTask.IsFaulted)
                {
                    DeviceInfo deviceInfo = getDeviceInfoTask.Result;
                    // Connected means at least one firmware version element is non-zero; for
                    // example {0,0,0} gives false and {0,1,0} gives true.
                    if (deviceInfo != null && deviceInfo.FirmwareVer != null)
                    {
                        foreach (var ver in deviceInfo.FirmwareVer)
                        {
                            if (ver != 0)
                            {
                                isConnected = true;
                                break;
                            }
                        }
                    }
                }
            }

            return isConnected;
        }
    }
}
