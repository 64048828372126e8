/*
 * Plain holder of CPU summary values, with counts starting at zero and flags at false until set.
 */
namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity
{
    class CPUViewInfo
    {
        public bool IsHybrid = false;
        public bool IsHTDisabled = false;

        public uint PhysicalCoreCount = 0;
        public uint LogicalCoreCount = 0;

        //For Hybrid CPU
        public uint PCoreCount = 0;
        public uint ECoreCount = 0;
    }
}
