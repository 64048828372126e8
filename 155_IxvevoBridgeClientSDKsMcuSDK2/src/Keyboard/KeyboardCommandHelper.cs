/*
 * Builds the fixed-layout command packets for a keyboard controller: lighting effects, per-key
 * static colour, key-change masks, event and device-info queries, macro storage and update mode.
 * Every builder takes a blank command from the shared IOInfo and writes a command type at Raw[1],
 * a selector at Raw[2], a payload length at Raw[3] and 0x00 at Raw[4]. The payload follows from
 * Raw[5] or from PacketIndex.KeyDataStart. The packets are wrapped in an IoObject for a caller to
 * send. Two methods go the other way and decode raw response bytes into a DeviceInfo or an event
 * code.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Const;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using Ixvevo.Bridge.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard
{
    public class KeyboardCommandHelper : IKeyboardSDKHelper
    {
        /// <summary>
        /// Static, so all instances write error messages to the same log source.
        /// </summary>
        private static OmenEventSource logger = OmenEventSource.Log;
        /// <summary>
        /// One static IO64 instance serves every helper instance. It is the only source of blank
        /// IoCommand packets used below.
        /// </summary>
        private static IO IOInfo = new IO64();

        /// <summary>
        /// Returns the command at once; nothing here runs asynchronously. The length byte 0x01
        /// covers the single payload byte 0xFF at Raw[5].
        /// </summary>
        public IoObject ClearF24ResultAsync()
        {
            IoCommand r = IOInfo.GetIoCommand();
            r.Raw[1] = (byte)CommandType.SET_F24EVENT;
            r.Raw[2] = (byte)Action.SET;
            r.Raw[3] = 0x01;
            r.Raw[4] = 0x00;
            r.Raw[5] = 0xFF;

            return new IoObject
            {
                CommandList = new List<IoCommand> { r }
            };
        }

        /// <summary>
        /// GetKeyCodeEventNumber
        /// </summary>
        public IoObject GetKeyCodeEventNumber()
        {
            // Differs from GetDeviceInfo() only in Raw[2]: this one sends Action.SET with the same
            // GET_INFO command type and an empty payload.
            IoCommand r = IOInfo.GetIoCommand();
            r.Raw[1] = (byte)CommandType.GET_INFO;
            r.Raw[2] = (byte)Action.SET;
            r.Raw[3] = 0x00;
            r.Raw[4] = 0x00;

            return new IoObject
            {
                CommandList = new List<IoCommand> { r }
            };
        }

        public IoObject GetDeviceInfo()
        {
            // The reply to this packet is what GetDeviceInfo(byte[]) decodes.
            IoCommand r = IOInfo.GetIoCommand();
            r.Raw[1] = (byte)CommandType.GET_INFO;
            r.Raw[2] = (byte)Action.GET;
            r.Raw[3] = 0x00;
            r.Raw[4] = 0x00;

            return new IoObject
            {
                CommandList = new List<IoCommand> { r }
            };
        }

        /// <summary>
        /// Writes an 18-byte mask in which every byte is 0xFF, starting at KeyDataStart. Raw[3]
        /// carries that length so the payload size and the length byte stay in step.
        /// </summary>
        public IoObject SetAllKeyCanBeChange(bool isOn)
        {
            IoCommand r = IOInfo.GetIoCommand();
            r.Raw[1] = (byte)CommandType.ALL_KEY_CAN_BE_CHANGED;
            r.Raw[2] = (byte)Action.GET;
            r.Raw[3] = SET_LED_BYTE_SIZE;
            r.Raw[4] = 0x00;

            for (int i = 0; i < SET_LED_BYTE_SIZE; i++)
            {
                r.Raw[i + (int)PacketIndex.KeyDataStart] = 0xFF;
            }

            return new IoObject
            {
                CommandList = new List<IoCommand> { r }
            };
        }

        /// <summary>
        /// Uses the same packet as SetAllKeyCanBeChange, but copies the first 18 bytes of data as
        /// the mask. The data array must hold at least 18 bytes, or the loop throws
        /// IndexOutOfRangeException; any bytes past 18 are ignored.
        /// </summary>
        public IoObject SetKeyInIndexCanBeChange(byte[] data)
        {
            IoCommand r = IOInfo.GetIoCommand();
            r.Raw[1] = (byte)CommandType.ALL_KEY_CAN_BE_CHANGED;
            r.Raw[2] = (byte)Action.GET;
            r.Raw[3] = SET_LED_BYTE_SIZE;
            r.Raw[4] = 0x00;

            for (int i = 0; i < SET_LED_BYTE_SIZE; i++)
            {
                r.Raw[i + (int)PacketIndex.KeyDataStart] = data[i];
            }

            return new IoObject
            {
                CommandList = new List<IoCommand> { r }
            };
        }

        /// <summary>
        /// Set keyboard lighting off
        /// </summary>
        public IoObject SetKeyboardLightingOff()
        {
            // Reuses the lighting-effect command with effect byte 0x01 and the same 0x16 length as
            // SetLightingEffect. No payload bytes are written, so Raw[5] onward keep whatever
            // GetIoCommand supplied.
            IoCommand r = IOInfo.GetIoCommand();
            r.Raw[1] = (byte)CommandType.SET_LIGHTING_EFFECT;
            r.Raw[2] = 0x01;
            r.Raw[3] = 0x16;
            r.Raw[4] = 0x00;

            return new IoObject
            {
                CommandList = new List<IoCommand> { r }
            };
        }

        /// <summary>
        /// Turn on keyboard lighting
        /// </summary>
        public IoObject SetKeyBoardLightingOn()
        {
            // Sends the user-mode key-event command with length 1 and payload 0xFF at Raw[5].
            IoCommand r = IOInfo.GetIoCommand();
            r.Raw[1] = (byte)CommandType.SET_USER_MODE_KEY_EVENT;
            r.Raw[2] = 0x00;
            r.Raw[3] = 0x01;
            r.Raw[4] = 0x00;
            r.Raw[5] = 0xFF;

            return new IoObject
            {
                CommandList = new List<IoCommand> { r }
            };
        }

        /// <summary>
        /// Set light effect
        /// </summary>
        /// <param name="data">
        /// 0. Effect mode
        /// 1. Mode flag
        /// 2. Color number
        /// 3. Color1, Red
        /// 4. Color1, Green 
        /// 5. Color1, Blue
        /// 6. Color2, Red  
        /// 7. Color2, Green
        /// 8. Color2, Blue
        /// 9. Color3, Red  
        /// 10. Color3, Green
        /// 11. Color3, Blue
        /// 12. Color4, Red  
        /// 13. Color4, Green
        /// 14. Color4, Blue
        /// 15. Color5, Red  
        /// 16. Color5, Green
        /// 17. Color5, Blue
        /// 18. Led Speed
        /// 19. Light Intensity
        /// 20. Direction
        /// 21. Raindrop Frequency        
        /// </param>
        public IoObject SetLightingEffect(LightingSetting data)
        {
            // The length 0x16 (22) matches the payload written below: Raw[5] through Raw[26] is 22
            // bytes. Adding or removing a field means changing this byte too.
            IoCommand r = IOInfo.GetIoCommand();
            r.Raw[1] = (byte)CommandType.SET_LIGHTING_EFFECT;
            r.Raw[2] = data.Effect;
            r.Raw[3] = 0x16;
            r.Raw[4] = 0x00;
            // The payload order in the packet differs from the parameter list above.
            // AssigningColorIndex comes first, then ShowMode and ColorNumber, followed by five RGB
            // triples.
            r.Raw[5] = data.AssigningColorIndex;
            r.Raw[6] = data.ShowMode;
            r.Raw[7] = data.ColorNumber;
            r.Raw[8] = data.R0;
            r.Raw[9] = data.G0;
            r.Raw[10] = data.B0;
            r.Raw[11] = data.R1;
            r.Raw[12] = data.G1;
            r.Raw[13] = data.B1;
            r.Raw[14] = data.R2;
            r.Raw[15] = data.G2;
            r.Raw[16] = data.B2;
            r.Raw[17] = data.R3;
            r.Raw[18] = data.G3;
            r.Raw[19] = data.B3;
            r.Raw[20] = data.R4;
            r.Raw[21] = data.G4;
            r.Raw[22] = data.B4;
            r.Raw[23] = data.LedSpeed;
            r.Raw[24] = data.Intensity;
            r.Raw[25] = data.Direction;
            r.Raw[26] = data.RaindropFrequency;

            return new IoObject
            {
                CommandList = new List<IoCommand> { r }
            };
        }

        public IoObject SetLightingAudioEffect(LightingAudioEffectSetting data)
        {
            // The length 0x08 covers Raw[5] to Raw[12]: an RGB triple plus a brightness byte for
            // the inner colour, then the same four bytes for the outer colour.
            IoCommand r = IOInfo.GetIoCommand();
            r.Raw[1] = (byte)CommandType.SET_LIGHTING_EFFECT;
            r.Raw[2] = data.Effect;
            r.Raw[3] = 0x08;
            r.Raw[4] = 0x00;
            r.Raw[5] = data.RInner;
            r.Raw[6] = data.GInner;
            r.Raw[7] = data.BInner;
            r.Raw[8] = data.InnerBrightness;
            r.Raw[9] = data.ROuter;
            r.Raw[10] = data.GOuter;
            r.Raw[11] = data.BOuter;
            r.Raw[12] = data.OuterBrightness;

            return new IoObject
            {
                CommandList = new List<IoCommand> { r }
            };
        }

        /// <summary>
        /// effectStream[0] is the effect selector and goes to Raw[2]; it is not part of the
        /// payload. An empty stream throws on that read.
        /// </summary>
        public IoObject SetLightingEffectStream(byte[] effectStream, byte effectType)
        {
            IoCommand r = IOInfo.GetIoCommand();
            r.Raw[1] = (byte)CommandType.SET_LIGHTING_EFFECT;
            r.Raw[2] = effectStream[0];
            // The length byte stays 0x16 whatever the stream length, so a 23-byte stream (selector
            // plus 22 bytes) fills exactly the declared payload.
            r.Raw[3] = 0x16;
            r.Raw[4] = 0x00; // Must same with ECHO, otherwise MCU receive fail.

            // Shifts by four so that effectStream[1] lands at Raw[5], the first payload byte. The
            // effectType argument is not read.
            for (int i = 1; i < effectStream.Length; i++)
            {
                r.Raw[i + 4] = effectStream[i];
            }

            return new IoObject
            {
                CommandList = new List<IoCommand> { r }
            };
        }

        /// <summary>
        /// Enter User Mode
        /// </summary>
        public IoObject SetUserModeEnable()
        {
            // Command type 0x04 is written as a literal. The length 0x02 matches the two fixed
            // payload bytes at Raw[5] and Raw[6].
            IoCommand r = IOInfo.GetIoCommand();
            r.Raw[1] = 0x04;
            r.Raw[2] = 0x00;
            r.Raw[3] = 0x02;
            r.Raw[4] = 0x00;
            r.Raw[5] = 0xFC;
            r.Raw[6] = 0xEA;

            return new IoObject
            {
                CommandList = new List<IoCommand> { r }
            };
        }

        /// <summary>
        /// Size of the key-change mask sent by the two key-change methods above.
        /// </summary>
        const int SET_LED_BYTE_SIZE = 18;
        /// <summary>
        /// Offset in a received report where GetF24KeyCode reads the event code.
        /// </summary>
        const int F24EVENT_INDEX = 4;

        /// <summary>
        /// Set static lighting using user mode     
        /// </summary>
        public IoObject SetStaticLighting(byte[] keyMapR, byte[] keyMapG, byte[] keyMapB)
        {
            // Produces nine packets in a fixed order: red for pages 1 to 3, then green, then blue.
            // Each colour map is split across the three pages by CreateStaticCMD.
            IoObject result = new IoObject();

            result.CommandList = new List<IoCommand>();
            result.CommandList.Add(CreateStaticCMD(SetColorType.SET_KEY_R, ColorPaging.IC_LED_PAGE_1, keyMapR));
            result.CommandList.Add(CreateStaticCMD(SetColorType.SET_KEY_R, ColorPaging.IC_LED_PAGE_2, keyMapR));
            result.CommandList.Add(CreateStaticCMD(SetColorType.SET_KEY_R, ColorPaging.IC_LED_PAGE_3, keyMapR));

            result.CommandList.Add(CreateStaticCMD(SetColorType.SET_KEY_G, ColorPaging.IC_LED_PAGE_1, keyMapG));
            result.CommandList.Add(CreateStaticCMD(SetColorType.SET_KEY_G, ColorPaging.IC_LED_PAGE_2, keyMapG));
            result.CommandList.Add(CreateStaticCMD(SetColorType.SET_KEY_G, ColorPaging.IC_LED_PAGE_3, keyMapG));

            result.CommandList.Add(CreateStaticCMD(SetColorType.SET_KEY_B, ColorPaging.IC_LED_PAGE_1, keyMapB));
            result.CommandList.Add(CreateStaticCMD(SetColorType.SET_KEY_B, ColorPaging.IC_LED_PAGE_2, keyMapB));
            result.CommandList.Add(CreateStaticCMD(SetColorType.SET_KEY_B, ColorPaging.IC_LED_PAGE_3, keyMapB));

            return result;
        }

        /// <summary>
        /// Cuts one 60-byte page out of a colour map. start and end come from the page's numeric
        /// value. For a page value of 1, start is 60 and end is 120. With a 144-byte map the length
        /// is 60 (bytes 60 to 119); with a 100-byte map it is 100 - 60 = 40.
        /// </summary>
        private IoCommand CreateStaticCMD(SetColorType commandType, ColorPaging page, byte[] data)
        {
            int maxByteLength = 60;
            int start = (byte)page * maxByteLength;
            int end = ((((byte)page) + 1) * maxByteLength);
            // If the map ends before start, length goes negative, and Convert.ToByte throws
            // OverflowException. A page slice never exceeds 60, so it always fits in one byte.
            int length = (end > data.Length) ? (data.Length - start) : (end - start);

            IoCommand r = IOInfo.GetIoCommand();
            r.Raw[1] = (byte)commandType;
            r.Raw[2] = (byte)page;
            r.Raw[3] = Convert.ToByte(length);
            r.Raw[4] = 0x00;

            // The slice is copied to KeyDataStart, so the payload position follows PacketIndex and
            // not a hard-coded offset.
            Array.Copy(data, start, r.Raw, (int)PacketIndex.KeyDataStart, length);

            return r;
        }

        public DeviceInfo GetDeviceInfo(byte[] data)
        {
            DeviceInfo result = new DeviceInfo();

            try
            {
                // Response bytes 6 to 12 hold the fields. The firmware version takes two bytes,
                // and the device ID is widened to two bytes with a zero high byte.
                result._firmwareVer = new byte[] { data[6], data[7] };
                result._deviceID = new byte[] { 0x00, data[8] };
                result._languageCode = data[9];
                result._profileNo = data[10];
                result._effectCode = data[11];
                result._brightness = data[12];
            }
            catch (Exception)
            {
                logger.Write(KeyboardErrors.ErrorMessages[KeyboardErrors.ReadMCUException]);
            }

            return result;
        }

        public byte GetF24KeyCode(byte[] data)
        {
            // No length check: a response shorter than five bytes throws IndexOutOfRangeException.
            return data[F24EVENT_INDEX];
        }

        /// <summary>
        /// Store Macro Data to Flash
        /// </summary>
        public IoObject StoreMacroToFlash(byte macroIndex)
        {
            // macroIndex goes in the selector byte, followed by two fixed payload bytes declared
            // by the 0x02 length.
            IoCommand r = IOInfo.GetIoCommand();
            r.Raw[1] = (byte)CommandType.SET_MACRO_KEY;
            r.Raw[2] = macroIndex;
            r.Raw[3] = 0x02;
            r.Raw[4] = 0x00;
            r.Raw[5] = 0xAC;
            r.Raw[6] = 0x53;

            return new IoObject
            {
                CommandList = new List<IoCommand> { r }
            };
        }

        private void StoreMacroToFlash(byte macroIndex, ref IoObject input)
        {
            // Appends the single store packet to an existing batch; input.CommandList must already
            // be non-null.
            var storedCommandList = StoreMacroToFlash(macroIndex).CommandList;
            input.CommandList.AddRange(storedCommandList);
        }

        /// <summary>
        /// Restore All Macro to default
        /// </summary>
        public IoObject RestoreAllMacroToDefault()
        {
            return null;
        }

        /// <summary>
        /// Restore Macro to default
        /// </summary>
        public IoObject RestoreMacroToDefault(byte macroIndex)
        {
            // An empty key list with zero loops is the default macro. The index is cast straight
            // to MacroKeyType with no range check.
            var inputData = new MacrokeyData
            {
                Type = (MacroKeyType)macroIndex,
                KeyCollection = new List<KeyInfo>(),
                NumberOfLoop = 0,
            };

            return this.SetMacroBatchData(inputData);
        }

        /// <summary>
        /// Get Batch Command
        /// </summary>
        public IoObject SetMacroBatchData(object macroKeyData)
        {
            // A null argument yields null and no command.
            if (macroKeyData == null)
            {
                return null;
            }

            // The `as` cast turns any object that is not a MacrokeyData into null before it is
            // handed to GetMacroBatchCMD.
            return MacroCommandHelper.GetMacroBatchCMD(macroKeyData as MacrokeyData);
        }

        public IoObject GetMarcoEnableFlag()
        {
            return null;
        }

        public async Task<byte[]> GetMacroData(byte macroIndex, int iHandler)
        {
            return null;
        }

        public IoObject EnterUpdateMode()
        {
            IoCommand r = IOInfo.GetIoCommand();
            // Copies the whole constant update-mode command from PacketIndex.MethodCode onward, so
            // its bytes replace the usual type, selector and length layout.
            Array.Copy(Consts.EnterUpdateModeCmd64, 0, r.Raw, (int)PacketIndex.MethodCode, Consts.EnterUpdateModeCmd64.Length);

            return new IoObject
            {
                CommandList = new List<IoCommand> { r }
            };
        }

        public ReportType AutoConvertReport(object inputData, out object outputResult)
        {
            // reportType is never changed, so the method always returns the ReportType with value
            // 0. It also always leaves outputResult null, whatever the input.
            int reportType = 0;
            outputResult = null;
            if (inputData is IoObject)
            {
                var data = inputData as IoObject;
                if (data.CommandList.Count > 0)
                {
                    var cmd = data.CommandList[0];
                }
            }

            return (ReportType)(byte)reportType;
        }
    }
}
