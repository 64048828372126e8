using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Logger;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    using Ixvevo.Bridge.Client.SDKs.McuSDK2;
    using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums;

    /// <summary>
    /// The <see cref="EasterEggHelper"/> class provides helper methods for managing the Easter Egg mode.
    /// It includes methods for setting the Easter Egg mode and detecting the current state of the Easter Egg mode.
    /// </summary>
    public class EasterEggHelper
    {
        private const string WMI_RETURN_CODE = "returnCode";
        private const string WMI_RETURN_DATA = "returnData";
        private const int INVALID_COMMAND_VALUE = 3;
        private const int INVALID_COMMAND_TYPE = 4;
        private const int WMI_CMD_EASTER_MODE = 131080;
        private const int WMI_CMD_TYPE_GET = 51;
        private const int WMI_CMD_TYPE_SET = 52;

        /// <summary>
        /// These flags are written by GetEasterEggMode and read and cleared by SetEasterEggMode, so
        /// a set only reaches the paths the preceding get found active.
        /// </summary>
        private static bool EasterEggModeWMI = false;
        private static bool EasterEggModeHID = false;
        private static readonly object _lockObject = new object();
        private static bool? _isEasterEggMode = null;

        public static bool IsEasterEggMode
        {
            get
            {
                lock (_lockObject)
                {
                    if (!_isEasterEggMode.HasValue)
                    {
                        // The getter reads the mode once, then immediately calls SetEasterEggMode
                        // with its default status 0, so the first read both records the old state
                        // and switches the mode off; later reads return the cached value without
                        // touching the hardware.
                        _isEasterEggMode = GetEasterEggMode((DeviceEnums.DeviceType)DeviceModel.ThisDevice).Result;
                        if (!SetEasterEggMode((DeviceEnums.DeviceType)DeviceModel.ThisDevice).Result)
                        {
                            OMENEventSource.Log.Error("SetEasterEggMode Failed");
                        }
                    }
                    // After the first read this is the value seen before the mode was switched
                    // off, not the current hardware state.
                    return _isEasterEggMode.Value;
                }
            }
        }

        /// <summary>
        /// Gets the current state of the Easter Egg mode.
        /// </summary>
        /// <param name="device">The device type.</param>
        /// <returns>True if the Easter Egg mode is enabled, otherwise false.</returns>
        public static async Task<bool> GetEasterEggMode(DeviceEnums.DeviceType device)
        {
            // Both sources are queried, and either one reporting the mode as on makes the result
            // true.
            EasterEggModeWMI = await GetEasterEggModeWMI().ConfigureAwait(false);
            EasterEggModeHID = await GetEasterEggModeHID(device).ConfigureAwait(false);
            return EasterEggModeWMI || EasterEggModeHID;
        }

        /// <summary>
        /// Gets the Easter Egg mode status from WMI command.
        /// </summary>
        /// <returns>True if the Easter Egg mode is enabled, otherwise false.</returns>
        private static async Task<bool> GetEasterEggModeWMI()
        {
            OMENEventSource.Log.Info("EasterEggHelper: Get WMI detect GetEasterEggMode");
            var rawData = await Task.Run(async () =>
            {
                // Null input data with an output size of 4 asks the firmware for a four-byte
                // status reply.
                try { return await OmenHsaClient.ExecuteBiosWmiCommandAsync(WMI_CMD_EASTER_MODE, WMI_CMD_TYPE_GET, 0, null, 4); }
                catch (Exception e) { OMENEventSource.Log.Error("EasterEggHelper: Get WMI detect GetEasterEggMode error " + e.Message); return null; }
            }).ConfigureAwait(false);

            // A thrown call or a null reply both count as the mode being off.
            if (rawData == null)
            {
                OMENEventSource.Log.Error("EasterEggHelper: Get WMI detect GetEasterEggMode got invalid result = NULL");
                return false;
            }
            int returnCode = rawData[WMI_RETURN_CODE].ToObject<int>();
            // if returnCode = 3 or 4, command not work.
            if (returnCode == INVALID_COMMAND_VALUE || returnCode == INVALID_COMMAND_TYPE)
            {
                OMENEventSource.Log.Error("EasterEggHelper: Get WMI detect GetEasterEggMode got invalid return code");
                return false;
            }

            // Only the first returned byte is tested, and any non-zero value means on; an empty
            // returnData array would throw here.
            bool result = Convert.ToInt32(rawData[WMI_RETURN_DATA].ToObject<byte[]>()[0]) > 0;
            OMENEventSource.Log.Info("EasterEggHelper: Get WMI detect GetEasterEggMode result = " + result);
            return result;
        }

        /// <summary>
        /// Gets the Easter Egg mode status from HID device.
        /// </summary>
        /// <param name="device">The device type.</param>
        /// <returns>True if the Easter Egg mode is enabled, otherwise false.</returns>
        private static async Task<bool> GetEasterEggModeHID(DeviceEnums.DeviceType device)
        {
            OMENEventSource.Log.Info($"EasterEggHelper Device{device}: Get HID detect GetEasterEggMode");
            bool result = false;
            try
            {
                // OpenHandle returns -1 for every device except Hendricks, so other devices skip
                // the keyboard controller and report off.
                int handler = await OpenHandle(device).ConfigureAwait(false);
                if (handler > 0)
                {
                    OMENEventSource.Log.Info($"EasterEggHelper: Get HID detect GetEasterEggMode Open handle: {handler}");

                    // Get the status of all keyboard keys.
                    var keyboardStatusDic = await McuGeneralHelper.GetKeyboardKeyStatus(handler).ConfigureAwait(false);
                    // If the controller does not report the indicator key, the result stays false.
                    if (keyboardStatusDic.ContainsKey(KeyboardStatusType.KeyboardQmIndicator))
                    {
                        result = keyboardStatusDic[KeyboardStatusType.KeyboardQmIndicator] == CommonToggleEnum.On;
                    }

                    // The handle is closed only on the normal path; if a call above throws, the
                    // catch logs the error and the handle is not closed.
                    await McuGeneralHelper.CloseDevice(handler).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("EasterEggHelper: Set HID EasterEggMode error " + e.Message);
            }

            return result;
        }

        /// <summary>
        /// Sets the Easter Egg mode status.
        /// </summary>
        /// <param name="device">The device type.</param>
        /// <param name="status">The status to set (0 for off, 1 for on).</param>
        /// <returns>True if the operation succeeds, otherwise false.</returns>
        public static async Task<bool> SetEasterEggMode(DeviceEnums.DeviceType device, byte status = 0)
        {
            // Order matters: this must follow GetEasterEggMode, because the flags it reads are set
            // there.
            OMENEventSource.Log.Info($"EasterEggHelper: Set EasterEggMode ON/OFF = {status.ToString()}, EasterEggModeWMI = {EasterEggModeWMI}, EasterEggModeHID = {EasterEggModeHID}");
            bool ret = false;
            if (EasterEggModeWMI)
            {
                ret = await SetEasterEggModeWMI(status).ConfigureAwait(false);
            }
            if (EasterEggModeHID)
            {
                // When both paths are active, the HID result overwrites the WMI result, so a WMI
                // failure is hidden by a HID success.
                ret = await SetEasterEggModeHID(device, status).ConfigureAwait(false);
            }

            // Clearing both flags makes any repeated call a no-op returning false until
            // GetEasterEggMode runs again.
            EasterEggModeWMI = false;
            EasterEggModeHID = false;
            return ret;
        }

        /// <summary>
        /// Sets the Easter Egg mode status using WMI command.
        /// </summary>
        /// <param name="status">The status to set (0 for off, 1 for on).</param>
        /// <returns>True if the operation succeeds, otherwise false.</returns>
        private static async Task<bool> SetEasterEggModeWMI(byte status = 0)
        {
            OMENEventSource.Log.Info("EasterEggHelper: Set WMI EasterEggMode ON/OFF = " + status.ToString());

            var rawData = await Task.Run(async () =>
            {
                // The status goes in the first of four input bytes, with no output data requested.
                try { return await OmenHsaClient.ExecuteBiosWmiCommandAsync(WMI_CMD_EASTER_MODE, WMI_CMD_TYPE_SET, 4, new byte[] { status, 0, 0, 0 }, 0); }
                catch (Exception e) { OMENEventSource.Log.Error("EasterEggHelper: Set WMI EasterEggMode error " + e.Message); return null; }
            }).ConfigureAwait(false);

            if (rawData == null)
            {
                OMENEventSource.Log.Error("EasterEggHelper: Set WMI EasterEggMode return data = NULL");
                return false;
            }

            int returnCode = rawData[WMI_RETURN_CODE].ToObject<int>();
            // if returnCode = 3 or 4, command not work.
            if (returnCode == INVALID_COMMAND_VALUE || returnCode == INVALID_COMMAND_TYPE)
            {
                OMENEventSource.Log.Error("EasterEggHelper: Set WMI EasterEggMode got invalid return code");
                return false;
            }

            OMENEventSource.Log.Info("EasterEggHelper: Set WMI EasterEggMode ON/OFF = " + status.ToString() + " done");
            // Any return code other than 3 or 4 is treated as success.
            return true;
        }

        /// <summary>
        /// Sets the Easter Egg mode status using HID device.
        /// </summary>
        /// <param name="device">The device type.</param>
        /// <param name="status">The status to set (0 for off, 1 for on).</param>
        /// <returns>True if the operation succeeds, otherwise false.</returns>
        private static async Task<bool> SetEasterEggModeHID(DeviceEnums.DeviceType device, byte status = 0)
        {
            OMENEventSource.Log.Info($"EasterEggHelper Device{device}: Set HID EasterEggMode ON/OFF = {status.ToString()}");
            bool result = false;
            try
            {
                int handler = await OpenHandle(device).ConfigureAwait(false);
                if (handler > 0)
                {
                    OMENEventSource.Log.Info($"EasterEggHelper: Get HID detect GetEasterEggMode Open handle: {handler}");

                    // Get the status of all keyboard keys.
                    var keyboardStatusDic = await McuGeneralHelper.GetKeyboardKeyStatus(handler).ConfigureAwait(false);
                    if (keyboardStatusDic.ContainsKey(KeyboardStatusType.KeyboardQmIndicator))
                    {
                        // The whole status map is written back with only this key changed, so the
                        // other keys keep the values just read.
                        keyboardStatusDic[KeyboardStatusType.KeyboardQmIndicator] = (CommonToggleEnum)status;
                        result = await McuGeneralHelper.SetKeyboardKeyStatus(handler, keyboardStatusDic).ConfigureAwait(false);
                    }

                    await McuGeneralHelper.CloseDevice(handler).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("EasterEggHelper: Set HID EasterEggMode error " + e.Message);
            }
            return result;
        }

        /// <summary>
        /// Opens a handle to the device.
        /// </summary>
        /// <param name="device">The device type.</param>
        /// <returns>The handle to the device, or -1 if the device is not supported.</returns>
        private static async Task<int> OpenHandle(DeviceEnums.DeviceType device)
        {
            // These defaults are unused unless the device is Hendricks, which replaces only the
            // product id.
            int productId = 20122;
            int usagePage = 1121;
            string devicePath = "mi_02";
            int handle = -1;
            if (device == DeviceEnums.DeviceType.Hendricks)
            {
                productId = 20227;
            }
            else
            {
                // Unsupported devices get -1, which callers test with handler > 0.
                return handle;
            }

            handle = await McuGeneralHelper.OpenDevice(productId, usagePage, devicePath, "").ConfigureAwait(false);
            return handle;
        }
    }
}
