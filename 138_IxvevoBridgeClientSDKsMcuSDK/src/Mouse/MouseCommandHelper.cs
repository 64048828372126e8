/*
 * Builds the IoCMD request packets for a mouse controller and decodes the byte arrays it returns.
 * Three query builders have a same-named overload taking byte[]: the caller executes the command
 * through BasicIO, reads the reply and passes it in, and the parsers read fields from offset 4
 * onward. The DPI and macro-flag setters reuse the matching query's index with command 0x01, while
 * lighting uses command 0x03 with the zone as index. Only GetMacroData drives the IO itself,
 * issuing a length query and then chunked reads in order.
 */
using System;
using System.Collections.Generic;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Macro;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Const;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Enum;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Provider;
using Ixvevo.Bridge.Logging;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse
{

    public partial class MouseCommandHelper : IMouseSDKHelper
    {
        public string McuIoMutexString { get; } = "MelrodexOmenReactorIoMutex";
        Common.BasicIO _ioObj;
        /// <summary>
        /// Created on first access with no locking, so the same BasicIO_64 instance serves every
        /// later call on this helper.
        /// </summary>
        public Common.BasicIO IO
        {
            get
            {
                if (_ioObj == null)
                {
                    _ioObj = new BasicIO_64();
                }
                return _ioObj;
            }
        }
        static OmenEventSource logger = OmenEventSource.Log;


        /// <summary>
        /// Query 0x80 at index 1, asking for 12 bytes; GetDeviceInfo(byte[]) decodes the reply.
        /// </summary>
        public IoCMD GetDeviceInfo()
        {
            IoCMD cmd = new IoCMD();
            cmd.IoCommand.Command = 0x80;
            cmd.IoCommand.Index = 0x01;
            cmd.IoCommand.BLength_low = 0x0C;

            return cmd;
        }

        /// <summary>
        /// Only bytes 11 to 15 are read. If the array is shorter, the exception fires inside the
        /// object initializer before the assignment, so the plain default instance with its default
        /// DPI table is returned and the failure is only logged.
        /// </summary>
        public DeviceInfo GetDeviceInfo(byte[] data)
        {
            DeviceInfo mouseInfo = new DeviceInfo();
            try
            {
                mouseInfo = new DeviceInfo()
                {
                    _logoEffect = data[11],
                    _wheelEffect = data[12],
                    _reportRateLv = data[13],
                    _dPILv = data[14],
                    _liftCutOffLv = data[15]
                };
            }
            catch (Exception)
            {
                logger.Write(McuMouseErrors.ErrorMessages[McuMouseErrors.CommandTranslateFail]);
            }
            return mouseInfo;
        }

        /// <summary>
        /// Reads 26 bytes: the indicator flag, the level count and the 24-byte DPI table.
        /// </summary>
        public IoCMD GetDpiLevelInfo()
        {
            IoCMD cmd = new IoCMD();
            cmd.IoCommand.Command = 0x80;
            cmd.IoCommand.Index = 0x03;
            cmd.IoCommand.BLength_low = 0x1A;
            return cmd;
        }

        /// <summary>
        /// Each level combines two bytes little-endian; for example, data[6] = 0x1C and data[7] =
        /// 0x01 give 0x11C = 284. A short array stops at the first missing index, leaving that
        /// field and all later ones at 0, and the partial result is returned.
        /// </summary>
        public DPILevelDetail GetDpiLevelInfo(byte[] data)
        {
            DPILevelDetail dataInfo = new DPILevelDetail();

            try
            {
                if (data[4] == 0x01)
                {
                    dataInfo.DpiIndicatorEnable = true;
                }

                dataInfo.LvCount = data[5];
                dataInfo.Lv1__Value = ((data[7] << 8) | data[6]);
                dataInfo.Lv2__Value = ((data[9] << 8) | data[8]);
                dataInfo.Lv3__Value = ((data[11] << 8) | data[10]);
                dataInfo.Lv4__Value = ((data[13] << 8) | data[12]);
                dataInfo.Lv5__Value = ((data[15] << 8) | data[14]);
                dataInfo.Lv6__Value = ((data[17] << 8) | data[16]);
                dataInfo.Lv7__Value = ((data[19] << 8) | data[18]);
                dataInfo.Lv8__Value = ((data[21] << 8) | data[20]);
                dataInfo.Lv9__Value = ((data[23] << 8) | data[22]);
                dataInfo.Lv10_Value = ((data[25] << 8) | data[24]);
                dataInfo.Lv11_Value = ((data[27] << 8) | data[26]);
                dataInfo.Lv12_Value = ((data[29] << 8) | data[28]);
            }
            catch (Exception )
            {
                logger.Write(McuMouseErrors.ErrorMessages[McuMouseErrors.CommandTranslateFail]);
            }

            return dataInfo;
        }

        public IoCMD GetMultiBtn()
        {
            IoCMD cmd = new IoCMD();
            cmd.IoCommand.Command = 0x80;
            cmd.IoCommand.Index = 0x04;
            cmd.IoCommand.BLength_low = 0x01;
            return cmd;
        }

        /// <summary>
        /// There is no length check here, so an array shorter than five bytes throws to the caller.
        /// </summary>
        public byte GetMultiBtn(byte[] data)
        {
            return data[4];
        }

        /// <summary>
        /// Writes the same 26-byte layout that GetDpiLevelInfo reads: the flag, the level count,
        /// then the table bytes copied in order from DeviceInfo.DpiTable. The flag byte is written
        /// only when enabling.
        /// </summary>
        public unsafe IoCMD SetDPIIndicator(bool isEnable, DeviceInfo deviceInfo)
        {
            IoCMD cmd = new IoCMD();
            cmd.IoCommand.Command = 0x01;
            cmd.IoCommand.Index = 0x03;
            cmd.IoCommand.BLength_low = 0x1A;

            fixed (byte* p = cmd.IoCommand.InfoBytes)
            {
                if (isEnable)
                {
                    p[0] = 0x01;
                }
                p[1] = deviceInfo.DpiSupportLevels;
                for (int i = 0; i < 24; i++)
                {
                    p[i + 2] = deviceInfo.DpiTable[i];
                }
            }

            return cmd;
        }

        /// <summary>
        /// Index is not set, the two length bytes carry fixed values, and no payload is written.
        /// </summary>
        public IoCMD SetSWEnable()
        {
            IoCMD cmd = new IoCMD();
            cmd.IoCommand.Command = 0x80;
            cmd.IoCommand.BLength_low = 0xA5;
            cmd.IoCommand.BLength_high = 0x5A;

            return cmd;
        }

        /// <summary>
        /// Input shorter than 20 bytes logs CommandWrongLength and returns the header with no
        /// payload. Otherwise every byte of data is copied, and LightingSetting.GetBytes yields
        /// exactly 20 bytes to match the declared length.
        /// </summary>
        public unsafe IoCMD SetLightingEffect(byte[] data, byte zone)
        {
            IoCMD cmd = new IoCMD();
            cmd.IoCommand.Command = 0x03;
            cmd.IoCommand.Index = zone;
            cmd.IoCommand.BLength_low = 0x14;

            try
            {
                if (data.Length < 20)
                {
                    logger.Write(McuMouseErrors.ErrorMessages[McuMouseErrors.CommandWrongLength]);
                    return cmd;
                }

                fixed (byte* p = cmd.IoCommand.InfoBytes)
                {
                    for (int i = 0; i < data.Length; i++)
                    {
                        p[i] = data[i];
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Write(McuMouseErrors.ErrorMessages[McuMouseErrors.WriteCommandFail]);
                logger.Write(ex.ToString());
            }

            return cmd;
        }

        /// <summary>
        /// Queries index 5 for a one-byte flag, the same index that SetMacroEnableFlag writes.
        /// </summary>
        public IoCMD GetMarcoEnableFlag()
        {
            IoCMD cmd = new IoCMD();
            cmd.IoCommand.Command = 0x80;
            cmd.IoCommand.Index = 0x05;
            cmd.IoCommand.BLength_low = 0x01;
            return cmd;
        }

        /// <summary>
        /// Byte 0 is set to 1 only when enabling; disabling sends the packet without touching the
        /// payload.
        /// </summary>
        public unsafe IoCMD SetMacroEnableFlag(bool isEnable)
        {
            IoCMD cmd = new IoCMD();
            cmd.IoCommand.Command = 0x01;
            cmd.IoCommand.Index = 0x05;
            cmd.IoCommand.BLength_low = 0x01;

            if (isEnable)
            {
                fixed (byte* p = cmd.IoCommand.InfoBytes)
                {
                    p[0] = 0x01;
                }
            }
            return cmd;
        }

        /// <summary>
        /// A null argument yields an empty list. Otherwise the macro's batch commands come first
        /// and the command built from the macro's type is appended last, so a caller sending the
        /// list in order writes the data before that final command.
        /// </summary>
        public List<IoCMD> SetMacroBatchData(object macroKeyData)
        {
            List<IoCMD> LoadData = new List<IoCMD>();

            if (macroKeyData != null)
            {
                MacrokeyData Md = macroKeyData as MacrokeyData;
                LoadData = MacroCommandHelper.GetMacroBatchCMD(Md);
                LoadData.Add(StoreMacroToFlash((byte)Md.Type));
            }

            return LoadData;
        }

        /// <summary>
        /// Reads one macro in two phases: a length query, then one read command per chunk, each
        /// executed and its reply read before the next command. If the length query fails,
        /// totalLength stays 0 and an empty array is returned.
        /// </summary>
        public async Task<byte[]> GetMacroData(byte macroIndex, int iHandler)
        {
            //Get Key Length
            MacroKeyType macroType = (MacroKeyType)macroIndex;
            int totalLength = 0;

            IoCMD cmd = MacroCommandHelper.GetMacroLengthCMD(macroType);

            if (await IO.ExecuteCommand(iHandler, cmd, false))
            {
                var readValue = await IO.ReadMCUData(iHandler);
                totalLength = MacroCommandHelper.GetMacroLengthResult(readValue);
            }

            List<IoCMD> MacroBatchData = new List<IoCMD>();
            MacroCommandHelper.GetMacroCMD(macroType, totalLength, ref MacroBatchData);
            byte[] ReadMacroKeyData = new byte[totalLength];
            for (int i = 0; i < MacroBatchData.Count; i++)
            {
                IoCMD readMacroCMD = MacroBatchData[i];
                await IO.ExecuteCommand(iHandler, readMacroCMD, false);
                byte[] value = await IO.ReadMCUData(iHandler);
                // Each reply's data starts at offset 4 and lands at i * 60, and the last chunk is
                // trimmed. For 130 bytes with 64-byte replies over three reads, the copies are 60,
                // 60 and 10 bytes.
                int copyLength = Math.Min(value.Length - 4, ReadMacroKeyData.Length - i * 60);
                if (copyLength > 0)
                {
                    Array.Copy(value, 4, ReadMacroKeyData, i * 60, copyLength);
                }
            }
            return ReadMacroKeyData;
        }
    }
}
