using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity
{
    /// <summary>
    /// This PInvoke class is for CPU Scheduling.
    /// If users assign a process to specific logical cores, the Windows OS will schedule this process on the specific logical cores.
    /// </summary>
    class CPUBases
    {
        #region Native API Signature
        /// <summary>
        /// Error code reported when a buffer passed to the two-call APIs below is too small.
        /// </summary>
        public const uint ERROR_INSUFFICIENT_BUFFER = 0x7A;

        /// <summary>
        /// (Windows 10 or later version required)
        /// Call this interface twice to get the system CPU set information. 
        /// For the first time call, please set InfoBuffer as null and BufferLength as zero to get the correct returned length value.
        /// Then allocate the memory with IntPtr value and call the interface again for the 2nd time. 
        /// Reference url on Microsoft:
        /// https://docs.microsoft.com/en-us/windows/win32/api/processthreadsapi/nf-processthreadsapi-getsystemcpusetinformation
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetSystemCpuSetInformation(
            IntPtr InfoBuffer,
            UInt64 BufferLength,
            out UInt64 ReturnedLength,
            IntPtr Process,
            UInt64 Flags);

        /// <summary>
        /// To get number of logical processors, please call this interface twice.
        /// For the first time call, please set InfoBuffer as null to get the correct returned length value.
        /// Then allocate the memory with IntPtr value and call the interface again for the 2nd time. 
        /// Reference url on Microsoft:
        /// https://docs.microsoft.com/en-us/windows/win32/api/sysinfoapi/nf-sysinfoapi-getlogicalprocessorinformation
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetLogicalProcessorInformation(
            IntPtr InfoBuffer,
            out UInt64 ReturnedLength);

        /// <summary>
        /// To get number of physical core, please call this interface twice.
        /// For the first time call, please set InfoBuffer as null to get the correct returned length value.
        /// Then allocate the memory with IntPtr value and call the interface again for the 2nd time. 
        /// Reference url on Microsoft:
        /// https://docs.microsoft.com/en-us/windows/win32/api/sysinfoapi/nf-sysinfoapi-getlogicalprocessorinformationex
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetLogicalProcessorInformationEx(
            LOGICAL_PROCESSOR_RELATIONSHIP relationship,
            IntPtr InfoBuffer,
            out UInt64 ReturnedLength);

        #endregion

        #region Helper

        /// <summary>
        /// Returns "Intel" or "AMD" from the first processor whose lowercased manufacturer contains
        /// either name, and "Unknown" otherwise. Each call runs a new WMI query, and CacheInfo
        /// calls it every time one is built.
        /// </summary>
        public static string GetCpuManufacturer()
        {
            var cpuVendor = new ManagementObjectSearcher("SELECT Manufacturer FROM Win32_Processor");

            foreach (var item in cpuVendor.Get())
            {
                string manufacturer = ((ManagementObject)item)["Manufacturer"].ToString().ToLower();

                if (manufacturer.Contains("intel"))
                {
                    return "Intel";
                }
                else if (manufacturer.Contains("amd"))
                {
                    return "AMD";
                }
            }

            return "Unknown";
        }

        /// <summary>
        /// One static map shared by the whole process. It pairs each processor relationship entry
        /// with its CPU set entries, and nothing shown here clears it.
        /// </summary>
        public static Dictionary<SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX, List<SYSTEM_CPU_SET_INFORMATION_EX>> cpuDict = new Dictionary<SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX, List<SYSTEM_CPU_SET_INFORMATION_EX>>();

        #endregion

    }
}
