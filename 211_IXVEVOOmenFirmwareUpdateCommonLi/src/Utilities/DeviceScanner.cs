/*
 * Reads the firmware version of an attached accessory and decides whether a known device is
 * attached in a usable form. GetConnectedDevice compares the live hardware ID of the device's type
 * with the catalog entry and returns an adjusted clone or null. The instance
 * GetFirmwareVersion(device) parses the hex VID and PID and calls the type-based overload. That
 * overload sends headsets to a WMI scan of Plug and Play entities, keyboards and mice to their own
 * MCU helpers, and every other type to the general helper. Each HID path opens a handle, reads
 * device info, formats the version bytes with dashes and closes the handle, and failures yield
 * UnknownRev.
 */
using System;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities
{
    public class DeviceScanner
    {
        /// <summary>
        /// Value returned by every read path when no version could be obtained; the device overload
        /// also maps null, empty and all-zero results to it.
        /// </summary>
        public const string UnknownRev = "0.0.0.0";
        /// <summary>
        /// Marker searched for inside headset hardware ID strings; the four characters right after
        /// it are taken as the version.
        /// </summary>
        private const string FirmwareRev = "REV_";

        /// <summary>
        /// Returns null for a null device, for a type that is not attached, and for an attached
        /// device whose live VID/PID differ, unless it is a dongle-update device. The input is left
        /// as is and all changes go onto a clone.
        /// </summary>
        public IXVEVO.Omen.FirmwareUpdateCommonLib.Models.DeviceInformation GetConnectedDevice(IXVEVO.Omen.FirmwareUpdateCommonLib.Models.DeviceInformation device)
        {
            if (device == null)
            {
                return null;
            }

            var deviceHwStr = "pid: " + device.Hwid.PID + " vid: " + device.Hwid.VID;
            CommonHelper.TraceLogInfo("Get local device info for device " + device.ExternalName + " by hardware info: " + deviceHwStr);
            if (DeviceModel.Instance.IsAccessoryAttached(device.Type))
            {
                var connectedDevice = device.Clone();
                // The hardware ID in use for this type can differ from the catalog entry in
                // device.Hwid, which is why the two are compared next.
                HWID currentHw = DeviceModel.GetCurrentlyUsingHWID(device.Type);

                // On an exact VID and PID match, the clone takes the live HWID, including its
                // interface string, and is marked connected with no USB reminder.
                if (currentHw.VID == device.Hwid.VID && currentHw.PID == device.Hwid.PID) // in avaliable state, but not in use state
                {
                    connectedDevice.Hwid = currentHw;
                    connectedDevice.Connected = true;
                    connectedDevice.ShowUSBReminder = false;
                }
                else if (device.UpdateType == IXVEVO.Omen.FirmwareUpdateCommonLib.Models.FirmwareUpdateType.HIDDongleUpdate)
                {
                    // The IDs differ but this is a dongle-update device, so it keeps the live
                    // HWID, shows the USB reminder and is disabled, without setting Connected.
                    connectedDevice.Hwid = currentHw;
                    connectedDevice.ShowUSBReminder = true;
                    connectedDevice.IsEnabled = false;
                }
                else
                {
                    // Any other mismatch means the device is treated as absent.
                    CommonHelper.TraceLogInfo("Device " + device.ExternalName + " is connected to PC but not in the way we expect: " + deviceHwStr);
                    return null;
                }

                CommonHelper.TraceLogInfo("Get local device info successfully for device " + device.ExternalName + " by hardware info: " + deviceHwStr);
                return connectedDevice;
            }

            CommonHelper.TraceLogInfo("Device " + device.ExternalName + " is not connected to PC: " + deviceHwStr);
            return null;
        }


        public async Task<string> GetFirmwareVersion(IXVEVO.Omen.FirmwareUpdateCommonLib.Models.DeviceInformation device)
        {
            // VID and PID are stored as hexadecimal text, so "1A2B" parses to 6699. This runs
            // outside the try, so a non-hex value throws to the caller.
            int vid = Convert.ToInt32(device.Hwid.VID, 16);
            int pid = Convert.ToInt32(device.Hwid.PID, 16);
            string interfaceString = device.Hwid.InterfaceString;
            string fwVerStr = UnknownRev;

            CommonHelper.TraceLogInfo($"Get device {device.ExternalName} firmware version, pid: {device.Hwid.PID} vid: {device.Hwid.VID} type: {device.Type}");
            try
            {
                // Dongle-update devices make the general path return the dongle's USB firmware
                // bytes.
                var isDongle = device.UpdateType == IXVEVO.Omen.FirmwareUpdateCommonLib.Models.FirmwareUpdateType.HIDDongleUpdate;
                fwVerStr = await GetFirmwareVersion(device.Type, vid, pid, interfaceString, isDongle);
                CommonHelper.TraceLogInfo($"End to get device {device.ExternalName} firmware version: {fwVerStr} pid: {device.Hwid.PID} vid: {device.Hwid.VID} type: {device.Type}");
                // The 100 ms pause happens only after a read that did not throw.
                await Task.Delay(100);
            }
            catch (Exception ex)
            {
                CommonHelper.TraceLogError($"Get device {device.ExternalName} firmware version failed with exception, Exception: {ex}");
            }

            if (string.IsNullOrEmpty(fwVerStr) || fwVerStr == UnknownRev)
            {
                CommonHelper.TraceLogError($"Failed to get current firmware version by SDK for the device {device.ExternalName}, pid {device.Hwid.PID}, vid {device.Hwid.VID}, interfaceStr: {device.Hwid.InterfaceString}");
                fwVerStr = UnknownRev;
            }
            else if (fwVerStr == "00-00-00-00")
            {
                // All-zero version bytes are logged as a likely powered-off device and then mapped
                // to UnknownRev.
                CommonHelper.TraceLogError($"Current firmware version is {fwVerStr} for the device {device.ExternalName}, pid {device.Hwid.PID}, vid {device.Hwid.VID}, interfaceStr: {device.Hwid.InterfaceString}, please see if device is in power off status");
                fwVerStr = UnknownRev;
            }

            // Headset versions contain no dashes and pass through unchanged.
            return fwVerStr.Replace("-", ".");
        }

        /// <summary>
        /// Runs a WMI query over all Win32_PnPEntity objects on a worker thread. The first entity
        /// whose Caption contains the fixed name and which has a HardwareId string containing both
        /// "3241" and REV_ yields the four characters after REV_. For example, "...REV_0105" gives
        /// "0105"; if nothing matches, the result is UnknownRev.
        /// </summary>
        public static async Task<string> HeadsetGetFirmwareVersion()
        {
            return await Task.Run(() =>
            {
                var searcher = new System.Management.ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PnPEntity");
                foreach (var obj in searcher.Get())
                {
                    if (obj["Caption"] != null && obj["HardwareId"] != null)
                    {
                        if (obj["Caption"].ToString().Contains("Mindframe"))
                        {
                            // HardwareId is a multi-string property, so it is read as a string
                            // array.
                            var hardwareIds = obj["HardwareId"] as string[];
                            foreach (var item in hardwareIds)
                            {
                                if (item.Contains("3241") && item.Contains(FirmwareRev))
                                {
                                    var firmwareIndex = item.IndexOf(FirmwareRev);
                                    return item.Substring(firmwareIndex + FirmwareRev.Length, 4);
                                }
                            }
                        }
                    }
                }
                return UnknownRev;
            });
        }
        /// <summary>
        /// Opens the mouse through the MCU mouse helper, passing PID before VID, then reads
        /// DeviceInfo and returns FirmwareVer as formatted by BitConverter, so bytes 1,2,3,4 give
        /// "01-02-03-04".
        /// </summary>
        public static async Task<string> MouseGetFirmwareVersion(int vid, int pid, string hidInterfaceString)
        {
            int hidIndex = -1;
            CommonHelper.TraceLogInfo($"{nameof(MouseGetFirmwareVersion)}: Open device vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}");
            try
            {
                hidIndex = await McuMouseHelper.OpenDevice(pid, vid, hidInterfaceString);
            }
            catch (Exception ex)
            {
                CommonHelper.TraceLogInfo($"{nameof(MouseGetFirmwareVersion)}: Open device failed vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}, exception: {ex}");
                // Unlike the keyboard and general paths, an open failure here is also sent as an
                // event through VSAppCenterLogger.
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"{nameof(MouseGetFirmwareVersion)}: Open device failed vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}, exception: {ex}");
                return UnknownRev;
            }

            // A negative index means no handle was opened, so nothing is read or closed and
            // UnknownRev is returned.
            if (hidIndex >= 0)
            {
                try
                {
                    CommonHelper.TraceLogInfo($"{nameof(MouseGetFirmwareVersion)}: start to get deviceinfo vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}");
                    Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data.DeviceInfo deviceInfo = await McuMouseHelper.GetDeviceInfo(hidIndex);
                    CommonHelper.TraceLogInfo($"{nameof(MouseGetFirmwareVersion)}: get firmware version success: version: {BitConverter.ToString(deviceInfo.FirmwareVer)} vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}");
                    // The finally block closes the handle before this value reaches the caller.
                    return BitConverter.ToString(deviceInfo.FirmwareVer);
                }
                catch (Exception ex)
                {
                    // Read errors are logged, and once the handle is closed the method returns
                    // UnknownRev.
                    CommonHelper.TraceLogInfo($"{nameof(MouseGetFirmwareVersion)}: get deviceinfo failed vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}, exception: {ex}");
                }
                finally
                {
                    CommonHelper.TraceLogInfo($"{nameof(MouseGetFirmwareVersion)}: start to close device vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}");
                    await McuMouseHelper.CloseDevice(hidIndex);
                }
            }

            return UnknownRev;
        }
        /// <summary>
        /// Follows the same open, read and close sequence as the mouse path but through the
        /// keyboard helper, returning DeviceInfo._firmwareVer; an open failure is only logged.
        /// </summary>
        public static async Task<string> KeyboardGetFirmwareVersion(int vid, int pid, string hidInterfaceString)
        {
            int hidIndex = -1;
            CommonHelper.TraceLogInfo($"{nameof(KeyboardGetFirmwareVersion)}: Open device vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}");
            try
            {
                hidIndex = await McuKeyboardHelper.OpenDevice(pid, vid, hidInterfaceString);
            }
            catch (Exception ex)
            {
                CommonHelper.TraceLogInfo($"{nameof(KeyboardGetFirmwareVersion)}: Open device failed vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}, exception: {ex}");
                return UnknownRev;
            }

            if (hidIndex >= 0)
            {
                try
                {
                    CommonHelper.TraceLogInfo($"{nameof(KeyboardGetFirmwareVersion)}: start to get deviceinfo vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}");
                    Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure.DeviceInfo deviceInfo = await McuKeyboardHelper.GetDeviceInfo(hidIndex);
                    CommonHelper.TraceLogInfo($"{nameof(KeyboardGetFirmwareVersion)}: get firmware version success: version: {BitConverter.ToString(deviceInfo._firmwareVer)} vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}");
                    return BitConverter.ToString(deviceInfo._firmwareVer);
                }
                catch (Exception ex)
                {
                    CommonHelper.TraceLogInfo($"{nameof(KeyboardGetFirmwareVersion)}: get deviceinfo failed vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}, exception: {ex}");
                }
                finally
                {
                    CommonHelper.TraceLogInfo($"{nameof(KeyboardGetFirmwareVersion)}: start to close device vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}");
                    await McuKeyboardHelper.CloseDevice(hidIndex);
                }
            }

            return UnknownRev;
        }

        /// <summary>
        /// Handles every accessory type not routed to the headset, keyboard or mouse paths. The
        /// helper returns a tuple whose first item is a success flag, and the version bytes are
        /// read only when that flag is true and the DeviceInfo is non-null.
        /// </summary>
        public static async Task<string> GeneralGetFirmwareVersion(AccessoryEnums.AccessoryType type, int vid, int pid, string hidInterfaceString, bool isDongle)
        {
            int hidIndex = -1;
            CommonHelper.TraceLogInfo($"{nameof(GeneralGetFirmwareVersion)}: Open device vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}");
            try
            {
                hidIndex = await McuGeneralHelper.OpenDevice(pid, vid, hidInterfaceString, "");
            }
            catch (Exception)
            {
                CommonHelper.TraceLogInfo($"{nameof(GeneralGetFirmwareVersion)}: Open device failed vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}, exception: ");
                return UnknownRev;
            }

            if (hidIndex >= 0)
            {
                try
                {
                    CommonHelper.TraceLogInfo($"{nameof(GeneralGetFirmwareVersion)}: start to get deviceinfo vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}");
                    Tuple<bool, Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure.DeviceInfo> deviceInfo = await McuGeneralHelper.GetDeviceInfo(hidIndex);
                    // If either condition fails, the failure is logged and UnknownRev is returned
                    // after the handle is closed.
                    if (deviceInfo.Item1 && deviceInfo.Item2 != null)
                    {
                        CommonHelper.TraceLogInfo($"{nameof(GeneralGetFirmwareVersion)}: get firmware version success: version: {BitConverter.ToString(deviceInfo.Item2._firmwareVer)} vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}");
                        // For dongle-update devices, the dongle's USB firmware bytes are returned
                        // instead of _firmwareVer.
                        if (isDongle)
                        {
                            return BitConverter.ToString(deviceInfo.Item2._dongo_USB_firmwareVer);
                        }
                        return BitConverter.ToString(deviceInfo.Item2._firmwareVer);
                    }
                    else
                    {
                        CommonHelper.TraceLogInfo($"{nameof(GeneralGetFirmwareVersion)}: get firmware version failed vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}");
                    }
                }
                catch (Exception ex)
                {
                    CommonHelper.TraceLogInfo($"{nameof(GeneralGetFirmwareVersion)}: get deviceinfo failed vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}, exception: {ex}");
                }
                finally
                {
                    CommonHelper.TraceLogInfo($"{nameof(GeneralGetFirmwareVersion)}: start to close device vid: {vid} pid: {pid} hidInterfaceString: {hidInterfaceString}");
                    // Runs on every path after a non-negative index, including the early returns
                    // inside the try.
                    await McuGeneralHelper.CloseDevice(hidIndex);
                }
            }

            return UnknownRev;
        }

        /// <summary>
        /// Routes by accessory type. Headsets ignore vid, pid and the interface string. Keyboard
        /// and Keyboard75 go to the keyboard path and Mouse and Mouse_Wireless to the mouse path,
        /// both ignoring isDongle, and every other type goes to the general path.
        /// </summary>
        public async Task<string> GetFirmwareVersion(AccessoryEnums.AccessoryType type, int vid, int pid, string hidInterfaceString, bool isDongle)
        {
            switch (type)
            {
                case AccessoryEnums.AccessoryType.Headset:
                    return await HeadsetGetFirmwareVersion();

                case AccessoryEnums.AccessoryType.Keyboard:
                case AccessoryEnums.AccessoryType.Keyboard75:
                    return await KeyboardGetFirmwareVersion(vid, pid, hidInterfaceString);

                case AccessoryEnums.AccessoryType.Mouse:
                case AccessoryEnums.AccessoryType.Mouse_Wireless:
                    return await MouseGetFirmwareVersion(vid, pid, hidInterfaceString);

                default:
                    return await GeneralGetFirmwareVersion(type, vid, pid, hidInterfaceString, isDongle);
            }
        }
    }
}
