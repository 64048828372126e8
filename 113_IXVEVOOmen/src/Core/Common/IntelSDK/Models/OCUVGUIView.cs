namespace IXVEVO.Omen.Core.Common.IntelSDK.Models
{
    /// <summary>
    /// Each ordinal 0 to 5 is noted inline; NONE is 0 and means the view is not open.
    /// </summary>
    public enum OCUVGUIView
    {
        NONE, // 0 not opened
        CPUOC, // 1 OCUV CPU OC
        Undervolting, // 2 OCUV UnderVolting
        BIOSOC, // 3 Intelligent OC
        BIOSUndervolting, // 4 Intelligent UnderVolting
        CPUMSROC, // 5 MSR OC
    }
}
