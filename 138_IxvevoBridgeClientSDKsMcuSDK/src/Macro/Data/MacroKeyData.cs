/*
 * Holds a macro's MacroKeyType, its ordered key events and its loop count; Type defaults to None,
 * which ToByteArrayForMCU rejects.
 */
using System.Collections.Generic;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Enums;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Data
{
    public class MacrokeyData
    {
        public MacroKeyType Type { get; set; } = MacroKeyType.None;
        public List<KeyInfo> KeyCollection { get; set; }
        public int NumberOfLoop { get; set; }
    }
}
