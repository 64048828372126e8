using System;
using System.Collections.Generic;
using System.Management;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities;

namespace IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.GPU
{
    /// <summary>
    /// Intel discrete GPU readings taken from the Windows GPU engine counters. An empty adapter
    /// name takes every engine; no temperature source exists here, so only the load keys are set.
    /// </summary>
    public class INTELGPU
    {
        private readonly string _adapterName;

        public INTELGPU(string adapterName)
        {
            _adapterName = adapterName ?? string.Empty;
        }

        public Dictionary<string, double> Update()
        {
            var result = new Dictionary<string, double>();
            double load3D = 0;
            double loadVideo = 0;
            using (var searcher = new ManagementObjectSearcher("SELECT Name, UtilizationPercentage FROM Win32_PerfFormattedData_GPUPerformanceCounters_GPUEngine"))
            {
                foreach (ManagementObject engine in searcher.Get())
                {
                    var name = engine["Name"]?.ToString() ?? string.Empty;
                    if (_adapterName.Length > 0 && name.IndexOf(_adapterName, StringComparison.OrdinalIgnoreCase) < 0)
                        continue;
                    var value = Convert.ToDouble(engine["UtilizationPercentage"]);
                    if (name.EndsWith("engtype_3D", StringComparison.OrdinalIgnoreCase))
                        load3D += value;
                    else if (name.IndexOf("engtype_Video", StringComparison.OrdinalIgnoreCase) >= 0)
                        loadVideo += value;
                }
            }
            result[Const.GPU_LOAD_CORE] = Math.Min(load3D, 100);
            result[Const.GPU_LOAD_VIDEOENG] = Math.Min(loadVideo, 100);
            return result;
        }
    }
}
