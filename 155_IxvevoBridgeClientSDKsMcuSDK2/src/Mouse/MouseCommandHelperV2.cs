/*
 * Builds fixed-layout command buffers for a mouse MCU and decodes the byte replies and event
 * reports it sends back. Each builder takes an IoCommand from the shared IOInfo, writes a
 * four-byte header into Raw[1..4], then writes any payload from Raw[5], and wraps the single
 * command in an IoObject. Raw[0] is left as GetIoCommand returned it. The Get… builders put 0x80
 * in Raw[1], and the matching Set or Register builders put 0x01 with the same Raw[2]. Reply
 * parsers read the payload from data[4], and AutoConvertReport reads event reports from data[7].
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Const;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data;
using DeviceInfo = Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data.DeviceInfo;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Logging;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;
using DPILv = Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum.DPILv;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse
{
    public class MouseCommandHelperV2 : IMouseSDKHelper
    {
        /// <summary>
        /// Shared by every instance. Used to record decode and copy failures instead of throwing
        /// them to the caller.
        /// </summary>
        private static OmenEventSource logger = OmenEventSource.Log;

        /// <summary>
        /// One static IO64 shared by all instances. Every builder draws its command buffer from it,
        /// so the buffer size and any initial contents come from that class.
        /// </summary>
        private static IO IOInfo = new IO64();

        public IoObject GetDeviceInfo()
        {
            var Cmd1 = IOInfo.GetIoCommand();

            Cmd1.Raw[1] = 0x80;
            Cmd1.Raw[2] = 0x01;
            Cmd1.Raw[3] = 0x0c;
            Cmd1.Raw[4] = 0x00;

            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        /// <summary>
        /// Returns null for a null array, or when data[4] and data[5] hold the marker pair 0xEC
        /// 0xFA. The four firmware bytes are stored reversed, so data[4..7] = 01 02 03 04 becomes {
        /// 04, 03, 02, 01 }. The dongle versions keep wire order.
        /// </summary>
        public DeviceInfo GetDeviceInfo(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            if ((data[4] == 0xEC) && (data[5] == 0xFA))
            {
                return null;
            }

            // The object initializer is assigned only after every index read succeeds. A reply
            // shorter than 24 bytes therefore logs and returns this empty DeviceInfo, not a partly
            // filled one.
            var defaultResult = new DeviceInfo();
            try
            {
                defaultResult = new DeviceInfo()
                {
                    _firmwareVer = new byte[] { data[7], data[6], data[5], data[4] },
                    _deviceID = new byte[] { data[8], data[9] },
                    _profileNo = data[10],
                    _logoEffect = data[11],
                    _wheelEffect = data[12],
                    _reportRateLevel = data[13],
                    _resolutionLevel = data[14],
                    _liftCutOffLevel = data[15],
                    _dongo_USB_firmwareVer = new byte[] { data[16], data[17], data[18], data[19] },
                    _dongo_RF_firmwareVer = new byte[] { data[20], data[21], data[22], data[23] },
                };
            }
            catch (Exception)
            {
                logger.Write(McuMouseErrors.ErrorMessages[McuMouseErrors.CommandTranslateFail]);
            }

            return defaultResult;
        }

        public IoObject GetDpiLevelInfo()
        {
            var Cmd1 = IOInfo.GetIoCommand();

            Cmd1.Raw[1] = 0x80;
            Cmd1.Raw[2] = 0x03;
            Cmd1.Raw[3] = 0x1A;
            Cmd1.Raw[4] = 0x00;

            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        /// <summary>
        /// Reads an indicator flag, the supported level count, and twelve 16-bit DPI values, each
        /// low byte first. For example, data[6]=0x20 and data[7]=0x03 give 0x0320 = 800 for LV_01.
        /// </summary>
        public DPILevelDetail GetDpiLevelInfo(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            if ((data[4] == 0xEC) && (data[5] == 0xFA))
            {
                return null;
            }

            // Fields are set on this object one by one. If the array ends early, the levels
            // already set stay in the returned result after the failure is logged.
            var defaultResult = new DPILevelDetail();
            try
            {
                // Only exactly 0x01 enables the indicator. Any other value leaves the property at
                // its default.
                if (data[4] == 0x01)
                {
                    defaultResult.DpiIndicatorEnable = true;
                }

                defaultResult.DpiSupportLevels = data[5];

                defaultResult.SetDpiValue(DPILv.LV_01, data[7] << 8 | data[6]);
                defaultResult.SetDpiValue(DPILv.LV_02, data[9] << 8 | data[8]);
                defaultResult.SetDpiValue(DPILv.LV_03, data[11] << 8 | data[10]);
                defaultResult.SetDpiValue(DPILv.LV_04, data[13] << 8 | data[12]);
                defaultResult.SetDpiValue(DPILv.LV_05, data[15] << 8 | data[14]);
                defaultResult.SetDpiValue(DPILv.LV_06, data[17] << 8 | data[16]);
                defaultResult.SetDpiValue(DPILv.LV_07, data[19] << 8 | data[18]);
                defaultResult.SetDpiValue(DPILv.LV_08, data[21] << 8 | data[20]);
                defaultResult.SetDpiValue(DPILv.LV_09, data[23] << 8 | data[22]);
                defaultResult.SetDpiValue(DPILv.LV_10, data[25] << 8 | data[24]);
                defaultResult.SetDpiValue(DPILv.LV_11, data[27] << 8 | data[26]);
                defaultResult.SetDpiValue(DPILv.LV_12, data[29] << 8 | data[28]);
            }
            catch (Exception)
            {
                logger.Write(McuMouseErrors.ErrorMessages[McuMouseErrors.CommandTranslateFail]);
            }

            return defaultResult;
        }

        public IoObject GetMultiBtn()
        {
            var Cmd1 = IOInfo.GetIoCommand();

            Cmd1.Raw[1] = 0x80;
            Cmd1.Raw[2] = 0x04;
            Cmd1.Raw[3] = 0x00;
            Cmd1.Raw[4] = 0x00;

            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        /// <summary>
        /// Returns the first payload byte as it is. Unlike the other parsers, it does not test the
        /// 0xEC 0xFA marker pair.
        /// </summary>
        public byte GetMultiBtn(byte[] data)
        {
            return data[4];
        }

        /// <summary>
        /// Sends only the report rate, resolution and lift-off levels, in that order. The other
        /// DeviceInfo fields are not written.
        /// </summary>
        public IoObject SetDeviceInfo(DeviceInfo deviceInfo)
        {
            var Cmd1 = IOInfo.GetIoCommand();

            Cmd1.Raw[1] = 0x01;
            Cmd1.Raw[2] = 0x01;
            Cmd1.Raw[3] = 0x04;
            Cmd1.Raw[4] = 0x00;

            Cmd1.Raw[5] = 0x01; // P_NO
            Cmd1.Raw[6] = deviceInfo._reportRateLevel;
            Cmd1.Raw[7] = deviceInfo._resolutionLevel;
            Cmd1.Raw[8] = deviceInfo._liftCutOffLevel;

            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        /// <summary>
        /// Mirrors the layout GetDpiLevelInfo reads: indicator flag in Raw[5], level count in
        /// Raw[6], then DpiTable copied byte for byte from Raw[7].
        /// </summary>
        public IoObject SetDpiLevelInfo(DPILevelDetail dpiInfo)
        {
            var Cmd1 = IOInfo.GetIoCommand();

            Cmd1.Raw[1] = 0x01;
            Cmd1.Raw[2] = 0x03;
            Cmd1.Raw[3] = 0x1A;
            Cmd1.Raw[4] = 0x00;

            // When the indicator is disabled, Raw[5] is not written and keeps whatever
            // GetIoCommand left there.
            if (dpiInfo.DpiIndicatorEnable)
            {
                Cmd1.Raw[5] = 0x01;
            }

            Cmd1.Raw[6] = dpiInfo.DpiSupportLevels;

            int offset = 7;
            for (int i = 0; i < dpiInfo.DpiTable.Length; i++)
            {
                Cmd1.Raw[i + offset] = dpiInfo.DpiTable[i];
            }

            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        /// <summary>
        /// Has no payload. The fixed values in Raw[3] and Raw[4] are the whole command.
        /// </summary>
        public IoObject SetSWEnable()
        {
            var Cmd1 = IOInfo.GetIoCommand();

            Cmd1.Raw[1] = 0x80;
            Cmd1.Raw[2] = 0x00;
            Cmd1.Raw[3] = 0xA5;
            Cmd1.Raw[4] = 0x5A;

            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        /// <summary>
        /// The zone byte goes into the header's Raw[2]. Raw[10] and Raw[11] are not written. Five
        /// RGB triples follow from Raw[12] to Raw[26].
        /// </summary>
        public IoObject SetLightingEffect(LightingSetting data, byte zone)
        {
            var Cmd1 = IOInfo.GetIoCommand();
            Cmd1.Raw[1] = 0x03;
            Cmd1.Raw[2] = zone;
            Cmd1.Raw[3] = 0x14;
            Cmd1.Raw[4] = 0x00;

            Cmd1.Raw[5] = data.Effect;
            Cmd1.Raw[6] = data.ShowMode;
            Cmd1.Raw[7] = data.ColorNumber;
            Cmd1.Raw[8] = data.LedSpeed;
            Cmd1.Raw[9] = data.Brightness;

            Cmd1.Raw[12] = data.R0;
            Cmd1.Raw[13] = data.G0;
            Cmd1.Raw[14] = data.B0;
            Cmd1.Raw[15] = data.R1;
            Cmd1.Raw[16] = data.G1;
            Cmd1.Raw[17] = data.B1;
            Cmd1.Raw[18] = data.R2;
            Cmd1.Raw[19] = data.G2;
            Cmd1.Raw[20] = data.B2;
            Cmd1.Raw[21] = data.R3;
            Cmd1.Raw[22] = data.G3;
            Cmd1.Raw[23] = data.B3;
            Cmd1.Raw[24] = data.R4;
            Cmd1.Raw[25] = data.G4;
            Cmd1.Raw[26] = data.B4;

            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        /// <summary>
        /// Copies a caller-built payload in place of the LightingSetting fields, starting at
        /// Raw[5].
        /// </summary>
        public IoObject SetLightingEffect(byte[] data, byte zone)
        {
            var Cmd1 = IOInfo.GetIoCommand();
            Cmd1.Raw[1] = 0x03;
            Cmd1.Raw[2] = zone;
            Cmd1.Raw[3] = 0x14;
            Cmd1.Raw[4] = 0x00;
            try
            {
                // A payload shorter than 22 bytes is logged but still copied. The command is sent
                // with the remaining payload bytes as GetIoCommand left them.
                if (data.Length < 22)
                {
                    logger.Write(McuMouseErrors.ErrorMessages[McuMouseErrors.CommandWrongLength]);
                }
                // Array.Copy checks its bounds before copying. A null array, or one too long for
                // Raw, is caught below and the command is returned with only its header filled.
                Array.Copy(data, 0, Cmd1.Raw, 5, data.Length);
            }
            catch(Exception ex)
            {
                logger.Write(McuMouseErrors.ErrorMessages[McuMouseErrors.WriteCommandFail]);
                logger.Write(ex.ToString());
            }
            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        /// <summary>
        /// The zone selects which payload byte is set to 0x01. For example, zone 2 marks Raw[7].
        /// Several zones need separate commands, because each call marks only one.
        /// </summary>
        public IoObject RestartLighting(byte zone)
        {
            var Cmd1 = IOInfo.GetIoCommand();
            Cmd1.Raw[1] = 0x0b;
            Cmd1.Raw[2] = 0x00;
            Cmd1.Raw[3] = 0x00;
            Cmd1.Raw[4] = 0x00;

            Cmd1.Raw[5 + zone] = 0x01;
            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        /// <summary>
        /// Shares the four-byte payload with RestoreSettingsToDefault and RestoreAllMacroToDefault.
        /// The three commands differ only in Raw[2] (0x07 here).
        /// </summary>
        public IoObject RestoreLightingToDefault()
        {
            var Cmd1 = IOInfo.GetIoCommand();
            Cmd1.Raw[1] = 0x10;
            Cmd1.Raw[2] = 0x07;
            Cmd1.Raw[3] = 0x04;
            Cmd1.Raw[4] = 0x00;

            Cmd1.Raw[5] = 0x94;
            Cmd1.Raw[6] = 0x10;
            Cmd1.Raw[7] = 0x98;
            Cmd1.Raw[8] = 0x27;
            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        /// <summary>
        /// Carries the same two-byte payload as StoreMacroToFlash. StoreMacroToFlash differs in
        /// Raw[1] and puts the macro index in Raw[2].
        /// </summary>
        public IoObject StoreSettingsToFlash()
        {
            var Cmd1 = IOInfo.GetIoCommand();
            Cmd1.Raw[1] = 0x0A;
            Cmd1.Raw[2] = 0x00;
            Cmd1.Raw[3] = 0x02;
            Cmd1.Raw[4] = 0x00;

            Cmd1.Raw[5] = 0xAC;
            Cmd1.Raw[6] = 0x53;
            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        public IoObject RestoreSettingsToDefault()
        {
            var Cmd1 = IOInfo.GetIoCommand();
            Cmd1.Raw[1] = 0x10;
            Cmd1.Raw[2] = 0x08;
            Cmd1.Raw[3] = 0x04;
            Cmd1.Raw[4] = 0x00;

            Cmd1.Raw[5] = 0x94;
            Cmd1.Raw[6] = 0x10;
            Cmd1.Raw[7] = 0x98;
            Cmd1.Raw[8] = 0x27;
            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        public IoObject StoreMacroToFlash(byte macroIndex)
        {
            var Cmd1 = IOInfo.GetIoCommand();
            Cmd1.Raw[1] = 0x02;
            Cmd1.Raw[2] = macroIndex;
            Cmd1.Raw[3] = 0x02;
            Cmd1.Raw[4] = 0x00;

            Cmd1.Raw[5] = 0xAC;
            Cmd1.Raw[6] = 0x53;
            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        public IoObject RestoreAllMacroToDefault()
        {
            var Cmd1 = IOInfo.GetIoCommand();
            Cmd1.Raw[1] = 0x10;
            Cmd1.Raw[2] = 0x06;
            Cmd1.Raw[3] = 0x04;
            Cmd1.Raw[4] = 0x00;

            Cmd1.Raw[5] = 0x94;
            Cmd1.Raw[6] = 0x10;
            Cmd1.Raw[7] = 0x98;
            Cmd1.Raw[8] = 0x27;
            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        /// <summary>
        /// Builds an empty macro, with no keys and zero loops, for the slot given by the index cast
        /// to MacroKeyType. It then sends that macro through the normal batch path, so the result
        /// is whatever GetMacroBatchCMD builds for it.
        /// </summary>
        public IoObject RestoreMacroToDefault(byte macroIndex)
        {
            var tempMacrokeyData = new MacrokeyData()
            {
                Type = (MacroKeyType)macroIndex,
                KeyCollection = new List<KeyInfo>(),
                NumberOfLoop = 0,
            };

            return SetMacroBatchData(tempMacrokeyData);
        }


        public IoObject GetMarcoEnableFlag()
        {
            var Cmd1 = IOInfo.GetIoCommand();

            Cmd1.Raw[1] = 0x80;
            Cmd1.Raw[2] = 0x05;
            Cmd1.Raw[3] = 0x00;
            Cmd1.Raw[4] = 0x00;

            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        public IoObject SetMacroEnableFlag(bool isEnable)
        {
            var Cmd1 = IOInfo.GetIoCommand();

            Cmd1.Raw[1] = 0x01;
            Cmd1.Raw[2] = 0x05;
            Cmd1.Raw[3] = 0x01;
            Cmd1.Raw[4] = 0x00;

            if (isEnable)
            {
                Cmd1.Raw[5] = 0x01;
            }

            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        /// <summary>
        /// Returns null, not an empty IoObject, for null input. Callers must check before sending.
        /// </summary>
        public IoObject SetMacroBatchData(object macroKeyData)
        {
            if (macroKeyData == null)
            {
                return null;
            }
            else
            {
                return MacroCommandHelperV2.GetMacroBatchCMD(macroKeyData);
            }
        }

        public async Task<byte[]> GetMacroData(byte macroIndex, int iHandler)
        {
            return null;
        }

        public IoObject GetBatteryInfo()
        {
            var Cmd1 = IOInfo.GetIoCommand();

            Cmd1.Raw[1] = 0x80;
            Cmd1.Raw[2] = 0x0A;
            Cmd1.Raw[3] = 0x00;
            Cmd1.Raw[4] = 0x00;

            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        /// <summary>
        /// The auto-report interval is read high byte first. For example, 0x01 0x2C gives 300.
        /// Because of the cast to short, a high byte of 0x80 or more yields a negative value, so
        /// 0xFF 0xFF gives -1.
        /// </summary>
        public BatteryInfo GetBatteryInfo(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            if ((data[4] == 0xEC) && (data[5] == 0xFA))
            {
                return null;
            }

            var defaultResult = new BatteryInfo()
            {
                BatteryLevel = data[4],
            };

            short result = (short)((data[5] << 8) + (data[6]));
            defaultResult.AutoReportTimeInterval = result;
            defaultResult.ChargingStatus = (ChargingStatus)data[7];

            return defaultResult;
        }

        public IoObject GetWirelessStatusInfo()
        {
            var Cmd1 = IOInfo.GetIoCommand();

            Cmd1.Raw[1] = 0x80;
            Cmd1.Raw[2] = 0x0B;
            Cmd1.Raw[3] = 0x00;
            Cmd1.Raw[4] = 0x00;

            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        /// <summary>
        /// IsConnected is true only when data[5] is exactly 0x01. The pairing status byte is cast
        /// to the enum without range checking.
        /// </summary>
        public WirelessInfo GetWirelessStatusInfo(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            if ((data[4] == 0xEC) && (data[5] == 0xFA))
            {
                return null;
            }

            var defaultResult = new WirelessInfo()
            {
                PairingStatus = (WirelessPairingStatus)data[4],
                IsConnected = data[5] == 0x01 ? true : false,
            };
            return defaultResult;
        }
        /// <summary>
        /// Takes the low two bytes of the interval into Raw[6] and Raw[7]. Raw[5] is not written.
        /// On a little-endian platform, 300 (0x012C) gives Raw[6]=0x2C and Raw[7]=0x01. Values
        /// above 65535 lose their upper bytes.
        /// </summary>
        public IoObject RegisterBatteryInfoAutoReport(int intervalSecond)
        {
            var Cmd1 = IOInfo.GetIoCommand();

            Cmd1.Raw[1] = 0x01;
            Cmd1.Raw[2] = 0x0A;
            Cmd1.Raw[3] = 0x03;
            Cmd1.Raw[4] = 0x00;

            byte[] intervalBytes = BitConverter.GetBytes(intervalSecond);

            Cmd1.Raw[6] = intervalBytes[0];
            Cmd1.Raw[7] = intervalBytes[1];

            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        public IoObject RegisterWirelessStatusAutoReport(bool isEnable)
        {
            var Cmd1 = IOInfo.GetIoCommand();

            Cmd1.Raw[1] = 0x01;
            Cmd1.Raw[2] = 0x0B;
            Cmd1.Raw[3] = 0x00;
            Cmd1.Raw[4] = 0x00;

            // Enabling leaves Raw[5] untouched. Only disabling writes a value, 0xFF.
            if (isEnable == false)
            {
                Cmd1.Raw[5] = 0xFF;
            }

            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        public IoObject EnterUpdateMode()
        {
            var Cmd1 = IOInfo.GetIoCommand();

            // The whole stored sequence is copied starting at Raw[1], so it replaces the usual
            // header and payload. Raw[0] is again left alone.
            Array.Copy(Consts.EnterUpdateModeCmd64, 0, Cmd1.Raw, 1, Consts.EnterUpdateModeCmd64.Length);

            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        /// <summary>
        /// 將其他格式的輸入，依照格式代號做名稱轉換，並且將轉換結果輸出
        /// </summary>
        public ReportType AutoConvertReport(object inputData, out object outputResult)
        {
            // Defaults returned when the input is not an IoObject, has no commands, or is not a
            // recognised event.
            var reportType = ReportType.None;
            outputResult = null;

            if (inputData is IoObject)
            {
                var tInput = inputData as IoObject;
                if (tInput.CommandList.Count > 0)
                {
                    // Only the first command in the list is examined. Its payload sits three bytes
                    // later than in the reply parsers above, so the battery level is data[7] here
                    // rather than data[4].
                    byte[] data = tInput.CommandList[0].Raw;
                    if ((data[5] == 0xEC) && (data[6] == 0xBD))// event report
                    {
                        // data[2] carries the function group. A group not listed here leaves the
                        // result as None with a null output.
                        switch (data[2])
                        {
                            case MouseCommandHelper.FuncName.Battery:
                                reportType = ReportType.Mouse_Battery;
                                outputResult = new BatteryInfo()
                                {
                                    BatteryLevel = data[7],
                                    ChargingStatus = (ChargingStatus)data[8],
                                };

                                break;
                            case MouseCommandHelper.FuncName.WirelessStatus:
                                reportType = ReportType.Mouse_WirelessStatus;
                                outputResult = new WirelessInfo()
                                {
                                    PairingStatus = (WirelessPairingStatus)data[7],
                                    IsConnected = data[8] == 0x01 ? true : false,
                                };
                                break;
                            case MouseCommandHelper.FuncName.KeyMapModify:
                                // A nonzero data[8] is a DPI level change reported one-based. For
                                // example, data[8]=3 yields (DPILv)2. A zero data[8] means a
                                // physical key press, and the key byte from data[7] is returned
                                // boxed.
                                if (data[8] != 0x00)
                                {
                                    reportType = ReportType.Mouse_DPI_Lv;
                                    outputResult = (DPILv)(byte)(data[8] - 1);
                                }
                                else
                                {
                                    reportType = ReportType.Mouse_PhysicalKeyPressed;
                                    outputResult = data[7];
                                }

                                break;
                        }
                    }
                }
            }

            return reportType;
        }
    }
}
