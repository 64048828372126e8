using System;
using System.Collections.Generic;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Enums;
using Constants = Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Const.Constants;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Macro
{
    public partial class MacroCommandHelper
    {
        /// <summary>
        /// Appends the set-length command: data length (little-endian) and loop count
        /// (little-endian, clamped to MIN/MAX_LOOP_TIMES, 0 when there is no data).
        /// </summary>
        private static void SetMacroLengthCMD(MacrokeyData data, ref List<IoCMD> result, int dataLength)
        {
            byte indexVal = Convert.ToByte(data.Type);
            if (data.Type.IsMouseMarco())
            {
                indexVal = Convert.ToByte(((byte)(data.Type - 128)));   // mouse macros.
            }

            int loopCount = data.NumberOfLoop;
            if (loopCount < Constants.MIN_LOOP_TIMES)
                loopCount = Constants.MIN_LOOP_TIMES;
            else if (loopCount > Constants.MAX_LOOP_TIMES)
                loopCount = Constants.MAX_LOOP_TIMES;
            if (dataLength == 0)
                loopCount = 0;

            IoCMD cmd = new IoCMD();
            cmd.IoCommand.Command = Constants.MACROKEY_SET_DATA_COMMAND;
            cmd.IoCommand.Index = indexVal;
            cmd.IoCommand.BLength_low = Convert.ToByte(Constants.MACROKEY_COMMAND_HEADER_LENGTH);
            unsafe
            {
                fixed (byte* infoBytes = cmd.IoCommand.InfoBytes)
                {
                    infoBytes[0] = (byte)(dataLength % 256);
                    infoBytes[1] = (byte)(dataLength / 256);
                    infoBytes[2] = (byte)(loopCount % 256);
                    infoBytes[3] = (byte)(loopCount / 256);
                }
            }
            result.Add(cmd);
        }
    }
}
