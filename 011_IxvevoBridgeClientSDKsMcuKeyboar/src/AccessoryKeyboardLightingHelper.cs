/*
 * Builds fixed-layout command packets for a keyboard lighting microcontroller and exchanges them
 * over HID through the NonHP_HIDHelper singleton, with each device named by the integer index that
 * OpenDevice returns. Every setter fills an IoCommand and hands it to ExecuteCommand, which writes
 * its bytes. When asked, ExecuteCommand then reads a 64-byte reply and accepts it only if bytes 4
 * and 5 equal a fixed acknowledgement pair. Getters write a query command without that check, read
 * one 64-byte report and return a single byte from a fixed offset. HID exceptions are logged and
 * rethrown, not turned into false, so callers must handle both outcomes.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Diagnostics.Tracing;
using Ixvevo.Bridge.Logging;
using Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Provider;
using Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Utility.RegMap;
using Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Commands;
using Mcu = Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu;
using IoCommand = Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Commands.IoCommand;

//For HID
using HIDSDK;

namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK
{
    public static class AccessoryKeyboardLightingHelper
    {
        /// <summary>
        /// Length of every HID read and write; the offset constants below index into a report of
        /// this size.
        /// </summary>
        private const int MCU_DATA_SIZE = 64; // 64bytes
        /// <summary>
        /// Byte count of the per-key on/off mask, also used as the payload length of the mask
        /// command.
        /// </summary>
        private const int SET_LED_BYTE_SIZE = 18;
        /// <summary>
        /// Offsets into the 64-byte report that follows a GET_MCU_INFO query; each getter reads one
        /// of them.
        /// </summary>
        private const int LIGHTING_EFFECT_INDEX = 11;
        private const int LANGUAGE_INDEX = 9;
        private const int F24EVENT_INDEX = 4;

        /// <summary>
        /// Acknowledgement pair that CheckResult expects at data[4] and data[5]; any other reply
        /// makes a checked command count as failed.
        /// </summary>
        private const byte CURRENT_RETURN_BYTE_4 = 236;
        private const byte CURRENT_RETURN_BYTE_5 = 172;
        /// <summary>
        /// Written into all 18 mask bytes by SetAllKeyCanBeChange when keys are switched off.
        /// </summary>
        private const byte SET_LED_OFF_BYTE = 255;
        private const string HIDServiceName = "HIDService";
        private const string RpcClientEndPointName = "HPOmenRpcEndpoint";

        /// <summary>
        /// Shared event source; each logging call casts it to EventSource to reach Write.
        /// </summary>
        private static OmenEventSource logger = OmenEventSource.Log;

        #region External API
        /// <summary>
        /// Runs the open on a thread-pool task and waits for it, so the calling thread blocks until
        /// OpenHIDDevice returns; that index is what every other method takes as iHandleIndex.
        /// </summary>
        public static async Task<int> OpenDevice(int pid, int vid, string compareString)
        {
            Task<int> task = Task.Run(async () => 
            {
				return NonHP_HIDHelper.Instance.OpenHIDDevice(pid,vid, compareString);
            });

            task.Wait();

            return task.Result;
        }

        /// <summary>
        /// Contains no await, so it completes synchronously with the helper's result.
        /// </summary>
        public static async Task<bool> CloseDevice(int iHandleIndex)
        {
            return NonHP_HIDHelper.Instance.CloseHIDDevice(iHandleIndex);
        }
		
		/// <summary>
		/// Set McuKeyboardLighting off command
		/// </summary>
		public static async Task<Boolean> SetKeyBoardLightingOff(int iHandleIndex)
        {
            // Off is sent with the same header and 0x16 payload length as SetLightingEffect, with
            // effect index 1, and is acknowledged like any setter.
            IoCommand cmd = new IoCommand
            {
                Command = (byte)IoCommandHeader.SET_ENABLE_LIGHTING_EFFECT,
                Index = 0x01,
                BLength_low = 0x16
            };

            return await ExecuteCommand(iHandleIndex, cmd, true, 0);
        }

        /// <summary>
        /// Set McuKeyboardLighting on command
        /// </summary>
        public static async Task<Boolean> SetKeyBoardLightingOn(int iHandleIndex)
        {
            // Only the header and length are set here; CommandProvider fills the rest of the
            // lighting-on payload before it is sent.
            IoCommand cmd = new IoCommand
            {
                Command = 0x09,
                BLength_low = 0x01
            };

            CommandProvider.FillCommand_LightingOn(ref cmd);

            return await ExecuteCommand(iHandleIndex, cmd, true, 0);
        }

        /// <summary>
        /// Set Static Color
        /// </summary>
        public static async Task<Boolean> SetStaticColor(int iHandleIndex, byte[] keyMapColor, Enums.IoCommand.SetColorType setKeyType, Mcu.ColorPaging page)
        {
            // CommandProvider packs one colour channel for one LED page into a single command;
            // SetStaticLighting calls this nine times.
            IoCommand cmd = CommandProvider.GetStaticKeySettingCommand(setKeyType, page, keyMapColor);

            return await ExecuteCommand(iHandleIndex, cmd, true, 0);
        }

        /// <summary>
        /// Set Static Lighting
        /// </summary>
        public static async Task<Boolean> SetStaticLighting(int iHandleIndex, byte[] keyMapR, byte[] keyMapG, byte[] keyMapB)
        {
            // Steps run in a fixed order: user mode, then R, G and B, each on pages 1 to 3. The
            // first false skips every later step and is returned, so earlier pages may already be
            // changed. An HID exception propagates out instead.
            bool result = false;

            result = await SetUserModeEnable(iHandleIndex);

            if (result == true)
            {
                // Set Key R color to page 1
                result = await SetStaticColor(iHandleIndex, keyMapR, Enums.IoCommand.SetColorType.SET_KEY_R, Mcu.ColorPaging.IC_LED_PAGE_1);
            }

            if (result == true)
            {
                // Set Key R color to page 2
                result = await SetStaticColor(iHandleIndex, keyMapR, Enums.IoCommand.SetColorType.SET_KEY_R, Mcu.ColorPaging.IC_LED_PAGE_2);
            }

            if (result == true)
            {
                // Set Key R color to page 3
                result = await SetStaticColor(iHandleIndex, keyMapR, Enums.IoCommand.SetColorType.SET_KEY_R, Mcu.ColorPaging.IC_LED_PAGE_3);
            }

            if (result == true)
            {
                // Set Key G color to Page 1
                result = await SetStaticColor(iHandleIndex, keyMapG, Enums.IoCommand.SetColorType.SET_KEY_G, Mcu.ColorPaging.IC_LED_PAGE_1);
            }

            if (result == true)
            {
                // Set Key G color to Page 2
                result = await SetStaticColor(iHandleIndex, keyMapG, Enums.IoCommand.SetColorType.SET_KEY_G, Mcu.ColorPaging.IC_LED_PAGE_2);
            }

            if (result == true)
            {
                // Set Key G color to Page 3
                result = await SetStaticColor(iHandleIndex, keyMapG, Enums.IoCommand.SetColorType.SET_KEY_G, Mcu.ColorPaging.IC_LED_PAGE_3);
            }


            if (result == true)
            {
                // Set Key B color to page 1
                result = await SetStaticColor(iHandleIndex, keyMapB, Enums.IoCommand.SetColorType.SET_KEY_B, Mcu.ColorPaging.IC_LED_PAGE_1);
            }

            if (result == true)
            {
                // Set Key B color to page 2
                result = await SetStaticColor(iHandleIndex, keyMapB, Enums.IoCommand.SetColorType.SET_KEY_B, Mcu.ColorPaging.IC_LED_PAGE_2);
            }

            if (result == true)
            {
                // Set Key B color to page 3
                result = await SetStaticColor(iHandleIndex, keyMapB, Enums.IoCommand.SetColorType.SET_KEY_B, Mcu.ColorPaging.IC_LED_PAGE_3);
            }
            
            return result;
        }

        /// <summary>
        /// Set Lighting Effect
        /// </summary>
        /// <param name="setting"></param>
        public static async Task<Boolean> SetLightingEffect(int iHandleIndex, LightingEffectSetting setting)
        {
            // The effect id from setting goes into Index, and the provider fills the remaining
            // payload from the same setting.
            IoCommand cmd = new IoCommand
            {
                Command = (byte)IoCommandHeader.SET_ENABLE_LIGHTING_EFFECT,
                Index = (byte)setting.Effect,
                BLength_low = 0x16
            };

            CommandProvider.FillCommand_LightingEffect(ref cmd, setting);

            return await ExecuteCommand(iHandleIndex, cmd, true, 0);
        }

        public static async Task<Boolean> SetLightingEffect(int iHandleIndex, byte[] effectStream)
        {
            // Index keeps its default here; the effect bytes come from the caller's stream through
            // FillCommand_LightingEffect.
            IoCommand cmd = new IoCommand
            {
                Command = (byte)IoCommandHeader.SET_ENABLE_LIGHTING_EFFECT,
                BLength_low = 0x16
            };

            CommandProvider.FillCommand_LightingEffect(ref cmd, effectStream);

            return await ExecuteCommand(iHandleIndex, cmd, true, 0);
        }

        public static async Task<Boolean> SetUserModeEnable(int iHandleIndex)
        {
            // Turns on the customer setting mode, which SetStaticLighting sends before any colour
            // write.
            IoCommand cmd = new IoCommand
            {
                Command = (byte)IoCommandHeader.SET_ENABLE_CUSTOMER_SETTING,
                BLength_low = 0x02
            };

            CommandProvider.FillCommand_LedSetUserModeOn(ref cmd);

            return await ExecuteCommand(iHandleIndex, cmd, true, 0);
        }

        public static async Task<Boolean> SetKeyInIndexCanBeChange(int iHandleIndex, byte[] data)
        {
            // Sends the caller's mask with the same header, index and length that
            // SetAllKeyCanBeChange uses.
            IoCommand cmd = new IoCommand
            {
                Command = (byte)IoCommandHeader.SET_ENABLE_CUSTOMER_SETTING,
                Index = 0x1,
                BLength_low = SET_LED_BYTE_SIZE
            };

            CommandProvider.FillCommand_LedOnOffData(ref cmd, ref data);

            return await ExecuteCommand(iHandleIndex, cmd, true, 0);
        }

        /// <summary>
        /// Set Led EN/DIS 
        /// </summary>
        public static async Task<Boolean> SetAllKeyCanBeChange(int iHandleIndex, bool isOn)
        {
            IoCommand cmd = new IoCommand
            {
                Command = (byte)IoCommandHeader.SET_ENABLE_CUSTOMER_SETTING,
                Index = 0x1,
                BLength_low = SET_LED_BYTE_SIZE
            };

            // When isOn is true this all-zero array is never copied into the command, so the
            // command goes out without mask data filled in. When false, every byte becomes 255
            // first.
            byte[] setLedBytes = new byte[SET_LED_BYTE_SIZE];

            if (!isOn)
            {
                for(int i = 0; i < SET_LED_BYTE_SIZE; i++)
                {
                    setLedBytes[i] = SET_LED_OFF_BYTE; //255
                }

                CommandProvider.FillCommand_LedOnOffData(ref cmd, ref setLedBytes);
            }

            return await ExecuteCommand(iHandleIndex, cmd, true, 0);
        }

		/// <summary>
		/// Get Lighting Effect
		/// </summary>
		public static async Task<Mcu.IndexLightingEffect> GetCurrentLightingEffect(int iHandleIndex)
        {
            // Queries skip the acknowledgement check because the next report read is itself the
            // answer; the write result is ignored.
            IoCommand cmd = new IoCommand
            {
                Command = (byte)IoCommandHeader.GET_MCU_INFO,
                Index = 0x1
            };

            await ExecuteCommand(iHandleIndex, cmd, false, 0);

            // This buffer is replaced by the array ReadMCUData returns.
            byte[] data = new byte[MCU_DATA_SIZE]; 

            data = await ReadMCUData(iHandleIndex, cmd.GetBytes());

            // Byte 11 is cast without a range check, so a value matching no enum member comes back
            // as its bare number.
            return (Mcu.IndexLightingEffect)data[LIGHTING_EFFECT_INDEX];
        }
        /// <summary>
        /// Get customized language from F24 for KeyCodeEvent.
        /// </summary>
        public static async Task<Mcu.KeyboardLanguage> GetLanguage(int iHandleIndex)
        {   
            // Casts the raw byte from GetLanguageByteData; unknown values pass through
            // numerically.
            return (Mcu.KeyboardLanguage)await GetLanguageByteData(iHandleIndex);
        }

        /// <summary>
        /// Get Raw Data of customized language from F24 for KeyCodeEvent.
        /// </summary>
        public static async Task<byte> GetLanguageByteData(int iHandleIndex)
        {
            // Same query as GetCurrentLightingEffect (index 1), but the answer is taken from
            // offset 9 instead of 11.
            IoCommand cmd = new IoCommand
            {
                Command = (byte)IoCommandHeader.GET_MCU_INFO,
                Index = 0x1
            };

            await ExecuteCommand(iHandleIndex, cmd, false, 0);
            
            byte[] data = new byte[MCU_DATA_SIZE]; 

            data = await ReadMCUData(iHandleIndex, cmd.GetBytes());

            return data[LANGUAGE_INDEX];
        }

        /// <summary>
        /// Get The F24 Event Number From HID
        /// </summary>
        public static async Task<byte> GetKeyCodeEventNumber(int iHandleIndex)
        {
            // Query index 4; the event number is read from offset 4 of the reply.
            IoCommand cmd = new IoCommand
            {
                Command = (byte)IoCommandHeader.GET_MCU_INFO,
                Index = 0x04
            };

            await ExecuteCommand(iHandleIndex, cmd, false, 0);
            
            byte[] data = new byte[MCU_DATA_SIZE]; 

            data = await ReadMCUData(iHandleIndex, cmd.GetBytes());

            return data[F24EVENT_INDEX];
        }

        /// <summary>
        /// Clear the F24 Result
        /// </summary>
        public static async Task<Boolean> ClearF24ResultAsync(int iHandleIndex)
        {
            // Uses the GET_ENABLE_KEYSCAN_LED_INFO header with a one-byte payload and is still
            // acknowledged like a setter.
            IoCommand cmd = new IoCommand
            {
                Command = (byte)IoCommandHeader.GET_ENABLE_KEYSCAN_LED_INFO,
                Index = 0x04,
                BLength_low = 0x1
            };

            // InfoBytes is a fixed buffer inside the command, so writing its single payload byte
            // needs an unsafe block.
            unsafe
            {
                cmd.InfoBytes[0] = 0xFF;
            }

			return await ExecuteCommand(iHandleIndex, cmd, true, 0);
		}

		#endregion

		#region Private API

		/// <summary>
		/// delayTime is a wait between the write and the read-back; every caller here passes 0, so
		/// no wait happens.
		/// </summary>
		private static async Task<Boolean> ExecuteCommand(int iHandleIndex, IoCommand cmd, Boolean checkResult = true, int delayTime = 0)
        {
            Boolean result = false;

            result = await WriteMCUData(iHandleIndex, cmd.GetBytes());

            // The write failure is logged and skips the read-back, so with checkResult true the
            // returned value is true only when both the write and CheckResult pass.
            if (result == false)
            {
                ((EventSource)logger).Write(McuKeyboardLightingErrors.ErrorMessages[McuKeyboardLightingErrors.WriteCommandFail] + BitConverter.ToString(cmd.GetBytes()));
                ((EventSource)logger).Write(BitConverter.ToString(cmd.GetBytes()));
            }

            if(delayTime != 0)
            {
               await Task.Delay(delayTime);
            }

            // The read-back only happens after a successful write, so an unchecked or failed write
            // never consumes a report.
            if (result && checkResult)
            {
                result = await CheckResult(iHandleIndex, cmd);
            }
            
            return result;
        }

        /// <summary>
        /// Reads the next 64-byte report after the write. For example, a reply with data[4]=236 and
        /// data[5]=172 returns true; any other pair logs the failure with the command bytes and
        /// returns false.
        /// </summary>
        private static async Task<Boolean> CheckResult(int iHandleIndex, IoCommand cmd)
        {

            Boolean result = false;
            byte[] data = new byte[MCU_DATA_SIZE]; 

            // A read exception is not caught here and reaches the caller of the public method.
            data = await ReadMCUData(iHandleIndex, cmd.GetBytes());

            if (data[4] == CURRENT_RETURN_BYTE_4 && data[5] == CURRENT_RETURN_BYTE_5)
            {
                result = true;
            }
            
            if(result == false)
            {
				((EventSource)logger).Write(McuKeyboardLightingErrors.ErrorMessages[McuKeyboardLightingErrors.WriteCommandFail]);
				((EventSource)logger).Write(BitConverter.ToString(cmd.GetBytes()));
			}

			return result;
        }

		/// <summary>
		/// Contains no await and runs synchronously; the read uses a 3000 timeout, and cmdBytes is
		/// only used to log which command the read followed.
		/// </summary>
		private static async Task<byte[]> ReadMCUData(int iHandleIndex, byte[] cmdBytes)
        {
            byte[] data = new byte[MCU_DATA_SIZE]; // 64bytes

			try
            {
                data = NonHP_HIDHelper.Instance.ReadData(iHandleIndex, MCU_DATA_SIZE, 3000);
            }
            catch(Exception e)
            {
                ((EventSource)logger).Write(McuKeyboardLightingErrors.ErrorMessages[McuKeyboardLightingErrors.ReadMCUException]);
                ((EventSource)logger).Write(e.ToString());
                ((EventSource)logger).Write(cmdBytes == null ? string.Empty : BitConverter.ToString(cmdBytes));
                // The exception is rethrown after logging, so a read error is never reported as
                // empty data.
                throw e;
            }

            return data;
        }

		/// <summary>
		/// Writes with the same 64-byte length and 3000 timeout; the helper's false is returned
		/// unchanged, while an exception is logged and rethrown.
		/// </summary>
		private static async Task<Boolean> WriteMCUData(int iHandleIndex, byte[] cmdBytes)
        {
            Boolean result = false;
            try
            {
                result = NonHP_HIDHelper.Instance.WriteData(iHandleIndex, cmdBytes, MCU_DATA_SIZE, 3000);
            }
            catch(Exception e)
            {
                ((EventSource)logger).Write(McuKeyboardLightingErrors.ErrorMessages[McuKeyboardLightingErrors.WriteCommandException]);
                ((EventSource)logger).Write(e.ToString());
                ((EventSource)logger).Write(cmdBytes == null ? string.Empty : BitConverter.ToString(cmdBytes));
                throw e;
            }

            return result;
        }

		#endregion
	}
}
