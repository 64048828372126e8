using System.Collections.Generic;
using System.Runtime.InteropServices;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities;

namespace IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.RAM
{
    // Reads the physical memory state
    public class Status
    {
        private const double BYTES_PER_MB = 1024 * 1024;

        [StructLayout(LayoutKind.Sequential)]
        private struct MEMORYSTATUSEX
        {
            public uint dwLength;
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX lpBuffer);

        /// <summary>
        /// One entry with RAM_TOTAL, RAM_USED and RAM_FREE in MB and RAM_USAGE in percent; no
        /// entry when the state cannot be read.
        /// </summary>
        public List<Dictionary<string, double>> Update()
        {
            var result = new List<Dictionary<string, double>>();
            var status = new MEMORYSTATUSEX { dwLength = (uint)Marshal.SizeOf<MEMORYSTATUSEX>() };
            if (!GlobalMemoryStatusEx(ref status) || status.ullTotalPhys == 0)
            {
                return result;
            }

            double total = status.ullTotalPhys / BYTES_PER_MB;
            double free = status.ullAvailPhys / BYTES_PER_MB;
            double used = total - free;
            result.Add(new Dictionary<string, double>
            {
                { Const.RAM_TOTAL, total },
                { Const.RAM_USED, used },
                { Const.RAM_FREE, free },
                { Const.RAM_USAGE, 100 * used / total }
            });
            return result;
        }
    }
}
