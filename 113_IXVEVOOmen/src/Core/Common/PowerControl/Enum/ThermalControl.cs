namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Thermal (fan) control mode. Later versions renamed the modes; the later names are kept as
    /// aliases of the same values: Auto = Default/OS_DEFAULT/Bios_Default, Manual =
    /// Custom/OmenControl, Max = Full/Turbo.
    /// </summary>
    public enum ThermalControl
    {
        Auto = 0,
        Default = Auto,
        OS_DEFAULT = Auto,
        Bios_Default = Auto,
        Manual = 1,
        Custom = Manual,
        OmenControl = Manual,
        Max = 2,
        Full = Max,
        Turbo = Max,
        Unknown = 0xFF
    }
}
