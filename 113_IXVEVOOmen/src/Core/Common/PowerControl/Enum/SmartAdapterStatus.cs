namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Adapter state byte reported by the BIOS.
    /// </summary>
    public enum SmartAdapterStatus : byte
    {
        NoSupport = 0,
        MeetsRequirement = 1,
        BelowRequirement = 2,
        BatteryPower = 3,
        NotFunctioning = 4,
        Error = 0xFF
    }

    /// <summary>
    /// USB Type-C power state byte reported by the BIOS.
    /// </summary>
    public enum UsbTypeCScenario : byte
    {
        Ok = 0,
        LowPowerAdapter = 1,
        Unknown = 0xFF
    }
}
