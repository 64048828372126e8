/*
 * Static async entry points that drive a headset over HID. OpenDevice finds or registers a
 * HardwareInfo in the shared HardwareCollection and returns its Index, and each other method takes
 * that index as a handle, so OpenDevice has to run first. Setters look the handle up, have
 * hardware.Mgr build an IoObject, and send it through hardware.IO.ExecuteCommand with a 2000
 * argument. A missing handle maps to HID_OpenHandleError and a false send to HID_WriteError.
 * Getters instead pass the command's first byte to GetHIDInputReportData, which reads an input
 * report into an HIDReturnData.
 */
using Ixvevo.Bridge.Logging;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset.Structures;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2
{
    /// <summary>
    /// refer to mcu doc
    /// </summary>
    public class McuHeadsetHelper
    {
        private static OmenEventSource logger = OmenEventSource.Log;

        /// <summary>
        /// Lookup and registration run under HardwareCollection.OpenDeviceMutex, so two concurrent
        /// calls for the same device cannot both miss the lookup and each add an entry.
        /// </summary>
        public static async Task<int> OpenDevice(int pid, int vid, string interfaceString)
        {
            HardwareInfo hardware = null;
            try
            {
                HardwareCollection.OpenDeviceMutex.WaitOne();
                // Devices are matched on product id, vendor id and interface string, with an empty
                // fourth argument.
                hardware = HardwareCollection.Instance.GetHardware(pid, vid, interfaceString, "");
                if (hardware == null)
                {
                    // pid and vid are cast to ushort, so a value above 65535 wraps; for example
                    // 65537 becomes 1.
                    HardwareInfo newHardware = new HardwareInfo(new HIDIdentity { ProductId = (ushort)pid, VendorId = (ushort)vid, CompareString = interfaceString });
                    newHardware.DeviceType = DeviceType.HEADSET;
                    // The IO object carries the device identity, and Mgr only builds command
                    // objects. Every later method reaches the device through these two members.
                    BasicIO io = new BasicIO_ForHidioSDK(newHardware.Identity, new IO16());
                    newHardware.Mgr = new HeadsetCommandHelper();
                    newHardware.IO = io;
                    // Both handlers are subscribed only when a new entry is created. A reused
                    // entry keeps its existing subscriptions, so opening the same device again
                    // adds no second subscription.
                    newHardware.IO.AutoReplyMsgHandler += new Common.Consts.ReceiveMsg(HardwareEventHelper.AutoReplyCallback);
                    newHardware.IO.HardwareStatusChangeHandler += new Common.Consts.ReceiveMsg(HardwareEventHelper.HardwareStatusCallback);
                    // The object returned by AddSupportHardware is kept rather than newHardware,
                    // so the returned Index is the one the collection assigned.
                    hardware = HardwareCollection.Instance.AddSupportHardware(newHardware);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The mutex is released on both the normal and the exception path, so a failed
                // open does not block later opens.
                HardwareCollection.OpenDeviceMutex.ReleaseMutex();
            }
            // -1 means no hardware. An exception thrown before hardware was assigned, whether in
            // the lookup or in AddSupportHardware, ends here with -1.
            return hardware != null ? hardware.Index : -1;
        }

        public static async Task<bool> CloseDevice(int handleIndex)
        {
            return true;
        }

        /// <summary>
        /// Sends only the stop command, with no configure or start step afterwards.
        /// </summary>
        public static async Task<HeadSetErrorCode> SetHeadsetLEDStopAsync(int handleIndex)
        {
            HeadSetErrorCode returnCode = HeadSetErrorCode.HID_WriteSuccess;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware == null)
            {
                return HeadSetErrorCode.HID_OpenHandleError;
            }
            
            IoObject command = hardware.Mgr.SetCommandMindFrameLEDStartStop(MindframeCommands.LEDStop);

            // ExecuteCommand reporting false is the only failure checked. The result is then
            // HID_WriteError; otherwise the method returns HID_WriteSuccess.
            if (false == await hardware.IO.ExecuteCommand(command, false, 2000))
            {
                return HeadSetErrorCode.HID_WriteError;
            }
            return returnCode;
        }

        public static async Task<HeadSetErrorCode> SetHeadsetCoolingAsync(int handleIndex, HeadSetCoolingModes coolingMode)
        {
            HeadSetErrorCode returnCode = HeadSetErrorCode.HID_WriteSuccess;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware == null)
            {
                return HeadSetErrorCode.HID_OpenHandleError;
            }
            
            // The cooling mode goes to Mgr unchanged, and no range check is made here.
            IoObject command = hardware.Mgr.SetCommandMindFrameCooling(coolingMode);

            if (false == await hardware.IO.ExecuteCommand(command, false, 2000))
            {
                return HeadSetErrorCode.HID_WriteError;
            }
            return returnCode;
        }

        /// <summary>
        /// Static Animation
        /// </summary>
        /// <param name="rgbColor">red green blue values.Set 0&0&0 to turn off the light</param>
        public static async Task<HeadSetErrorCode> SetHeadsetStaticColorAsync(int handleIndex, LightingSetting rgbColor)
        {
            HeadSetErrorCode returnCode = HeadSetErrorCode.HID_WriteSuccess;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware == null)
            {
                return HeadSetErrorCode.HID_OpenHandleError;
            }
            
            // Static colour takes four writes: stop, configure Static, send the single colour, then
            // start. A failure returns immediately, so a later step is never sent after an earlier
            // one fails.
            IoObject command = hardware.Mgr.SetCommandMindFrameLEDStartStop(MindframeCommands.LEDStop);
            if (false == await hardware.IO.ExecuteCommand(command, false, 2000))
            {
                return HeadSetErrorCode.HID_WriteError;
            }

            // Static is configured without a colour count or interval, unlike the animation path,
            // which passes both.
            command = hardware.Mgr.SetCommandMindframeLEDConfigure(MindframeLEDModes.Static);
            if (false == await hardware.IO.ExecuteCommand(command, false, 2000))
            {
                return HeadSetErrorCode.HID_WriteError;
            }

            // The single colour goes through the same colours command the animation path uses,
            // wrapped in a one-element list.
            command = hardware.Mgr.SetCommandMindframeLEDColors(new List<LightingSetting> { rgbColor });
            if (false == await hardware.IO.ExecuteCommand(command, false, 2000))
            {
                return HeadSetErrorCode.HID_WriteError;
            }

            command = hardware.Mgr.SetCommandMindFrameLEDStartStop(MindframeCommands.LEDStart);

            if (false == await hardware.IO.ExecuteCommand(command, false, 2000))
            {
                return HeadSetErrorCode.HID_WriteError;
            }
            return returnCode;
        }

        /// <summary>
        /// Headset Animation
        /// </summary>
        /// <param name="mode">Breathe, Reactive, Music Sync, Color Cycle</param>
        /// <param name="listColors">The list of rgb color values sent in the animation </param>
        /// <param name="interVal">The Speed value when the rgb color animation to the next color </param>
        public static async Task<HeadSetErrorCode> SetHeadsetAnimationAsync(int handleIndex, HeadsetAnimation mode, List<LightingSetting> listColors, ushort interVal)
        {
            HeadSetErrorCode returnCode = HeadSetErrorCode.HID_WriteSuccess;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware == null)
            {
                return HeadSetErrorCode.HID_OpenHandleError;
            }

            // The LEDs are stopped before they are reconfigured. The steps run as stop, configure,
            // colours, start, and the method returns at the first step that fails.
            IoObject command = hardware.Mgr.SetCommandMindFrameLEDStartStop(MindframeCommands.LEDStop);
            if (false == await hardware.IO.ExecuteCommand(command, false, 2000))
            {
                return HeadSetErrorCode.HID_WriteError;
            }

            // Only Audio selects LookupTable, and every other mode falls back to RepeatForward.
            // For example, Breathe gives RepeatForward.
            MindframeLEDModes modeMindframe = MindframeLEDModes.RepeatForward;
            if (mode == HeadsetAnimation.Audio)
                modeMindframe = MindframeLEDModes.LookupTable;
            // listColors must be non-null. Its Count is sent as a ushort with interVal, and the
            // colours command sends the same list, so the count matches the colours the device
            // receives.
            command = hardware.Mgr.SetCommandMindframeLEDConfigure(modeMindframe, (ushort)listColors.Count, interVal);
            if (false == await hardware.IO.ExecuteCommand(command, false, 2000))
            {
                return HeadSetErrorCode.HID_WriteError;
            }

            command = hardware.Mgr.SetCommandMindframeLEDColors(listColors);
            if (false == await hardware.IO.ExecuteCommand(command, false, 2000))
            {
                return HeadSetErrorCode.HID_WriteError;
            }

            command = hardware.Mgr.SetCommandMindFrameLEDStartStop(MindframeCommands.LEDStart);

            if (false == await hardware.IO.ExecuteCommand(command, false, 2000))
            {
                return HeadSetErrorCode.HID_WriteError;
            }
            return returnCode;
        }

        public static async Task<HeadSetErrorCode> SetHeadsetBoomMicAsync(int handleIndex, BoomMicHIDData configData)
        {
            HeadSetErrorCode returnCode = HeadSetErrorCode.HID_WriteSuccess;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware == null)
            {
                return HeadSetErrorCode.HID_OpenHandleError;
            }
            
            // The BoomMicHIDData is passed to Mgr as is, and this method only checks whether the
            // send succeeded.
            IoObject command = hardware.Mgr.SetHeadsetBoomMic(configData);

            if (false == await hardware.IO.ExecuteCommand(command, false, 2000))
            {
                return HeadSetErrorCode.HID_WriteError;
            }
            return returnCode;
        }

        /// <summary>
        /// Refer to Mcu doc for more information
        /// </summary>
        public static async Task<HeadSetErrorCode> SetHeadsetToPowerOnDefaultAsync(int handleIndex)
        {
            HeadSetErrorCode returnCode = HeadSetErrorCode.HID_WriteSuccess;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware == null)
            {
                return HeadSetErrorCode.HID_OpenHandleError;
            }
            
            // The command takes no arguments, so the same command is sent on every call.
            IoObject command = hardware.Mgr.SetHeadsetToPowerOnDefault();
            if (false == await hardware.IO.ExecuteCommand(command, false, 2000))
            {
                return HeadSetErrorCode.HID_WriteError;
            }
            return returnCode;
        }

        public static async Task<HeadSetErrorCode> SetHWEQModeAsync(int handleIndex, int modeValue)
        {
            // The value is checked before the handle lookup, so 2 gives HID_ValueError even for an
            // unknown handle. 0 and 1 pass the check.
            if (modeValue > 1)
            {
                return HeadSetErrorCode.HID_ValueError;
            }
            HeadSetErrorCode returnCode = HeadSetErrorCode.HID_WriteSuccess;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware == null)
            {
                return HeadSetErrorCode.HID_OpenHandleError;
            }

            // modeValue is forwarded as an int, and Mgr turns it into the command.
            IoObject command = hardware.Mgr.SetHWEQMode(modeValue);
            if (false == await hardware.IO.ExecuteCommand(command, false, 2000))
            {
                return HeadSetErrorCode.HID_WriteError;
            }
            return returnCode;
        }

        public static async Task<HIDReturnData> GetUserDataAsync(int handleIndex)
        {
            // ReturnCode starts as HID_WriteSuccess and stays so unless the handle lookup fails or
            // the read returns null.
            HIDReturnData configData = new HIDReturnData();
            configData.ReturnCode = HeadSetErrorCode.HID_WriteSuccess;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware == null)
            {
                configData.ReturnCode = HeadSetErrorCode.HID_OpenHandleError;
                return configData;
            }
            // The MindframeCommands value chooses which stored data is requested. Only the first
            // byte of the built command is used, in GetHIDInputReportData.
            IoObject ioObj = hardware.Mgr.GetHeadsetFWInfo(MindframeCommands.UserStoreData);
            // IO is cast with as to BasicIO_ForHidioSDK, because GetHIDInputReport is called on
            // that type.
            configData = await GetHIDInputReportData(ioObj, hardware.IO as BasicIO_ForHidioSDK);
            return configData;
        }

        public static async Task<HIDReturnData> GetSerialNumberAsync(int handleIndex)
        {
            HIDReturnData configData = new HIDReturnData();
            configData.ReturnCode = HeadSetErrorCode.HID_WriteSuccess;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware == null)
            {
                configData.ReturnCode = HeadSetErrorCode.HID_OpenHandleError;
                return configData;
            }
            // Same read path as GetUserDataAsync, with HPSerialNumber selecting what is read.
            IoObject ioObj = hardware.Mgr.GetHeadsetFWInfo(MindframeCommands.HPSerialNumber);
            configData = await GetHIDInputReportData(ioObj, hardware.IO as BasicIO_ForHidioSDK);
            return configData;
        }

        public static async Task<HIDReturnData> GetProductNumberAsync(int handleIndex)
        {
            HIDReturnData configData = new HIDReturnData();
            configData.ReturnCode = HeadSetErrorCode.HID_WriteSuccess;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware == null)
            {
                configData.ReturnCode = HeadSetErrorCode.HID_OpenHandleError;
                return configData;
            }
            // Same read path as GetUserDataAsync, with HPProductNumber selecting what is read.
            IoObject ioObj = hardware.Mgr.GetHeadsetFWInfo(MindframeCommands.HPProductNumber);
            configData = await GetHIDInputReportData(ioObj, hardware.IO as BasicIO_ForHidioSDK);
            return configData;
        }

        /// <summary>
        /// Builds the output and input buffers for one input-report read and maps a null result to
        /// HID_ReadNull.
        /// </summary>
        private async static Task<HIDReturnData> GetHIDInputReportData(IoObject ioObj, BasicIO_ForHidioSDK ioClass)
        {
            HIDReturnData configData = new HIDReturnData();
            configData.ReturnCode = HeadSetErrorCode.HID_WriteSuccess;
            
            // The output buffer is 15 bytes, and only its first byte is set, so bytes 1 to 14 stay
            // zero.
            byte[] buffOut = new byte[15];
            // The first raw byte of the first command in the IoObject is the only part of the
            // command that is sent.
            buffOut[0] = ioObj.CommandList[0].Raw[0];

            byte[] buffIn = new byte[16];
            // The 16-byte input buffer has its first byte preset to 0x01 before the read.
            buffIn[0] = 0x01;

            configData.ReturnValue = await ioClass.GetHIDInputReport(buffOut, buffIn);
            // A null result is the only failure recognised. Any non-null array is returned in
            // ReturnValue with ReturnCode left at HID_WriteSuccess.
            if (configData.ReturnValue == null)
            {
                configData.ReturnCode = HeadSetErrorCode.HID_ReadNull;
                return configData;
            }
            return configData;
        }

        public static async Task<HeadSetErrorCode> EnterUpdateMode(int handleIndex)
        {
            HeadSetErrorCode returnCode = HeadSetErrorCode.HID_WriteSuccess;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware == null)
            {
                return HeadSetErrorCode.HID_OpenHandleError;
            }

            // Unlike the other setters, a failed send does not return early. The error code is
            // recorded and execution falls through.
            IoObject command = hardware.Mgr.EnterUpdateMode();
            if (false == await hardware.IO.ExecuteCommand(command, false, 2000))
            {
                returnCode = HeadSetErrorCode.HID_WriteError;
            }
            // This call runs on both success and failure, so it runs whenever the handle was
            // found.
            hardware.IO.ReleaseIfMutexExist();
            return returnCode;
        }
    }
}
