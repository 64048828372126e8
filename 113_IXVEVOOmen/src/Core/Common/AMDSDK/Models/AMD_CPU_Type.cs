namespace IXVEVO.Omen.Core.Common.AMDSDK.Models
{
    /// <summary>
    /// AMD CPU type as the AMD Ryzen service reports it in AMDCPUINFO.cpuType; None (0) means no
    /// supported AMD CPU was detected.
    /// </summary>
    public enum AMD_CPU_Type : uint
    {
        None = 0,
        // Names the AMD overclocking module (079) uses. The "no or unknown CPU" names equal None;
        // the service codes of the others are not given in this tree: Type_N is read as code N,
        // the named families get codes after them.
        AMD_CPU_UNKNOWN = None,
        All = None,
        Type_2 = 2,
        Type_4 = 4,
        Type_5 = 5,
        AMD_CPU_X3D = 6,
        AMD_CPU_7040 = 7,
        AMD_CPU_8040 = 8,
    }
}
