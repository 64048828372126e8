/*
 * Sends fan speed and duty-cycle settings to a chassis controller and reads them back over HID,
 * wrapping each exchange in a cross-process lock from MutexHelper. The public setters check their
 * byte lists and pass them to SetFanInfo, which writes a sequence of 64-byte FanIoCommand packets.
 * The getters send one GET_FAN_INFO request and read reply packets until the last one arrives.
 * They parse each reply with FanInfoReplyFromBytes and join the per-port bytes with
 * FanInfoFromReplyList. IoCommand is a separate, larger packet layout with its own byte
 * serializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TyphonChasisLightingSDK.Enums;
using Ixvevo.Bridge.Logging;
using Ixvevo.Bridge.Client.SDKs.HIDSDK;

namespace TyphonChasisLightingSDK
{
    public static partial class FanHelper
    {
        /// <summary>
        /// Size of one packet exchanged with the controller, not counting the HID report ID;
        /// FanIoCommand (5 + 59) and FanInfoReply (3 + 61) both fill exactly this many bytes.
        /// </summary>
        public const int MCU_DATA_SIZE = 64;
        /// <summary>
        /// Read buffer size: a read returns the report ID in front of the 64 packet bytes, and
        /// GetFanInfo strips that byte off.
        /// </summary>
        public const int MCU_DATA_SIZE_WITH_REPORT_ID = MCU_DATA_SIZE + 1;

        private static OmenEventSource logger = OmenEventSource.Log;

        /// <summary>
        /// Returns false without touching the device when the list is null or empty; entry values
        /// are not range-checked here.
        /// </summary>
        public static async Task<bool> SetFanSpeed(int handleIndex, List<byte> rpmList)
        {
            if (rpmList == null || rpmList.Count == 0)
            {
                logger.Error("SetFanSpeed: Invalid parameter");
                return false;
            }
            return await SetFanInfo(handleIndex, CommandMode.FAN_SPEED, rpmList);
        }

        public static async Task<bool> SetFanDutyCycle(int handleIndex, List<byte> percentList)
        {
            // Each entry must be a percentage from 0 to 100 or IGNORE_THIS_FAN (0xFF), so {50,
            // 255} passes while {101} is rejected.
            if (percentList == null || percentList.Count == 0 ||
                percentList.Any(x => x > 100 && x != FanIoCommand.IGNORE_THIS_FAN))
            {
                logger.Error("SetFanDutyCycle: Invalid parameter");
                return false;
            }
            return await SetFanInfo(handleIndex, CommandMode.FAN_DUTY_CYCLE, percentList);
        }

        /// <summary>
        /// Holds the shared lock for the whole packet sequence so another holder of the same mutex
        /// cannot interleave writes; returns false if the lock is not obtained within 3000 ms.
        /// </summary>
        private static async Task<bool> SetFanInfo(int handleIndex, CommandMode mode, List<byte> info)
        {
            bool success = false;

            if (!MutexHelper.WaitOneIfMutexExist(3000))
            {
                logger.Error("SetFanInfo: WaitOneIfMutexExist failed");
                return success;
            }

            try
            {
                var commandList = PopulateFanIoCommand(info, mode);
                // An empty command list leaves success false, so writing nothing counts as
                // failure.
                if (commandList.Count > 0)
                {
                    foreach (var command in commandList)
                    {
                        success = await HIDHelper.WriteMCUData(handleIndex, command.GetBytes(), MCU_DATA_SIZE);
                        // Stops at the first failed write; earlier packets have already reached
                        // the device, and the result reflects only the last write attempted.
                        if (!success)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // If a write throws, success keeps the value of the last completed write.
                logger.Error($"SetFanInfo: {ex}");
            }
            finally
            {
                // Runs on every path after the lock was taken, including exceptions, so the mutex
                // is released once per successful wait.
                MutexHelper.ReleaseIfMutexExist();
            }

            return success;
        }

        public static async Task<List<byte>> GetFanSpeed(int handleIndex)
        {
            return await GetFanInfo(handleIndex, CommandMode.FAN_SPEED);
        }

        public static async Task<List<byte>> GetFanDutyCycle(int handleIndex)
        {
            return await GetFanInfo(handleIndex, CommandMode.FAN_DUTY_CYCLE);
        }

        /// <summary>
        /// Returns null when the lock times out, the request write fails or an exception occurs;
        /// returns an empty list when the first read yields no data.
        /// </summary>
        private static async Task<List<byte>> GetFanInfo(int handleIndex, CommandMode mode)
        {
            if (!MutexHelper.WaitOneIfMutexExist(3000))
            {
                logger.Error("GetFanInfo: WaitOneIfMutexExist failed");
                return null;
            }

            var command = new FanIoCommand();
            command.Length = (byte)MCU_DATA_SIZE;
            command.Type = CommandType.GET_FAN_INFO;
            command.Mode = mode;
            // A request fits in one packet, so it is package 1 of 1.
            command.NumOfTotalpackages = 1;
            command.PackageIndex = 1;

            try
            {
                var isDataWritten = await HIDHelper.WriteMCUData(handleIndex, command.GetBytes(), MCU_DATA_SIZE);
                if (isDataWritten)
                {
                    var replyList = new List<FanInfoReply>();
                    // This loop has no bound of its own; it ends only on a null or unparsable
                    // read, or when a reply reports itself as the last package.
                    for (int i = 0; ; ++i)
                    {
                        byte[] data = new byte[MCU_DATA_SIZE_WITH_REPORT_ID];
                        data = await HIDHelper.ReadMCUData(handleIndex, data, data.Length);
                        if (data != null)
                        {
                            // Ignore the first byte because it is ReportID
                            data = data.Skip(1).ToArray();

                            // Trims reads longer than expected so parsing sees exactly one packet.
                            if (data.Length > MCU_DATA_SIZE)
                            {
                                data = data.Take(MCU_DATA_SIZE).ToArray();
                            }
                        }
                        FanInfoReply reply = FanInfoReplyFromBytes(data);
                        if (reply == null)
                        {
                            break;
                        }
                        replyList.Add(reply);
                        // Uses the counts the device reports, so PackageIndex 2 of
                        // NumOfTotalpackages 2 ends the loop; replies are kept in arrival order.
                        if (reply.PackageIndex >= reply.NumOfTotalpackages)
                        {
                            break;
                        }
                    }

                    return FanInfoFromReplyList(replyList);
                }
            }
            catch (Exception ex)
            {
                logger.Error($"GetFanInfo: {ex}");
            }
            finally
            {
                MutexHelper.ReleaseIfMutexExist();
            }

            return null;
        }

        /// <summary>
        /// Parses one packet: byte 0 is the total packages, byte 1 this package's index, byte 2 the
        /// port count, and bytes 3 to 63 the 61 info bytes. With fewer than 3 bytes the initializer
        /// throws before assignment and null is returned. With 3 to 63 bytes the reply is already
        /// assigned, so after logging it is returned with its trailing info bytes left zero.
        /// </summary>
        public static FanInfoReply FanInfoReplyFromBytes(byte[] byteData)
        {
            FanInfoReply retValue = null;
            if(byteData != null)
            {
                try
                {
                    retValue = new FanInfoReply
                    {
                        NumOfTotalpackages = byteData[0],
                        PackageIndex = byteData[1],
                        TotalPortNumber = byteData[2],
                        InfoBytes = new byte[FanInfoReply.INFO_BYTES_SIZE]
                    };
                    for(int i=0; i<retValue.InfoBytes.Length; ++i)
                    {
                        retValue.InfoBytes[i] = byteData[3 + i];
                    }
                }
                catch(Exception ex)
                {
                    logger.Error($"FanInfoReplyFromBytes: {ex}");
                }
            }
            return retValue;
        }

        /// <summary>
        /// Concatenates info bytes across replies, taking at most TotalPortNumber minus 61·i bytes
        /// from reply i, so padding in the last packet is dropped. For TotalPortNumber 70 and two
        /// replies, the first gives 61 bytes and the second 70 - 61 = 9, for 70 in total; a reply
        /// whose remaining count is zero or negative adds nothing.
        /// </summary>
        public static List<byte> FanInfoFromReplyList(List<FanInfoReply> replyList)
        {
            var retValue = new List<byte>();
            for(int i=0; i<replyList.Count; ++i)
            {
                var reply = replyList[i];
                // count comes from each reply's own TotalPortNumber, not from the first reply's.
                for(int j=0, count=reply.TotalPortNumber - i*FanInfoReply.INFO_BYTES_SIZE;
                    j<FanInfoReply.INFO_BYTES_SIZE && j<count; ++j)
                {
                    retValue.Add(reply.InfoBytes[j]);
                }
            }
            return retValue;
        }
    }

    /// <summary>
    /// Decoded reply packet; the 61 info bytes plus the three header bytes fill MCU_DATA_SIZE.
    /// </summary>
    public class FanInfoReply
    {
        public const int INFO_BYTES_SIZE = 61;
        public byte   NumOfTotalpackages;
        public byte   PackageIndex;
        public byte   TotalPortNumber;
        public byte[] InfoBytes;
    }

    /// <summary>
    /// Fan request packet with fixed byte offsets: a five-byte header and then 59 info bytes, 64
    /// bytes in total.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
    public struct FanIoCommand
    {
        [System.Runtime.InteropServices.FieldOffset(0)]
        public byte Length;

        [System.Runtime.InteropServices.FieldOffset(1)]
        public CommandType Type;

        [System.Runtime.InteropServices.FieldOffset(2)]
        public CommandMode Mode;

        [System.Runtime.InteropServices.FieldOffset(3)]
        public byte NumOfTotalpackages;

        [System.Runtime.InteropServices.FieldOffset(4)]
        public byte PackageIndex;

        //Fan Control
        [System.Runtime.InteropServices.FieldOffset(5)]
        public unsafe fixed byte InfoBytes[INFO_BYTES_SIZE];
        public const int INFO_BYTES_SIZE = 59;
        /// <summary>
        /// Per-fan value that SetFanDutyCycle accepts in place of a percentage.
        /// </summary>
        public const byte IGNORE_THIS_FAN = 0xFF;

        /// <summary>
        /// Copies the fields into wire order by hand instead of relying on the memory layout; enums
        /// are cut down to their low byte.
        /// </summary>
        public unsafe byte[] GetBytes()
        {
            byte[] data = new byte[sizeof(FanIoCommand)];
            // A zero Length is replaced by the packet size, 64.
            data[0] = Length == 0 ? (byte)data.Length : Length;
            data[1] = (byte)Type;
            data[2] = (byte)Mode;
            data[3] = NumOfTotalpackages;
            data[4] = PackageIndex;

            // Pinning is required to read the fixed-size buffer through a pointer.
            fixed (byte* p = InfoBytes)
            {
                for (int i = 0; i < INFO_BYTES_SIZE; ++i)
                {
                    data[5 + i] = *(p + i);
                }
            }
            return data;
        }
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
    public partial struct IoCommand
    {
        /// <summary>
        /// Lighting packet layout: a five-byte header, a 16-bit Duration at offset 5, 40 info bytes
        /// at offsets 7 to 46, then single-byte and 16-bit settings up to SubZone at offset 60.
        /// </summary>
        [System.Runtime.InteropServices.FieldOffset(0)]
        public byte Length;

        [System.Runtime.InteropServices.FieldOffset(1)]
        public CommandType Type;

        [System.Runtime.InteropServices.FieldOffset(2)]
        public CommandMode Mode;

        [System.Runtime.InteropServices.FieldOffset(3)]
        public byte NumOfTotalpackages;

        [System.Runtime.InteropServices.FieldOffset(4)]
        public byte PackageIndex;

        [System.Runtime.InteropServices.FieldOffset(5)]
        public short Duration;

        [System.Runtime.InteropServices.FieldOffset(7)]
        public unsafe fixed byte InfoBytes[40];

        [System.Runtime.InteropServices.FieldOffset(47)]
        public byte Brightness;

        [System.Runtime.InteropServices.FieldOffset(48)]
        public byte ArraySizeUsed;

        [System.Runtime.InteropServices.FieldOffset(49)]
        public ushort Signature;

        [System.Runtime.InteropServices.FieldOffset(51)]
        public ushort Checksum;

        [System.Runtime.InteropServices.FieldOffset(53)]
        public byte TargetZone;

        [System.Runtime.InteropServices.FieldOffset(54)]
        public byte SystemState;

        // animation info
        [System.Runtime.InteropServices.FieldOffset(55)]
        public byte AnimationThemeIndex;

        [System.Runtime.InteropServices.FieldOffset(56)]
        public byte AnimationSpeed;

        [System.Runtime.InteropServices.FieldOffset(57)]
        public byte AnimationDirection;

        [System.Runtime.InteropServices.FieldOffset(58)]
        public byte SetARGBGen1Num;

        [System.Runtime.InteropServices.FieldOffset(59)]
        public byte ShiftIndex;

        [System.Runtime.InteropServices.FieldOffset(60)]
        public byte SubZone;

        /// <summary>
        /// Writes each field at the offset declared for it; the 16-bit values come from
        /// BitConverter, so their byte order follows the machine's endianness.
        /// </summary>
        public unsafe byte[] GetBytes()
        {
            byte[] data = new byte[sizeof(IoCommand)];
            // A zero Length falls back to the array length, which is the struct's size.
            data[0] = Length == 0 ? (byte)data.Length : Length;
            data[1] = (byte)Type;
            data[2] = (byte)Mode;
            data[3] = NumOfTotalpackages;
            data[4] = PackageIndex;
            BitConverter.GetBytes(Duration).CopyTo(data, 5);
            fixed(byte* p = InfoBytes)
            {
                for (int i = 0; i < 40; ++i)
                {
                    data[7 + i] = *(p + i);
                }
            }
            data[47] = Brightness;
            data[48] = ArraySizeUsed;
            BitConverter.GetBytes(Signature).CopyTo(data, 49);
            BitConverter.GetBytes(Checksum).CopyTo(data, 51);
            data[53] = TargetZone;
            data[54] = SystemState;
            data[55] = AnimationThemeIndex;
            data[56] = AnimationSpeed;
            data[57] = AnimationDirection;
            data[58] = SetARGBGen1Num;
            data[59] = ShiftIndex;
            data[60] = SubZone;
            return data;
        }
    }
}
