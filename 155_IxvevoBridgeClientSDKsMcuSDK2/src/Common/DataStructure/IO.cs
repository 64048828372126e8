using System.Collections.Generic;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure
{
    /// <summary>
    /// Report format of a device: every command is one zero-filled report of ReportSize bytes,
    /// byte 0 being the report id.
    /// </summary>
    public abstract class IO
    {
        public abstract int ReportSize { get; }

        public IoCommand GetIoCommand()
        {
            return new IoCommand { Raw = new byte[ReportSize] };
        }
    }

    /// <summary>
    /// 64-byte reports.
    /// </summary>
    public class IO64 : IO
    {
        public override int ReportSize => 64;
    }
}
