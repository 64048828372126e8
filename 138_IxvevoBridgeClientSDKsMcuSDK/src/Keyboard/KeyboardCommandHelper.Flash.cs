using Ixvevo.Bridge.Client.SDKs.McuSDK.Common;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard
{
    public partial class KeyboardCommandHelper
    {
        /// <summary>
        /// Enables software set/get of the lighting: command 0x04 with the 0xFC 0xEA pattern.
        /// </summary>
        public IoCMD SetUserModeEnable()
        {
            var cmd = new IoCMD();
            cmd.IoCommand.Command = (byte)Enum.CommandType.SET_LED_ON_OFF;
            cmd.IoCommand.BLength_low = (byte)Enum.BLengthLow.ENABLE_SW_SET_GET;
            unsafe
            {
                fixed (byte* ptr = cmd.IoCommand.InfoBytes)
                {
                    ptr[0] = 0xFC;
                    ptr[1] = 0xEA;
                }
            }
            return cmd;
        }

        /// <summary>
        /// Stores the macro to flash: command 0x02 with the macro index and the 0xAC 0x53 pattern.
        /// </summary>
        public IoCMD StoreMacroToFlash(byte macroIndex)
        {
            var cmd = new IoCMD();
            cmd.IoCommand.Command = 0x02;
            cmd.IoCommand.Index = macroIndex;
            cmd.IoCommand.BLength_low = 0x02;
            unsafe
            {
                fixed (byte* ptr = cmd.IoCommand.InfoBytes)
                {
                    ptr[0] = 0xAC;
                    ptr[1] = 0x53;
                }
            }
            return cmd;
        }
    }
}
