/*
 * Sends keyboard and mouse commands to a device chosen by handle index. Each method looks up the
 * hardware in HardwareCollection, has its Mgr build an IoObject command, and sends it through
 * hardware.IO.ExecuteCommand with a 2000 timeout. The query methods (language, key status and
 * angle snapping) send with the second argument false and then call ReadMCUData, whose reply the
 * same Mgr parses. The calibration methods send with true and return only the send status. When
 * GetHardware returns null, each method returns false or an empty result without sending anything.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2
{
    /// <summary>
    /// General Helper
    /// </summary>
    public static partial class McuGeneralHelper
    {
        /// <summary>
        /// Get keyboard language
        /// </summary>
        /// <param name="handleIndex">handle index</param>
        /// <returns>
        /// 1. status
        /// 2. current keyboard language
        /// </returns>
        public static async Task<Tuple<bool, KeyboardLanguage>> GetKeyboardLanguage(int handleIndex)
        {
            // Default value returned alongside false when the hardware is missing, the send fails
            // or no reply arrives, so callers must check Item1 before using Item2.
            var curaKeyboardLanguage = KeyboardLanguage.LANGUAGE_US_ENGLISH;
            DeviceInfo languageCode = null;
            var ret = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                var _mgr = hardware.Mgr;
                IoObject io = _mgr.GetDeviceInfo();
                // The second argument is false here, and the reply is read separately below; the
                // calibration methods pass true and read nothing back.
                var sendDataST = hardware.IO.ExecuteCommand(io, false, 2000);
                // Task.WhenAll on a single task just waits for it, so the following .Result reads
                // an already completed task.
                await Task.WhenAll(sendDataST);
                var result = sendDataST.Result;
                if (result)
                {
                    //FW will return result directly
                    var mcuStatus = hardware.IO.ReadMCUData(2000);
                    await Task.WhenAll(mcuStatus);
                    var data = mcuStatus.Result;
                    if (data != null)
                    {
                        // The reply bytes are parsed by the same Mgr that built the request, so
                        // request and parse stay paired per hardware.
                        languageCode = _mgr.GetDeviceInfo(data);
                        // The raw _languageCode is cast straight to the enum without checking it,
                        // so a code with no named member still produces a KeyboardLanguage value.
                        curaKeyboardLanguage = (KeyboardLanguage)languageCode._languageCode;
                        ret = true;
                    }
                }
            }
            var result_tuple = Tuple.Create(ret, curaKeyboardLanguage);
            return result_tuple;
        }

        /// <summary>
        /// Get keyboard current status
        /// -1: read data fail
        /// </summary>
        /// <param name="handleIndex">handle index</param>
        /// <returns> (disable(0)/enable(1)/not available(2)/not support(-1)) x 10</returns>
        public static async Task<Dictionary<KeyboardStatusType, CommonToggleEnum>> GetKeyboardKeyStatus(int handleIndex)
        {
            // Stays empty when the hardware is missing, the send fails or ReadMCUData returns
            // null, so an empty dictionary means no status was read.
            var ret = new Dictionary<KeyboardStatusType, CommonToggleEnum>();
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                var _mgr = hardware.Mgr;
                IoObject io = _mgr.GetkeyboardKeyStatus();
                // The same send-then-read sequence as GetKeyboardLanguage, written with direct
                // awaits instead of Task.WhenAll plus .Result.
                var result = await hardware.IO.ExecuteCommand(io, false, 2000);
                if (result)
                {
                    var data = await hardware.IO.ReadMCUData(2000);
                    if (data != null)
                        ret = _mgr.GetkeyboardKeyStatus(data);
                }
            }
            return ret;
        }

        /// <summary>
        /// Mouse smooth surface calibration
        /// </summary>
        /// <param name="handleIndex">handle index</param>
        /// <param name="timeout">Specified timeout (RFC：0x00~0x64 seconds)</param>
        /// <returns>status</returns>
        public static async Task<bool> StartMouseSurfaceCalibration(int handleIndex, int timeout)
        {
            var ret = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                var _mgr = hardware.Mgr;
                // The (byte) cast keeps only the low 8 bits in the default unchecked context, so a
                // timeout of 300 is sent as 44; a value within the documented 0x00~0x64 range
                // passes unchanged.
                IoObject io = _mgr.StartMouseSurfaceCalibration((byte)timeout);
                // No ReadMCUData follows, so the result reflects only whether the command was
                // sent, not whether calibration finished.
                ret = await hardware.IO.ExecuteCommand(io, true, 2000);
            }
            return ret;
        }

        /// <summary>
        /// Mouse smooth surface Stop the calibration value
        /// </summary>
        /// <param name="handleIndex">handle index</param>
        /// <returns>status</returns>
        public static async Task<bool> StopMouseSurfaceCalibration(int handleIndex)
        {
            var ret = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                var _mgr = hardware.Mgr;
                // Like the start command, this reports only the send status; any calibration
                // result is not read back here.
                IoObject io = _mgr.StopMouseSurfaceCalibration();
                ret = await hardware.IO.ExecuteCommand(io, true, 2000);
            }
            return ret;
        }

        /// <summary>
        /// Reset the calibration value of mouse smooth surface
        /// </summary>
        /// <param name="handleIndex">handle index</param>
        /// <param name="data">surface calibration data</param>
        /// <returns>status</returns>
        public static async Task<bool> SetMouseSurfaceCalibrationValue(int handleIndex, SurfaceCalibrationData data)
        {
            var ret = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                var _mgr = hardware.Mgr;
                // The caller's SurfaceCalibrationData is handed to Mgr to build the command
                // payload.
                IoObject io = _mgr.SetMouseSurfaceCalibrationValue(data);
                ret = await hardware.IO.ExecuteCommand(io, true, 2000);
            }
            return ret;
        }

        /// <summary>
        /// Get mouse angle snapping level
        /// </summary>
        /// <param name="handleIndex">handle index</param>
        /// <returns>
        /// 1. status
        /// 2. current angle snapping level
        /// </returns>
        public static async Task<Tuple<bool, AngleSnappingLv>> GetMouseAngleSnappingLevel(int handleIndex)
        {
            var ret = false;
            // LV_01 is returned with false when nothing was read, so it is not a real device
            // reading unless Item1 is true.
            var result = AngleSnappingLv.LV_01;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                var _mgr = hardware.Mgr;
                IoObject io = _mgr.GetMouseAngleSnappingLevel();
                var sendDataST = hardware.IO.ExecuteCommand(io, false, 2000);
                await Task.WhenAll(sendDataST);
                if (sendDataST.Result)
                {
                    //FW will return result directly
                    var mcuStatus = hardware.IO.ReadMCUData(2000);
                    await Task.WhenAll(mcuStatus);
                    var data = mcuStatus.Result;
                    if (data != null)
                    {
                        // ret becomes true only after a non-null reply is parsed; a failed send or
                        // a null read leaves the LV_01 default in place.
                        result = _mgr.GetMouseAngleSnappingLevel(data);
                        ret = true;
                    }
                }
            }
            return Tuple.Create(ret, result);
        }
    }


}
