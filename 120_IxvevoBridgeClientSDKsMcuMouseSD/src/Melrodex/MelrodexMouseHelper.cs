using System;
using Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Common;
using Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Common.Enums;
using Logging = Ixvevo.Bridge.Logging;

namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Melrodex
{
    /// <summary>
    /// Builds the IoCMD packets of the Melrodex mouse and parses its replies.
    /// </summary>
    public class MelrodexMouseHelper : IMouseSDKHelper
    {
        private static Logging.OmenEventSource logger = Logging.OmenEventSource.Log;

        /// <summary>
        /// Level table last read by GetDpiLevelInfo; SetDPIIndicator writes it back with the new flag.
        /// </summary>
        private DPILevelDetail _dpiLevelDetail = new DPILevelDetail();

        public string GetVendorName()
        {
            return VendorEnum.Melrodex.ToString();
        }

        /// <summary>
        /// Write command 0x01 index 0x01: profile number (fixed 1), report rate, DPI level and
        /// lift cut-off level.
        /// </summary>
        public unsafe IoCMD SetDeviceInfo(DeviceInfo deviceInfo)
        {
            IoCMD cmd = new IoCMD();
            cmd.IoCommand.Command = 0x01;
            cmd.IoCommand.Index = 0x01;
            cmd.IoCommand.BLength_low = 0x04;

            fixed (byte* p = cmd.IoCommand.InfoBytes)
            {
                p[0] = 0x01; // P_NO
                p[1] = deviceInfo._reportRateLv;
                p[2] = deviceInfo._dPILv;
                p[3] = deviceInfo._liftCutOffLv;
            }
            return cmd;
        }

        /// <summary>
        /// Write command 0x01 index 0x03, same layout as the DPI reply: flag, level count, then
        /// twelve 16-bit levels, low byte first.
        /// </summary>
        public unsafe IoCMD SetDPIIndicator(bool isEnable)
        {
            IoCMD cmd = new IoCMD();
            cmd.IoCommand.Command = 0x01;
            cmd.IoCommand.Index = 0x03;
            cmd.IoCommand.BLength_low = 0x1A;

            DPILevelDetail d = _dpiLevelDetail;
            int[] levels = { d.Lv1__Value, d.Lv2__Value, d.Lv3__Value, d.Lv4__Value, d.Lv5__Value, d.Lv6__Value,
                             d.Lv7__Value, d.Lv8__Value, d.Lv9__Value, d.Lv10_Value, d.Lv11_Value, d.Lv12_Value };
            fixed (byte* p = cmd.IoCommand.InfoBytes)
            {
                if (isEnable)
                {
                    p[0] = 0x01;
                }
                p[1] = (byte)d.LvCount;
                for (int i = 0; i < levels.Length; i++)
                {
                    p[2 + i * 2] = (byte)(levels[i] & 0xFF);
                    p[3 + i * 2] = (byte)(levels[i] >> 8);
                }
            }
            return cmd;
        }

        /// <summary>
        /// Sends the 21 bytes of LightingSetting.GetBytes to the given zone.
        /// </summary>
        public IoCMD SetLightingEffect(LightingSetting data, byte zone)
        {
            return SetLightingEffect(data.GetBytes(), zone);
        }

        /// <summary>
        /// Command 0x03 with the zone in Index. Input shorter than 20 bytes is logged and an empty
        /// payload is returned.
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
                    for (int i = 0; i < data.Length && i < 60; i++)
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
        /// Command 0x0A with the 0xAC 0x53 store pattern.
        /// </summary>
        public unsafe IoCMD StoreToFlash()
        {
            IoCMD cmd = new IoCMD();
            cmd.IoCommand.Command = 0x0A;
            cmd.IoCommand.BLength_low = 0x02;

            fixed (byte* p = cmd.IoCommand.InfoBytes)
            {
                p[0] = 0xAC;
                p[1] = 0x53;
            }
            return cmd;
        }

        /// <summary>
        /// Command 0x10 index 0x08 followed by the restore key sequence.
        /// </summary>
        public unsafe IoCMD RestoreDefaultSetting()
        {
            IoCMD cmd = new IoCMD();
            cmd.IoCommand.Command = 0x10;
            cmd.IoCommand.Index = 0x08;
            cmd.IoCommand.BLength_low = 0x04;

            fixed (byte* p = cmd.IoCommand.InfoBytes)
            {
                p[0] = 0x94;
                p[1] = 0x10;
                p[2] = 0x98;
                p[3] = 0x27;
            }
            return cmd;
        }

        /// <summary>
        /// Bytes 11 to 15 of the reply: logo effect, wheel effect, report rate, DPI level, lift
        /// cut-off level. A short reply is logged and a default DeviceInfo is returned.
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
        /// Indicator flag at byte 4, level count at byte 5, then twelve 16-bit levels, low byte
        /// first, from byte 6 to byte 29.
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
                _dpiLevelDetail = dataInfo;
            }
            catch (Exception)
            {
                logger.Write(McuMouseErrors.ErrorMessages[McuMouseErrors.CommandTranslateFail]);
            }
            return dataInfo;
        }
    }
}
