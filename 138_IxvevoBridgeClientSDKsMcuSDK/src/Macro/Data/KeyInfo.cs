/*
 * One macro entry: a key down or up, read through VKey and ScanCode, or a delay held in DelayTime.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Enums;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Data
{
    public class KeyInfo
    {
        public VirtualKey VKey { get; set; }
        public int Timestamp { get; set; }
        public KeyInfoType Type { get; set; }
        public uint ScanCode { get; set; }
        public int DelayTime { get; set; }
    }
}
