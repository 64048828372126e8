using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure
{
    /// <summary>
    /// One opened device: its identity, its handle index, the command set (Mgr) that builds and
    /// parses its packets, and the IO that carries them.
    /// </summary>
    public class HardwareInfo
    {
        public HardwareInfo(HIDIdentity identity)
        {
            Identity = identity;
        }

        public HIDIdentity Identity { get; private set; }

        /// <summary>Handle index given by HardwareCollection; -1 until added.</summary>
        public int Index { get; internal set; } = -1;

        public DeviceType DeviceType { get; set; }

        /// <summary>The command helper of the device (general, keyboard, mouse, ... command set).</summary>
        public dynamic Mgr { get; set; }

        public BasicIO IO { get; set; }
    }
}
