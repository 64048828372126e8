/*
 * Data holders for a macro key: the base class keeps the key sequence, loop count, repeat option
 * and macro type, and each subclass except AppTextData adds one setting.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums;
using System;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Data
{
    public class MacrokeyData
    {
        public List<KeyInfo> KeyCollection { get; set; } = new List<KeyInfo>();

        public int NumberOfLoop { get; set; } = 0;

        public RepeatOptions RepeatOption { get; set; }

        /// <summary>
        /// Defaults to None and no subclass changes it, so callers must set it.
        /// </summary>
        public MacroKeyType Type { get; set; } = MacroKeyType.None;
    }

    public class SniperData : MacrokeyData
    {

        public uint DPINum { get; set; } = 0;
    }

    public class AppTextData : MacrokeyData
    {

    }

    public class ReKeyData : MacrokeyData
    {

        public KeyInfo KeyInfo { get; set; } = new KeyInfo();

        public MouseDefineTable MDefineTable { get; set; }
    }

    public class MediaKeyData : MacrokeyData
    {

        public ConsumerDefineTable MediaDefineTable { get; set; }
    }

    public class AngleSnappingData : MacrokeyData
    {

        public General.Enums.AngleSnappingLv AngleSnappingLv { get; set; }        
    }
}
