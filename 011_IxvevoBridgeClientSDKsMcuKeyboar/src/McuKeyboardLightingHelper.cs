/*
 * Sends lighting and state commands to a keyboard's microcontroller over HID and reads its
 * replies. Each public setter builds an IoCommand, fills its payload through CommandProvider, and
 * passes it to ExecuteCommand. ExecuteCommand writes a 64-byte report and then, unless told not
 * to, reads a reply and accepts it only when bytes 4 and 5 carry a fixed success marker. The
 * getters write a query without checking the reply, read a 64-byte report and return the one byte
 * at a fixed position. A handle index obtained from OpenDevice is passed to every other call, and
 * the static IsHP flag is kept in step with HIDHelper's own flag.
 */
using System;
using System.Diagnostics.Tracing;
using Ixvevo.Bridge.Logging;
using System.Text;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.HIDSDK;
using Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Commands;
using Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Provider;
using Mcu = Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu;
using Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Commands.COMMAND_INFO;
using IoCommand = Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Commands.IoCommand;

namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK
{  
    public static class McuKeyboardLightingHelper
    {
        /// <summary>
        /// Size of every report written to or read from the device; WriteMCUData and ReadMCUData
        /// both pass it to HIDHelper.
        /// </summary>
        private const int MCU_DATA_SIZE = 64;
        /// <summary>
        /// Payload length of a USERMODE_SET_LED command; SetAllKeyCanBeChange also uses it as the
        /// size of the array it fills.
        /// </summary>
        private const int SET_LED_BYTE_SIZE = 18;
        /// <summary>
        /// Positions, within a 64-byte reply, of the byte each getter returns: the lighting effect
        /// at 11, the language at 9 and the event number at 4.
        /// </summary>
        private const int LIGHTING_EFFECT_INDEX = 11;

        private const int LANGUAGE_INDEX = 9;

        private const int F24EVENT_INDEX = 4;

        /// <summary>
        /// Success marker that CheckResult looks for at reply bytes 4 and 5; both must match.
        /// </summary>
        private const byte CURRENT_RETURN_BYTE_4 = 0xEC;
        private const byte CURRENT_RETURN_BYTE_5 = 0xAC;
        /// <summary>
        /// Value written into every byte of the LED payload when SetAllKeyCanBeChange is called
        /// with isOn false.
        /// </summary>
        private const byte SET_LED_OFF_BYTE = 0xFF;

        #region Pulic read/write property
        private const string HIDServiceName = "HIDService";
        private const string RpcClientEndPointName = "HPOmenRpcEndpoint";

        /// <summary>
        /// Shared event source used by every error path in this class.
        /// </summary>
        static OmenEventSource logger = OmenEventSource.Log;

        private static bool isHP = false;

        /// <summary>
        /// Setting this also sets HIDHelper.IsHP, so the two flags only drift apart if HIDHelper's
        /// flag is changed directly.
        /// </summary>
        public static bool IsHP
        {
            get { return isHP; }
            set
            {
                HIDHelper.IsHP = value;
                isHP = value;
            }
        }
        #endregion
        /// <summary>
        /// Runs once, before first use of the class, so IsHP starts out with HIDHelper's value.
        /// </summary>
        static McuKeyboardLightingHelper()
        {
            GetIsHP();
        }

        /// <summary>
        /// Reads HIDHelper.IsHP and writes it back through the setter; this updates the local field
        /// and writes HIDHelper's flag back to the value just read. If reading throws, the error is
        /// logged and isHP stays false.
        /// </summary>
        private static void GetIsHP()
        {
            try
            {
                IsHP = HIDHelper.IsHP;
            }
            catch (Exception)
            {
                ((EventSource)logger).Write(McuKeyboardLightingErrors.ErrorMessages[McuKeyboardLightingErrors.WriteCommandFail]);
            }
        }

        #region Public APIs
        /// <summary>
        /// Open Device
        /// </summary>
        /// <param name="pid"></param>
        /// <param name="vid"></param>
        /// <param name="compareString"></param>
        /// <returns></returns>
        public static async Task<int> OpenDevice(int pid, int vid, string compareString)
        {
            // The open runs on a thread-pool task and Wait blocks the calling thread until it
            // completes, so the returned task is already finished. An exception from the open
            // surfaces here wrapped in an AggregateException.
            var r = Task.Run(async() => { return await HIDHelper.OpenDeviceAsync(pid, vid, compareString); });
            r.Wait();
            return r.Result;
        }

        /// <summary>  
        /// CloseDevice    
        /// </summary>  
        /// <param name="iHandleIndex"></param> 
        /// <returns>  
        /// return Result  
        /// </returns>  
        public static async Task<bool> CloseDevice(int iHandleIndex)
        {
            // Passes the close straight to HIDHelper; no reply check is made here.
            return await HIDHelper.CloseDeviceAsync(iHandleIndex);
        }

        /// <summary>
        /// Set Lighting Off
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <returns></returns>
        public static async Task<bool> SetKeyBoardLightingOff(int iHandleIndex)
        {
            // Uses the lighting-setting command with the set-effect index and a 0x16 (22) byte
            // length, but calls no CommandProvider fill method. The payload is therefore whatever
            // a new IoCommand holds.
            var command = new IoCommand
            {
                Command = CommandType.LightingSetting,
                Index = (byte)LightingSettingIndex.SET_LIGHTTING_EFFECT,
                BLength_low = 0x16
            };
            return await ExecuteCommand(iHandleIndex, command);
        }

        /// <summary>
        /// Set Lighting On
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <returns></returns>
        public static async Task<bool> SetKeyBoardLightingOn(int iHandleIndex)
        {
            var command = new IoCommand
            {
                Command = CommandType.LightingOnOffSetting,
                BLength_low = CommandByteFormat.BLength_low_1
            };
            // CommandProvider supplies the on payload for the one-byte length set above; the reply
            // must then carry the success marker.
            CommandProvider.FillCommand_LightingOn(ref command);
            return await ExecuteCommand(iHandleIndex, command);
        }

        /// <summary>
        /// SetStaticColor
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <param name="keyMapColor"></param>
        /// <param name="setKeyType"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public static async Task<bool> SetStaticColor(int iHandleIndex, byte[] keyMapColor, Enums.IoCommand.SetColorType setKeyType, Mcu.ColorPaging page)
        {
            // All of the byte layout for a colour channel and page is built by CommandProvider;
            // this method only sends the result and checks the reply.
            var setColorCommand = CommandProvider.GetStaticKeySettingCommand(setKeyType, page, keyMapColor);
            return await ExecuteCommand(iHandleIndex, setColorCommand);
        }

        /// <summary>
        /// SetStaticLighting
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <param name="keyMapR"></param>
        /// <param name="keyMapG"></param>
        /// <param name="keyMapB"></param>
        /// <returns></returns>
        public static async Task<bool> SetStaticLighting(int iHandleIndex, byte[] keyMapR, byte[] keyMapG, byte[] keyMapB)
        {
            // User mode must be accepted first; each following step runs only while every earlier
            // step returned true. The first failure stops the sequence and its false is returned.
            var result = false;
            result = await SetUserModeEnable(iHandleIndex);
            if (result)
            {
                // Sends nine colour commands in order: R for pages 1 to 3, then G, then B. The
                // whole array for a channel is passed with every page, and
                // GetStaticKeySettingCommand decides what each page carries.
                result = await SetStaticColor(iHandleIndex, keyMapR, Enums.IoCommand.SetColorType.SET_KEY_R, Mcu.ColorPaging.IC_LED_PAGE_1);
            }
            if (result)
            {
                result = await SetStaticColor(iHandleIndex, keyMapR, Enums.IoCommand.SetColorType.SET_KEY_R, Mcu.ColorPaging.IC_LED_PAGE_2);
            }
            if (result)
            {
                result = await SetStaticColor(iHandleIndex, keyMapR, Enums.IoCommand.SetColorType.SET_KEY_R, Mcu.ColorPaging.IC_LED_PAGE_3);
            }
            if (result)
            {
                result = await SetStaticColor(iHandleIndex, keyMapG, Enums.IoCommand.SetColorType.SET_KEY_G, Mcu.ColorPaging.IC_LED_PAGE_1);
            }
            if (result)
            {
                result = await SetStaticColor(iHandleIndex, keyMapG, Enums.IoCommand.SetColorType.SET_KEY_G, Mcu.ColorPaging.IC_LED_PAGE_2);
            }
            if (result)
            {
                result = await SetStaticColor(iHandleIndex, keyMapG, Enums.IoCommand.SetColorType.SET_KEY_G, Mcu.ColorPaging.IC_LED_PAGE_3);
            }
            if (result)
            {
                result = await SetStaticColor(iHandleIndex, keyMapB, Enums.IoCommand.SetColorType.SET_KEY_B, Mcu.ColorPaging.IC_LED_PAGE_1);
            }
            if (result)
            {
                result = await SetStaticColor(iHandleIndex, keyMapB, Enums.IoCommand.SetColorType.SET_KEY_B, Mcu.ColorPaging.IC_LED_PAGE_2);
            }
            if (result)
            {
                result = await SetStaticColor(iHandleIndex, keyMapB, Enums.IoCommand.SetColorType.SET_KEY_B, Mcu.ColorPaging.IC_LED_PAGE_3);
            }
            return result;
        }

        /// <summary>
        /// Set Lighting Effect
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <param name="setting"></param>
        /// <returns></returns>
        public static async Task<bool> SetLightingEffect(int iHandleIndex, LightingEffectSetting setting)
        {
            // The effect enum value becomes the command index; FillCommand_LightingEffect then
            // writes the setting's fields into the 22-byte payload.
            var command = new IoCommand
            {
                Command = CommandType.LightingSetting,
                Index = (byte)setting.Effect,
                BLength_low = 0x16
            };
            CommandProvider.FillCommand_LightingEffect(ref command, setting);
            return await ExecuteCommand(iHandleIndex, command);
        }

        /// <summary>
        /// Set Lighting Effect
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <param name="effectStream"></param>
        /// <returns></returns>
        public static async Task<bool> SetLightingEffect(int iHandleIndex, byte[] effectStream)
        {
            // The index is not set here; any index or payload must come from the raw stream
            // through FillCommand_LightingEffect.
            var command = new IoCommand
            {
                Command = CommandType.LightingSetting,
                BLength_low = 0x16
            };
            CommandProvider.FillCommand_LightingEffect(ref command, effectStream);
            return await ExecuteCommand(iHandleIndex, command);
        }

        /// <summary>
        /// Set User Mode Enable
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <returns></returns>
        public static async Task<bool> SetUserModeEnable(int iHandleIndex)
        {
            // Two-byte user-mode command; SetStaticLighting sends this before any colour data.
            var command = new IoCommand
            {
                Command = CommandType.UserModeSetting,
                BLength_low = 2
            };
            CommandProvider.FillCommand_LedSetUserModeOn(ref command);
            return await ExecuteCommand(iHandleIndex, command);
        }

        /// <summary>
        /// SetKeyInIndexCanBeChange
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static async Task<bool> SetKeyInIndexCanBeChange(int iHandleIndex, byte[] data)
        {
            // data is passed by ref to the fill method, which may read it or change the caller's
            // array; the command declares 18 payload bytes however long data is.
            var setColorCommand = new IoCommand
            {
                Command = CommandType.UserModeSetting,
                Index = (byte)CommandIndex.USERMODE_SET_LED,
                BLength_low = SET_LED_BYTE_SIZE
            };
            CommandProvider.FillCommand_LedOnOffData(ref setColorCommand, ref data);
            return await ExecuteCommand(iHandleIndex, setColorCommand);
        }

        /// <summary>
        /// SetAllKeyCanBeChange
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <param name="isOn"></param>
        /// <returns></returns>
        public static async Task<bool> SetAllKeyCanBeChange(int iHandleIndex, bool isOn)
        {
            var setColorCommand = new IoCommand
            {
                Command = CommandType.UserModeSetting,
                Index = (byte)CommandIndex.USERMODE_SET_LED,
                BLength_low = SET_LED_BYTE_SIZE
            };
            // With isOn true the array is never copied into the command, so the command is sent
            // without an LED payload fill. With isOn false all 18 bytes become 0xFF, for example
            // {0xFF, 0xFF, ..., 0xFF}, and are copied in.
            byte[] keyMapSettingArray = new byte[SET_LED_BYTE_SIZE];
            if (!isOn)
            {
                for (int i = 0; i < SET_LED_BYTE_SIZE; i++)
                {
                    keyMapSettingArray[i] = SET_LED_OFF_BYTE;
                }
                CommandProvider.FillCommand_LedOnOffData(ref setColorCommand, ref keyMapSettingArray);
            }
            return await ExecuteCommand(iHandleIndex, setColorCommand);
        }

        /// <summary>
        /// Get Current Lighting Effect
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <returns></returns>
        public static async Task<Mcu.IndexLightingEffect> GetCurrentLightingEffect(int iHandleIndex)
        {
            var cmd = new IoCommand
            {
                Command = CommandType.Get_State,
                Index = (byte)Get_State_Index.Inquire_General_Info
            };
            // The query is written without a reply check and the write result is not looked at, so
            // the read below runs even after a failed write.
            var cmdResult = await ExecuteCommand(iHandleIndex, cmd, false);

            byte[] currentMcuData = new byte[MCU_DATA_SIZE];
            // The array allocated above is replaced by the one HIDHelper returns; the effect is
            // byte 11 of that reply, cast to the enum without a range check.
            currentMcuData = await ReadMCUData(iHandleIndex, cmd.GetBytes());

            return (Mcu.IndexLightingEffect)currentMcuData[LIGHTING_EFFECT_INDEX];
        }

        /// <summary>
        /// GetLanguage
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <returns></returns>
        public static async Task<Mcu.KeyboardLanguage> GetLanguage(int iHandleIndex)
        {
            // Casts the raw byte from GetLanguageByteData; a value with no matching enum member is
            // still returned as that number.
            return (Mcu.KeyboardLanguage)(await GetLanguageByteData(iHandleIndex));
        }
        /// <summary>
        /// GetLanguageByteData
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <returns></returns>
        public static async Task<byte> GetLanguageByteData(int iHandleIndex)
        {
            var cmd = new IoCommand
            {
                Command = CommandType.Get_State,
                Index = (byte)Get_State_Index.Inquire_General_Info
            };
            // Same general-info query as GetCurrentLightingEffect; only the byte read from the
            // reply differs (9 instead of 11).
            var cmdResult = await ExecuteCommand(iHandleIndex, cmd, false);

            byte[] currentMcuData = new byte[MCU_DATA_SIZE];
            currentMcuData = await ReadMCUData(iHandleIndex, cmd.GetBytes());

            return currentMcuData[LANGUAGE_INDEX];
        }

        /// <summary>
        /// GetKeyCodeEventNumber
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <returns></returns>
        public static async Task<byte> GetKeyCodeEventNumber(int iHandleIndex)
        {
            var cmd = new IoCommand
            {
                Command = CommandType.Get_State,
                Index = (byte)Get_State_Index.Event_Inquire
            };
            // Uses the event-inquire index; the returned count is byte 4 of the reply. Byte 4 is
            // also the first byte of the success marker, but this reply is never checked against
            // it.
            var cmdResult = await ExecuteCommand(iHandleIndex, cmd, false);
            return (await ReadMCUData(iHandleIndex, cmd.GetBytes()))[F24EVENT_INDEX];
        }

        /// <summary>
        /// ClearF24ResultAsync
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <returns></returns>
        public static async Task<bool> ClearF24ResultAsync(int iHandleIndex)
        {
            // One-byte system-setting command whose single payload byte is 0xFF. The write must
            // succeed and the reply must carry the success marker.
            var cmd = new IoCommand
            {
                Command = CommandType.System_Setting,
                Index = (byte)System_Setting_Index.Event_Update,
                BLength_low = 1
            };
            unsafe
            {
                cmd.InfoBytes[0] = 0xFF;
            }
            return await ExecuteCommand(iHandleIndex, cmd);
        }

        #endregion

        #region Private functions
        /// <summary>
        /// ExecuteCommand
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <param name="cmd"></param>
        /// <param name="checkResult"></param>
        /// <param name="delayTime"></param>
        /// <returns></returns>
        private static async Task<bool> ExecuteCommand(int iHandleIndex, IoCommand cmd, bool checkResult = true, int delayTime = 0)
        {
            var result = false;
            // An optional wait before the write; no caller in this class passes a delay, so it is
            // always 0 here.
            if (delayTime != 0)
            {
                await Task.Delay(delayTime);
            }
            // GetBytes is called again for each log line and each read, so the command is
            // serialized several times per call.
            result = await WriteMCUData(iHandleIndex, cmd.GetBytes());
            if (!result)
            {
                ((EventSource)logger).Write(McuKeyboardLightingErrors.ErrorMessages[McuKeyboardLightingErrors.WriteCommandFail] + cmd.GetBytes().ToString());
                ((EventSource)logger).Write(cmd.GetBytes().ToString());
            }
            if (result && checkResult)
            {
                // With checkResult set, a failed write skips the reply check, so a matching reply
                // after a failed write does not turn the result into true.
                result = await CheckResult(iHandleIndex, cmd);
            }
            return result;
        }

        /// <summary>
        /// CheckResult
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <param name="cmd"></param>
        /// <returns></returns>
        private static async Task<bool> CheckResult(int iHandleIndex, IoCommand cmd)
        {
            var result = false;
            byte[] currentMcuData = new byte[MCU_DATA_SIZE];
            currentMcuData = await ReadMCUData(iHandleIndex, cmd.GetBytes());
            // Accepts the command only if reply[4] is 0xEC and reply[5] is 0xAC; a reply of ...,
            // 0xEC, 0xAD fails and is logged along with the command.
            if (currentMcuData[4] == CURRENT_RETURN_BYTE_4 &&
                currentMcuData[5] == CURRENT_RETURN_BYTE_5)
            {
                result = true;
            }
            if (!result)
            {
                ((EventSource)logger).Write(McuKeyboardLightingErrors.ErrorMessages[McuKeyboardLightingErrors.WriteCommandFail]);
                ((EventSource)logger).Write(cmd.GetBytes().ToString());
            }
            return result;
        }
        /// <summary>
        /// ReadMCUData
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <param name="cmdBytes"></param>
        /// <returns></returns>
        private static async Task<byte[]> ReadMCUData(int iHandleIndex, byte[] cmdBytes)
        {
            byte[] ReadData = new byte[MCU_DATA_SIZE];
            try
            {
                // The command bytes go with the read request; any exception is logged and then
                // thrown again, so the getters and CheckResult throw rather than return a default.
                ReadData = await HIDHelper.ReadMCUData(iHandleIndex, cmdBytes, MCU_DATA_SIZE);
            }
            catch (Exception exc)
            {
                ((EventSource)logger).Write(McuKeyboardLightingErrors.ErrorMessages[McuKeyboardLightingErrors.ReadMCUException]);
                ((EventSource)logger).Write(exc.ToString());
                ((EventSource)logger).Write(cmdBytes.ToString());
                throw exc;
            }
            return ReadData;
        }
        /// <summary>
        /// WriteMCUData
        /// </summary>
        /// <param name="iHandleIndex"></param>
        /// <param name="cmdBytes"></param>
        /// <returns></returns>
        private static async Task<bool> WriteMCUData(int iHandleIndex, byte[] cmdBytes)
        {
            var result = false;
            try
            {
                // A false result means HIDHelper reported failure; an exception is logged and
                // thrown again, so it passes out of ExecuteCommand and every public setter instead
                // of becoming false.
                result = await HIDHelper.WriteMCUData(iHandleIndex, cmdBytes, MCU_DATA_SIZE);
            }
            catch (Exception exc)
            {
                ((EventSource)logger).Write(McuKeyboardLightingErrors.ErrorMessages[McuKeyboardLightingErrors.WriteCommandException]);
                ((EventSource)logger).Write(exc.ToString());
                ((EventSource)logger).Write(cmdBytes.ToString());
                throw exc;
            }
            return result;
        }
        #endregion
    }
}
