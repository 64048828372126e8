using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse
{
    /// <summary>
    /// Command set of the first-generation mice (ProfileNo 0 and 1). Their packets are those of
    /// MouseCommandHelperV2 except that the one-byte queries (multi button, macro enable flag)
    /// carry a payload length of 1.
    /// </summary>
    public class MouseCommandHelper : MouseCommandHelperV2, IMouseSDKHelper
    {
        /// <summary>
        /// Byte 2 of an event report (0xEC 0xBD at bytes 5 and 6): which function reported.
        /// </summary>
        public static class FuncName
        {
            public const byte Battery = 0x0A;
            public const byte WirelessStatus = 0x0B;
            public const byte KeyMapModify = 0x0D;
        }

        private static IO IOInfo = new IO64();

        public new IoObject GetMultiBtn()
        {
            var Cmd1 = IOInfo.GetIoCommand();

            Cmd1.Raw[1] = 0x80;
            Cmd1.Raw[2] = 0x04;
            Cmd1.Raw[3] = 0x01;
            Cmd1.Raw[4] = 0x00;

            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }

        public new IoObject GetMarcoEnableFlag()
        {
            var Cmd1 = IOInfo.GetIoCommand();

            Cmd1.Raw[1] = 0x80;
            Cmd1.Raw[2] = 0x05;
            Cmd1.Raw[3] = 0x01;
            Cmd1.Raw[4] = 0x00;

            return new IoObject() { CommandList = new List<IoCommand> { Cmd1 } };
        }
    }
}
