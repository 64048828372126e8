/*
 * Builds the raw packet list that writes a macro binding to the device, choosing the layout from
 * the runtime class name of the object passed in. Plain macros take two steps: one length packet
 * with loop count and repeat option, then the serialized data in 60-byte packets indexed by byte
 * 3. Media, sniper, app-text, rebind and angle-snapping bindings each produce exactly two packets:
 * a header laid out like the length packet with length 8, and one data packet whose payload starts
 * with the type code, two 1 bytes, a kind byte and up to two value bytes, low byte first. It also
 * builds the length query packet and decodes its reply, taking every packet from the shared static
 * IOInfo.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using Ixvevo.Bridge.Logging;
using System;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro
{
    public class MacroCommandHelperV2
    {
        private static OmenEventSource logger = OmenEventSource.Log;
        private static IO IOInfo = new IO64();

        /// <summary>
        /// Matching is on the class name alone, so a subclass of a listed type falls to the default
        /// branch, and anything that is not a MacrokeyData reaches it as null through the as cast.
        /// </summary>
        public static IoObject GetMacroBatchCMD(object data)
        {
            var result = new IoObject();
            var dataType = data.GetType().Name;
            switch (dataType)
            {
                case "SniperData":
                    GetSniperMacroBatch(data as SniperData, ref result);
                    break;

                case "AppTextData":
                    GetAppTextMacroBatch(data as AppTextData, ref result);
                    break;

                case "ReKeyData":
                    GetReKeyMacroBatch(data as ReKeyData, ref result);
                    break;

                case "MediaKeyData":
                    GetMediaMacroBatch(data as MediaKeyData, ref result);
                    break;

                case "AngleSnappingData":
                    GetAngleSnappingMacroBatch(data as AngleSnappingData, ref result);
                    break;
                default:
                    GetDefaultMacroBatch(data as MacrokeyData, ref result);
                    break;
            }
            return result;
        }

        private static void GetDefaultMacroBatch(MacrokeyData data, ref IoObject result)
        {
            // Convert action into bytes
            byte[] actionDataBytes = data.ToByteArrayForMCU();
            // The first serialized byte is overwritten with the type code, less 128 for mouse
            // types.
            actionDataBytes[0] = data.Type.IsMouseMarco() ? Convert.ToByte(data.Type - 128) : Convert.ToByte(data.Type); // First byte should be count of bytes actually
            int nFileByteCount = actionDataBytes.Length;

            data.CountActNumber();
            // With no keys the data is replaced by the default array and looping is turned off;
            // nFileByteCount was taken before, so the length packet still reports the serialized
            // array's length.
            if (data.KeyCollection.Count == 0)
            {
                actionDataBytes = data.ToDefaultByteArrayForMCU();
                data.NumberOfLoop = 0;
            }

            // 1.Set Macro Length
            SetMacroLengthCMD(data, ref result, nFileByteCount);

            // 2.Loop Set Macro Cmd
            SetMacroCMD(data, ref result, actionDataBytes);
        }

        /// <summary>
        /// Bytes 5 to 8 hold length and loop count, low byte first, byte 9 the repeat option, and
        /// byte 3 is 0x05.
        /// </summary>
        private static void SetMacroLengthCMD(MacrokeyData data, ref IoObject result, int dataLength)
        {
            IoCommand command = IOInfo.GetIoCommand();
            command.Raw[1] = 0x02;
            command.Raw[2] = data.Type.IsMouseMarco() ? Convert.ToByte(data.Type - 128) : Convert.ToByte(data.Type);
            command.Raw[3] = 0x05;
            int nCount1 = dataLength % 256;
            int nCount2 = dataLength / 256;
            int nLoopCount = data.NumberOfLoop;

            // Convert.ToInt16 throws outside the Int16 range, and the later byte cast keeps only
            // the low eight bits.
            int repeatOptions = Convert.ToInt16(data.RepeatOption);
            // Loops are clamped to 0..999, so 1500 becomes 999 and is written as 231 and 3.
            if (nLoopCount < 0)
            {
                nLoopCount = 0;
            }
            else if (nLoopCount > 999)
            {
                nLoopCount = 999;
            }

            if (dataLength == 0)
            {
                nLoopCount = 0;
            }

            command.Raw[5] = (byte)nCount1;
            command.Raw[6] = (byte)nCount2;
            command.Raw[7] = (byte)(nLoopCount % 256);
            command.Raw[8] = (byte)(nLoopCount / 256);
            command.Raw[9] = (byte)repeatOptions;

            result.CommandList.Add(command);
        }

        private static void SetMacroCMD(MacrokeyData data, ref IoObject result, byte[] actionDataBytes)
        {
            int nFileByteCount = actionDataBytes.Length;
            // The data command is 0x40 plus the type code, after subtracting 128 for mouse types.
            byte cmd = data.Type.IsMouseMarco() ? Convert.ToByte((0x40 + (byte)data.Type) - 128) : Convert.ToByte(0x40 + (byte)data.Type);
            // Byte 3 is the plain packet index, so 130 bytes give packets 0, 1 and 2 with 60, 60
            // and 10 data bytes; Convert.ToByte throws once the index passes 255, that is from
            // 15,360 bytes.
            int ctns = nFileByteCount / 60;

            for (int i = 0; i <= ctns; ++i)
            {
                IoCommand command = IOInfo.GetIoCommand();
                command.Raw[1] = 0x02;
                command.Raw[2] = cmd;
                command.Raw[3] = Convert.ToByte(i);

                int offset = 60 * i;
                int count = offset + 60 > nFileByteCount ? nFileByteCount - (60 * i) : 60;
                Array.Copy(actionDataBytes, offset, command.Raw, 5, count);
                result.CommandList.Add(command);
            }
        }

        /// <summary>
        /// Sends the media define table as a 16-bit value after kind byte 0xC5; bits above the low
        /// 16 are dropped.
        /// </summary>
        private static void GetMediaMacroBatch(MediaKeyData data, ref IoObject result)
        {
            byte cmd = data.Type.IsMouseMarco() ? Convert.ToByte(data.Type - 128) : Convert.ToByte(data.Type);

            // The header sets byte 3 to 5 and the length byte 5 to 8; no loop or repeat bytes are
            // written for media keys.
            IoCommand Command0 = IOInfo.GetIoCommand();
            Command0.Raw[1] = 0x02;
            Command0.Raw[2] = cmd;
            Command0.Raw[3] = 5;

            Command0.Raw[5] = 8;

            IoCommand Command1 = IOInfo.GetIoCommand();
            Command1.Raw[1] = 0x02;
            // Byte 3, the packet index, is not written, so the data packet carries whatever
            // GetIoCommand returned there.
            Command1.Raw[2] = Convert.ToByte((0x40 + cmd));
            Command1.Raw[5] = cmd;
            Command1.Raw[6] = 01;
            Command1.Raw[7] = 01;
            Command1.Raw[8] = 0xC5;
            Command1.Raw[9] = Convert.ToByte(((UInt32)data.MediaDefineTable & 0xff));
            Command1.Raw[10] = Convert.ToByte((((UInt32)data.MediaDefineTable >> 8) & 0xff));

            result.CommandList.Add(Command0);
            result.CommandList.Add(Command1);
        }

        private static void GetSniperMacroBatch(SniperData data, ref IoObject result)
        {
            byte cmd = data.Type.IsMouseMarco() ? Convert.ToByte(data.Type - 128) : Convert.ToByte(data.Type);

            IoCommand Command0 = IOInfo.GetIoCommand();
            Command0.Raw[1] = 0x02;
            Command0.Raw[2] = cmd;
            Command0.Raw[3] = 5;

            Command0.Raw[5] = 8;
            // Only the sniper and angle-snapping headers also carry the repeat option in byte 9.
            Command0.Raw[9] = Convert.ToByte(data.RepeatOption);

            IoCommand Command1 = IOInfo.GetIoCommand();
            Command1.Raw[1] = 0x02;
            Command1.Raw[2] = Convert.ToByte(0x40 + cmd);

            // DPI is sent in units of 50: 1600 gives 32, written as 32 and 0; 12800 gives 256,
            // written as 0 and 1.
            var dpiValue = data.DPINum / 50;
            Command1.Raw[5] = cmd;
            Command1.Raw[6] = 01;
            Command1.Raw[7] = 01;
            Command1.Raw[8] = 0xD5;
            Command1.Raw[9] = Convert.ToByte(dpiValue & 0xff);
            Command1.Raw[10] = Convert.ToByte((dpiValue >> 8) & 0xff);

            result.CommandList.Add(Command0);
            result.CommandList.Add(Command1);
        }

        private static void GetAppTextMacroBatch(AppTextData data, ref IoObject result)
        {
            byte cmd = data.Type.IsMouseMarco() ? Convert.ToByte(data.Type - 128) : Convert.ToByte(data.Type);

            IoCommand Command0 = IOInfo.GetIoCommand();
            Command0.Raw[1] = 0x02;
            Command0.Raw[2] = cmd;
            Command0.Raw[3] = 5;

            Command0.Raw[5] = 8;

            IoCommand Command1 = IOInfo.GetIoCommand();
            Command1.Raw[1] = 0x02;
            Command1.Raw[2] = Convert.ToByte(0x40 + cmd);
            Command1.Raw[5] = cmd;
            Command1.Raw[6] = 01;
            Command1.Raw[7] = 01;
            // App-text bindings send only the kind byte 0xA5, with no value bytes.
            Command1.Raw[8] = 0xA5;
            result.CommandList.Add(Command0);
            result.CommandList.Add(Command1);
        }

        private static void GetReKeyMacroBatch(ReKeyData data, ref IoObject result)
        {
            byte cmd = data.Type.IsMouseMarco() ? Convert.ToByte(data.Type - 128) : Convert.ToByte(data.Type);

            IoCommand Command0 = IOInfo.GetIoCommand();
            Command0.Raw[1] = 0x02;
            Command0.Raw[2] = cmd;
            Command0.Raw[3] = 5;
            Command0.Raw[5] = 8;

            IoCommand Command1 = IOInfo.GetIoCommand();
            Command1.Raw[1] = 0x02;
            Command1.Raw[2] = Convert.ToByte(0x40 + cmd);

            // A zero define table means the value comes from KeyToUSBHelper converting the
            // recorded KeyInfo; it goes out as a single byte at byte 10 after kind 0x75 with byte
            // 9 zero. Otherwise the table itself goes out as a 16-bit value, low byte first, after
            // kind 0x25.
            var MDefineTable = data.MDefineTable == 0 ? KeyToUSBHelper.ExchangeVirtualKeyCodeToUSBKeyboard(data.KeyInfo) : Convert.ToUInt32(data.MDefineTable);
            Command1.Raw[5] = cmd;
            Command1.Raw[6] = 01;
            Command1.Raw[7] = 01;
            if (data.MDefineTable == 0)
            {
                Command1.Raw[8] = 0x75;
                Command1.Raw[9] = Convert.ToByte(0x00);
                Command1.Raw[10] = Convert.ToByte(MDefineTable & 0xff);
            }
            else
            {
                Command1.Raw[8] = 0x25;
                Command1.Raw[9] = Convert.ToByte(MDefineTable & 0xff);
                Command1.Raw[10] = Convert.ToByte((MDefineTable >> 8) & 0xff);
            }
            result.CommandList.Add(Command0);
            result.CommandList.Add(Command1);
        }

        private static void GetAngleSnappingMacroBatch(AngleSnappingData data, ref IoObject result)
        {
            byte cmd = data.Type.IsMouseMarco() ? Convert.ToByte(data.Type - 128) : Convert.ToByte(data.Type);

            IoCommand Command0 = IOInfo.GetIoCommand();
            Command0.Raw[1] = 0x02;
            Command0.Raw[2] = cmd;
            Command0.Raw[3] = 5;

            Command0.Raw[5] = 8;
            Command0.Raw[9] = Convert.ToByte(data.RepeatOption);

            IoCommand Command1 = IOInfo.GetIoCommand();
            Command1.Raw[1] = 0x02;
            Command1.Raw[2] = Convert.ToByte(0x40 + cmd);
            Command1.Raw[5] = cmd;
            Command1.Raw[6] = 01;
            Command1.Raw[7] = 01;
            Command1.Raw[8] = 0xE5;
            // The snapping level fills byte 9 alone; byte 10 is not written.
            Command1.Raw[9] = Convert.ToByte((byte)(data.AngleSnappingLv) & 0xff);

            result.CommandList.Add(Command0);
            result.CommandList.Add(Command1);
        }

        // For reading batchCMD
        public static IoObject GetMacroLengthCMD(MacroKeyType target)
        {
            // Reads use 0x82 in byte 1 where every write packet here uses 0x02.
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
