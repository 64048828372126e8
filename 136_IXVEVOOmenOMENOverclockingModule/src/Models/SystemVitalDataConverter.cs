using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities;

namespace IXVEVO.Omen.OMENOverclockingModule.Models
{
    /// <summary>
    /// Turns one performance-monitor detail reading (key to value, keys from <see cref="Const"/>)
    /// into line chart samples. A missing key throws, so the caller skips the whole sample.
    /// </summary>
    public static class SystemVitalDataConverter
    {
        /// <summary>°C.</summary>
        public static SimpleLineChartData GetCPUTemperature(Dictionary<string, double> data)
        {
            return ToChartData(data[Const.CPU_TEMP_PACKAGE]);
        }

        /// <summary>MHz; the chart shows it in GHz.</summary>
        public static SimpleLineChartData GetCPUSpeed(Dictionary<string, double> data)
        {
            return ToChartData(data[Const.CPU_CLOCK_CORE]);
        }

        /// <summary>W.</summary>
        public static SimpleLineChartData GetCPUPower(Dictionary<string, double> data)
        {
            return ToChartData(data[Const.CPU_POWER_PACKAGE]);
        }

        /// <summary>°C.</summary>
        public static SimpleLineChartData GetGPUTemperature(Dictionary<string, double> data)
        {
            return ToChartData(data[Const.GPU_TEMP_GPU]);
        }

        /// <summary>MHz; the chart shows it in GHz.</summary>
        public static SimpleLineChartData GetGPUSpeed(Dictionary<string, double> data)
        {
            return ToChartData(data[Const.GPU_CLOCK_CORE]);
        }

        /// <summary>W.</summary>
        public static SimpleLineChartData GetGPUPower(Dictionary<string, double> data)
        {
            return ToChartData(data[Const.GPU_POWER]);
        }

        /// <summary>
        /// The reading is in V; the GPU voltage chart divides its samples by 100, so the sample is
        /// in hundredths of a volt (1.05 V gives 105).
        /// </summary>
        public static SimpleLineChartData GetGPUVoltage(Dictionary<string, double> data)
        {
            return ToChartData(data[Const.GPU_VOLTAGE] * 100);
        }

        private static SimpleLineChartData ToChartData(double value)
        {
            return new SimpleLineChartData { IntValue = (decimal)Math.Round(value, 3) };
        }
    }
}
