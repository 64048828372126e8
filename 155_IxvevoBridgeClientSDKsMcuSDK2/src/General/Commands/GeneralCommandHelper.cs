/*
 * Builds and parses raw byte commands that read and change settings on an attached device: audio,
 * display EQ, battery and wireless reporting, keyboard keys and lighting, mouse DPI and
 * calibration, flash storage, update mode and factory restore. Each request method takes one
 * command buffer from the shared IOInfo, writes a command header into bytes 1 to 4 plus a payload,
 * and wraps it in an IoObject. The matching overload that takes a byte array parses the device's
 * reply into a data object. Reply fields are read starting at index 4, while request payloads
 * start at index 5. AutoConvertReport turns unsolicited reports into typed objects.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure.Lighting;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Const;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStrucutre.Audio;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure.Lighting;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using Ixvevo.Bridge.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Globalization;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Commands
{
    /// <summary>
    /// Has no instance state, so any instance builds the same bytes. Every request builder follows
    /// one pattern: fill a header, fill a payload, return a single-command IoObject.
    /// SetKeyboardStaticLighting is the exception and returns nine commands.
    /// </summary>
    public class GeneralCommandHelper
    {
        /// <summary>
        /// Shared event source that the parsers use to log exceptions they catch while reading a
        /// reply.
        /// </summary>
        private static OmenEventSource logger = OmenEventSource.Log;
        /// <summary>
        /// Static and shared by every instance. Each builder calls GetIoCommand on it, and any
        /// bytes a builder doesn't write keep whatever that call supplied.
        /// </summary>
        private static IO IOInfo = new IO64();

        /// <summary>
        /// Reads the audio parameters; the reply goes to GetAudioParameters(byte[]). Byte 2 is 0x02
        /// here and 0x01 in SetAudioParameters, under the same 0x11 group.
        /// </summary>
        public IoObject GetAudioParameters()
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x11;
            _IO.Raw[2] = 0x02;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;

            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Writes the three audio flags as one byte each (1 for true, 0 for false), in the same
        /// order GetAudioParameters(byte[]) reads them back.
        /// </summary>
        public IoObject SetAudioParameters(AudioParameterData data)
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x11;
            _IO.Raw[2] = 0x01;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            // The payload starts at byte 5, after the four header bytes. The post-increment walks
            // bytes 5, 6 and 7.
            int ptr = 5;
            _IO.Raw[ptr++] = data.EnableMicBeep ? (byte)0x01 : (byte)0x00;
            _IO.Raw[ptr++] = data.EQControlByOCC ? (byte)0x01 : (byte)0x00;
            _IO.Raw[ptr++] = data.ENC ? (byte)0x01 : (byte)0x00;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Parses an audio reply. A null array yields null. So does a reply whose bytes 4 and 5 are
        /// 0xEC and 0xFA, the marker every parser in this class checks before reading fields.
        /// </summary>
        public AudioParameterData GetAudioParameters(byte[] data)
        {
            if (data != null)
            {
                // The marker check reads index 5, so a non-null reply must have at least six bytes
                // or indexing throws.
                if (data[4] == 0xEC && data[5] == 0xFA) return null;
                AudioParameterData resultData = new AudioParameterData();
                // Reply fields start one position lower than in the request. Flags at 4, 5 and 6
                // match request bytes 5, 6 and 7, and only an exact 1 counts as true.
                int ptr = 4;
                resultData.EnableMicBeep = data[ptr++] == 1;
                resultData.EQControlByOCC = data[ptr++] == 1;
                resultData.ENC = data[ptr++] == 1;
                return resultData;
            }
            return null;
        }


        /// <summary>
        /// Unlike most requests here, this one also writes byte 0 (0x80). Its byte 1 of 0x86 pairs
        /// with 0x06 in SetDisplayAudioEQ.
        /// </summary>
        public IoObject GetDisplayAudioEQ()
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[0] = 0x80;
            _IO.Raw[1] = 0x86;
            _IO.Raw[2] = 0x04;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;

            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Writes one byte per EQ band starting at byte 6, with byte 5 forced to zero. The list
        /// length decides how many bytes are written, and nothing here limits it to the buffer
        /// size.
        /// </summary>
        public IoObject SetDisplayAudioEQ(List<int> datas)
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[0] = 0x80;
            _IO.Raw[1] = 0x06;
            _IO.Raw[2] = 0x04;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            _IO.Raw[5] = 0x00;
            int ptr = 6;
                foreach (var data in datas)
                {
                    // The cast keeps only the low eight bits, so 300 is sent as 44 and -1 as 0xFF.
                    _IO.Raw[ptr++] = (byte)data;
                }

            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Reads bandCount bytes starting at index 6, each as an int from 0 to 255. A count such as
        /// DeviceInfo._eqBandCount, which GetDeviceInfo fills for device ID 6, fits here. A count
        /// that runs past the array end throws IndexOutOfRangeException, because nothing catches
        /// it.
        /// </summary>
        public List<int> GetDisplayAudioEQ(byte[] data, int bandCount)
        {
            if (data != null)
            {
                if (data[4] == 0xEC && data[5] == 0xFA) return null;
                int DCB_Data_Ptr = 6;
                List<int> resultData = new List<int>();
                // With a bandCount of zero or less the loop doesn't run, and an empty list is
                // returned rather than null.
                for (int bandIndex = 0; bandIndex < bandCount; bandIndex++)
                {
                    resultData.Add(data[DCB_Data_Ptr + bandIndex]);
                }
                return resultData;
            }
            return null;
        }

        /// <summary>
        /// Asks the device to send battery reports every intervalSecond seconds. Byte 2 is 0x0A,
        /// the same code AutoConvertReport maps to General_BatteryStatus.
        /// </summary>
        public IoObject RegisterBatteryInfoAutoReport(int intervalSecond)
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x01;
            _IO.Raw[2] = 0x0A;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            // Only the two low bytes of the int are sent, at bytes 6 and 7, so values above 65535
            // are truncated. On a little-endian machine 300 gives 0x2C at byte 6 and 0x01 at byte
            // 7. Byte 5 is left untouched.
            var bytes = BitConverter.GetBytes(intervalSecond);
            _IO.Raw[6] = bytes[0];
            _IO.Raw[7] = bytes[1];
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Turns wireless status reporting on or off. Byte 2 is 0x0B, the code AutoConvertReport
        /// maps to General_WirelessStatus.
        /// </summary>
        public IoObject RegisterWirelessStatusAutoReport(bool isEnable)
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x01;
            _IO.Raw[2] = 0x0B;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            // The encoding is inverted compared with most flags here: enabling sends 0x00 and
            // disabling sends 0xFF.
            _IO.Raw[5] = isEnable ? (byte)0x00 : (byte)0xFF;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Classifies an unsolicited report and returns its parsed object through outputResult. It
        /// returns ReportType.None with a null output when the input is not an IoObject, has no
        /// commands, lacks the marker, or has an unknown code in byte 2.
        /// </summary>
        public ReportType AutoConvertReport(object inputData, out object outputResult)
        {
            ReportType result = ReportType.None;
            outputResult = null;

            if (inputData is IoObject)
            {
                var data = inputData as IoObject;
                // Only the first command in the list is examined; any later ones are ignored.
                if (data.CommandList.Count > 0)
                {
                    var raw = data.CommandList[0].Raw;
                    // Reports carry the pair 0xEC, 0xBD at raw bytes 5 and 6, and their fields
                    // start at byte 7. These offsets differ from the byte-array parsers, which
                    // read fields from index 4.
                    if (raw[5] == 0xEC && raw[6] == 0xBD)
                    {
                        // Byte 2 carries the same code that the registration or start command
                        // used, for example 0x0A for battery and 0x0B for wireless.
                        switch (raw[2])
                        {
                            case 0x0D:
                                ButtonPressedInfoReport info = new ButtonPressedInfoReport();
                                info.ButtonNumber = (ButtonPressedType)raw[7];
                                info.ButtonStatus = raw[8];
                                outputResult = info;
                                result = ReportType.General_PhysicalKeyAndButtonPressed;
                                break;
                            case 0x11:
                                SurfaceCalibrationAutoReport calibrationReport = new SurfaceCalibrationAutoReport();
                                calibrationReport.CalibrationReportStatus = (CalibrationStatus)raw[7];
                                calibrationReport.Threshold = raw[8];
                                calibrationReport.SQ = raw[9];
                                outputResult = calibrationReport;
                                result = ReportType.MouseSurfaceCalibrationAutoReport;
                                break;
                            case 0x0A:
                                var batteryInfo = new BatteryInfo();
                                batteryInfo.BatteryLevel = raw[7];
                                // The interval is rebuilt little-endian from bytes 8 and 9. For
                                // example, 0x2C and 0x01 give 300. The cast to Int16 turns values
                                // above 32767 negative.
                                batteryInfo.AutoReportTimeInterval = (Int16)((raw[9] << 8) + raw[8]);
                                batteryInfo.ChargingStatus = (ChargingStatus)raw[10];
                                outputResult = batteryInfo;
                                result = ReportType.General_BatteryStatus;
                                break;
                            case 0x0B:
                                var wirelessStatus = new WirelessInfo();
                                wirelessStatus.PairingStatus = (WirelessPairingStatus)raw[7];
                                // Only an exact 1 means connected; any other byte reads as not
                                // connected.
                                wirelessStatus.IsConnected = (raw[8] == 1) ? true : false;
                                outputResult = wirelessStatus;
                                result = ReportType.General_WirelessStatus;
                                break;
                        }
                    }
                }
            }
            // Callers should switch on the returned ReportType before casting outputResult, since
            // outputResult is only set for the four handled codes.
            return result;
        }

        /// <summary>
        /// Reads the device information block; the reply goes to GetDeviceInfo(byte[]). This and
        /// the other read requests use 0x80 in byte 1.
        /// </summary>
        public IoObject GetDeviceInfo()
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x80;
            _IO.Raw[2] = 0x01;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;

            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Fields past the common ones depend on the device ID in byte 8. IDs 1, 2, 3, 4 and 6 each
        /// read a different layout. Any other ID gets only the firmware version, ID and profile.
        /// </summary>
        public DeviceInfo GetDeviceInfo(byte[] data)
        {
            if (data == null) return null;
            if (data[4] == 0xEC && data[5] == 0xFA) return null;
            DeviceInfo resultData = new DeviceInfo();
            // A reply too short for its ID's layout throws inside this block. The exception is
            // logged, and the partly filled object is still returned rather than null.
            try
            {
                resultData._firmwareVer = new byte[] { data[4], data[5], data[6], data[7] };
                resultData._deviceID = new Byte[] { data[8] };
                resultData._profileNo = data[10];
                // Under ID 1, the USB and RF version blocks start at byte 13. Under IDs 2, 3 and 4
                // they start at byte 16.
                if (resultData._deviceID[0] == 1)
                {
                    resultData._languageCode = data[9];
                    resultData._effectCode = data[11];
                    resultData._brightness = data[12];
                    resultData._dongo_USB_firmwareVer = new byte[] { data[13], data[14], data[15], data[16] };
                    resultData._dongo_RF_firmwareVer = new byte[] { data[17], data[18], data[19], data[20] };
                }
                else if (resultData._deviceID[0] == 2)
                {
                    // The ID 2 fields read here (report rate, resolution, lift cut-off, move-off
                    // light and battery indicator) are the same fields SetMouseSettings writes
                    // back.
                    resultData._logoEffect = data[11];
                    resultData._wheelEffect = data[12];
                    resultData._reportRateLevel = data[13];
                    resultData._resolutionLevel = data[14];
                    resultData._liftCutOffLevel = data[15];
                    resultData._dongo_USB_firmwareVer = new byte[] { data[16], data[17], data[18], data[19] };
                    resultData._dongo_RF_firmwareVer = new byte[] { data[20], data[21], data[22], data[23] };
                    resultData._mouseMoveOffLight = data[24] == 1;
                    resultData._ledBatteryIndicate = data[25] == 1;
                }
                else if (resultData._deviceID[0] == 3 || resultData._deviceID[0] == 4)
                {
                    // IDs 3 and 4 skip bytes 13 to 15 and read the version blocks at the same
                    // positions as ID 2.
                    resultData._effectCode = data[11];
                    resultData._brightness = data[12];
                    resultData._dongo_USB_firmwareVer = new byte[] { data[16], data[17], data[18], data[19] };
                    resultData._dongo_RF_firmwareVer = new byte[] { data[20], data[21], data[22], data[23] };
                }
                else if(resultData._deviceID[0] == 6) 
                {
                    // For ID 6, only the EQ band count at byte 26 is read beyond the common
                    // fields.
                    resultData._eqBandCount = data[26];
                }
            }
            catch (Exception)
            {
                ((EventSource)logger).Write(GeneralErrors.ErrorMessages[GeneralErrors.ReadMCUException]);
            }
            // The language code at byte 9 is read only for ID 1, although the profile at byte 10
            // is read for every ID.
            return resultData;
        }


        /// <summary>
        /// Reads the battery state once, instead of waiting for the periodic report that
        /// RegisterBatteryInfoAutoReport sets up.
        /// </summary>
        public IoObject GetBatteryInfo()
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x80;
            _IO.Raw[2] = 0x0A;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Uses the same field order as the 0x0A auto report, shifted three positions lower: level
        /// at 4, interval at 5 and 6, charging status at 7.
        /// </summary>
        public BatteryInfo GetBatteryInfo(byte[] data)
        {
            if (data == null) return null;
            if (data[4] == 0xEC && data[5] == 0xFA) return null;
            // The level is copied as a raw byte with no scaling or range check.
            var result = new BatteryInfo { BatteryLevel = data[4] };
            // The interval is little-endian, so bytes 0x3C and 0x00 give 60. The Int16 cast makes
            // values above 32767 negative.
            Int16 timeInterval = (Int16)((data[6] << 8) + data[5]);
            result.AutoReportTimeInterval = timeInterval;
            result.ChargingStatus = (ChargingStatus)data[7];
            return result;
        }

        /// <summary>
        /// Reads pairing and connection state once; the reply goes to
        /// GetWirelessStatusInfo(byte[]).
        /// </summary>
        public IoObject GetWirelessStatusInfo()
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x80;
            _IO.Raw[2] = 0x0B;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Byte 4 is cast to WirelessPairingStatus without a range check. Byte 5 counts as
        /// connected only when it equals 1.
        /// </summary>
        public WirelessInfo GetWirelessStatusInfo(byte[] data)
        {
            if (data == null) return null;
            if (data[4] == 0xEC && data[5] == 0xFA) return null;
            return new WirelessInfo { PairingStatus = (WirelessPairingStatus)data[4], IsConnected = (data[5] == 1) ? true : false };
        }

        /// <summary>
        /// Copies a fixed command from Consts.EnterUpdateModeCmd64 into the buffer starting at byte
        /// 1, then stamps the requested mode.
        /// </summary>
        public IoObject EnterUpdateMode(UpdateMode updateMode = UpdateMode.STANDARD)
        {
            var _IO = IOInfo.GetIoCommand();
            // The copy must come before the mode byte is written. If the template reaches byte 33,
            // writing the mode first would let the copy overwrite it.
            Array.Copy(Consts.EnterUpdateModeCmd64, 0, _IO.Raw, 1, Consts.EnterUpdateModeCmd64.Length);
            // The enum value is cast straight to a byte, so the mode's numeric value is what
            // reaches byte 33.
            _IO.Raw[33] = (byte)updateMode;
            var resultData = new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
            // Only OTA_DEVICE sets a ReadTimeout of 40000. Other modes keep whatever timeout
            // IoObject uses by default.
            if (updateMode == UpdateMode.OTA_DEVICE)
            {
                resultData.ReadTimeout = 40000;
            }
            return resultData;
        }

        /// <summary>
        /// Returns false only when the reply carries the 0xEC, 0xFA marker.
        /// </summary>
        public bool CheckEnterUpdateMode(byte[] data)
        {
            // A null reply counts as success, so a device that sends no answer while switching
            // modes is treated as having entered update mode.
            if (data == null) return true;
            if (data[4] == 0xEC && data[5] == 0xFA) return false;
            return true;
        }

        /// <summary>
        /// Writes each requested status into the byte whose index comes from the enum value. Keys
        /// that aren't in the dictionary leave their bytes as GetIoCommand supplied them.
        /// </summary>
        public IoObject SetKeyboardKeyStatus(Dictionary<KeyboardStatusType, CommonToggleEnum> keyboardStatus)
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x01;
            _IO.Raw[2] = 0x02;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            // If the dictionary is empty, only the header is sent.
            foreach (var kvp in keyboardStatus)
            {
                switch (kvp.Key)
                {
                    case KeyboardStatusType.NUM_LOCK:
                    case KeyboardStatusType.CAPS_LOCK:
                        // NUM_LOCK and CAPS_LOCK are written one position past their enum value.
                        // Every other key except LED_ON_OFF is written at the value itself.
                        _IO.Raw[(byte)kvp.Key + 1] = (byte)kvp.Value;
                        break;
                    // LED_ON_OFF is skipped entirely and never reaches the buffer from this
                    // method.
                    case KeyboardStatusType.LED_ON_OFF:
                        break;
                    default:
                        // An enum value that, as a byte, falls outside the buffer would throw when
                        // indexed.
                        _IO.Raw[(byte)kvp.Key] = (byte)kvp.Value;
                        break;
                }
            }
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Reads all key statuses at once; the reply goes to GetkeyboardKeyStatus(byte[]).
        /// </summary>
        public IoObject GetkeyboardKeyStatus()
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x80;
            _IO.Raw[2] = 0x02;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Returns an empty dictionary, never null, when the reply is null or carries the marker.
        /// Callers therefore can't tell a failed read from a device that has no keys.
        /// </summary>
        public Dictionary<KeyboardStatusType, CommonToggleEnum> GetkeyboardKeyStatus(byte[] data)
        {
            Dictionary<KeyboardStatusType, CommonToggleEnum> result = new Dictionary<KeyboardStatusType, CommonToggleEnum>();
            // Checked before the marker test, because that test would index a null array.
            if (data == null) return result;
            if (data[4] == 0xEC && data[5] == 0xFA) return result;
            // Reads one byte for every member of KeyboardStatusType at the index equal to its
            // value. No +1 shift is applied here for NUM_LOCK or CAPS_LOCK.
            foreach (KeyboardStatusType status in Enum.GetValues(typeof(KeyboardStatusType)))
            {
                result.Add(status, (CommonToggleEnum)data[(byte)status]);
            }
            return result;
        }

        /// <summary>
        /// Serialises a LightingSetting for one target, which goes in byte 2.
        /// </summary>
        public IoObject SetLightingEffect(LightingSetting data, LightingEffectTarget target)
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x03;
            _IO.Raw[2] = (byte)target;
            // Byte 3 is the fixed value 0x24 for this command, while most other commands here use
            // 0x00.
            _IO.Raw[3] = 0x24;
            _IO.Raw[4] = 0x00;
            _IO.Raw[5] = data.Effect;
            _IO.Raw[6] = data.ShowMode;
            _IO.Raw[7] = data.ColorNumber;
            _IO.Raw[8] = data.LedSpeed;
            _IO.Raw[9] = data.Brightness;
            _IO.Raw[10] = data.Direction;
            _IO.Raw[11] = data.RippleSize;
            _IO.Raw[12] = data.RaindropFrequency;
            _IO.Raw[13] = data.InnerBrightness;
            _IO.Raw[14] = data.OuterBrightness;
            // Bytes 15 to 28 are not written. The six RGB triplets fill bytes 29 to 46, one after
            // another.
            _IO.Raw[29] = data.R1;
            _IO.Raw[30] = data.G1;
            _IO.Raw[31] = data.B1;
            _IO.Raw[32] = data.R2;
            _IO.Raw[33] = data.G2;
            _IO.Raw[34] = data.B2;
            _IO.Raw[35] = data.R3;
            _IO.Raw[36] = data.G3;
            _IO.Raw[37] = data.B3;
            _IO.Raw[38] = data.R4;
            _IO.Raw[39] = data.G4;
            _IO.Raw[40] = data.B4;
            _IO.Raw[41] = data.R5;
            _IO.Raw[42] = data.G5;
            _IO.Raw[43] = data.B5;
            _IO.Raw[44] = data.R6;
            _IO.Raw[45] = data.G6;
            _IO.Raw[46] = data.B6;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Converts a LightingConfig into a LightingSetting, then sends it through the overload
        /// that takes LightingSetting. Each branch passes the config values its effect uses and
        /// fixed defaults for the others.
        /// </summary>
        public IoObject SetLightingEffect(LightingConfig config, LightingEffectTarget target)
        {
            LightingSetting data = new LightingSetting();

            // An effect that matches no case leaves data as new LightingSetting() created it, and
            // that object is sent unchanged.
            switch (config.Effect)
            {
                case LightingEffectType.LIGHTING_EFFECT_TYPE_OFF:
                    // OFF ignores everything in config and uses a custom preset with no colors,
                    // the lowest brightness and slow speed.
                    ConfigLightingObject(data,
                            LightingEffectType.LIGHTING_EFFECT_TYPE_OFF,
                            PresetType.CUSTOM_COLOR,
                            null,
                            LightingBrightnessLv.LV_01,
                            LedRunSpeed.SLOW,
                            Directions.DIRECTION_INWARD,
                            RippleSize.RIPPLE_SIZE_SMALL,
                            RaindropFrequency.RAINDROP_FREQUENCY_VALUE_SLOW);
                    break;
                case LightingEffectType.LIGHTING_EFFECT_TYPE_STEADY:
                case LightingEffectType.LIGHTING_EFFECT_TYPE_BREATHING:
                case LightingEffectType.LIGHTING_EFFECT_TYPE_BLINKING:
                case LightingEffectType.LIGHTING_EFFECT_TYPE_COLOR_LOOP:
                case LightingEffectType.LIGHTING_EFFECT_TYPE_STATIC_SHUFFLE:
                case LightingEffectType.LIGHTING_EFFECT_TYPE_SPARKLE:
                case LightingEffectType.LIGHTING_EFFECT_TYPE_GHOSTING:
                case LightingEffectType.LIGHTING_EFFECT_TYPE_LINE_STREAK:
                case LightingEffectType.LIGHTING_EFFECT_TYPE_OMEN_X:
                case LightingEffectType.LIGHTING_EFFECT_TYPE_CONFETTI:
                case LightingEffectType.LIGHTING_EFFECT_TYPE_SUN:
                    // These effects use colors, brightness and speed from config. Direction,
                    // ripple size and raindrop frequency are fixed defaults.
                    ConfigLightingObject(data,
                            config.Effect,
                            config.PresetType,
                            config.ListColor,
                            config.BrightnessLv,
                            config.Speed,
                            Directions.DIRECTION_INWARD,
                            RippleSize.RIPPLE_SIZE_SMALL,
                            RaindropFrequency.RAINDROP_FREQUENCY_VALUE_SLOW);
                    break;

                // Ripple is the only effect that takes its ripple size from config.
                case LightingEffectType.LIGHTING_EFFECT_TYPE_RIPPLE:
                    ConfigLightingObject(data,
                            config.Effect,
                            config.PresetType,
                            config.ListColor,
                            config.BrightnessLv,
                            config.Speed,
                            Directions.DIRECTION_INWARD,
                            config.RippleSize,
                            RaindropFrequency.RAINDROP_FREQUENCY_VALUE_SLOW);
                    break;

                case LightingEffectType.LIGHTING_EFFECT_TYPE_WAVE:
                case LightingEffectType.LIGHTING_EFFECT_TYPE_SWIPE:
                    ConfigLightingObject(data,
                            config.Effect,
                            config.PresetType,
                            config.ListColor,
                            config.BrightnessLv,
                            config.Speed,
                            config.Direction,
                            RippleSize.RIPPLE_SIZE_SMALL,
                            RaindropFrequency.RAINDROP_FREQUENCY_VALUE_SLOW);
                    break;

                case LightingEffectType.LIGHTING_EFFECT_TYPE_RAINDROP:
                    ConfigLightingObject(data,
                            config.Effect,
                            config.PresetType,
                            config.ListColor,
                            config.BrightnessLv,
                            config.Speed,
                            Directions.DIRECTION_INWARD,
                            RippleSize.RIPPLE_SIZE_SMALL,
                            config.RaindropFrequency);
                    break;

                // Static DPI color sends no colors and a fixed slow speed; only brightness comes
                // from config.
                case LightingEffectType.LIGHTING_EFFECT_TYPE_STATIC_DPI_COLOR:
                    ConfigLightingObject(data,
                            config.Effect,
                            PresetType.CUSTOM_COLOR,
                            null,
                            config.BrightnessLv,
                            LedRunSpeed.SLOW,
                            Directions.DIRECTION_INWARD,
                            RippleSize.RIPPLE_SIZE_SMALL,
                            RaindropFrequency.RAINDROP_FREQUENCY_VALUE_SLOW);
                    break;

                // Audio pulse takes a different path: it sets inner and outer brightness and two
                // colors instead of the general fields.
                case LightingEffectType.LIGHTING_EFFECT_TYPE_AUDIO_PULSE:
                    ConfigAudioPulseObject(data,
                            config.ListColor,
                            config.InnerBrightnessLv,
                            config.OuterBrightnessLv);
                    break;
            }

            // Delegates to the overload that takes LightingSetting so both overloads produce the
            // same byte layout.
            return SetLightingEffect(data, target);
        }

        /// <summary>
        /// Fills a LightingSetting from either a preset or a custom color list. The branch depends
        /// on whether any colors are given and whether the preset is CUSTOM_COLOR.
        /// </summary>
        private void ConfigLightingObject(LightingSetting data, LightingEffectType effect
                                                               , PresetType preset
                                                               , List<string> listColor
                                                               , LightingBrightnessLv brightnessLv
                                                               , LedRunSpeed speed
                                                               , Directions direction
                                                               , RippleSize rippleSize
                                                               , RaindropFrequency raindropFrequency)
        {
            data.Effect = (byte)effect;
            data.Brightness = (byte)brightnessLv;
            data.LedSpeed = (byte)speed;
            data.Direction = (byte)direction;
            data.RippleSize = (byte)rippleSize;
            data.RaindropFrequency = (byte)raindropFrequency;

            // With no colors and a non-custom preset, the preset value becomes ShowMode and
            // ColorNumber is 0x04. With no colors and CUSTOM_COLOR, both keep the values the new
            // LightingSetting had.
            if (listColor == null || listColor.Count == 0)
            {
                if (preset != PresetType.CUSTOM_COLOR)
                {
                    data.ColorNumber = 0x04;
                    data.ShowMode = (byte)preset;
                }
            }
            else
            {
                // A non-empty list is used only with CUSTOM_COLOR. With any other preset the
                // colors are ignored and ShowMode and ColorNumber are not set.
                if (preset == PresetType.CUSTOM_COLOR)
                {
                    // Colors go into slots 1 to 6 in list order. Entries beyond six match no case
                    // below, so their RGB values are dropped.
                    for (int index = 0; index < listColor.Count; index++)
                    {
                        int color = index + 1;
                        // The last six characters are read as RRGGBB, so a prefix such as "#" is
                        // skipped. For "#FF8000" (length 7), red, green and blue start at 1, 3 and
                        // 5, giving 255, 128 and 0.
                        int blueOffset = listColor[index].Length - 2;
                        int greenOffset = listColor[index].Length - 4;
                        int redOffset = listColor[index].Length - 6;
                        byte red = this.ParseColor(listColor[index], redOffset);
                        byte green = this.ParseColor(listColor[index], greenOffset);
                        byte blue = this.ParseColor(listColor[index], blueOffset);

                        // ShowMode is 0x00 while only the first color has been seen and becomes
                        // 0x01 from the second color on. Its final value is therefore 0x00 for one
                        // color and 0x01 for more.
                        data.ShowMode = color == 1 ? (byte)0x00 : (byte)0x01;

                        // ColorNumber is overwritten on each pass, so it ends up holding the code
                        // of the last filled slot.
                        switch (color)
                        {
                            case 1:
                                {
                                    data.R1 = red;
                                    data.G1 = green;
                                    data.B1 = blue;

                                    data.ColorNumber = (byte)0x00;
                                    break;
                                }
                            case 2:
                                {
                                    data.R2 = red;
                                    data.G2 = green;
                                    data.B2 = blue;

                                    data.ColorNumber = (byte)0x01;
                                    break;
                                }
                            case 3:
                                {
                                    data.R3 = red;
                                    data.G3 = green;
                                    data.B3 = blue;

                                    data.ColorNumber = (byte)0x02;
                                    break;
                                }
                            case 4:
                                {
                                    data.R4 = red;
                                    data.G4 = green;
                                    data.B4 = blue;

                                    data.ColorNumber = (byte)0x03;
                                    break;
                                }
                            case 5:
                                {
                                    data.R5 = red;
                                    data.G5 = green;
                                    data.B5 = blue;

                                    // Slots 1 to 4 map to codes 0x00 to 0x03, and slots 5 and 6
                                    // map to 0x05 and 0x06. Code 0x04 is the one the preset branch
                                    // above uses.
                                    data.ColorNumber = (byte)0x05;
                                    break;
                                }
                            case 6:
                                {
                                    data.R6 = red;
                                    data.G6 = green;
                                    data.B6 = blue;

                                    data.ColorNumber = (byte)0x06;
                                    break;
                                }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the fixed audio pulse effect code 14 and the two brightness levels.
        /// </summary>
        private void ConfigAudioPulseObject(LightingSetting data
                                                               , List<string> listColor
                                                               , LightingBrightnessLv innerBrightnessLv
                                                               , LightingBrightnessLv outerBrightnessLv)
        {
            data.Effect = 14;
            data.OuterBrightness = (byte)outerBrightnessLv;
            data.InnerBrightness = (byte)innerBrightnessLv;
            // Colors are applied only when exactly two are given. Any other count leaves the R1 to
            // B2 fields untouched.
            if (listColor != null && listColor.Count == 2)
            {
                data.R1 = this.ParseColor(listColor[0], listColor[0].Length - 6);
                data.G1 = this.ParseColor(listColor[0], listColor[0].Length - 4);
                data.B1 = this.ParseColor(listColor[0], listColor[0].Length - 2);

                data.R2 = this.ParseColor(listColor[1], listColor[1].Length - 6);
                data.G2 = this.ParseColor(listColor[1], listColor[1].Length - 4);
                data.B2 = this.ParseColor(listColor[1], listColor[1].Length - 2);
            }
        }

        /// <summary>
        /// Parses two hex digits starting at rangeFrom. A string shorter than six characters gives
        /// a negative start, and Substring throws ArgumentOutOfRangeException. Non-hex characters
        /// make byte.Parse throw FormatException.
        /// </summary>
        private byte ParseColor(string input, int rangeFrom)
        {
            return byte.Parse(input.Substring(rangeFrom, 2), NumberStyles.AllowHexSpecifier);
        }

        /// <summary>
        /// Reads the lighting of one target. Byte 1 is 0x83, the read form of command 0x03 that
        /// SetLightingEffect uses.
        /// </summary>
        public IoObject GetLightingEffect(LightingEffectTarget target)
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x83;
            _IO.Raw[2] = (byte)target;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Maps the reply back into a LightingSetting. Each field sits one position lower than in
        /// the request, for example Effect at 4 instead of 5 and R1 at 28 instead of 29.
        /// </summary>
        public LightingSetting GetLightingEffect(byte[] data)
        {
            if (data == null) return null;
            if (data[4] == 0xEC && data[5] == 0xFA) return null;
            LightingSetting resultData = new LightingSetting();

            // A non-null reply shorter than 46 bytes that lacks the marker returns an empty
            // LightingSetting rather than null.
            if (data.Length >= 46)
            {
                // The target index comes from reply byte 1.
                resultData.EffectTargetIndex = data[1];
                resultData.Effect = data[4];
                resultData.ShowMode = data[5];
                resultData.ColorNumber = data[6];
                resultData.LedSpeed = data[7];
                resultData.Brightness = data[8];
                resultData.Direction = data[9];
                resultData.RippleSize = data[10];
                resultData.RaindropFrequency = data[11];
                resultData.InnerBrightness = data[12];
                resultData.OuterBrightness = data[13];
                resultData.R1 = data[28];
                resultData.G1 = data[29];
                resultData.B1 = data[30];
                resultData.R2 = data[31];
                resultData.G2 = data[32];
                resultData.B2 = data[33];
                resultData.R3 = data[34];
                resultData.G3 = data[35];
                resultData.B3 = data[36];
                resultData.R4 = data[37];
                resultData.G4 = data[38];
                resultData.B4 = data[39];
                resultData.R5 = data[40];
                resultData.G5 = data[41];
                resultData.B5 = data[42];
                resultData.R6 = data[43];
                resultData.G6 = data[44];
                resultData.B6 = data[45];
            }
            return resultData;
        }

        /// <summary>
        /// Writes four RGB triplets: white, then red, green and blue, at bytes 5 to 16.
        /// </summary>
        public IoObject SetColorCalibrationVariables(ColorCalibrationData data)
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x0E;
            // The FWDoing flag goes in byte 2 as 0x01 when true and 0xFF when false.
            _IO.Raw[2] = data.FWDoing ? (byte)0x01 : (byte)0xFF;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            _IO.Raw[5] = data.D65White.Red;
            _IO.Raw[6] = data.D65White.Green;
            _IO.Raw[7] = data.D65White.Blue;
            _IO.Raw[8] = data.CIERed.Red;
            _IO.Raw[9] = data.CIERed.Green;
            _IO.Raw[10] = data.CIERed.Blue;
            _IO.Raw[11] = data.CIEGreen.Red;
            _IO.Raw[12] = data.CIEGreen.Green;
            _IO.Raw[13] = data.CIEGreen.Blue;
            _IO.Raw[14] = data.CIEBlue.Red;
            _IO.Raw[15] = data.CIEBlue.Green;
            _IO.Raw[16] = data.CIEBlue.Blue;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Reads the color calibration triplets; the reply goes to
        /// GetColorCalibrationVariables(byte[]).
        /// </summary>
        public IoObject GetColorCalibrationVariables()
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x8E;
            _IO.Raw[2] = 0x00;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            // The only builder here that sets Pattern. It maps index 1 to the same 0x8E written
            // into byte 1.
            _IO.Pattern = new Dictionary<int, byte>() { { 1, 0x8E } };
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Reads the flag from byte 1 and the four triplets from bytes 4 to 15, one lower than the
        /// request layout.
        /// </summary>
        public ColorCalibrationData GetColorCalibrationVariables(byte[] data)
        {
            if (data == null) return null;
            if (data[4] == 0xEC && data[5] == 0xFA) return null;
            // Assigns into D65White, CIERed, CIEGreen and CIEBlue right after construction, so it
            // relies on ColorCalibrationData creating those members.
            ColorCalibrationData resultData = new ColorCalibrationData { FWDoing = (data[1] == 1) ? true : false };
            resultData.D65White.Red = data[4];
            resultData.D65White.Green = data[5];
            resultData.D65White.Blue = data[6];
            resultData.CIERed.Red = data[7];
            resultData.CIERed.Green = data[8];
            resultData.CIERed.Blue = data[9];
            resultData.CIEGreen.Red = data[10];
            resultData.CIEGreen.Green = data[11];
            resultData.CIEGreen.Blue = data[12];
            resultData.CIEBlue.Red = data[13];
            resultData.CIEBlue.Green = data[14];
            resultData.CIEBlue.Blue = data[15];
            return resultData;
        }

        /// <summary>
        /// Copies one status byte per key into the buffer from byte 5 onward. The list length
        /// decides how many bytes are written.
        /// </summary>
        public IoObject SetKeyboardIndividualLEDOnOff(List<byte> allKeyStatus)
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x04;
            _IO.Raw[2] = 0x01;
            _IO.Raw[3] = 0x12;
            _IO.Raw[4] = 0x00;

            //Key Status
            for (int index = 0; index < allKeyStatus.Count; index++)
            {
                // Nothing checks that allKeyStatus fits the buffer, so a list too long for it
                // throws when indexed.
                _IO.Raw[index + 5] = allKeyStatus[index];
            }

            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Sends the toggle value as a single payload byte, with 0x01 in byte 3 of the header.
        /// </summary>
        public IoObject SetKeyboardLightingOnOff(CommonToggleEnum status)
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x09;
            _IO.Raw[2] = 0x00;
            _IO.Raw[3] = 0x01;
            _IO.Raw[4] = 0x00;
            _IO.Raw[5] = (byte)status;

            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Returns null when PHYSICAL_VALUE comes with a value outside 0 to 100, and callers must
        /// handle that null.
        /// </summary>
        public IoObject SetKeyboardBrightness(LightingBrightnessLv brightnesslevel, int physicalValue = 0)
        {
            // The range check applies only to PHYSICAL_VALUE; for other levels, physicalValue
            // passes unchecked.
            if(brightnesslevel == LightingBrightnessLv.PHYSICAL_VALUE)
            {
                if(physicalValue > 100 || physicalValue < 0)
                {
                    return null;                    
                }
            }

            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x0C;
            _IO.Raw[2] = 0x00;
            _IO.Raw[3] = 0x01;
            _IO.Raw[4] = 0x00;
            // The level's byte value is added to physicalValue. With the default physicalValue of
            // 0, a named level is sent as its own value; with PHYSICAL_VALUE, the sum of the two
            // is sent.
            physicalValue += (byte)brightnesslevel;
            // Convert.ToByte throws OverflowException if the sum falls outside 0 to 255.
            _IO.Raw[5] = Convert.ToByte(physicalValue);

            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Splits each of the three color maps into three pages and returns nine commands in the
        /// order red, green, blue, each in page order 0, 1, 2.
        /// </summary>
        public IoObject SetKeyboardStaticLighting(byte[] keyMapR
                                                , byte[] keyMapG
                                                , byte[] keyMapB)
        {
            IoObject resultData = new IoObject();
            resultData.CommandList = new List<IoCommand>();

            // Command codes 0x05, 0x06 and 0x07 pick the red, green and blue channel.
            resultData.CommandList.Add(CreateStaticCMD(0x05, 0, keyMapR));
            resultData.CommandList.Add(CreateStaticCMD(0x05, 1, keyMapR));
            resultData.CommandList.Add(CreateStaticCMD(0x05, 2, keyMapR));

            resultData.CommandList.Add(CreateStaticCMD(0x06, 0, keyMapG));
            resultData.CommandList.Add(CreateStaticCMD(0x06, 1, keyMapG));
            resultData.CommandList.Add(CreateStaticCMD(0x06, 2, keyMapG));

            resultData.CommandList.Add(CreateStaticCMD(0x07, 0, keyMapB));
            resultData.CommandList.Add(CreateStaticCMD(0x07, 1, keyMapB));
            resultData.CommandList.Add(CreateStaticCMD(0x07, 2, keyMapB));

            return resultData;
        }

        /// <summary>
        /// Builds the command for one page of one color map. The page number goes in byte 2, and up
        /// to 60 bytes of map data go from byte 5 onward.
        /// </summary>
        private IoCommand CreateStaticCMD(byte commandType, int page, byte[] data)
        {
            // 0x3C is 60, so page 0 covers indexes 0 to 59, page 1 covers 60 to 119, and page 2
            // covers 120 to 179.
            var maxItem = 0x3C;
            int startIdx = page * maxItem;
            int endIdx = (page + 1) * maxItem;
            // A map shorter than the page end copies only what remains. For a 150-byte map, page 2
            // starts at 120 and ends at 180, so 30 bytes are copied. A map shorter than startIdx
            // gives a negative length, and Array.Copy throws.
            int dataLength = (endIdx > data.Length) ? (data.Length - startIdx) : (endIdx - startIdx);

            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = commandType;
            _IO.Raw[2] = (byte)page;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;

            // Array.Copy also throws if the page doesn't fit in the buffer starting at byte 5.
            Array.Copy(data,                //source array
                      startIdx,             //start position in source array
                      _IO.Raw,              //destination array
                      5,                    //start position in destination array
                      dataLength);          //length

            return _IO;
        }

        /// <summary>
        /// Marks each listed target with 0x01 at byte 5 plus its enum value. Bytes for unlisted
        /// targets keep whatever GetIoCommand supplied.
        /// </summary>
        public IoObject SyncLightingEffect(List<LightingEffectTarget> synctable)
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x0B;
            _IO.Raw[2] = 0x00;
            _IO.Raw[3] = 0x02;
            _IO.Raw[4] = 0x00;
            foreach (var effectTarget in synctable)
            {
                // A target listed twice writes the same byte twice, so duplicates have no extra
                // effect.
                _IO.Raw[5 + Convert.ToInt32(effectTarget)] = 0x01;
            }

            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Returns null for null input; otherwise passes the object unchanged to
        /// MacroCommandHelperV2.GetMacroBatchCMD.
        /// </summary>
        public IoObject SetMacroBatchData(object macroKeyData)
        {
            // RestoreMacroToDefault also goes through this method.
            if (macroKeyData == null) return null;

            return MacroCommandHelperV2.GetMacroBatchCMD(macroKeyData);
        }

        /// <summary>
        /// Writes back the mouse fields that GetDeviceInfo reads for device ID 2, so a read,
        /// change, write round trip keeps them aligned.
        /// </summary>
        public IoObject SetMouseSettings(DeviceInfo deviceInfo)
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x01;
            _IO.Raw[2] = 0x01;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            // Byte 5 is not written, and the fields start at byte 6.
            _IO.Raw[6] = deviceInfo._reportRateLevel;
            _IO.Raw[7] = deviceInfo._resolutionLevel;
            _IO.Raw[8] = deviceInfo._liftCutOffLevel;
            _IO.Raw[9] = deviceInfo._mouseMoveOffLight ? (byte)0x01 : (byte)0x00;
            _IO.Raw[10] = deviceInfo._ledBatteryIndicate ? (byte)0x01 : (byte)0x00;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Writes threshold and SQ, the same pair GetMouseSurfaceCalibrationValue(byte[]) reads and
        /// the 0x11 auto report carries.
        /// </summary>
        public IoObject SetMouseSurfaceCalibrationValue(SurfaceCalibrationData data)
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x01;
            _IO.Raw[2] = 0x0F;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            _IO.Raw[5] = data.Threshold;
            _IO.Raw[6] = data.SQ;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        public IoObject GetMouseSurfaceCalibrationValue()
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x80;
            _IO.Raw[2] = 0x0F;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        public SurfaceCalibrationData GetMouseSurfaceCalibrationValue(byte[] data)
        {
            if (data == null) return null;
            if (data[4] == 0xEC && data[5] == 0xFA) return null;
            return new SurfaceCalibrationData { Threshold = data[4], SQ = data[5] };
        }

        /// <summary>
        /// Starts calibration with 0x01 at byte 5 and the caller's timeout at byte 6. Byte 2 is
        /// 0x0E, shared with StopMouseSurfaceCalibration.
        /// </summary>
        public IoObject StartMouseSurfaceCalibration(byte timeOut)
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x01;
            _IO.Raw[2] = 0x0E;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            _IO.Raw[5] = 0x01;
            _IO.Raw[6] = timeOut;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Stops calibration with the same command as StartMouseSurfaceCalibration but 0xFF at byte
        /// 5.
        /// </summary>
        public IoObject StopMouseSurfaceCalibration()
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x01;
            _IO.Raw[2] = 0x0E;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            // The timeout slot holds a fixed 0x14 (20) on stop.
            _IO.Raw[5] = 0xFF;
            _IO.Raw[6] = 0x14;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Sends the snapping level's enum value as one byte.
        /// </summary>
        public IoObject SetMouseAngleSnappingLevel(AngleSnappingLv level)
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x01;
            _IO.Raw[2] = 0x10;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            _IO.Raw[5] = (byte)level;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        public IoObject GetMouseAngleSnappingLevel()
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x80;
            _IO.Raw[2] = 0x10;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Returns OFF for a null or marked reply. Callers therefore can't tell a failed read from
        /// a device that really reports OFF.
        /// </summary>
        public AngleSnappingLv GetMouseAngleSnappingLevel(byte[] data)
        {
            // Any byte value is cast to AngleSnappingLv, even one with no named member.
            if (data == null) return AngleSnappingLv.OFF;
            if (data[4] == 0xEC && data[5] == 0xFA) return AngleSnappingLv.OFF;
            return (AngleSnappingLv)data[4];
        }

        /// <summary>
        /// Writes the indicator flag, the supported level count and the DPI table bytes from byte 7
        /// onward, exactly as given.
        /// </summary>
        public IoObject SetMouseDPIData(DPIData dpiInfo)
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x01;
            _IO.Raw[2] = 0x03;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            _IO.Raw[5] = (byte)((dpiInfo.DpiIndicatorEnable) ? 0x01 : 0x00);
            _IO.Raw[6] = dpiInfo.DpiSupportLevels;
            int DCB_DPI_Table_Ptr = 7;
            // The table length decides how many bytes are written; nothing here checks that it
            // fits the buffer.
            for (int index = 0; index < dpiInfo.DpiTable.Length; index++)
            {
                _IO.Raw[index + DCB_DPI_Table_Ptr] = dpiInfo.DpiTable[index];
            }
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        public IoObject GetMouseDPIData()
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x80;
            _IO.Raw[2] = 0x03;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;

            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Decodes twelve 16-bit DPI levels, and logs any exception while still returning what was
        /// parsed.
        /// </summary>
        public DPIData GetMouseDPIData(byte[] data)
        {
            if (data == null) return null;
            if (data[4] == 0xEC && data[5] == 0xFA) return null;
            DPIData resultData = new DPIData();
            try
            {
                // Only a 1 sets the indicator. Otherwise it keeps the value the new DPIData had.
                if (data[4] == 1)
                {
                    resultData.DpiIndicatorEnable = true;
                }
                resultData.DpiSupportLevels = data[5];
                // Each level is little-endian, low byte first: bytes 0x20 and 0x03 give 0x0320,
                // which is 800. Levels 1 to 12 take bytes 6 to 29 in pairs.
                resultData.SetDPIValue(DPILv.LV_01, data[7] << 8 | data[6]);
                resultData.SetDPIValue(DPILv.LV_02, data[9] << 8 | data[8]);
                resultData.SetDPIValue(DPILv.LV_03, data[11] << 8 | data[10]);
                resultData.SetDPIValue(DPILv.LV_04, data[13] << 8 | data[12]);
                resultData.SetDPIValue(DPILv.LV_05, data[15] << 8 | data[14]);
                resultData.SetDPIValue(DPILv.LV_06, data[17] << 8 | data[16]);
                resultData.SetDPIValue(DPILv.LV_07, data[19] << 8 | data[18]);
                resultData.SetDPIValue(DPILv.LV_08, data[21] << 8 | data[20]);
                resultData.SetDPIValue(DPILv.LV_09, data[23] << 8 | data[22]);
                resultData.SetDPIValue(DPILv.LV_10, data[25] << 8 | data[24]);
                resultData.SetDPIValue(DPILv.LV_11, data[27] << 8 | data[26]);
                resultData.SetDPIValue(DPILv.LV_12, data[29] << 8 | data[28]);
            }
            catch (Exception)
            {
                ((EventSource)logger).Write(GeneralErrors.ErrorMessages[GeneralErrors.CommandTranslateFail]);
            }
            // A reply too short for all twelve levels still returns the levels read before the
            // exception.
            return resultData;
        }

        /// <summary>
        /// The three restore commands share byte 1 of 0x10 and the same four fixed bytes at 5 to 8.
        /// Byte 2 picks what is reset: 0x08 here, 0x07 for lighting and 0x06 for macros.
        /// </summary>
        public IoObject RestoreSettingToDefault()
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x10;
            _IO.Raw[2] = 0x08;
            _IO.Raw[3] = 0x04;
            _IO.Raw[4] = 0x00;
            // These four bytes are identical in every restore command, so only byte 2 tells them
            // apart.
            _IO.Raw[5] = 0x94;
            _IO.Raw[6] = 0x10;
            _IO.Raw[7] = 0x98;
            _IO.Raw[8] = 0x27;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Same command as RestoreSettingToDefault, except byte 2 is 0x07.
        /// </summary>
        public IoObject RestoreLightingToDefault()
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x10;
            _IO.Raw[2] = 0x07;
            _IO.Raw[3] = 0x04;
            _IO.Raw[4] = 0x00;
            _IO.Raw[5] = 0x94;
            _IO.Raw[6] = 0x10;
            _IO.Raw[7] = 0x98;
            _IO.Raw[8] = 0x27;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Same command as RestoreSettingToDefault, except byte 2 is 0x06; it covers every macro,
        /// unlike RestoreMacroToDefault.
        /// </summary>
        public IoObject RestoreAllMacroToDefault()
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x10;
            _IO.Raw[2] = 0x06;
            _IO.Raw[3] = 0x04;
            _IO.Raw[4] = 0x00;
            _IO.Raw[5] = 0x94;
            _IO.Raw[6] = 0x10;
            _IO.Raw[7] = 0x98;
            _IO.Raw[8] = 0x27;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Resets one macro slot by sending an empty key list with zero loops through
        /// SetMacroBatchData.
        /// </summary>
        public IoObject RestoreMacroToDefault(byte macroIndex)
        {
            // macroIndex is cast straight to MacroKeyType, so it must be that enum's value for the
            // intended slot.
            MacrokeyData data = new MacrokeyData() { Type = (MacroKeyType)macroIndex, KeyCollection = new List<KeyInfo>(), NumberOfLoop = 0 };
            return SetMacroBatchData(data);
        }

        /// <summary>
        /// Stores one target's lighting using command 0x0A. It shares the fixed 0xAC, 0x53 pair at
        /// bytes 5 and 6 with the other store commands.
        /// </summary>
        public IoObject StoreLightingToFlash(LightingEffectTarget target)
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x0A;
            _IO.Raw[2] = (byte)target;
            _IO.Raw[3] = 0x02;
            _IO.Raw[4] = 0x00;
            _IO.Raw[5] = 0xAC;
            _IO.Raw[6] = 0x53;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Stores settings to flash. Byte 7 says whether a bitmap follows, and bytes 8 to 11 carry
        /// it little-endian.
        /// </summary>
        public IoObject StoreSettingToFlash(List<StoreToFlashBitmap> targets = null)
        {
            var _IO = IOInfo.GetIoCommand();
            _IO.Raw[1] = 0x01;
            _IO.Raw[2] = 0x12;
            _IO.Raw[3] = 0x00;
            _IO.Raw[4] = 0x00;
            _IO.Raw[5] = 0xAC;
            _IO.Raw[6] = 0x53;
            // A null list sends flag 0. An empty list sends flag 1 with a zero bitmap, so the two
            // cases differ on the wire.
            _IO.Raw[7] = targets == null ? (byte)0x00 : (byte)0x01;
            // The targets are combined with OR, so repeats don't change the result. Values 0x01
            // and 0x04 give 0x05.
            UInt32 bitmapValue = 0;
            if(targets != null)
            {
                foreach(var target in targets)
                {
                    bitmapValue = bitmapValue | (UInt32)target;
                }
            }
            // The bitmap is split low byte first: 0x05 gives 05 00 00 00 at bytes 8 to 11.
            _IO.Raw[8] = (byte)(bitmapValue & 0xFF);
            _IO.Raw[9] = (byte)((bitmapValue >> 8) & 0xFF);
            _IO.Raw[10] = (byte)((bitmapValue >> 16) & 0xFF);
            _IO.Raw[11] = (byte)((bitmapValue >> 24) & 0xFF);
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }

        /// <summary>
        /// Stores one macro to flash, with byte 2 selecting the slot.
        /// </summary>
        public IoObject StoreMacroToFlash(byte macroIndex)
        {
            var _IO = IOInfo.GetIoCommand();
            // Mouse macros keep their index, and other macros add 128, so index 5 becomes 133
            // (0x85). An index of 128 or more on the non-mouse path exceeds 255, and
            // Convert.ToByte throws OverflowException.
            byte updateType = ((MacroKeyType)macroIndex).IsMouseMarco() ? Convert.ToByte(macroIndex) : Convert.ToByte(macroIndex + 128);
            _IO.Raw[1] = 0x02;
            _IO.Raw[2] = updateType;
            _IO.Raw[3] = 0x02;
            _IO.Raw[4] = 0x00;
            _IO.Raw[5] = 0xAC;
            _IO.Raw[6] = 0x53;
            return new IoObject()
            {
                CommandList = new List<IoCommand>()
                {
                    _IO
                },
            };
        }
    }
}
