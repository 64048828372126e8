namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Thermal policy version, byte 3 of the BIOS system design data.
    /// </summary>
    public enum ThermalPolicyVersion : byte
    {
        V0 = 0,
        V1 = 1,
        V1_5 = 2,
        Unknown = 0xFF
    }
}
