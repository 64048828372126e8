using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities;

namespace IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CPU
{
    // Reads the processor state: load from the system times, the rest from MSRs
    public class Status
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetSystemTimes(out long idleTime, out long kernelTime, out long userTime);

        private long _lastIdle;
        private long _lastTotal;

        /// <summary>
        /// One entry for the processor. Basic/full mode: CPU_LOAD_ALL (% since the previous call)
        /// and CPU_TEMP_PACKAGE; power mode: PL1/PL2 time windows in seconds; arch mode:
        /// CPU_ARCH_CAPABILITY = 1 when IA32_ARCH_CAPABILITIES can be read. MSR values are left
        /// out when the register cannot be read.
        /// </summary>
        public List<Dictionary<string, double>> Update(bool bBasicMode = false, bool bFullMode = true, bool bPowerMode = false, bool bArchMode = false)
        {
            var values = new Dictionary<string, double>();
            ReadHWData.Open();
            if (bBasicMode || bFullMode)
            {
                if (GetSystemTimes(out long idle, out long kernel, out long user))
                {
                    // Kernel time includes idle time.
                    long total = kernel + user;
                    long totalDelta = total - _lastTotal;
                    values[Const.CPU_LOAD_ALL] = totalDelta > 0 ? 100.0 * (totalDelta - (idle - _lastIdle)) / totalDelta : 0;
                    _lastIdle = idle;
                    _lastTotal = total;
                }
                if (ReadHWData.Rdmsr((ulong)MSR_INDEX.IA32_TEMPERATURE_TARGET, out uint target, out _)
                    && ReadHWData.Rdmsr((ulong)MSR_INDEX.IA32_PACKAGE_THERM, out uint therm, out _))
                {
                    values[Const.CPU_TEMP_PACKAGE] = ((target >> 16) & 0xFF) - ((therm >> 16) & 0x7F);
                }
            }
            if (bPowerMode && ReadHWData.Rdmsr((ulong)MSR_INDEX.IA32_RAPL_POWER_UNIT, out uint unit, out _)
                && ReadHWData.Rdmsr((ulong)MSR_INDEX.IA32_PKG_POWER_LIMIT, out uint low, out uint high))
            {
                double timeUnit = 1.0 / (1 << (int)((unit >> 16) & 0xF));
                values[Const.CPU_PL1_BOOST_PERIOD] = TimeWindow(low, timeUnit);
                values[Const.CPU_PL2_BOOST_PERIOD] = TimeWindow(high, timeUnit);
            }
            if (bArchMode && ReadHWData.Rdmsr((ulong)MSR_INDEX.IA32_ARCH_CAPABILITY, out _, out _))
            {
                values[Const.CPU_ARCH_CAPABILITY] = 1;
            }
            return new List<Dictionary<string, double>> { values };
        }

        // Power-limit time window: 2^Y * (1 + Z/4) time units, Y in bits 21:17, Z in bits 23:22.
        private static double TimeWindow(uint limit, double timeUnit)
        {
            return Math.Pow(2, (limit >> 17) & 0x1F) * (1 + ((limit >> 22) & 0x3) / 4.0) * timeUnit;
        }
    }
}
