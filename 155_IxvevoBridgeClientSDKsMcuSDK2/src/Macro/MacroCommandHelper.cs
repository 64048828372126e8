/*
 * Turns a MacrokeyData into the raw packets that write a macro to the device, and builds the
 * packet that asks for a stored macro's length and decodes the reply. GetMacroBatchCMD serializes
 * the macro, patches its first byte, rejects oversize data and adjusts the loop count. It then
 * appends one length packet followed by the data split into 60-byte packets, in that order. Every
 * packet comes from the shared static IOInfo, and for mouse macro types 128 is subtracted from the
 * type before it is written as a byte.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Const;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using Ixvevo.Bridge.Logging;
using System;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro
{
    public class MacroCommandHelper
    {
        private static OmenEventSource logger = OmenEventSource.Log;
        private static IO IOInfo = new IO64();

        public static IoObject GetMacroBatchCMD(MacrokeyData data)
        {
            // Convert action into bytes
            byte[] actionDataBytes = data.ToByteArrayForMCU();
            // Convert.ToByte throws OverflowException if the adjusted type falls outside 0..255.
            actionDataBytes[0] = data.Type.IsMouseMarco() ? Convert.ToByte(data.Type - 128) : Convert.ToByte(data.Type - 1); // First byte should be count of bytes actually
            int nFileByteCount = actionDataBytes.Length;
            // Oversize data yields null and no packets, so callers must check the result before
            // sending.
            if (nFileByteCount > Constants.MAX_DATA_LIMIT)
            {
                logger.Info("MelrodexMacroHelper:: macro data length is more than maximum length : 2503");
                return null;
            }
            else if (data.Type.IsMouseMarco())
            {
                // An empty mouse macro is sent as three zero bytes with no looping, but
                // nFileByteCount was taken before this replacement, so the length packet still
                // carries the serialized array's length.
                if (data.KeyCollection.Count == 0)
                {
                    actionDataBytes = new byte[] { 0, 0, 0 };
                    data.NumberOfLoop = 0;
                }
                else
                {
                    // This changes the caller's object: each call on the same non-empty mouse
                    // macro lowers NumberOfLoop by one more.
                    data.NumberOfLoop -= 1;
                }
            }

            IoObject result = new IoObject();
            // 1.Set Macro Length
            SetMacroLengthCMD(data, ref result, nFileByteCount);

            // 2.Loop Set Macro Cmd
            SetMacroCMD(data, ref result, actionDataBytes);

            return result;
        }

        /// <summary>
        /// Bytes 5 and 6 hold the data length and bytes 7 and 8 the loop count, each low byte
        /// first; a length of 300 with 999 loops gives 44, 1, 231, 3.
        /// </summary>
        private static void SetMacroLengthCMD(MacrokeyData data, ref IoObject result, int dataLength)
        {
            IoCommand command = IOInfo.GetIoCommand();
            command.Raw[1] = 0x02;
            command.Raw[2] = data.Type.IsMouseMarco() ? Convert.ToByte(data.Type - 128) : Convert.ToByte(data.Type);
            command.Raw[3] = 0x04;
            int nCount1 = dataLength % 256;
            int nCount2 = dataLength / 256;
            // The loop count is clamped to 0..999 and forced to 0 when there is no data.
            int nLoopCount = data.NumberOfLoop;
            if (nLoopCount < 0)
                nLoopCount = 0;
            else if (nLoopCount > 999)
                nLoopCount = 999;
            if (dataLength == 0)
                nLoopCount = 0;
            command.Raw[5] = (byte)nCount1;
            command.Raw[6] = (byte)nCount2;
            command.Raw[7] = (byte)(nLoopCount % 256);
            command.Raw[8] = (byte)(nLoopCount / 256);

            result.CommandList.Add(command);
        }

        /// <summary>
        /// Copies the data in 60-byte slices to byte 5 of each packet; 130 bytes give ctns 2 and
        /// slices of 60, 60 and 10, while exactly 120 bytes also give three packets, the last
        /// carrying 0 bytes.
        /// </summary>
        private static void SetMacroCMD(MacrokeyData data, ref IoObject result, byte[] actionDataBytes)
        {
            int nFileByteCount = actionDataBytes.Length;
            byte cmd = data.Type.IsMouseMarco() ? Convert.ToByte((0x40 + (byte)data.Type) - 128) : Convert.ToByte(0x40 + (byte)data.Type);
            int ctns = nFileByteCount / 60;
            for (int i = 0; i <= ctns; ++i)
            {
                IoCommand command = IOInfo.GetIoCommand();
                command.Raw[1] = 0x02;
                command.Raw[2] = cmd;

                int offset = 60 * i;
                int count = offset + 60 > nFileByteCount ? nFileByteCount - (60 * i) : 60;
                Array.Copy(actionDataBytes, offset, command.Raw, 5, count);

                // Byte 3 packs the slice length into its low six bits and the low two bits of the
                // packet index into its top two, with the rest of the index in byte 4; packet 5
                // with 10 bytes gives byte 3 = 0x4A and byte 4 = 1.
                byte actNumCounter = Convert.ToByte(i >> 2);
                byte tmpByte = (byte)(i << 6);
                tmpByte |= (byte)count;

                command.Raw[3] = tmpByte;
                command.Raw[4] = actNumCounter;
                result.CommandList.Add(command);
            }
        }

        // For reading batchCMD
        public static IoObject GetMacroLengthCMD(MacroKeyType target)
        {
            // Byte 1 is 0x82 here where the write packets use 0x02, and byte 2 carries the same
            // type code as the length packet.
            IoCommand command = IOInfo.GetIoCommand();
            command.Raw[1] = 0x82;
            command.Raw[2] = target.IsMouseMarco() ? Convert.ToByte(target - 128) : Convert.ToByte(target);
            command.Raw[3] = 0x04;
            IoObject result = new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    command,
                }
            };
            return result;
        }

        // For reading batchCMD
        public static int GetMacroLengthResult(byte[] data)
        {
            // The length is read low byte first from bytes 4 and 5, so 0x2C then 0x01 gives 300;
            // data needs at least six bytes.
            byte t_dataLengthHighByte = data[5];
            byte t_dataLengthLowByte = data[4];
            return (t_dataLengthHighByte << 8) + t_dataLengthLowByte;
        }

        public static IoObject GetMacroCMD(MacroKeyType type, int toalLength)
        {
            // not need now!
            return null;
        }
    }
}
