/*
 * Drives a mouse's auxiliary MCU interface over HID through the NonHP_HIDHelper singleton. Each
 * operation writes one 64-byte command report to the device and, where needed, reads a 64-byte
 * reply back. OpenDevice picks a vendor-specific IMouseSDKHelper from VendorFactory and stores it
 * in the static MouseMgr, which other methods use to build commands, parse replies and prefix log
 * lines, so OpenDevice must succeed first. Setters go through ExecuteCommand, which writes and
 * then confirms the write with CheckResult; getters write without confirmation and parse the
 * following read themselves.
 */
using Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Common;
using System;
using System.Threading.Tasks;
using Enums = Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Common.Enums;
using HIDSDK;
using Logging = Ixvevo.Bridge.Logging;

namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK
{
    public static class AccessoryMouseHelper
    {
        private const int MCU_DATA_SIZE = 64;
        //After Write command, if current return data frame [4] and [5] equal to below, write command pass
        private const byte CURRENT_RETURN_BYTE_4 = 0xEC;
        private const byte CURRENT_RETURN_BYTE_5 = 0xAC;

        private static Logging.OmenEventSource logger = Logging.OmenEventSource.Log;
        /// <summary>
        /// Set by OpenDevice and cleared by CloseDevice and shared by every call, so only one
        /// vendor helper is held at a time; methods that build or parse through it throw a
        /// NullReferenceException while it is null.
        /// </summary>
        private static IMouseSDKHelper MouseMgr = null;

        /// <summary>
        /// Open HID device
        /// pid: USB pid of device
        /// vid: USB vid of device
        /// compareString: Usage page of "Aux/MCU" HID device
        /// </summary>
        public static async Task<int> OpenDevice(int pid, int vid, string compareString)
        {
            // When no vendor matches, the HID device is never opened and -1 is returned instead of
            // a result from OpenHIDDevice.
            MouseMgr = VendorFactory.GetMouseHelper(pid, vid, compareString);
            if (MouseMgr == null)
            {
                logger.Write(McuMouseErrors.ErrorMessages[McuMouseErrors.NoMatchedPidInVendors]);
                return -1;
            }
            // Runs the open on the thread pool and blocks on it with Wait, so this method
            // completes synchronously with OpenHIDDevice's return value.
            Task<int> t = Task.Run(async () =>
            {
                return NonHP_HIDHelper.Instance.OpenHIDDevice(pid, vid, compareString);
            });
            t.Wait();
            return t.Result;
        }

        /// <summary>
        /// Close HID device
        /// iHandleIndex: index of HID device
        /// </summary>
        public static async Task<bool> CloseDevice(int iHandleIndex)
        {
            // Dropped before the close, so the vendor helper is gone even if CloseHIDDevice fails;
            // OpenDevice must run again before further vendor commands.
            MouseMgr = null;
            return NonHP_HIDHelper.Instance.CloseHIDDevice(iHandleIndex);
        }

        /// <summary>
        /// Get device name, vendor name, fm revision, pid
        /// </summary>
        public static async Task<DeviceInfo> GetDeviceInfo(int iHandleIndex)
        {
            // Query pattern shared by the three getters: write the request with checkResult false,
            // because CheckResult would itself perform the read and test bytes 4 and 5, then read
            // the reply here and hand it to the vendor helper to parse. Index selects the record
            // and BLength_low its length, here 0xC.
            IoCommand deviceCmd = new IoCommand { Command = 0x80, Index = 1, BLength_low = 0xC };
            await ExecuteCommand(iHandleIndex, deviceCmd, false);

            byte[] readBytes = new byte[MCU_DATA_SIZE];
            readBytes = await ReadMCUData(iHandleIndex, deviceCmd.GetBytes());
            return MouseMgr.GetDeviceInfo(readBytes);
        }

        /// <summary>
        /// Get DPI level info
        /// </summary>
        public static async Task<DPILevelDetail> GetDpiLevelInfo(int iHandleIndex)
        {
            IoCommand deviceCmd = new IoCommand { Command = 0x80, Index = 3, BLength_low = 0x1A };
            await ExecuteCommand(iHandleIndex, deviceCmd, false);

            byte[] readBytes = new byte[MCU_DATA_SIZE];
            readBytes = await ReadMCUData(iHandleIndex, deviceCmd.GetBytes());
            return MouseMgr.GetDpiLevelInfo(readBytes);
        }

        /// <summary>
        /// Get button event count
        /// </summary>
        public static async Task<byte> GetButtonCodeEventNumber(int iHandleIndex)
        {
            IoCommand deviceCmd = new IoCommand { Command = 0x80, Index = 4, BLength_low = 0x01 };
            await ExecuteCommand(iHandleIndex, deviceCmd, false);

            byte[] readBytes = new byte[MCU_DATA_SIZE];
            readBytes = await ReadMCUData(iHandleIndex, deviceCmd.GetBytes());
            // The count is taken straight from byte 4 of the reply with no vendor parsing, the
            // same position CheckResult tests for 0xEC.
            return readBytes[4];
        }

        /// <summary>
        /// 3.1.2.4 effectStream Set Effect
        /// </summary>
        public async static Task<bool> SetLightingEffect(int iHandleIndex, byte[] effectStream, Enums.LightingZone zone)
        {
            // The vendor helper encodes the stream and zone into an IoCMD; only its IoCommand is
            // sent, and true comes back only when the write is acknowledged.
            IoCMD cmd = MouseMgr.SetLightingEffect(effectStream, (byte)zone);
            return await ExecuteCommand(iHandleIndex, cmd.IoCommand);
        }

        public static async Task<bool> SetLightingEffect(int iHandleIndex, LightingSetting effect, Enums.LightingZone zone)
        {
            IoCMD cmd = MouseMgr.SetLightingEffect(effect, (byte)zone);
            return await ExecuteCommand(iHandleIndex, cmd.IoCommand);
        }

        public static async Task<bool> SetSWEnable(int iHandleIndex)
        {
            // Built here rather than by the vendor helper, so every vendor gets the same bytes:
            // command 0x80 with BLength_low 0xA5 and BLength_high 0x5A, acknowledged through
            // CheckResult.
            IoCommand cmd = new IoCommand
            {
                Command = 0x80,
                BLength_low = 0xA5,
                BLength_high = 0x5A
            };
            return await ExecuteCommand(iHandleIndex, cmd);
        }

        public async static Task<bool> StoreEffectDateToFlash(int iHandleIndex)
        {
            IoCMD cmd = MouseMgr.StoreToFlash();
            return await ExecuteCommand(iHandleIndex, cmd.IoCommand);
        }

        public async static Task<bool> RestoreDefaultSetting(int iHandleIndex)
        {
            IoCMD cmd = MouseMgr.RestoreDefaultSetting();
            return await ExecuteCommand(iHandleIndex, cmd.IoCommand);
        }

        public async static Task<bool> SetDeviceInfo(int iHandleIndex, DeviceInfo deviceInfo)
        {
            IoCMD cmd = MouseMgr.SetDeviceInfo(deviceInfo);
            return await ExecuteCommand(iHandleIndex, cmd.IoCommand);
        }

        public async static Task<bool> SetDPIIndicator(int iHandleIndex, bool isEnable)
        {
            IoCMD cmd = MouseMgr.SetDPIIndicator(isEnable);
            return await ExecuteCommand(iHandleIndex, cmd.IoCommand);
        }

        /// <summary>
        /// Check MCU Data after write process complete
        /// </summary>
        /// <returns></returns>
        private async static Task<bool> ExecuteCommand(int iHandleIndex, IoCommand cmd, bool checkResult = true, int delayTime = 0)
        {
            bool ret = false;
            // Every caller shown uses the default of 0, so no delay happens unless a caller passes
            // one.
            if (delayTime != 0)
            {
                await Task.Delay(delayTime);
            }

            // A failed write is logged and skips the read-back below, so with checkResult true
            // the returned value is true only when both the write and CheckResult pass.
            ret = await WriteMCUData(iHandleIndex, cmd.GetBytes());

            if (!ret)
            {
                logger.Write(MouseMgr.GetVendorName() + McuMouseErrors.ErrorMessages[McuMouseErrors.WriteCommandFail] + cmd.GetBytes().ToString());
                logger.Write(cmd.GetBytes().ToString());
            }
            if (ret && checkResult)
            {
                ret = await CheckResult(iHandleIndex, cmd);
            }
            return ret;
        }

        /// <summary>
        /// Example: a reply with byte 4 = 0xEC and byte 5 = 0xAC returns true; byte 4 = 0xEC with
        /// byte 5 = 0x00 returns false and logs the failure with the vendor name.
        /// </summary>
        private async static Task<bool> CheckResult(int iHandleIndex, IoCommand cmd)
        {
            bool result = false;
            byte[] readBytes = new byte[MCU_DATA_SIZE];
            readBytes = await ReadMCUData(iHandleIndex, cmd.GetBytes());
            // check current return 
            if (readBytes[4] == CURRENT_RETURN_BYTE_4 && readBytes[5] == CURRENT_RETURN_BYTE_5)
            {
                result = true;
            }
            if (!result)
            {
                logger.Write(MouseMgr.GetVendorName() + McuMouseErrors.ErrorMessages[McuMouseErrors.WriteCommandFail]);
                logger.Write(cmd.GetBytes().ToString());
            }
            return result;
        }

        private async static Task<byte[]> ReadMCUData(int iHandleIndex, byte[] cmdBytes)
        {
            byte[] readBytes = new byte[MCU_DATA_SIZE];
            try
            {
                // Reads one 64-byte report with a 3000 timeout; cmdBytes is not sent here and only
                // appears in the failure log.
                readBytes = NonHP_HIDHelper.Instance.ReadData(iHandleIndex, MCU_DATA_SIZE, 3000);
            }
            catch (Exception ex)
            {
                logger.Write(MouseMgr.GetVendorName() + McuMouseErrors.ErrorMessages[McuMouseErrors.ReadMCUException]);
                logger.Write(ex.ToString());
                logger.Write(cmdBytes.ToString());
                // Rethrown after logging; neither ExecuteCommand nor the getters catch it, so the
                // exception reaches the public caller.
                throw ex;
            }
            return readBytes;
        }

        /// <summary>
        /// Write MCU Data Helper
        /// </summary>
        private async static Task<bool> WriteMCUData(int iHandleIndex, byte[] cmdBytes)
        {
            try
            {
                // The bool from WriteData is the write result ExecuteCommand checks; an exception
                // takes the catch path instead of returning false.
                return NonHP_HIDHelper.Instance.WriteData(iHandleIndex, cmdBytes, MCU_DATA_SIZE, 3000);
            }
            catch (Exception ex)
            {
                logger.Write(MouseMgr.GetVendorName() + McuMouseErrors.ErrorMessages[McuMouseErrors.WriteCommandException]);
                logger.Write(ex.ToString());
                logger.Write(cmdBytes.ToString());
                throw ex;
            }
        }
    }
}
