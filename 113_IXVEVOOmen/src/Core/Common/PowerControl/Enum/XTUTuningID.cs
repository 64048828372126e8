namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Intel XTU tuning control ids (the same ids as IntelSDK CONTROL_ID). RATE_LIMIT_SHORT is
    /// the later name of PL1.
    /// </summary>
    public enum XTUTuningID : uint
    {
        PL1 = 0x00000030,
        RATE_LIMIT_SHORT = PL1
    }

    /// <summary>
    /// Intel XTU monitor ids read by the power-control loop.
    /// </summary>
    public enum XTUMonitorID : uint
    {
        CPUPackagePower = 0x00000035,
        CPU_PACKAGE_POWER = CPUPackagePower,
        ThermalThrottling = 0x0000003A
    }
}
