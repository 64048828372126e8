/*
 * Sums the 3D-engine GPU utilization of one process from Windows Performance Data Helper (PDH)
 * counters. GetGPUUsageByProcessID first calls PdhEnumObjectItems for the "GPU Engine" object
 * twice: once to get buffer sizes, then to fill the buffers. It keeps the instance names that
 * carry the 3D engine type and the given pid. It then opens one query per kept instance, samples
 * it twice 20 ms apart and adds up the formatted values, capped at 100. GetCharSize turns a
 * CharSet into the byte width used to size the enumeration buffers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities.ProcessMonitor
{
    /// <summary>
    /// GPU usage provider
    /// </summary>
    public static class GPUUsageProvider
    {
        /// <summary>
        /// Returns bytes per character: the platform default for Auto, 2 for Unicode, and 1 for
        /// every other value.
        /// </summary>
        public static int GetCharSize(CharSet charSet = CharSet.Auto)
        {
            if (charSet == CharSet.Auto)
            {
                return Marshal.SystemDefaultCharSize;
            }
            if (charSet != CharSet.Unicode)
            {
                return 1;
            }
            return 2;
        }
        /// <summary>
        /// Get GPU usage by process ID
        /// </summary>
        /// <param name="PID">The pid of process</param>
        public static async Task<double> GetGPUUsageByProcessID(string PID)
        {
            // Running total across all matching engine instances; it stays 0 if nothing matches or
            // every query fails.
            double gPUUsage = 0;
            List<string> countersListForPID = new List<string>();

            // Both sizes start at zero so that the first call, given null buffers, only reports
            // the required lengths in characters.
            uint counterListSize = 0, instanceListSize = 0;

            // Determine the required buffer size for the data. 
            PdhApi.PdhEnumObjectItems(null, null, "GPU Engine", IntPtr.Zero, ref counterListSize, IntPtr.Zero, ref instanceListSize, PERF_DETAIL.PERF_DETAIL_WIZARD, 0);

            // Allocate the buffers and try the call again. 
            if (counterListSize > 0 && instanceListSize > 0)
            {
                int CharSize = GetCharSize();
                // Lengths are in characters, so they are scaled by the character width; e.g. 500
                // characters at width 2 allocates 1000 bytes.
                var counterListBuffer = Marshal.AllocCoTaskMem((int)(counterListSize * CharSize));
                var instanceListBuffer = Marshal.AllocCoTaskMem((int)(instanceListSize * CharSize));
                
                // On a nonzero status nothing is parsed, the PID list stays empty and the result
                // is 0.
                if (PdhApi.PdhEnumObjectItems(null, null, "GPU Engine", counterListBuffer, ref counterListSize, instanceListBuffer, ref instanceListSize, PERF_DETAIL.PERF_DETAIL_WIZARD, 0) == 0)
                {
                    long InstanceAddress = instanceListBuffer.ToInt64();
                    long offset = 0;

                    // The offset advances by each name's length plus its terminator; e.g. a
                    // 10-character name moves it from 0 to 11.
                    while (offset < instanceListSize)
                    {
                        string InstanceName = Marshal.PtrToStringAnsi(new IntPtr(InstanceAddress + offset));

                        offset += (uint)(InstanceName.Length + 1);

                        // Only 3D-engine instances are kept, and the PID is matched as the whole
                        // "pid_<PID>_" field of the instance name.
                        if (InstanceName.Contains("engtype_3D") && InstanceName.Contains("pid_" + PID + "_"))
                            countersListForPID.Add(InstanceName);
                    }
                }

                Marshal.FreeCoTaskMem(counterListBuffer);
                Marshal.FreeCoTaskMem(instanceListBuffer);
            }
        
            // Each instance gets its own query. A utilization counter needs two collections, so
            // the first sample is taken, 20 ms pass, and the second gives the value over that
            // interval. Any failing step skips just that instance.
            foreach(var item in countersListForPID)
            {
                PdhCounterHandle counter;
                PdhQueryHandle query;

                if (PdhApi.PdhOpenQuery(null, IntPtr.Zero, out query) != 0) continue;
                if (PdhApi.PdhAddCounter(query, "\\GPU Engine(" + item + ")\\Utilization Percentage", IntPtr.Zero, out counter) != 0) continue;
                if (PdhApi.PdhCollectQueryData(query) != 0) continue;

                await Task.Delay(20);

                if (PdhApi.PdhCollectQueryData(query) != 0) continue;

                PDH_FMT_COUNTERVALUE value;

                // Only values whose CStatus is 0 are added.
                if (PdhApi.PdhGetFormattedCounterValue(counter, PdhFormat.PDH_FMT_DOUBLE, IntPtr.Zero, out value) == 0 && value.CStatus == 0u)
                    gPUUsage += value.doubleValue;

                counter = null;
                query = null;

            }
            
            // Several engines can add up past 100, e.g. 70 + 45 = 115, which is reported as 100.
            return gPUUsage > 100 ? 100 : gPUUsage;
        }
    }
}
