/*
 * Opens mouse pad devices and sends them commands through a static, handle-based API. OpenDevice
 * holds a shared mutex while it looks the device up in HardwareCollection or probes it with a
 * device-info command, then registers it and returns its Index. Every other method takes that
 * index and fetches the HardwareInfo. It asks that device's Mgr to build an IoObject and sends it
 * over the device's IO. Query methods then read the reply and hand the raw bytes back to the same
 * Mgr to parse. OpenDevice must have returned an index before any other call; an unknown index
 * yields false, null or a fixed default instead of an exception.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Data;
using DeviceInfo = Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Data.DeviceInfo;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using Ixvevo.Bridge.Logging;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2
{
    public static class McuMousePadHelper
    {
        static OmenEventSource logger = OmenEventSource.Log;

        /// <summary>
        /// Used only during detection, to build and parse the device-info probe before the device's
        /// profile number is known.
        /// </summary>
        static IMousePadSDKHelper DefaultCommandTemplate = new MousePadCommandHelper();
        /// <summary>
        /// Maps the ProfileNo reported by the device to the helper stored as its Mgr. Both keys
        /// hold separate instances of the same helper type. A ProfileNo other than 0x0 or 0x2 makes
        /// the indexer throw KeyNotFoundException, which DetectCommandTemplate catches, so the
        /// device is reported as not detected.
        /// </summary>
        static Dictionary<int, IMousePadSDKHelper> CommandTemplateTable = new Dictionary<int, IMousePadSDKHelper>() {
            { 0x0, new MousePadCommandHelper() },
            { 0x2, new MousePadCommandHelper() }
        };

        /// <summary>
        /// One shared instance, passed to every transport created during detection.
        /// </summary>
        static IO IOInfo = new IO64();

        /// <summary>
        /// Returns the existing Index when a device with this pid, vid and interface string is
        /// already registered. Otherwise it probes and registers the device. It returns -1 when the
        /// probe fails or any exception is thrown.
        /// </summary>
        public static async Task<int> OpenDevice(int pid, int vid, string interfaceString)
        {
            HardwareInfo deviceInfo = null;
            try
            {
                // Serialises concurrent opens so the same device is not probed and added twice; it
                // is released in finally on every path, including exceptions.
                HardwareCollection.OpenDeviceMutex.WaitOne();
                deviceInfo = HardwareCollection.Instance.GetHardware(pid, vid, interfaceString, "");
                if (deviceInfo == null)
                {
                    HIDIdentity hidIdentity = new HIDIdentity()
                    {
                        ProductId = (ushort)pid,
                        VendorId = (ushort)vid,
                        CompareString = interfaceString
                    };
                    // The new HardwareInfo carries only the identity here; DetectCommandTemplate
                    // fills in IO and Mgr only on success.
                    HardwareInfo newDevice = new HardwareInfo(hidIdentity);
                    newDevice.DeviceType = DeviceType.MOUSEPAD;
                    // Waiting synchronously keeps the whole body on the thread that acquired the
                    // mutex. Awaiting here could resume on another thread, and calling
                    // ReleaseMutex from a thread that does not own a Mutex throws
                    // ApplicationException.
                    if (Task.Run(() => DetectCommandTemplate(newDevice)).GetAwaiter().GetResult())
                    {
                        // Handlers are attached after detection because detection replaces
                        // newDevice.IO with the probed transport.
                        newDevice.IO.AutoReplyMsgHandler += HardwareEventHelper.AutoReplyCallback;
                        newDevice.IO.HardwareStatusChangeHandler += HardwareEventHelper.HardwareStatusCallback;
                        // The value returned by AddSupportHardware becomes deviceInfo, so its
                        // Index is what the caller receives.
                        deviceInfo = HardwareCollection.Instance.AddSupportHardware(newDevice);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                HardwareCollection.OpenDeviceMutex.ReleaseMutex();
            }
            // For example, a failed probe leaves deviceInfo null and the caller gets -1.
            return deviceInfo != null ? deviceInfo.Index : -1;
        }

        /// <summary>
        /// Chooses a transport: the pipe-based mail room IO when its pipe client is connected,
        /// otherwise the HID SDK IO. It sends the default device-info command with a 10000 timeout
        /// and reads the reply with a 1000 timeout. On a parsed reply it sets Mgr from
        /// CommandTemplateTable and adopts the transport as newDevice.IO. Any failure or exception
        /// returns false and leaves newDevice unchanged.
        /// </summary>
        static async Task<bool> DetectCommandTemplate(HardwareInfo newDevice)
        {
            bool isDeviceExist = false;
            BasicIO tempIO = new BasicIO_ForMailRoom(newDevice.Identity, IOInfo);
            DeviceInfo deviceInfo = new DeviceInfo();
            // The first transport is dropped unused when its pipe is not connected.
            if (!((BasicIO_ForMailRoom)tempIO).IsPipeClientConnected())
            {
                tempIO = new BasicIO_ForHidSDK(newDevice.Identity, IOInfo);
            }
            try
            {
                IoObject IO2MCU_Command = DefaultCommandTemplate.GetDeviceInfo();
                // Queries in this class pass false here and read the reply separately; setters
                // pass true and use only the returned flag.
                if ((await tempIO.ExecuteCommand(IO2MCU_Command, false, 10000)))
                {
                    byte[] MCU2IO_RawData = await tempIO.ReadMCUData(1000);
                    if (MCU2IO_RawData != null)
                    {
                        deviceInfo = DefaultCommandTemplate.GetDeviceInfo(MCU2IO_RawData);
                        if (deviceInfo != null)
                        {
                            // For example, a reply parsed with ProfileNo 2 selects the 0x2 entry.
                            newDevice.Mgr = CommandTemplateTable[(int)deviceInfo.ProfileNo];
                            newDevice.IO = tempIO;
                            isDeviceExist = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return isDeviceExist;
        }

        /// <summary>
        /// Returns true for any index without calling HardwareCollection or the device's IO.
        /// </summary>
        public static async Task<bool> CloseDevice(int handleIndex)
        {
            return true;
        }

        /// <summary>
        /// Setters follow one pattern: look up by index, build the command through Mgr, and execute
        /// it with a 2000 timeout. The result is ExecuteCommand's flag, or false when the index is
        /// unknown.
        /// </summary>
        public static async Task<bool> SetLightingEffect(int handleIndex, byte[] effectStream, byte zone)
        {
            var isDone = false;
            HardwareInfo deviceInfo = HardwareCollection.Instance.GetHardware(handleIndex);
            if (deviceInfo != null)
            {
                // Mgr is called through dynamic, so the method and overload are bound at run time;
                // a missing member surfaces as a RuntimeBinderException on this call.
                dynamic specificCmdRunner = deviceInfo.Mgr;
                IoObject IO2MCU_Command = specificCmdRunner.SetLightingEffect(effectStream, zone);
                isDone = await deviceInfo.IO.ExecuteCommand(IO2MCU_Command, true, 2000);
            }

            return isDone;
        }

        /// <summary>
        /// Same flow as the byte-stream overload; the runtime type of effect decides which Mgr
        /// overload is bound.
        /// </summary>
        public static async Task<bool> SetLightingEffect(int handleIndex, LightingSetting effect, byte zone)
        {
            var isDone = false;
            HardwareInfo deviceInfo = HardwareCollection.Instance.GetHardware(handleIndex);
            if (deviceInfo != null)
            {
                dynamic specificCmdRunner = deviceInfo.Mgr;
                IoObject IO2MCU_Command = specificCmdRunner.SetLightingEffect(effect, zone);
                isDone = await deviceInfo.IO.ExecuteCommand(IO2MCU_Command, true, 2000);
            }

            return isDone;
        }

        /// <summary>
        /// Queries follow one pattern: send the command, then read the reply with a 2000 timeout
        /// and parse it with the same Mgr. Null comes back when the index is unknown, the command
        /// fails or no data arrives.
        /// </summary>
        public static async Task<DeviceInfo> GetDeviceInfo(int handleIndex)
        {
            DeviceInfo result = null;
            HardwareInfo deviceInfo = HardwareCollection.Instance.GetHardware(handleIndex);
            if (deviceInfo != null)
            {
                dynamic specificCmdRunner = deviceInfo.Mgr;
                IoObject IO2MCU_Command = specificCmdRunner.GetDeviceInfo();
                if ((await deviceInfo.IO.ExecuteCommand(IO2MCU_Command, false, 2000)))
                {
                    // With ConfigureAwait(false) the rest of the method may continue on a
                    // thread-pool thread.
                    byte[] MCU2IO_RawData = await deviceInfo.IO.ReadMCUData(2000).ConfigureAwait(false);

                    if (MCU2IO_RawData != null) result = specificCmdRunner.GetDeviceInfo(MCU2IO_RawData);
                }
            }
            return result;
        }

        public static async Task<PowerSource> GetPowerSource(int handleIndex)
        {
            // Returned unchanged when the index is unknown, the command fails or no reply arrives.
            PowerSource result = PowerSource.POWER_SOURCE_TYPEC_3A;
            HardwareInfo deviceInfo = HardwareCollection.Instance.GetHardware(handleIndex);
            if (deviceInfo != null)
            {
                dynamic specificCmdRunner = deviceInfo.Mgr;
                IoObject IO2MCU_Command = specificCmdRunner.GetPowerSource();
                if ((await deviceInfo.IO.ExecuteCommand(IO2MCU_Command, false, 2000)))
                {
                    byte[] MCU2IO_RawData = await deviceInfo.IO.ReadMCUData(2000).ConfigureAwait(false);
                    if (MCU2IO_RawData != null) result = specificCmdRunner.GetPowerSource(MCU2IO_RawData);
                }
            }

            return result;
        }

        public static async Task<ChargingOnOff> GetChargingOnOff(int handleIndex)
        {
            // Returned unchanged when the index is unknown, the command fails or no reply arrives.
            ChargingOnOff result = ChargingOnOff.CHARGING_ON;
            HardwareInfo deviceInfo = HardwareCollection.Instance.GetHardware(handleIndex);
            if (deviceInfo != null)
            {
                dynamic specificCmdRunner = deviceInfo.Mgr;
                IoObject IO2MCU_Command = specificCmdRunner.GetChargingOnOff();
                if ((await deviceInfo.IO.ExecuteCommand(IO2MCU_Command, false, 2000)))
                {
                    byte[] MCU2IO_RawData = await deviceInfo.IO.ReadMCUData(2000).ConfigureAwait(false);
                    if (MCU2IO_RawData != null) result = specificCmdRunner.GetChargingOnOff(MCU2IO_RawData);
                }
            }

            return result;
        }

        public static async Task<bool> SetChargingOnOff(int handleIndex, ChargingOnOff chargingOnOff)
        {
            var isDone = false;
            HardwareInfo deviceInfo = HardwareCollection.Instance.GetHardware(handleIndex);
            if (deviceInfo != null)
            {
                dynamic specificCmdRunner = deviceInfo.Mgr;
                IoObject IO2MCU_Command = specificCmdRunner.SetChargingOnOff(chargingOnOff);
                isDone = await deviceInfo.IO.ExecuteCommand(IO2MCU_Command, true, 2000);
            }

            return isDone;
        }

        /// <summary>
        /// Null when the index is unknown, the command fails or no reply arrives.
        /// </summary>
        public static async Task<IndicatorState> GetIndicatorState(int handleIndex)
        {
            IndicatorState result = null;
            HardwareInfo deviceInfo = HardwareCollection.Instance.GetHardware(handleIndex);
            if (deviceInfo != null)
            {
                dynamic specificCmdRunner = deviceInfo.Mgr;
                IoObject IO2MCU_Command = specificCmdRunner.GetIndicatorState();
                if ((await deviceInfo.IO.ExecuteCommand(IO2MCU_Command, false, 2000)))
                {
                    byte[] MCU2IO_RawData = await deviceInfo.IO.ReadMCUData(2000).ConfigureAwait(false);
                    if (MCU2IO_RawData != null) result = specificCmdRunner.GetIndicatorState(MCU2IO_RawData);
                }
            }

            return result;
        }
         /// <summary>
         /// Null when the index is unknown, the command fails or no reply arrives.
         /// </summary>
         public static async Task<ChargingStatus> GetChargingStatus(int handleIndex)
        {
            ChargingStatus result = null;
            HardwareInfo deviceInfo = HardwareCollection.Instance.GetHardware(handleIndex);
            if (deviceInfo != null)
            {
                dynamic specificCmdRunner = deviceInfo.Mgr;
                IoObject IO2MCU_Command = specificCmdRunner.GetChargingStatus();
                if ((await deviceInfo.IO.ExecuteCommand(IO2MCU_Command, false, 2000)))
                {
                    byte[] MCU2IO_RawData = await deviceInfo.IO.ReadMCUData(2000).ConfigureAwait(false);
                    if (MCU2IO_RawData != null) result = specificCmdRunner.GetChargingStatus(MCU2IO_RawData);
                }
            }

            return result;
        }

        /// <summary>
        /// speed defaults to 0 and is passed to Mgr together with the mode.
        /// </summary>
        public static async Task<bool> SetAutoReportState(int handleIndex, AutoReportMode autoReportState, byte speed = 0)
        {
            var isDone = false;
            HardwareInfo deviceInfo = HardwareCollection.Instance.GetHardware(handleIndex);
            if (deviceInfo != null)
            {
                dynamic specificCmdRunner = deviceInfo.Mgr;
                IoObject IO2MCU_Command = specificCmdRunner.SetAutoReportState(autoReportState, speed);
                isDone = await deviceInfo.IO.ExecuteCommand(IO2MCU_Command, true, 2000);
            }

            return isDone;
        }

        /// <summary>
        /// Null when the index is unknown, the command fails or no reply arrives.
        /// </summary>
        public static async Task<AutoReportStatus> GetAutoReportStatus(int handleIndex)
        {
            AutoReportStatus result = null;
            HardwareInfo deviceInfo = HardwareCollection.Instance.GetHardware(handleIndex);
            if (deviceInfo != null)
            {
                dynamic specificCmdRunner = deviceInfo.Mgr;
                IoObject IO2MCU_Command = specificCmdRunner.GetAutoReportStatus();
                if ((await deviceInfo.IO.ExecuteCommand(IO2MCU_Command, false, 2000)))
                {
                    byte[] MCU2IO_RawData = await deviceInfo.IO.ReadMCUData(2000).ConfigureAwait(false);
                    if (MCU2IO_RawData != null) result = specificCmdRunner.GetAutoReportStatus(MCU2IO_RawData);
                }
            }

            return result;
        }

        /// <summary>
        /// The ExecuteCommand result is discarded, so true is returned even for an unknown index or
        /// a failed send.
        /// </summary>
        public static async Task<bool> SetSWEnable(int handleIndex)
        {
            HardwareInfo deviceInfo = HardwareCollection.Instance.GetHardware(handleIndex);
            if (deviceInfo != null)
            {
                dynamic specificCmdRunner = deviceInfo.Mgr;
                IoObject IO2MCU_Command = specificCmdRunner.SetSWEnable();
                await deviceInfo.IO.ExecuteCommand(IO2MCU_Command, true, 2000);
            }

            return true;
        }

        /// <summary>
        /// Sends Mgr's StoreLightingToFlash command for the given zone; the zone defaults to 0.
        /// </summary>
        public static async Task<bool> StoreSettingsToFlash(int handleIndex, byte zone = 0)
        {
            var isDone = false;
            HardwareInfo deviceInfo = HardwareCollection.Instance.GetHardware(handleIndex);
            if (deviceInfo != null)
            {
                dynamic specificCmdRunner = deviceInfo.Mgr;
                IoObject IO2MCU_Command = specificCmdRunner.StoreLightingToFlash(zone);
                isDone = await deviceInfo.IO.ExecuteCommand(IO2MCU_Command, true, 2000);
            }

            return isDone;
        }

        /// <summary>
        /// Built from Mgr's SyncLighting command for the zone.
        /// </summary>
        public static async Task<bool> RestartLightingEffect(int handleIndex, byte zone)
        {
            var isDone = false;
            HardwareInfo deviceInfo = HardwareCollection.Instance.GetHardware(handleIndex);
            if (deviceInfo != null)
            {
                dynamic specificCmdRunner = deviceInfo.Mgr;
                IoObject IO2MCU_Command = specificCmdRunner.SyncLighting(zone);
                isDone = await deviceInfo.IO.ExecuteCommand(IO2MCU_Command, true, 2000);
            }

            return isDone;
        }

        /// <summary>
        /// Uses RestoreLightingToDefault, while RestoreSettingsToDefault below uses
        /// RestoreAllToDefault.
        /// </summary>
        public static async Task<bool> RestoreLightingToDefault(int handleIndex)
        {
            var isDone = false;
            HardwareInfo deviceInfo = HardwareCollection.Instance.GetHardware(handleIndex);
            if (deviceInfo != null)
            {
                dynamic specificCmdRunner = deviceInfo.Mgr;
                IoObject IO2MCU_Command = specificCmdRunner.RestoreLightingToDefault();
                isDone = await deviceInfo.IO.ExecuteCommand(IO2MCU_Command, true, 2000);
            }

            return isDone;
        }

        /// <summary>
        /// Sends Mgr's RestoreAllToDefault command; the result is false when the index is unknown.
        /// </summary>
        public static async Task<bool> RestoreSettingsToDefault(int handleIndex)
        {
            var isDone = false;
            HardwareInfo deviceInfo = HardwareCollection.Instance.GetHardware(handleIndex);
            if (deviceInfo != null)
            {
                dynamic specificCmdRunner = deviceInfo.Mgr;
                IoObject IO2MCU_Command = specificCmdRunner.RestoreAllToDefault();
                isDone = await deviceInfo.IO.ExecuteCommand(IO2MCU_Command, true, 2000);
            }

            return isDone;
        }
    }
}
