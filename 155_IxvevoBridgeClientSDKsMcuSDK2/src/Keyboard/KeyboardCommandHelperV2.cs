/*
 * Builds the byte packets sent to the keyboard MCU and reads values back out of its replies. Each
 * builder takes a command from the shared static IOInfo and writes a command code at Raw[1], a
 * sub-code or index at Raw[2], a little-endian payload length at Raw[3] and Raw[4], and any
 * payload from Raw[5]. It then wraps the command in an IoObject whose CommandList holds it;
 * SetStaticLighting is the one builder that returns several. The convert methods pick fields out
 * of a reply byte array at fixed offsets, and AutoConvertReport recognizes key-press notifications
 * in an incoming IoObject.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvevo.Bridge.Logging;

using Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Provider;
using System.Runtime.CompilerServices;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Data;
using Newtonsoft.Json;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Const;
using System.Diagnostics.Tracing;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard {
    public class KeyboardCommandHelperV2 : IKeyboardSDKHelper
    {
        /// <summary>
        /// Written as the payload length of the individual-LED command, whatever the size of the
        /// list that is actually copied.
        /// </summary>
        const int SET_LED_BYTE_SIZE = 18;

        const int F24EVENT_INDEX = 4;
        /// <summary>
        /// Used in three roles: the reply offset of brightness in GetDeviceInfo and
        /// GetAllKeyboardBrightness, the Raw slot for RaindropFrequency in SetLightingEffect, and
        /// the command code (0x0C) in SetAllKeyboardBrightness. Changing it changes all three
        /// packets.
        /// </summary>
        const int DEVICE_BRIGHTNESS_INDEX = 12;




        #region Class member variables

        private static OmenEventSource logger = OmenEventSource.Log;
        /// <summary>
        /// Shared by every builder in this class; each method asks it for a command via
        /// GetIoCommand and never writes Raw[0].
        /// </summary>
        private static IO IOInfo = new IO64();

        #endregion

        #region Keyboard command section




        /// <summary>
        /// GetMarcoEnableFlag
        /// </summary>
        public IoObject GetMarcoEnableFlag()
        {
            var command = IOInfo.GetIoCommand();
            command.Raw[1] = 0x80;
            command.Raw[2] = 0x05;
            command.Raw[3] = 0; // length low
            command.Raw[4] = 0; // length high

            return new IoObject
            {
                CommandList = new List<IoCommand>() { command },
            };
        }

        /// <summary>
        /// SetMacroEnableFlag
        /// </summary>
        public IoObject SetMacroEnableFlag(bool isEnable)
        {
            var command = IOInfo.GetIoCommand();
            command.Raw[1] = 0x01;
            command.Raw[2] = 0x05;
            // A length of 1 tells the device to take exactly one payload byte, the flag at Raw[5].
            command.Raw[3] = 1;   // Length low
            command.Raw[4] = 0;   // Length high
            command.Raw[5] = isEnable ? (byte)0x1 : (byte)0x0;   // Value

            return new IoObject
            {
                CommandList = new List<IoCommand>() { command },
            };
        }



        /// <summary>
        /// SetMacroBatchData
        /// </summary>
        public IoObject SetMacroBatchData(Object macroKeyData)
        {
            // A null argument yields null instead of a command; otherwise packet building is
            // delegated to MacroCommandHelperV2, which RestoreMacroToDefault also reaches through
            // this method.
            if(macroKeyData != null)
            {
                return MacroCommandHelperV2.GetMacroBatchCMD(macroKeyData);
            }
            return null;
        }

        /// <summary>
        /// GetMacroData
        /// </summary>
        public async Task<byte[]> GetMacroData(byte macroIndex, int iHandler)
        {
            return null;
        }

        public IoObject SetKeyboardLightingOff()
        {
            return null;
        }

        public IoObject SetKeyBoardLightingOn()
        {
            return null;
        }

        #region default supported keyboard feature perform firstly (v0.1.28.0)

        #region common function (All About Status changed)

        public IoObject GetDeviceInfo()
        {
            var command = IOInfo.GetIoCommand();
            command.Raw[1] = 0x80;
            command.Raw[2] = 0x01;
            command.Raw[3] = 0x00;
            command.Raw[4] = 0x00;

            return new IoObject
            {
                CommandList = new List<IoCommand>() { command },
            };
        }

        public IoObject SetLightingEffect(LightingSetting data)
        {
            var command = IOInfo.GetIoCommand();
            command.Raw[1] = 0x03;
            command.Raw[2] = data.EffectTargetIndex;
            // Declares a 36-byte payload (0x24), while this method fills only Raw[5] to Raw[12]
            // from the setting.
            command.Raw[3] = 0x24;
            command.Raw[4] = 0x00;
            command.Raw[5] = data.Effect;
            command.Raw[6] = data.ShowMode;
            command.Raw[7] = data.ColorNumber;
            command.Raw[8] = data.LedSpeed;
            command.Raw[9] = data.Brightness;
            command.Raw[10] = data.Direction;
            command.Raw[11] = data.RippleSize;
            // DEVICE_BRIGHTNESS_INDEX is 12, so RaindropFrequency lands in the byte right after
            // RippleSize.
            command.Raw[DEVICE_BRIGHTNESS_INDEX] = data.RaindropFrequency;
           

            return new IoObject
            {
                CommandList = new List<IoCommand>() { command },
            };
        }

        public IoObject StoreLightingEffectDataToFlash()
        {
            var command = IOInfo.GetIoCommand();
            command.Raw[1] = 0x0A;
            command.Raw[2] = 0x00;
            // Two-byte payload 0xAC 0x53, the same pair StoreMacroToFlash sends, here with command
            // 0x0A and index 0.
            command.Raw[3] = 0x02;
            command.Raw[4] = 0x00;
            command.Raw[5] = 0xac;
            command.Raw[6] = 0x53;

            return new IoObject
            {
                CommandList = new List<IoCommand>() { command },
            };
        }

        public IoObject SetLightingIndividualLedOnOff(List<Byte> allKeyStatus)
        {
            var command = IOInfo.GetIoCommand();
            command.Raw[1] = 0x04;
            command.Raw[2] = 0x01;
            // The length field is always 18, independent of allKeyStatus.Count.
            command.Raw[3] = SET_LED_BYTE_SIZE;
            command.Raw[4] = 0x00;

            // Status bytes are copied in order from Raw[5]; a list with more entries than Raw has
            // slots after index 4 throws IndexOutOfRangeException.
            for (int i = 0; i < allKeyStatus.Count; i++)
            {
                command.Raw[i + 5] = allKeyStatus[i];
            }

            return new IoObject
            {
                CommandList = new List<IoCommand>() { command },
            };
        }

        public IoObject SetAllKeyboardBrightness(byte brightnesslevel)
        {
            var command = IOInfo.GetIoCommand();
            // The command code is DEVICE_BRIGHTNESS_INDEX, that is 0x0C, with the single
            // brightness byte as payload.
            command.Raw[1] = DEVICE_BRIGHTNESS_INDEX; 
            command.Raw[2] = 0x00;
            command.Raw[3] = 0x01;
            command.Raw[4] = 0x00;
            command.Raw[5] = brightnesslevel;

            return new IoObject
            {
                CommandList = new List<IoCommand>() { command },
            };
        }

        public IoObject RestoreLightingSettingToDefault()
        {
            var command = IOInfo.GetIoCommand();
            // Command 0x10 with sub-code 7 and four fixed payload bytes; RestoreAllMacroToDefault
            // sends the same four bytes with sub-code 6.
            command.Raw[1] = 0x10;
            command.Raw[2] = 0x07;
            command.Raw[3] = 0x04;
            command.Raw[4] = 0x00;
            command.Raw[5] = 0x94;
            command.Raw[6] = 0x10;
            command.Raw[7] = 0x98;
            command.Raw[8] = 0x27;

            return new IoObject
            {
                CommandList = new List<IoCommand>() { command },
            };
        }
        #endregion



        #region Convert section

        /// <summary>
        /// Offsets count from the start of the reply: four firmware bytes at 4 to 7, then device
        /// ID, language, profile, effect and brightness at 8 to 12. A reply shorter than 13 bytes
        /// throws inside the try and the failure is logged with the ReadMCUException message. The
        /// caller still gets the DeviceInfo, holding whichever fields were set before the bad
        /// index.
        /// </summary>
        public DeviceInfo GetDeviceInfo(byte[] data)
        {
            DeviceInfo info = new DeviceInfo();
            try
            {
                info._firmwareVer = new Byte[] { data[4], data[5], data[6], data[7] };
                info._deviceID = new Byte[] { data[8] };
                info._languageCode = data[9];
                info._profileNo = data[10];
                info._effectCode = data[11];
                info._brightness = data[DEVICE_BRIGHTNESS_INDEX];
            }
            catch (Exception)
            {
                ((EventSource)logger).Write(KeyboardErrors.ErrorMessages[KeyboardErrors.ReadMCUException]);
            }
            return info;
        }

        /// <summary>
        /// There is no length check here, so a reply shorter than 13 bytes throws
        /// IndexOutOfRangeException to the caller.
        /// </summary>
        public byte GetAllKeyboardBrightness(byte[] data)
        {
            return data[DEVICE_BRIGHTNESS_INDEX];
        }

        /// <summary>
        /// Reads Effect through RaindropFrequency from data[4] to data[11], one position lower than
        /// where SetLightingEffect writes them (Raw[5] to Raw[12]); EffectTargetIndex comes from
        /// data[1].
        /// </summary>
        public LightingSetting ConvertToLightingEffectData(byte[] data)
        {
            return new LightingSetting
            {
                EffectTargetIndex = data[1],
                Effect = data[4],
                ShowMode = data[5],
                ColorNumber = data[6],
                LedSpeed = data[7],
                Brightness = data[8],
                Direction = data[9],
                RippleSize = data[10],
                RaindropFrequency = data[11],
            };
        }

        #endregion
        #endregion


        #region macro command

        public IoObject StoreMacroToFlash(byte macroIndex)
        {
            var command = IOInfo.GetIoCommand();
            // The index is offset by 128, for example macro 3 becomes 131 (0x83); Convert.ToByte
            // throws OverflowException for any macroIndex above 127.
            byte tempIndex = Convert.ToByte(macroIndex + 128);
            command.Raw[1] = 0x02;
            command.Raw[2] = tempIndex;
            command.Raw[3] = 0x02;
            command.Raw[4] = 0x00;
            command.Raw[5] = 0xac; //SAVE  
            command.Raw[6] = 0x53; //SAVE 

            return new IoObject
            {
                CommandList = new List<IoCommand>() { command },
            };
        }

        public IoObject RestoreAllMacroToDefault()
        {
            var command = IOInfo.GetIoCommand();
            command.Raw[1] = 0x10;
            command.Raw[2] = 6;
            command.Raw[3] = 0x04;
            command.Raw[4] = 0x00;
            command.Raw[5] = 0x94;
            command.Raw[6] = 0x10;
            command.Raw[7] = 0x98;
            command.Raw[8] = 0x27;

            return new IoObject
            {
                CommandList = new List<IoCommand>() { command },
            };
        }

        /// <summary>
        /// Resets one macro by sending an empty key list with zero loops through the normal batch
        /// path; the index is cast directly to MacroKeyType.
        /// </summary>
        public IoObject RestoreMacroToDefault(byte macroIndex)
        {
            var data = new MacrokeyData()
            {
                Type = (MacroKeyType)macroIndex,
                KeyCollection = new List<KeyInfo>(),
                NumberOfLoop = 0
            };

            return SetMacroBatchData(data);
        }

        public Byte GetF24KeyCode(byte[] data)
        {
            return 0x00;
        }

        public IoObject GetKeyCodeEventNumber()
        {
            return null;
        }

        public IoObject ClearF24ResultAsync()
        {
            return null;
        }

        #endregion


        #region GenerateIoCommand

        public IoObject SetUserModeEnable()
        {
            var command = IOInfo.GetIoCommand();
            command.Raw[1] = 0x80;
            command.Raw[2] = 0x00;
            command.Raw[3] = 0x00;
            command.Raw[4] = 0x00;
            // The two fixed bytes at Raw[5] and Raw[6] are written even though the length field is
            // 0.
            command.Raw[5] = 0xa5;
            command.Raw[6] = 0x5A;

            return new IoObject()
            {
                CommandList = new List<IoCommand>() { command },
            };
        }

        public IoObject EnterUpdateMode()
        {
            var command = IOInfo.GetIoCommand();
            // The whole constant is copied in from Raw[1] on, so it must be no longer than
            // Raw.Length - 1 or Array.Copy throws ArgumentException.
            Array.Copy(Consts.EnterUpdateModeCmd64, 0, command.Raw, 1, Consts.EnterUpdateModeCmd64.Length);

            return new IoObject()
            {
                CommandList = new List<IoCommand>() { command }
            };
        }

        #region Keyboard Color Section
        /// <summary>
        /// Produces nine commands in a fixed order: red for pages 1 to 3, then green, then blue;
        /// CreateStaticCMD splits each channel array across the three pages.
        /// </summary>
        public IoObject SetStaticLighting(byte[] keyMapR, byte[] keyMapG, byte[] keyMapB)
        {

            IoObject ioObject = new IoObject();
            ioObject.CommandList = new List<IoCommand>();
            ioObject.CommandList.Add(CreateStaticCMD(SetColorType.SET_KEY_R, ColorPaging.IC_LED_PAGE_1, keyMapR));
            ioObject.CommandList.Add(CreateStaticCMD(SetColorType.SET_KEY_R, ColorPaging.IC_LED_PAGE_2, keyMapR));
            ioObject.CommandList.Add(CreateStaticCMD(SetColorType.SET_KEY_R, ColorPaging.IC_LED_PAGE_3, keyMapR));

            ioObject.CommandList.Add(CreateStaticCMD(SetColorType.SET_KEY_G, ColorPaging.IC_LED_PAGE_1, keyMapG));
            ioObject.CommandList.Add(CreateStaticCMD(SetColorType.SET_KEY_G, ColorPaging.IC_LED_PAGE_2, keyMapG));
            ioObject.CommandList.Add(CreateStaticCMD(SetColorType.SET_KEY_G, ColorPaging.IC_LED_PAGE_3, keyMapG));

            ioObject.CommandList.Add(CreateStaticCMD(SetColorType.SET_KEY_B, ColorPaging.IC_LED_PAGE_1, keyMapB));
            ioObject.CommandList.Add(CreateStaticCMD(SetColorType.SET_KEY_B, ColorPaging.IC_LED_PAGE_2, keyMapB));
            ioObject.CommandList.Add(CreateStaticCMD(SetColorType.SET_KEY_B, ColorPaging.IC_LED_PAGE_3, keyMapB));

            return ioObject;
        }



        private IoCommand CreateStaticCMD(SetColorType commandType, ColorPaging page, byte[] data)
        {
            const int PAGEBIT = 60;
            // Each page covers 60 entries of the channel array starting at page × 60, and the last
            // page takes only what remains. For example, with page value 2 and a 150-byte array,
            // start is 120, and since 180 > 150 the length is 150 - 120 = 30. An array that ends
            // before startIndex gives a negative length, which Convert.ToByte rejects with
            // OverflowException.
            int startIndex = (int)page * PAGEBIT;
            int tempValue = (int)((int)page + 1) * PAGEBIT > data.Length ? data.Length - startIndex : ((int)page + 1) * PAGEBIT - startIndex;
            var command = IOInfo.GetIoCommand();
            command.Raw[1] = (byte)commandType;
            // The page value also goes into the packet, so the device can tell which slice of the
            // channel array the payload holds.
            command.Raw[2] = (byte)page;
            command.Raw[3] = Convert.ToByte(tempValue);
            command.Raw[4] = 0x00;
            Array.Copy(data, startIndex, command.Raw, 5, tempValue);
            return command;
        }

        public IoObject SetLightingEffectStream(byte[] effectStream, byte effectType)
        {
            return null;
        }

        public IoObject SetLightingAudioEffect(LightingAudioEffectSetting data)
        {
            return null;
        }

        public IoObject SetAllKeyCanBeChange(bool isOn)
        {
            return null;
        }

        public IoObject SetKeyInIndexCanBeChange(byte[] data)
        {
            return null;
        }

        #endregion

        #region Auto Convert Report

        /// <summary>
        /// Only an IoObject whose first command has Raw[2] = 0x0D and the marker bytes 0xEC 0xBD at
        /// Raw[5] and Raw[6] is recognized, as a physical key press with the button at Raw[7] and
        /// its status at Raw[8]. Every other input returns ReportType.None with outputResult null.
        /// </summary>
        public ReportType AutoConvertReport(object inputData, out object outputResult)
        {
            ReportType reportType = ReportType.None;
            outputResult = null;
            if (inputData is IoObject)
            {
                var ioObject = (inputData as IoObject);

                // An empty CommandList is not treated as a report.
                if(ioObject.CommandList.Count > 0)
                {
                    var raw = ioObject.CommandList[0].Raw;

                    if((raw[5] == 0xEC && raw[6] == 0xBD) && raw[2] == 0x0D) //keyboard physical pressed key
                    {
                        reportType = ReportType.Keyboard_PhysicalKeyPressed;
                        outputResult = new ButtonPressedInfoReport
                        {
                            ButtonNumber = (General.Enums.ButtonPressedType)raw[7],
                            ButtonStatus = raw[8],
                        };
                    }
                }
            }

            return reportType;
        }

        #endregion


        #endregion
        #endregion
    }
}
