/*
 * Holds one recorded key event of a macro: virtual key, scan code, event type, timestamp and
 * delay.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums;
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Data
{
    public class KeyInfo
    {
        public VirtualKey VKey { get; set; }
        public int Timestamp { get; set; }
        public KeyInfoType Type { get; set; }
        public UInt32 ScanCode { get; set; }
        public int DelayTime { get; set; }
    }
}
