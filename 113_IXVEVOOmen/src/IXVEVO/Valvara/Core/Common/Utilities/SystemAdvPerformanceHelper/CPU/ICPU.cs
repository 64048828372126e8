using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CPU
{
    // Enumerates the CPU Vendors AMD and Intel
    internal enum Vendor
    {
        /// <summary>
        /// Unknown is 0, so a default-initialized Vendor reads as Unknown.
        /// </summary>
        Unknown = 0,
        Intel = 1,
        AMD = 2
    }

    // Interface ICPU
    public interface ICPU
    {
        // Updates information about the CPU
        Dictionary<string, double> Update(bool bBasicMode = false, bool bFullMode = true, bool bPowerMode = false, bool bArchMode = false);
    }
}
