/*
 * Sends 64-byte command reports to a mouse's auxiliary MCU through the async methods of
 * SHD.HIDHelper and reads the replies back. OpenDevice chooses a vendor-specific IMouseSDKHelper
 * from VendorFactory and keeps it in the static MouseMgr. Later calls use it to build commands,
 * parse replies and prefix log lines, so the device must be opened before those calls. Setters
 * pass through ExecuteCommand, which writes the report, reads a reply and accepts it only if bytes
 * 4 and 5 are 0xEC and 0xAC; getters skip that check and parse the reply themselves. The IsHP flag
 * is copied from SHD.HIDHelper when the type is first used and written back to it on every set.
 */
using System;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Common;
using Enums = Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Common.Enums;
using Logging = Ixvevo.Bridge.Logging;
using SHD = Ixvevo.Bridge.Client.SDKs.HIDSDK;

namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK
{
    public static class McuMouseHelper
    {
        private const int MCU_DATA_SIZE = 64;
        /// <summary>
        /// A write counts as successful only when the reply read after it carries these two values
        /// at bytes 4 and 5.
        /// </summary>
        private const byte CURRENT_RETURN_BYTE_4 = 0xEC;
        private const byte CURRENT_RETURN_BYTE_5 = 0xAC;

        private static Logging.OmenEventSource logger = Logging.OmenEventSource.Log;
        private static IMouseSDKHelper MouseMgr = null;
        /// <summary>
        /// Backing field, false until the static constructor copies the value from SHD.HIDHelper.
        /// </summary>
        private static bool isHP = false;
        public static bool IsHP
        {
            get { return isHP; }
            set
            {
                // Writing through to SHD.HIDHelper keeps its flag and this one equal, including
                // when the static constructor assigns the value it has just read.
                SHD.HIDHelper.IsHP = value;
                isHP = value;
            }
        }

        static McuMouseHelper()
        {
            // Runs once before the first member of this class is used, so IsHP reflects
            // SHD.HIDHelper from the start.
            GetIsHP();
        }

        private static void GetIsHP()
        {
            try
            {
                // Assigning through the setter writes the same value back to SHD.HIDHelper; if
                // reading it throws, the error is logged and isHP stays false.
                IsHP = SHD.HIDHelper.IsHP;
            }
            catch (Exception)
            {
                logger.Write(McuMouseErrors.ErrorMessages[McuMouseErrors.WriteCommandFail]);
            }
        }

        /// <summary>
        /// Open HID device
        /// pid: USB pid of device
        /// vid: USB vid of device
        /// compareString: Usage page of "Aux/MCU" HID device
        /// </summary>
        public static async Task<int> OpenDevice(int pid, int vid, string compareString)
        {
            // On no vendor match the device is not opened and -1 is returned.
            MouseMgr = VendorFactory.GetMouseHelper(pid, vid, compareString);
            if (MouseMgr == null)
            {
                logger.Write(McuMouseErrors.ErrorMessages[McuMouseErrors.NoMatchedPidInVendors]);
                return -1;
            }
            // OpenDeviceAsync runs on the thread pool and is waited on synchronously, so the
            // returned task is already complete and yields that int.
            Task<int> t = Task.Run(async () =>
            {
                return await SHD.HIDHelper.OpenDeviceAsync(pid, vid, compareString);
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
            // Cleared before awaiting the close, so a failed close still leaves no vendor helper;
            // OpenDevice is needed again before commands that use MouseMgr.
            MouseMgr = null;
            return await SHD.HIDHelper.CloseDeviceAsync(iHandleIndex);
        }

        /// <summary>
        /// Get device name, vendor name, fm revision, pid
        /// </summary>
        public static async Task<DeviceInfo> GetDeviceInfo(int iHandleIndex)
        {
            // Query pattern shared by the three getters: the request is written with checkResult
            // false because CheckResult would do the read and test bytes 4 and 5 itself, then the
            // reply is read here and parsed by the vendor helper. Index picks the record and
            // BLength_low its length, here 0xC.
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
            // Same pattern for record 3 with length 0x1A; the vendor helper turns the 64-byte
            // reply into a DPILevelDetail.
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
            // The count is byte 4 of the reply, taken directly without vendor parsing.
            return readBytes[4];
        }

        /// <summary>
        /// 3.1.2.4 effectStream 
        /// Set Effect
        /// </summary>
        /// <param name="effectStream"></param>
        /// <returns></returns>
        public async static Task<bool> SetLightingEffect(int iHandleIndex, byte[] effectStream, Enums.LightingZone zone)
        {
            // The vendor helper encodes the stream and zone into an IoCMD; only its IoCommand is
            // sent, and true means the write was acknowledged.
            IoCMD cmd = MouseMgr.SetLightingEffect(effectStream, (byte)zone);
            return await ExecuteCommand(iHandleIndex, cmd.IoCommand);
        }

        public static async Task<bool> SetLightingEffect(int iHandleIndex, LightingSetting effect, Enums.LightingZone zone)
        {
            IoCMD cmd = MouseMgr.SetLightingEffect(effect, (byte)zone);
            return await ExecuteCommand(iHandleIndex, cmd.IoCommand);
        }

        /// <summary>
        /// 3.1.2.5 Set SW Enable
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> SetSWEnable(int iHandleIndex)
        {
            // Built here rather than by the vendor helper, so every vendor receives the same
            // report: command 0x80 with BLength_low 0xA5 and BLength_high 0x5A, checked through
            // CheckResult.
            IoCommand cmd = new IoCommand
            {
                Command = 0x80,
                BLength_low = 0xA5,
                BLength_high = 0x5A
            };
            return await ExecuteCommand(iHandleIndex, cmd);
        }

        /// <summary>
        /// 3.1.2.6 Store Effect Date To Flash
        /// </summary>
        /// <returns></returns>
        public async static Task<bool> StoreEffectDateToFlash(int iHandleIndex)
        {
            // Checked like any setter, so false means either the write or the 0xEC/0xAC reply
            // failed.
            IoCMD cmd = MouseMgr.StoreToFlash();
            return await ExecuteCommand(iHandleIndex, cmd.IoCommand);
        }

        /// <summary>
        /// 3.1.2.8.1 ReStore Default Setting
        /// </summary>
        /// <returns></returns>
        public async static Task<bool> RestoreDefaultSetting(int iHandleIndex)
        {
            IoCMD cmd = MouseMgr.RestoreDefaultSetting();
            return await ExecuteCommand(iHandleIndex, cmd.IoCommand);
        }

        /// <summary>
        /// 3.1.2.8.4 Set Device Info
        /// </summary>
        public async static Task<bool> SetDeviceInfo(int iHandleIndex, DeviceInfo deviceInfo)
        {
            IoCMD cmd = MouseMgr.SetDeviceInfo(deviceInfo);
            return await ExecuteCommand(iHandleIndex, cmd.IoCommand);
        }

        /// <summary>
        /// SetDPIIndicator
        /// </summary>
        public async static Task<bool> SetDPIIndicator(int iHandleIndex,bool isEnable)
        {
            IoCMD cmd = MouseMgr.SetDPIIndicator(isEnable);
            return await ExecuteCommand(iHandleIndex, cmd.IoCommand);
        }

        /// <summary>
        /// Check MCU Data after write process complete
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <returns></returns>
        private async static Task<bool> ExecuteCommand(int iHandleIndex, IoCommand cmd, bool checkResult = true, int delayTime = 0)
        {
            bool ret = false;
            // Every caller shown keeps the default of 0, so no delay is awaited unless a caller
            // passes one.
            if (delayTime != 0)
            {
                await Task.Delay(delayTime);
            }

            // A write returning false is logged and skips the read-back, so with checkResult true
            // the result is true only when both the write and the read-back pass.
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
        /// Example: a reply with byte 4 = 0xEC and byte 5 = 0xAC gives true; byte 4 = 0xEC and byte
        /// 5 = 0x00 gives false and a log entry with the vendor name.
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

        /// <summary>
        /// Read MCU Data Helper
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <param name="cmdBytes"></param>
        /// <returns></returns>
        private async static Task<byte[]> ReadMCUData(int iHandleIndex, byte[] cmdBytes)
        {
            byte[] readBytes = new byte[MCU_DATA_SIZE];
            try
            {
                // cmdBytes is passed into SHD.HIDHelper.ReadMCUData along with the 64-byte size,
                // and is also logged if the call throws.
                readBytes = await SHD.HIDHelper.ReadMCUData(iHandleIndex, cmdBytes, MCU_DATA_SIZE);
            }
            catch (Exception ex)
            {
                logger.Write(MouseMgr.GetVendorName() + McuMouseErrors.ErrorMessages[McuMouseErrors.ReadMCUException]);
                logger.Write(ex.ToString());
                logger.Write(cmdBytes.ToString());
                // Rethrown after logging; ExecuteCommand and the getters do not catch it, so it
                // reaches the public caller.
                throw ex;
            }
            return readBytes;
        }

        /// <summary>
        /// Write MCU Data Helper
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <param name="cmdBytes"></param>
        /// <returns></returns>
        private async static Task<bool> WriteMCUData(int iHandleIndex, byte[] cmdBytes)
        {
            try
            {
                // The awaited bool is the write result ExecuteCommand tests; an exception takes
                // the catch path instead of returning false.
                return await SHD.HIDHelper.WriteMCUData(iHandleIndex, cmdBytes, MCU_DATA_SIZE);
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
