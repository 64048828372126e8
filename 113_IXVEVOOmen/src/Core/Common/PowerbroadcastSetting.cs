using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// POWERBROADCAST_SETTING of a PBT_POWERSETTINGCHANGE message; Data is the first data byte.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct PowerbroadcastSetting
    {
        public Guid PowerSetting;
        public uint DataLength;
        public byte Data;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEM_POWER_STATUS
    {
        public byte ACLineStatus;
        public byte BatteryFlag;
        public byte BatteryLifePercent;
        public byte SystemStatusFlag;
        public int BatteryLifeTime;
        public int BatteryFullLifeTime;
    }
}
