namespace IXVEVO.Omen.Core.Common.Enums
{
    /// <summary>
    /// SMBIOS memory device type codes (type 17, "Memory Type").
    /// </summary>
    public enum MemoryType : uint
    {
        Unknown = 2,
        DDR3 = 24,
        DDR4 = 26,
        DDR5 = 34
    }
}
