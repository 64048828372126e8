namespace IXVEVO.Omen.Core.Common.AMDSDK.Models
{
    /// <summary>
    /// AMD CPU type as the AMD Ryzen service reports it in AMDCPUINFO.cpuType; None (0) means no
    /// supported AMD CPU was detected.
    /// </summary>
    public enum AMD_CPU_Type : uint
    {
        None = 0,
    }
}
