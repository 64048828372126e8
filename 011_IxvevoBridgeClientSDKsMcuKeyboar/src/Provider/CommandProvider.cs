using Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Commands;
using Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.IoCommand;
using Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu;
using IoCommand = Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Commands.IoCommand;

namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Provider
{
    /// <summary>
    /// Fills the payload of the IoCommands whose header the helpers set.
    /// </summary>
    public static class CommandProvider
    {
        private const int PAGE_SIZE = 60;

        /// <summary>
        /// One payload byte 0xFF turns the lighting on.
        /// </summary>
        public static unsafe void FillCommand_LightingOn(ref IoCommand command)
        {
            command.InfoBytes[0] = 0xFF;
        }

        /// <summary>
        /// The two payload bytes 0xFC 0xEA enable user mode.
        /// </summary>
        public static unsafe void FillCommand_LedSetUserModeOn(ref IoCommand command)
        {
            command.InfoBytes[0] = 0xFC;
            command.InfoBytes[1] = 0xEA;
        }

        /// <summary>
        /// Copies BLength_low bytes of the key mask into the payload.
        /// </summary>
        public static unsafe void FillCommand_LedOnOffData(ref IoCommand command, ref byte[] data)
        {
            for (int i = 0; i < command.BLength_low; i++)
            {
                command.InfoBytes[i] = data[i];
            }
        }

        /// <summary>
        /// The effect id is in Index; the other 22 bytes of the setting form the payload.
        /// </summary>
        public static void FillCommand_LightingEffect(ref IoCommand command, LightingEffectSetting setting)
        {
            FillCommand_LightingEffect(ref command, setting.GetBytes());
        }

        /// <summary>
        /// Byte 0 of the stream becomes Index, bytes 1 onward the payload.
        /// </summary>
        public static unsafe void FillCommand_LightingEffect(ref IoCommand command, byte[] effectStream)
        {
            command.Index = effectStream[0];
            for (int i = 1; i < effectStream.Length && i <= PAGE_SIZE; i++)
            {
                command.InfoBytes[i - 1] = effectStream[i];
            }
        }

        /// <summary>
        /// One page of a colour channel's key map: pages 1 and 2 take 60 bytes each, page 3 the
        /// rest from byte 120 on.
        /// </summary>
        public static unsafe IoCommand GetStaticKeySettingCommand(SetColorType setKeyType, ColorPaging page, byte[] keyMapColor)
        {
            int startPos = (int)page * PAGE_SIZE;
            int endPos = page == ColorPaging.IC_LED_PAGE_3 ? keyMapColor.Length : startPos + PAGE_SIZE;
            var command = new IoCommand
            {
                Command = (byte)setKeyType,
                Index = (byte)page,
                BLength_low = (byte)(endPos - startPos)
            };
            for (int i = startPos; i < endPos && i - startPos < PAGE_SIZE; i++)
            {
                command.InfoBytes[i - startPos] = keyMapColor[i];
            }
            return command;
        }
    }
}
