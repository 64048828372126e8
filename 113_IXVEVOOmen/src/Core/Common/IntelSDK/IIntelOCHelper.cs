/*
 * Contract for Intel overclocking. It initializes the SDK, reads info and control values, and
 * writes controls either directly or by tune. It also checks watchdog and lock state, runs a
 * benchmark and polls its percentage, counts physical and efficient cores, and starts and reads
 * monitors by ID.
 */
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Common.IntelSDK
{
    public interface IIntelOCHelper
    {
        bool InitializeIntelOC();

        IntelOverclockingInfo GetOverClockingInfo();

        Task<List<IntelOCControl>> GetOCControlValue(CONTROL_ID crlID);

        /// <summary>
        /// Takes a map from control ID to value, so each control appears at most once in a call.
        /// </summary>
        Task<bool> SetOCControlValue(Dictionary<CONTROL_ID, decimal> xtuDatas);

        Task<bool> SetOCControlValueByTune(Dictionary<CONTROL_ID, decimal> xtuDatas);

        Task<bool> HasWatchdogTimerFailed();

        Task IntelStartBenchmarkRun();

        Task IntelStopBenchmarkRun();

        Task<decimal> IntelPollingBenchmarkPercentage();

        Task<IntelBenchmarkData> IntelRetrieveBenchmarkData();

        Task<uint> IntelGetPhysicalCpuCoreCount();

        Task<uint> IntelGetPhysicalCpuEfficientCoreCount();

        void StartIntelOCMonitors();

        Task<bool> IntelOCIsMonitorAvailable(uint xtuMonitorID);

        /// <summary>
        /// Returns a list of decimals for one monitor ID, so a single monitor can report several
        /// values.
        /// </summary>
        Task<List<decimal>> IntelOCGetMonitorValue(uint xtuMonitorID);

        Task<bool> GetIntelOCLockStatus();
    };
}
