using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Commands;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK
{
    /// <summary>
    /// Static facade over the single MindframeCommandService instance; every call after Initialize
    /// takes the hid index it returned.
    /// </summary>
    public class AccessoryHeadSetHelper
    {
        /// <summary>
        /// Call this will pre parse HID Device
        /// </summary>
        /// <param name="interfaceString">Device Interface which will defined by new MindFrame EC f/w </param>
        /// <returns>Returns hid index (this index will applied in any related operation)</returns>
        public static async Task<int> Initialize(int mindframePID, int mindframeVID, string interfaceString)
        {
            // The returned index is the handle for all later calls on this device, including
            // UnInitialize.
            return await MindframeCommandService.Instance.OpenHIDAsync(mindframePID, mindframeVID, interfaceString);
        }
        /// <summary>
        /// Call this will close HID 
        /// </summary>
        public static async Task UnInitialize(int hidIndex)
        {
            await MindframeCommandService.Instance.CloseHIDAsync(hidIndex);
        }

        /// <summary>
        /// Stop HeadSet LED
        /// </summary>
        /// <remarks>
        /// 1. This will stop LED circle.
        /// </remarks>
        public static async Task<HeadSetErrorCode> SetHeadsetLEDStopAsync(int hidIndex)
        {
            return await MindframeCommandService.Instance.SetCommandMindFrameLEDStartStopAsync(hidIndex, MindframeCommands.LEDStop);
        }


        /// <summary>
        /// Set HeadSet Cool Mode
        /// </summary>
        /// <remarks>
        /// 1. Auto:
        /// 2. Max:
        /// 3. Quiet:
        /// </remarks>
        public static async Task<HeadSetErrorCode> SetHeadsetCoolingAsync(int hidIndex, HeadSetCoolingModes coolingMode)
        {
            return await MindframeCommandService.Instance.SetCommandMindFrameCoolingAsync(hidIndex, coolingMode);

        }


        /// <summary>
        /// Set static color for HeadSet LED
        /// </summary>
        /// <remarks>
        /// 1. This will stop LED circle, configure LED static color, and then start LED circle.
        /// </remarks>
        public static async Task<HeadSetErrorCode> SetHeadsetStaticColorAsync(int hidIndex, HeadSetRGBColor rgbColor)
        {
            HeadSetErrorCode errorCode = await MindframeCommandService.Instance.SetCommandMindFrameLEDStartStopAsync(hidIndex, MindframeCommands.LEDStop);
            if (errorCode != HeadSetErrorCode.Success)
            {
                return errorCode;
            }

            // Static mode is configured as a one-colour sequence with a zero interval; the colour
            // list sent next holds exactly that one colour.
            errorCode = await MindframeCommandService.Instance.SetCommandMindframeLEDConfigureAsync(hidIndex, MindframeLEDModes.Static, 1, 0);
            // Each step returns early on failure, so a failed configure never sends colours and a
            // failed colour write never restarts the LEDs.
            if (errorCode != HeadSetErrorCode.Success)
            {
                return errorCode;
            }


            errorCode = await MindframeCommandService.Instance.SetCommandMindframeLEDColorsAsync(hidIndex, new List<HeadSetRGBColor>() { rgbColor });
            if (errorCode != HeadSetErrorCode.Success)
            {
                return errorCode;
            }

            // The LEDs are only started after both configure and colour writes succeed; on any
            // earlier error they stay as the failed step left them.
            errorCode = await MindframeCommandService.Instance.SetCommandMindFrameLEDStartStopAsync(hidIndex, MindframeCommands.LEDStart);
            return errorCode;

        }


        /// <summary>
        /// Set animation color for HeadSet
        /// </summary>
        /// <remarks>
        /// 1.1 By default config is no change color and interval is 12*66.66=800 mini-second =0.8seconds
        /// 1.2 if just want to set a interval unit 0.8 seconds, must pass a color list and real color is no change.
        /// 
        /// 2. set Auido animation
        /// 2.1 type = HeadsetAnimation.Audio; color list is different by User detected audio level  
        /// interval is 12*66.66=800 mini-second =0.8seconds, audio flashes not that fast
        /// 
        /// 3. key frame circle, key definition we just named it as animation
        /// 3.1 type = HeadsetAnimation.Animation
        /// 3.2 color list will be pass 
        /// 3.3 Custom interval
        /// 
        /// 4. reset to recover setting as static color 
        /// 
        /// </remarks>
        public static async Task<HeadSetErrorCode> SetHeadsetAnimationAsync(int hidIndex, HeadsetAnimation mode, List<HeadSetRGBColor> listColors, ushort interVal)
        {
            // The LEDs are stopped before reconfiguring; if the stop fails, nothing else is sent
            // and the error is returned as is.
            HeadSetErrorCode rev = await MindframeCommandService.Instance.SetCommandMindFrameLEDStartStopAsync(hidIndex, MindframeCommands.LEDStop);
            if (rev != HeadSetErrorCode.Success)
            {
                return rev;
            }

            // Every mode other than Audio maps to RepeatForward; Audio alone uses LookupTable.
            MindframeLEDModes realMode = MindframeLEDModes.RepeatForward;
            if (mode == HeadsetAnimation.Audio)
            {
                realMode = MindframeLEDModes.LookupTable;
            }
            // The colour count goes out as a ushort, so a list longer than 65535 entries wraps; a
            // null list throws here before anything is sent.
            HeadSetErrorCode errorCode = await MindframeCommandService.Instance.SetCommandMindframeLEDConfigureAsync(hidIndex, realMode, (ushort)listColors.Count, interVal);
            if (errorCode != HeadSetErrorCode.Success)
            {
                return errorCode;
            }

            // The same list whose count was just configured is sent, keeping count and colours in
            // step.
            errorCode = await MindframeCommandService.Instance.SetCommandMindframeLEDColorsAsync(hidIndex, listColors);
            if (errorCode != HeadSetErrorCode.Success)
            {
                return errorCode;
            }

            // LEDs restart only after a successful configure and colour write; on an earlier
            // failure they remain stopped.
            rev = await MindframeCommandService.Instance.SetCommandMindFrameLEDStartStopAsync(hidIndex, MindframeCommands.LEDStart);
            return rev;

        }

        /// <summary>
        /// Set HM350 MIC BoomMic sensitivity and threshold
        /// </summary>
        public static async Task<HeadSetErrorCode> SetHeadsetBoomMicAsync(int hidIndex, BoomMicHIDData configData)
        {
            return await MindframeCommandService.Instance.SetHeadsetBoomMicAsync(hidIndex, configData);
        }


        /// <summary>
        /// All HeadSet Mode will back to Power On Default
        /// </summary>
        /// <remarks>
        /// 1. Cool Mode
        /// 2. MIC
        /// 3. LED
        /// </remarks>
        public static async Task<HeadSetErrorCode> SetHeadsetToPowerOnDefaultAsync(int hidIndex)
        {
            return await MindframeCommandService.Instance.SetHeadsetToPowerOnDefaultAsync(hidIndex);
        }

        /// <summary>
        /// Set HeadSet HW EQ Mode
        /// </summary>
        /// <param name="modeValue">0= Music EQ, 1=Avoid</param> 
        public static async Task<HeadSetErrorCode> SetHWEQModeAsync(int hidIndex, int modeValue)
        {
            // Only the upper bound is checked here; values of 1 or less, including negatives, go
            // on to the command service.
            if (modeValue > 1)
            {
                return HeadSetErrorCode.HID_ValueError;
            }
            return await MindframeCommandService.Instance.SetHWEQModeAsync(hidIndex, modeValue);
        }

        /// <summary>
        /// Get Headset EC UserDatta
        /// </summary>
        public static async Task<HIDReturnData> GetUserDataAsync(int hidIndex)
        {
            // User data, serial number and product number all use GetHeadsetFWInfo and differ only
            // by the command id passed.
            return await MindframeCommandService.Instance.GetHeadsetFWInfo(hidIndex, MindframeCommands.UserStoreData);
        }


        /// <summary>
        /// Get Serial number from HeadSet EC
        /// </summary>
        public static async Task<HIDReturnData> GetSerialNumberAsync(int hidIndex)
        {
            return await MindframeCommandService.Instance.GetHeadsetFWInfo(hidIndex, MindframeCommands.HPSerialNumber);
        }


        /// <summary>
        /// Get Product number of HeadSet EC
        /// </summary>
        public static async Task<HIDReturnData> GetProductNumberAsync(int hidIndex)
        {
            return await MindframeCommandService.Instance.GetHeadsetFWInfo(hidIndex, MindframeCommands.HPProductNumber);
        }


        /// <summary>
        /// Get EC FW "update mode", and will auto switch to  force cool mode
        /// </summary>
        public static async Task<HeadSetErrorCode> EntersUpdateModeAsync(int hidIndex)
        {
            // Returns the command's error code; the cooling switch described above is done by the
            // device, not by this method.
            return await MindframeCommandService.Instance.EnterUpdateModeAsync(hidIndex);
        }

    }
}
