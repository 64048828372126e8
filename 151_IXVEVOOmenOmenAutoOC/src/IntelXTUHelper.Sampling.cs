/*
 * Adds one sample of CPU monitor readings to running totals. UpdateCurrentState sums per-core
 * temperatures into _cpu_temp_avg, then under Lock counts the sample and, if OcProfiles is set,
 * has CollectProfileData sum frequency, package temperature and core voltage into _tempProfile.
 * Monitor ids read depend on _xtuSDKVer.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;

namespace IXVEVO.Omen.OmenAutoOC
{
    public partial class IntelXTUHelper
    {
        private static void UpdateCurrentState()
        {
            //Get Temprature
            uint cpu_cores = IntelXtuSdkWrapper.GetPhysicalCpuCoreCount();

            // Bounded by all three lengths so neither array is indexed past its end.
            for (uint i = 0; i < cpu_cores && i < OmenAutoOcConsts.Cpu_temp.Length && i < _cpu_temp_avg.Length; i++)
            {
                decimal temp = MonitorLib.GetValue(OmenAutoOcConsts.Cpu_temp[i]);
                _cpu_temp_avg[i] += temp;
            }

            // The sample count and profile sums change together inside the lock.
            lock (Lock)
            {
                _samplingCount++;
                if (OcProfiles != null) CollectProfileData();
            }
        }

        private static void CollectProfileData()
        {
            //get max freq
            decimal freq = GetMaxCPUFreq();

            decimal packageTemp = MonitorLib.GetValue(0xA1000001u);

            uint cpu_cores = IntelXtuSdkWrapper.GetPhysicalCpuCoreCount();

            //get core voltage
            decimal vccin = GetCPUPCoreVoltage(cpu_cores);

            // Profile sums and their count grow only when the reading at id 4 equals the physical
            // core count.
            if (MonitorLib.GetValue(4u) == cpu_cores)
            {
                _tempProfile.AverageMaxFreq += freq;
                _tempProfile.AverageTemperature += packageTemp;
                _tempProfile.AverageCoreVoltage += vccin;
                _profileSamplingCount++;
            }

        }

        private static decimal GetMaxCPUFreq()
        {
            uint addr = 1010;
            // SDK versions before 3.1.0 read id 5 instead of 1010.
            if (_xtuSDKVer < XTUSDKVer.v3_1_0) addr = 5;
            return MonitorLib.GetValue(addr);
        }

        private static decimal GetCPUPCoreVoltage(uint cpuCores)
        {
            decimal vccin = -1;
            decimal total = 0;
            if (_xtuSDKVer >= XTUSDKVer.v3_0_0)
            {
                for (uint i = 0; i < cpuCores; i++)
                {
                    total += MonitorLib.GetValue(3000u + i);
                }
                // For 4 cores reading 1.2, 1.2, 1.1 and 1.1 this gives 4.6 / 4 = 1.15; zero cores
                // makes this decimal division throw.
                vccin = total / cpuCores;
            }
            else
            {
                vccin = MonitorLib.GetValue(0xA5000004u);
            }
            return vccin;
        }

    }
}
