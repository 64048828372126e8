/*
 * Static facade that turns a caller's integer handle into mouse commands, with every device kept
 * in HardwareCollection. OpenDevice must run first: under a shared mutex it probes an unknown
 * device with a device-info query, picks the transport (IO) and the command builder (Mgr) from the
 * reply, and registers the device to get its index. Most other methods then follow one of two
 * patterns: a set call asks Mgr for an IoObject and returns whether IO.ExecuteCommand succeeded,
 * while a query also reads the reply with ReadMCUData and hands it back to Mgr to parse. An
 * unknown handle, a failed send or a null reply yields the default value (null, false or 0), so
 * these outcomes look the same to the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using Ixvevo.Bridge.Logging;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data;
using DeviceInfo = Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data.DeviceInfo;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Data;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2
{
    public static class McuMouseHelper
    {
        private static OmenEventSource logger = OmenEventSource.Log;

       
        /// <summary>
        /// Builds the probe commands during detection, before the device's profile number is known,
        /// so it cannot come from CommandTemplateTable.
        /// </summary>
        private static IMouseSDKHelper DefaultCommandTemplate = new MouseCommandHelper();

        /// <summary>
        /// Maps the ProfileNo in the device-info reply to a command builder: 0 and 1 share
        /// MouseCommandHelper and 2 uses MouseCommandHelperV2. Any other number makes the indexer
        /// throw KeyNotFoundException in DetectCommandTemplate, so the device is not registered.
        /// </summary>
        private static Dictionary<int, IMouseSDKHelper> CommandTemplateTable = new Dictionary<int, IMouseSDKHelper>()
        {
            {0,new MouseCommandHelper() },
            {1,new MouseCommandHelper() },
            {2,new MouseCommandHelperV2() },
        };

        /// <summary>
        /// Handed to every BasicIO transport created during detection, so all probed devices share
        /// this one instance.
        /// </summary>
        private static IO IOInfo = new IO64();

        /// <summary>
        /// Convenience overload that opens without sending the SW-enable command first.
        /// </summary>
        public static async Task<int> OpenDevice(int pid, int vid, string interfaceString)
        {
            return await OpenDevice(pid, vid, interfaceString, false);
        }

        /// <summary>
        /// Returns the HardwareCollection index of a matching device that is already registered,
        /// without probing it again. Otherwise it returns the index of a newly detected one, or -1.
        /// Lookup matches pid, vid and interfaceString with an empty fourth argument. Any exception
        /// is swallowed, so a failure shows only as -1.
        /// </summary>
        public static async Task<int> OpenDevice(int pid, int vid, string interfaceString,bool enableSW=false)
        {
            HardwareInfo deviceInfo = null;
            try
            {
                // Serializes the lookup-then-add sequence, so two concurrent opens of the same
                // device cannot both miss the lookup and both register it.
                HardwareCollection.OpenDeviceMutex.WaitOne();
                deviceInfo = HardwareCollection.Instance.GetHardware(pid, vid, interfaceString, "");

                if (deviceInfo == null)
                {
                    // The ids are cast to ushort, so values above 65535 wrap: a pid of 65537 is
                    // stored as 1.
                    var identity = new HIDIdentity() { ProductId = (ushort)pid, VendorId = (ushort)vid, CompareString = interfaceString };

                    var newDevice = new HardwareInfo(identity);
                    newDevice.DeviceType = DeviceType.MOUSE;

                    // A device is registered only when it answers the device-info query; otherwise
                    // nothing is added and -1 is returned.
                    // Detection runs to completion on this thread so the mutex is released by the
                    // same thread that acquired it.
                    if (Task.Run(() => DetectCommandTemplate(newDevice, enableSW)).GetAwaiter().GetResult())
                    {
                        // The handlers are attached before the device enters the collection, so
                        // auto-reply and status-change messages are routed to HardwareEventHelper
                        // from the moment the device becomes reachable by index.
                        newDevice.IO.AutoReplyMsgHandler += new Common.Consts.ReceiveMsg(HardwareEventHelper.AutoReplyCallback);
                        newDevice.IO.HardwareStatusChangeHandler += new Common.Consts.ReceiveMsg(HardwareEventHelper.HardwareStatusCallback);
                        // The index returned to the caller is taken from the object that
                        // AddSupportHardware returns, not from newDevice.
                        deviceInfo = HardwareCollection.Instance.AddSupportHardware(newDevice);
                    }
                }              
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on every exit path, including a swallowed exception or failed detection, so
                // the mutex is never left held.
                HardwareCollection.OpenDeviceMutex.ReleaseMutex();
            }
            // The result is -1 when no device was found or detection failed.
            return (deviceInfo != null) ? deviceInfo.Index : -1;
        }

        /// <summary>
        /// Returns true only when the device answered the device-info query with a reply that
        /// parses to non-null. Only then are Mgr and IO assigned on newDevice; on failure or
        /// exception newDevice is left without them and false is returned.
        /// </summary>
        private static async Task<bool> DetectCommandTemplate(HardwareInfo newDevice, bool enableSW)
        {
            bool isDeviceExist = false;

            // Prefers the mail-room pipe transport and falls back to direct HID access when the
            // pipe client is not connected. The cast is valid because tempIO was just created as
            // that type.
            BasicIO tempIO = new BasicIO_ForMailRoom(newDevice.Identity, IOInfo);
            var tempDeviceInfo = new DeviceInfo();
            if (!((BasicIO_ForMailRoom)tempIO).IsPipeClientConnected())
            {
                tempIO = new BasicIO_ForHidSDK(newDevice.Identity, IOInfo);
            }

            try
            {
                if (enableSW)
                {
                    //Don't care about the value of readState.
                    await tempIO.ExecuteCommand(DefaultCommandTemplate.SetSWEnable(), true, 2000);
                }

                // The probe allows 10000 ms for the send, much longer than the 2000 ms used for
                // the same query once the device is open, then 1000 ms for the reply.
                IoObject io = DefaultCommandTemplate.GetDeviceInfo();
                if (await tempIO.ExecuteCommand(io, false, 10000))
                {
                    var retbuf = await tempIO.ReadMCUData(1000);
                    if (retbuf != null)
                    {
                        tempDeviceInfo = DefaultCommandTemplate.GetDeviceInfo(retbuf);
                        if (tempDeviceInfo != null)
                        {
                            // A ProfileNo outside 0–2 throws here; the catch below turns that into
                            // a false return, so the device is treated as absent.
                            newDevice.Mgr = CommandTemplateTable[tempDeviceInfo.ProfileNo];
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
        /// Always returns true without touching HardwareCollection or the device's IO, so the
        /// handle stays registered and usable.
        /// </summary>
        public static async Task<bool> CloseDevice(int handleIndex)
        {
            bool result = true;
            return result;

        }

        /// <summary>
        /// Query pattern: it sends with false, reads for up to 2000 ms and parses with Mgr. It
        /// returns null when the handle is unknown, the send fails or no data arrives. Only this
        /// read uses ConfigureAwait(false), so the parse may run off the caller's context.
        /// </summary>
        public static async Task<DeviceInfo> GetDeviceInfo(int handleIndex)
        {
            DeviceInfo result = null;

            var deviceInfo = HardwareCollection.Instance.GetHardware(handleIndex);
            if (deviceInfo != null)
            {
                IoObject io = deviceInfo.Mgr.GetDeviceInfo();
                if (await deviceInfo.IO.ExecuteCommand(io, false, 2000))
                {
                    var buffer = await deviceInfo.IO.ReadMCUData(2000).ConfigureAwait(false);
                    if (buffer != null)
                    {
                        result = deviceInfo.Mgr.GetDeviceInfo(buffer);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same query pattern as GetDeviceInfo. The reply is parsed by the builder chosen for this
        /// device's profile.
        /// </summary>
        public static async Task<DPILevelDetail> GetDpiLevelInfo(int handleIndex)
        {
            DPILevelDetail result = null;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.GetDpiLevelInfo();
                if (await device.IO.ExecuteCommand(io, false, 2000))
                {
                    var buffer = await device.IO.ReadMCUData(2000);
                    if (buffer != null)
                    {
                        result = device.Mgr.GetDpiLevelInfo(buffer);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns 0 both when the query fails and when the device reports 0, so a 0 result does
        /// not show which one happened.
        /// </summary>
        public static async Task<byte> GetButtonCodeEventNumber(int handleIndex)
        {
            byte result = (byte)0;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.GetMultiBtn();
                if (await device.IO.ExecuteCommand(io, false, 2000))
                {
                    var buffer = await device.IO.ReadMCUData(2000);
                    if (buffer != null)
                    {
                        result = device.Mgr.GetMultiBtn(buffer);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Set pattern: the raw effect bytes and the zone go to Mgr. The result is only the send
        /// status, with no separate reply read.
        /// </summary>
        public static async Task<bool> SetLightingEffect(int handleIndex, byte[] effectStream, byte zone)
        {
            bool result = false;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.SetLightingEffect(effectStream, zone);
                result = await device.IO.ExecuteCommand(io, true, 2000);
            }

            return result;
        }

        /// <summary>
        /// Zone defaults to 0 when the caller omits it.
        /// </summary>
        public static async Task<bool> RestartLightingEffect(int handleIndex, byte zone = 0)
        {
            bool result = false;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.RestartLighting(zone);
                result = await device.IO.ExecuteCommand(io, true, 2000);
            }
            return result;
        }

        /// <summary>
        /// Overload that builds the lighting command from a structured LightingSetting instead of
        /// raw bytes.
        /// </summary>
        public static async Task<bool> SetLightingEffect(int handleIndex, LightingSetting effect, byte zone)
        {
            bool result = false;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.SetLightingEffect(effect, zone);
                result = await device.IO.ExecuteCommand(io, true, 2000);
            }

            return result;
        }

        /// <summary>
        /// Sends the SW-enable command to an already registered device. This is the same command
        /// OpenDevice can send during detection when enableSW is true.
        /// </summary>
        public static async Task<bool> SetSWEnable(int handleIndex)
        {
            bool result = false;


            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.SetSWEnable();
                result = await device.IO.ExecuteCommand(io, true, 2000);
            }

            return result;
        }

        public static async Task<bool> StoreSettingsToFlash(int handleIndex)
        {
            bool result = false;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.StoreSettingsToFlash();
                result = await device.IO.ExecuteCommand(io, true, 2000);
            }

            return result;
        }

        public static async Task<bool> RestoreSettingsToDefault(int handleIndex)
        {
            bool result = false;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.RestoreSettingsToDefault();
                result = await device.IO.ExecuteCommand(io, true, 2000);
            }

            return result;
        }

        /// <summary>
        /// The target byte is passed through to Mgr unchanged to select what is stored.
        /// </summary>
        public static async Task<bool> StoreMacroToFlash(int handleIndex, byte target)
        {
            bool result = false;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.StoreMacroToFlash(target);
                result = await device.IO.ExecuteCommand(io, true, 2000);
            }

            return result;
        }

        public static async Task<bool> RestoreAllMacroToDefault(int handleIndex)
        {
            bool result = false;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.RestoreAllMacroToDefault();
                // Unlike the other set calls, this one also sets ReadTimeout on the IoObject
                // itself, in addition to the 2000 passed to ExecuteCommand.
                io.ReadTimeout = 2000.0;
                result = await device.IO.ExecuteCommand(io, true, 2000);
            }

            return result;
        }

        public static async Task<bool> SetDeviceInfo(int handleIndex, DeviceInfo deviceInfo)
        {
            bool result = false;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.SetDeviceInfo(deviceInfo);
                result = await device.IO.ExecuteCommand(io, true, 2000);
            }

            return result;
        }

        public static async Task<bool> SetDpiLevelInfo(int handleIndex, DPILevelDetail dpiInfo)
        {
            bool result = false;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.SetDpiLevelInfo(dpiInfo);
                result = await device.IO.ExecuteCommand(io, true, 2000);
            }

            return result;
        }

        /// <summary>
        /// The reply is parsed here rather than by Mgr: byte 4 equal to 0x01 gives true and any
        /// other value, such as 0x02, gives false. A reply shorter than five bytes throws, and the
        /// exception reaches the caller.
        /// </summary>
        public static async Task<bool> GetMarcoEnableFlag(int handleIndex)
        {
            bool result = false;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.GetMarcoEnableFlag();
                if (await device.IO.ExecuteCommand(io, false, 2000))
                {
                    var buffer = await device.IO.ReadMCUData(2000);
                    if (buffer != null)
                    {
                        result = (buffer[4] == 0x01);
                    }
                }
            }

            return result;
        }

        public static async Task<bool> SetMacroEnableFlag(int handleIndex, bool isEnable)
        {
            bool result = false;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.SetMacroEnableFlag(isEnable);
                result = await device.IO.ExecuteCommand(io, true, 2000);
            }

            return result;
        }

        /// <summary>
        /// The whole exchange is delegated to Mgr.GetMacroData, which receives the handle index and
        /// awaits its own result. This helper's IO is not used here, and an unknown handle gives
        /// null.
        /// </summary>
        public static async Task<byte[]> GetMarcoData(int handleIndex, byte macroIndex)
        {
            byte[] result = null;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                result = await device.Mgr.GetMacroData(macroIndex, handleIndex);
            }
            return result;
        }

        public static async Task<bool> SetMarcoData(int handleIndex, Macro.Data.MacrokeyData macroData)
        {
            bool result = false;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.SetMacroBatchData(macroData);
                // Adds a 100 ms CommandDelay to the batch macro write, a setting the other set
                // calls do not use.
                io.CommandDelay = 100;
                result = await device.IO.ExecuteCommand(io, true, 2000);
            }

            return result;
        }

        public static async Task<bool> RestoreMacroToDefault(int handleIndex, byte macroIndex)
        {
            bool result = false;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.RestoreMacroToDefault(macroIndex);
                result = await device.IO.ExecuteCommand(io, true, 2000);
            }

            return result;
        }

        /// <summary>
        /// Query pattern as above; it returns null when the handle is unknown, the send fails or no
        /// reply is read.
        /// </summary>
        public static async Task<BatteryInfo> GetBatteryInfo(int handleIndex)
        {
            BatteryInfo batteryinfo = null;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.GetBatteryInfo();
                if (await device.IO.ExecuteCommand(io, false, 2000))
                {
                    var buffer = await device.IO.ReadMCUData(2000);
                    if (buffer != null)
                    {
                        batteryinfo = device.Mgr.GetBatteryInfo(buffer);
                    }
                }
            }

            return batteryinfo;
        }

        /// <summary>
        /// Same query pattern, parsed into a WirelessInfo, with null for any failure.
        /// </summary>
        public static async Task<WirelessInfo> GetWirelessStatusInfo(int handleIndex)
        {
            WirelessInfo wirelessInfo = null;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.GetWirelessStatusInfo();
                if (await device.IO.ExecuteCommand(io, false, 2000))
                {
                    var buffer = await device.IO.ReadMCUData(2000);
                    if (buffer != null)
                    {
                        wirelessInfo = device.Mgr.GetWirelessStatusInfo(buffer);
                    }
                }
            }


            return wirelessInfo;
        }

        /// <summary>
        /// The interval in seconds is passed to Mgr unchanged; the helper does no range check.
        /// </summary>
        public static async Task<bool> RegisterBatteryInfoAutoReport(int handleIndex, int intervalSecond)
        {
            bool result = false;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.RegisterBatteryInfoAutoReport(intervalSecond);
                result = await device.IO.ExecuteCommand(io, true, 2000);
            }

            return result;
        }

        /// <summary>
        /// Turns wireless-status auto reports on or off. Those reports are expected to reach the
        /// AutoReplyMsgHandler attached in OpenDevice.
        /// </summary>
        public static async Task<bool> RegisterWirelessStatusAutoReport(int handleIndex, bool isEnable)
        {
            bool result = false;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.RegisterWirelessStatusAutoReport(isEnable);
                result = await device.IO.ExecuteCommand(io, true, 2000);
            }

            return result;
        }

        /// <summary>
        /// Uses a 100 ms timeout instead of the 2000 ms used elsewhere, so a slow acknowledgement
        /// makes this return false even if the device does switch modes.
        /// </summary>
        public static async Task<bool> EnterUpdateMode(int handleIndex)
        {
            bool result = false;

            var device = HardwareCollection.Instance.GetHardware(handleIndex);
            if (device != null)
            {
                IoObject io = device.Mgr.EnterUpdateMode();
                result = await device.IO.ExecuteCommand(io, true, 100);
            }

            return result;
        }

    }
}
