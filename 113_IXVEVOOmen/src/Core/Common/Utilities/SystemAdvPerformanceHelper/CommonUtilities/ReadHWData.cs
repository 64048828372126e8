// Stand-in for the HPReadHWData hardware-access driver interface: the driver is not present here,
// so every request reports failure and the callers take their no-driver paths.
namespace IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities
{
    public static class ReadHWData
    {
        public static bool Open()
        {
            return false;
        }

        /// <summary>
        /// Reads a model-specific register; false when the driver is not available.
        /// </summary>
        public static bool Rdmsr(ulong msr, out uint low, out uint high)
        {
            low = 0;
            high = 0;
            return false;
        }

        /// <summary>
        /// Passes a BIOS WMI request buffer to the driver, which answers in the same buffer.
        /// </summary>
        public static bool Rdmsr(ref byte[] protocol)
        {
            return false;
        }
    }
}
