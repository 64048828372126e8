using System.Collections.Generic;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Data;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse
{
    public partial class MouseCommandHelper
    {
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
        /// Sends the 21 bytes of LightingSetting.GetBytes to the given zone.
        /// </summary>
        public IoCMD SetLightingEffect(LightingSetting data, byte zone)
        {
            return SetLightingEffect(data.GetBytes(), zone);
        }

        /// <summary>
        /// Command 0x10 index 0x07 followed by the restore key sequence.
        /// </summary>
        public IoCMD RestoreLightingToDefault()
        {
            return RestoreToDefault(0x07);
        }

        /// <summary>
        /// Command 0x0A with the 0xAC 0x53 store pattern.
        /// </summary>
        public unsafe IoCMD StoreSettingsToFlash()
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
        public IoCMD RestoreSettingsToDefault()
        {
            return RestoreToDefault(0x08);
        }

        /// <summary>
        /// Command 0x02 with the macro index and the 0xAC 0x53 store pattern.
        /// </summary>
        public unsafe IoCMD StoreMacroToFlash(byte macroIndex)
        {
            IoCMD cmd = new IoCMD();
            cmd.IoCommand.Command = 0x02;
            cmd.IoCommand.Index = macroIndex;
            cmd.IoCommand.BLength_low = 0x02;

            fixed (byte* p = cmd.IoCommand.InfoBytes)
            {
                p[0] = 0xAC;
                p[1] = 0x53;
            }

            return cmd;
        }

        /// <summary>
        /// Command 0x10 index 0x06 (all macros) followed by the restore key sequence.
        /// </summary>
        public IoCMD RestoreMacroToDefault()
        {
            return RestoreToDefault(0x06);
        }

        private unsafe IoCMD RestoreToDefault(byte index)
        {
            IoCMD cmd = new IoCMD();
            cmd.IoCommand.Command = 0x10;
            cmd.IoCommand.Index = index;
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
    }
}
