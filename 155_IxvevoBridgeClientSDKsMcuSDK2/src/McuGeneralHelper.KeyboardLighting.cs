/*
 * Runs keyboard lighting operations on a device chosen by handle index. Each method looks the
 * device up in the shared HardwareCollection instance and has its Mgr build a command object. It
 * casts that command to IoObject and awaits the device's IO to execute it, returning the resulting
 * bool. An unknown handle gives false without sending anything. Reading color calibration works
 * differently: the command is executed, a reply is read from the MCU, and an overload on Mgr turns
 * the raw reply into ColorCalibrationData.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure.Lighting;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2
{
    /// <summary>
    /// The helper of McuGeneral.
    /// </summary>
    public static partial class McuGeneralHelper
    {
        /// <summary>
        /// Sends the lighting-effect targets in synctable to the device as one command. The list is
        /// handed to Mgr unchanged, so an empty or null list is not checked here.
        /// </summary>
        public static async Task<bool> SyncLightingEffect(int handleIndex, List<LightingEffectTarget> synctable)
        {
            var result = false;
            // A null lookup means no device is registered for handleIndex, and result then stays
            // false.
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                var cmd = (IoObject)hardware.Mgr.SyncLightingEffect(synctable);
                result = await hardware.IO.ExecuteCommand(cmd);
            }

            // False covers both a missing device and a failed execution, so callers cannot tell
            // these cases apart.
            return result;
        }

        /// <summary>
        /// Turns the keyboard lighting on. It mirrors SetKeyboardLightingOff and differs only in
        /// the toggle value passed to the same Mgr builder.
        /// </summary>
        public static async Task<bool> SetKeyboardLightingOn(int handleIndex)
        {
            var result = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                var cmd = (IoObject)hardware.Mgr.SetKeyboardLightingOnOff(CommonToggleEnum.On);
                result = await hardware.IO.ExecuteCommand(cmd);
            }

            return result;
        }

        /// <summary>
        /// Turn the keyboard Lighting off.
        /// </summary>
        public static async Task<bool> SetKeyboardLightingOff(int handleIndex)
        {
            var result = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                var cmd = (IoObject)hardware.Mgr.SetKeyboardLightingOnOff(CommonToggleEnum.Off);
                result = await hardware.IO.ExecuteCommand(cmd);
            }

            return result;
        }

        /// <summary>
        /// setKeyboardIndividualLEDOnOff
        /// </summary>
        public static async Task<bool> SetKeyboardIndividualLEDOnOff(int handleIndex, List<byte> allKeyStatus)
        {
            var result = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                // allKeyStatus is passed through unchanged. Mgr decides its length and what each
                // byte means, and neither is checked here.
                var cmd = (IoObject)hardware.Mgr.SetKeyboardIndividualLEDOnOff(allKeyStatus);
                result = await hardware.IO.ExecuteCommand(cmd);
            }

            return result;
        }

        /// <summary>
        /// Set the keyboard brightness.
        /// </summary>
        public static async Task<bool> SetKeyboardBrightness(int handleIndex, LightingBrightnessLv brightnesslevel)
        {
            var result = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                // This overload sends a level taken from the LightingBrightnessLv enum. The int
                // overload below sends a raw value instead.
                var cmd = (IoObject)hardware.Mgr.SetKeyboardBrightness(brightnesslevel);
                result = await hardware.IO.ExecuteCommand(cmd);
            }

            return result;
        }

        /// <summary>
        /// Set the keyboard brightness.
        /// </summary>
        public static async Task<bool> SetKeyboardBrightness(int handleIndex, int physicalValue)
        {
            // Accepts 0 to 100 inclusive. For example, 101 or -1 returns false before any device
            // lookup, while 0 and 100 go through.
            if ( physicalValue>100 ||  physicalValue<0)
            {
                return false;
            }
            var result = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                //Set the lsLevel to MAX, and  mapping the pv to normalize value.
                var cmd = (IoObject)hardware.Mgr.SetKeyboardBrightness(LightingBrightnessLv.MAX, physicalValue);
                result = await hardware.IO.ExecuteCommand(cmd);
            }

            return result;
        }

        /// <summary>
        /// Set color variables
        /// </summary>
        public static async Task<bool> SetColorCalibrationVariables(int handleIndex,ColorCalibrationData data)
        {
            var result = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                var cmd = (IoObject)hardware.Mgr.SetColorCalibrationVariables(data);
                result = await hardware.IO.ExecuteCommand(cmd);
            }

            return result;
        }

        /// <summary>
        /// Returns a pair: Item1 tells whether the read succeeded, and Item2 holds the parsed data.
        /// </summary>
        public static async Task<System.Tuple<bool, ColorCalibrationData>> GetColorCalibrationVariables(int handleIndex)
        {
            var ret = false;
            // Starts from a default instance, so Item2 is never null, even when Item1 is false.
            var retData = new ColorCalibrationData();
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                var cmd = (IoObject)hardware.Mgr.GetColorCalibrationVariables();
                // Unlike the setters, this call passes false as a second argument. The reply is
                // fetched by the separate read below.
                if (await hardware.IO.ExecuteCommand(cmd, false))
                {
                    var readData = await hardware.IO.ReadMCUData();
                    // A null read leaves ret false and keeps the default data.
                    if (readData != null)
                    {
                        // This has the same name as the command builder, but this overload parses
                        // the raw reply.
                        retData = hardware.Mgr.GetColorCalibrationVariables(readData);
                        ret = true;
                    }
                }
            }

            return new System.Tuple<bool, ColorCalibrationData>(ret, retData);
        }
    }
}
