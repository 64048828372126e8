/*
 * Builds the IoCMD frames that control keyboard lighting, F24 key events, device info and macros,
 * and parses the bytes read back. Most methods only set a command byte, an index byte, the low
 * length byte and a payload, and leave sending them to the caller through IO, which is a lazily
 * created 64-byte BasicIO. GetMacroData is the exception: it drives IO itself, first running a
 * length query and then one read per chunk, and stitches the 60-byte payloads together. Macro
 * frames come from MacroCommandHelper, and CreateStaticCMD splits each static color channel into
 * three pages.
 */
using Ixvevo.Bridge.Logging;
using Ixvevo.Bridge.Client.SDKs.HIDSDK;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Const;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Enum;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Macro;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard
{
    /// <summary>
    /// KeyboardLightingSDK CommandHelper Partial Class
    /// </summary>
    public partial class KeyboardCommandHelper : IKeyboardSDKHelper
    {
        /// <summary>
        /// Created on the first access to IO and reused afterwards, so every frame this helper runs
        /// through IO uses the 64-byte size.
        /// </summary>
        private BasicIO _ioObj;
        /// <summary>
        /// Number of payload bytes in a SET_LED_ON_OFF frame, matching BLengthLow.SET_LED_ON_OFF
        /// (18).
        /// </summary>
        private const int SET_LED_BYTE_SIZE = 18;
        /// <summary>
        /// These three offsets index into the buffer read back after GetDeviceInfo, and are used by
        /// the parsing overload.
        /// </summary>
        private const int LIGHTING_EFFECT_INDEX = 11;
        private const int LIGHTING_BRIGHTNESS_INDEX = 12;
        private const int LANGUAGE_INDEX = 9;
        /// <summary>
        /// Used as the Index byte of both the F24 clear command and the event-count read command.
        /// </summary>
        private const int F24EVENT_INDEX = 4;
        private static OmenEventSource logger = OmenEventSource.Log;

        public BasicIO IO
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
        /// <summary>
        /// Clear F24 event Flag
        /// </summary>
        /// <returns></returns>
        public IoCMD ClearF24ResultAsync()
        {
            var cmd = new IoCMD();
            // Command 0x01 on the F24 index, with a one-byte payload of 0xFF.
            // GetKeyCodeEventNumber reads the same index with 0x80.
            cmd.IoCommand.Command = 0x01;
            cmd.IoCommand.Index = F24EVENT_INDEX;
            cmd.IoCommand.BLength_low = 1;
            unsafe
            {
                fixed (byte* ptr = cmd.IoCommand.InfoBytes)
                {
                    ptr[0] = 0xFF;
                }
            }
            return cmd;
        }
        /// <summary>
        /// Gets the command for reading the number of events that occurred after the last read or last clear command
        /// </summary>
        /// <returns></returns>
        public IoCMD GetKeyCodeEventNumber()
        {
            var cmd = new IoCMD();
            // Sends no payload, so both length bytes stay zero.
            cmd.IoCommand.Command = 0x80;
            cmd.IoCommand.Index = F24EVENT_INDEX;
            return cmd;
        }
        /// <summary>
        /// Get device information
        /// </summary>
        /// <returns></returns>
        public IoCMD GetDeviceInfo()
        {
            var cmd = new IoCMD();
            // Same 0x80 command as GetKeyCodeEventNumber, but on index 1. Its reply is parsed by
            // the GetDeviceInfo(byte[]) overload.
            cmd.IoCommand.Command = 0x80;
            cmd.IoCommand.Index = 0x01;
            return cmd;
        }
        /// <summary>
        /// Enable key highlighting
        /// </summary>
        /// <param name="isOn"></param>
        /// <returns></returns>
        public IoCMD SetAllKeyCanBeChange(bool isOn)
        {
            var cmd = new IoCMD();
            cmd.IoCommand.Command = 0x04;
            cmd.IoCommand.Index = 0x01;
            cmd.IoCommand.BLength_low = (byte)Enum.BLengthLow.SET_LED_ON_OFF;
            // Turning on sends 18 zero bytes. Turning off fills all 18 with 0xFF, so the two
            // frames differ only in payload.
            if (!isOn)
            {
                unsafe
                {
                    fixed (byte* ptr = cmd.IoCommand.InfoBytes)
                    {
                        for (int i = 0; i < SET_LED_BYTE_SIZE; i++)
                        {
                            ptr[i] = 0xFF;
                        }
                    }
                }
            }
            return cmd;
        }
        /// <summary>
        /// This function control is the Specified key illuminated or not in User mode.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        /// <remarks>Warning: Because payload data is different between Enabling and Disabling key illuminated</remarks>
        public IoCMD SetKeyInIndexCanBeChange(byte[] data)
        {
            var cmd = new IoCMD();
            cmd.IoCommand.Command = 0x04;
            cmd.IoCommand.Index = 0x01;
            cmd.IoCommand.BLength_low = (byte)Enum.BLengthLow.SET_LED_ON_OFF;

            unsafe
            {
                fixed (byte* ptr = cmd.IoCommand.InfoBytes)
                {
                    // data must hold at least 18 bytes, or indexing throws
                    // IndexOutOfRangeException. Bytes past the first 18 are ignored.
                    for (int i = 0; i < SET_LED_BYTE_SIZE; i++)
                    {
                        ptr[i] = data[i];
                    }
                }
            }
            return cmd;
        }
        /// <summary>
        /// Turns off the keyboard lighting
        /// </summary>
        /// <returns></returns>
        public IoCMD SetKeyboardLightingOff()
        {
            var cmd = new IoCMD();
            cmd.IoCommand.Command = 0x09;
            // Off and on share command 0x09 and length 1. Off leaves the payload byte at 0, and on
            // (below) sets it to 0xFF.
            cmd.IoCommand.BLength_low = (byte)Enum.BLengthLow.SET_KEYBOARD_ON_OFF;
            return cmd;
        }
        /// <summary>
        /// Turns on the keyboard lighting
        /// </summary>
        /// <returns></returns>
        public IoCMD SetKeyBoardLightingOn()
        {
            var cmd = new IoCMD();
            cmd.IoCommand.Command = 0x09;
            cmd.IoCommand.BLength_low = (byte)Enum.BLengthLow.SET_KEYBOARD_ON_OFF;
            unsafe
            {
                fixed (byte* ptr = cmd.IoCommand.InfoBytes)
                {
                    ptr[0] = 0xFF;
                }
            }
            return cmd;
        }
        /// <summary>
        /// Sets the effect of keyboard
        /// </summary>
        /// <param name="effectStream"></param>
        /// <returns></returns>
        public IoCMD SetLightingEffect(byte[] effectStream)
        {
            var cmd = new IoCMD();
            cmd.IoCommand.Command = 0x03;
            cmd.IoCommand.BLength_low = (byte)Enum.BLengthLow.SET_LIGHTING_EFFECT_DATA;
            // The first stream byte becomes the Index. A 23-byte LightingEffectSetting stream
            // therefore leaves 22 payload bytes, matching SET_LIGHTING_EFFECT_DATA.
            cmd.IoCommand.Index = effectStream[0];
            unsafe
            {
                fixed (byte* ptr = cmd.IoCommand.InfoBytes)
                {
                    // Shifts the stream down by one: stream byte i lands at payload byte i - 1, so
                    // byte 1 goes to InfoBytes[0].
                    for (int i = 1; i < effectStream.Length; i++)
                    {
                        ptr[i - 1] = effectStream[i];
                    }
                }
            }
            return cmd;
        }
        /// <summary>
        /// Sets the effect of keyboard
        /// </summary>
        /// <param name="effectStream"></param>
        /// <returns></returns>
        public IoCMD SetLightingAudioEffect(byte[] effectStream)
        {
            var cmd = new IoCMD();
            cmd.IoCommand.Command = 0x03;
            cmd.IoCommand.BLength_low = (byte)Enum.BLengthLow.REPORT_SET_AUDIO_ANIM_DATA;
            // Same layout as SetLightingEffect. A 9-byte LightingAudioEffectSetting stream gives
            // Index = Effect and 8 payload bytes, matching REPORT_SET_AUDIO_ANIM_DATA.
            cmd.IoCommand.Index = effectStream[0];

            unsafe
            {
                fixed (byte* ptr = cmd.IoCommand.InfoBytes)
                {
                    for (int i = 1; i < effectStream.Length; i++)
                    {
                        ptr[i - 1] = effectStream[i];
                    }
                }
            }
            return cmd;
        }
        /// <summary>
        /// Sets the static lighting
        /// </summary>
        /// <param name="keyMapR"></param>
        /// <param name="keyMapG"></param>
        /// <param name="keyMapB"></param>
        /// <returns></returns>
        public List<IoCMD> SetStaticLighting(byte[] keyMapR, byte[] keyMapG, byte[] keyMapB)
        {
            // Nine frames in a fixed order: red pages 1 to 3, then green, then blue. Each page is
            // cut from its own channel map by CreateStaticCMD.
            var result = new List<IoCMD>
            {
                CreateStaticCMD(SetColorType.SET_KEY_R, ColorPaging.IC_LED_PAGE_1, keyMapR),
                CreateStaticCMD(SetColorType.SET_KEY_R, ColorPaging.IC_LED_PAGE_2, keyMapR),
                CreateStaticCMD(SetColorType.SET_KEY_R, ColorPaging.IC_LED_PAGE_3, keyMapR),
                CreateStaticCMD(SetColorType.SET_KEY_G, ColorPaging.IC_LED_PAGE_1, keyMapG),
                CreateStaticCMD(SetColorType.SET_KEY_G, ColorPaging.IC_LED_PAGE_2, keyMapG),
                CreateStaticCMD(SetColorType.SET_KEY_G, ColorPaging.IC_LED_PAGE_3, keyMapG),
                CreateStaticCMD(SetColorType.SET_KEY_B, ColorPaging.IC_LED_PAGE_1, keyMapB),
                CreateStaticCMD(SetColorType.SET_KEY_B, ColorPaging.IC_LED_PAGE_2, keyMapB),
                CreateStaticCMD(SetColorType.SET_KEY_B, ColorPaging.IC_LED_PAGE_3, keyMapB)
            };

            return result;
        }
        /// <summary>
        /// Parses the device information from the returned data.
        /// </summary>
        /// <param name="data">The returned data.</param>
        /// <returns></returns>
        public DeviceInfo GetDeviceInfo(byte[] data)
        {
            var info = new DeviceInfo();
            // If data is null or too short, the exception is caught and logged with the
            // ReadMCUException message, and the partly filled DeviceInfo is still returned. Only
            // language, effect and brightness are read, and the other fields stay 0.
            try
            {
                info._languageCode = data[LANGUAGE_INDEX];
                info._effectCode = data[LIGHTING_EFFECT_INDEX];
                info._brightness = data[LIGHTING_BRIGHTNESS_INDEX];
            }
            catch (Exception)
            {
                logger.Write(KeyboardErrors.ErrorMessages[KeyboardErrors.ReadMCUException]);
            }
            return info;
        }
        /// <summary>
        /// Gets the F24 key code from the returned data.
        /// </summary>
        /// <param name="data">The returned data.</param>
        /// <returns></returns>
        public byte GetF24KeyCode(byte[] data)
        {
            // Returns byte 4 with no length check, so a null array or one shorter than five bytes
            // throws.
            return data[4];
        }
        /// <summary>
        /// Restores the specified macro to default
        /// </summary>
        /// <param name="macroIndex">Index of the macro.</param>
        /// <returns></returns>
        public List<IoCMD> RestoreMacroToDefault(byte macroIndex)
        {
            // Restoring is done by writing an empty macro of the given type with zero loops,
            // through SetMacroBatchData.
            var macroData = new MacrokeyData()
            {
                Type = (Macro.Enums.MacroKeyType)macroIndex,
                KeyCollection = new List<KeyInfo>(),
                NumberOfLoop = 0
            };
            return this.SetMacroBatchData(macroData);
        }
        /// <summary>
        /// Sets the macro batch data.
        /// </summary>
        /// <param name="macroKeyData">The macro key data.</param>
        public List<IoCMD> SetMacroBatchData(object macroKeyData)
        {
            if (macroKeyData != null)
            {
                // The as cast turns an object that is not a MacrokeyData into null before it
                // reaches MacroCommandHelper.
                return MacroCommandHelper.GetMacroBatchCMD(macroKeyData as MacrokeyData);
            }
            // A null argument gives an empty list, so there is nothing to send.
            return new List<IoCMD>();
        }
        /// <summary>
        /// Gets the macro enable flag.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetMarcoEnableFlag()
        {
            // Reports enabled without talking to the device. The method is async but has no await,
            // so it completes synchronously.
            return true;
        }
        /// <summary>
        /// Gets the macro data.
        /// </summary>
        /// <param name="macroIndex">Index of the macro.</param>
        /// <param name="iHandler">Handle Index</param>
        /// <returns></returns>
        public async Task<byte[]> GetMacroData(byte macroIndex, int iHandler)
        {
            var type = (Macro.Enums.MacroKeyType)macroIndex;
            var totalLength = 0;

            #region // Read tatal length
            var lengthCmd = MacroCommandHelper.GetMacroLengthCMD(type);
            // checkResult is false, so success only means the write went through, and the length
            // comes from a separate read. If the write fails, totalLength stays 0 and the result
            // array is empty.
            if (await IO.ExecuteCommand(iHandler, lengthCmd, false, 0))
            {
                totalLength = MacroCommandHelper.GetMacroLengthResult(await IO.ReadMCUData(iHandler));
            }
            #endregion

            var MacroBatchData = new List<IoCMD>();
            // Fills MacroBatchData through ref with the read commands that cover totalLength
            // bytes.
            MacroCommandHelper.GetMacroCMD(type, totalLength, ref MacroBatchData);

            byte[] result = new byte[totalLength];

            #region // Read macro data
            for (int i = 0; i < MacroBatchData.Count; i++)
            {
                var cmd = MacroBatchData[i];
                await this.IO.ExecuteCommand(iHandler, cmd, false, 0);
                var bytesMacro = await this.IO.ReadMCUData(iHandler);
                // Each reply's bytes from offset 4 go to offset i * 60, clipped at the end of
                // result. For example, totalLength 130 with 64-byte replies copies 60, 60, then
                // min(60, 10) = 10 bytes.
                Array.Copy(bytesMacro, 4, result, i * 60, Math.Min(bytesMacro.Length - 4, result.Length - i * 60));
            }
            #endregion

            return result;
        }

        /// <summary>
        /// Name of the mutex guarding MCU I/O
        /// </summary>
        public string McuIoMutexString { get; } = "WoodstockIoMutex";

        #region // Private methods 
        /// <summary>
        /// Pages 1 and 2 copy 60 bytes each, from offsets 0 and 60. Page 3 copies from offset 120
        /// to the end of data and sets its length to the remainder, so a 144-byte map gives a
        /// 24-byte page 3, matching BLengthLow.COLOR_PAGE_3.
        /// </summary>
        private IoCMD CreateStaticCMD(SetColorType commandType, ColorPaging page, byte[] data)
        {
            var startPos = 0;
            var endPos = 60;
            byte temp = 60;
            if (page == ColorPaging.IC_LED_PAGE_2)
            {
                startPos = 60;
                endPos = 120;
            }
            else if (page == ColorPaging.IC_LED_PAGE_3)
            {
                startPos = 120;
                endPos = data.Length;
                temp = (byte)(endPos - startPos);
            }
            var cmd = new IoCMD();
            // The SetColorType value is cast straight into the Command byte and the ColorPaging
            // value into the Index.
            cmd.IoCommand.Command = (byte)commandType;
            cmd.IoCommand.Index = (byte)page;
            cmd.IoCommand.BLength_low = temp;
            unsafe
            {
                fixed (byte* ptr = cmd.IoCommand.InfoBytes)
                {
                    var index = 0;
                    for (int i = startPos; i < endPos; i++)
                    {
                        // data must reach endPos or indexing throws, so a map needs at least 120
                        // bytes before page 3 is built.
                        ptr[index] = data[i];
                        index++;
                    }
                }
            }
            return cmd;
        }
        #endregion
    }
}
