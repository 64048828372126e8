namespace IXVEVO.Omen.Core.Common.Enums
{
    /// <summary>
    /// CPU maker, as told from the processor vendor name.
    /// </summary>
    public enum CpuVendor
    {
        Intel,
        Amd
    }
}
