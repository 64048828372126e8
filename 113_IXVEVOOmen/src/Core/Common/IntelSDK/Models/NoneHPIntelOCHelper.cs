using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Common.IntelSDK.Models
{
    /// <summary>
    /// Helper used on systems without HP overclocking support: nothing is supported and every
    /// request fails or returns no data.
    /// </summary>
    public class NoneHPIntelOCHelper : IIntelOCHelper
    {
        public static NoneHPIntelOCHelper Instance { get; } = new NoneHPIntelOCHelper();

        public bool InitializeIntelOC() => false;

        public IntelOverclockingInfo GetOverClockingInfo() => new IntelOverclockingInfo();

        public Task<List<IntelOCControl>> GetOCControlValue(CONTROL_ID crlID) => Task.FromResult(new List<IntelOCControl>());

        public Task<bool> SetOCControlValue(Dictionary<CONTROL_ID, decimal> xtuDatas) => Task.FromResult(false);

        public Task<bool> SetOCControlValueByTune(Dictionary<CONTROL_ID, decimal> xtuDatas) => Task.FromResult(false);

        public Task<bool> HasWatchdogTimerFailed() => Task.FromResult(false);

        public Task IntelStartBenchmarkRun() => Task.CompletedTask;

        public Task IntelStopBenchmarkRun() => Task.CompletedTask;

        public Task<decimal> IntelPollingBenchmarkPercentage() => Task.FromResult(0m);

        public Task<IntelBenchmarkData> IntelRetrieveBenchmarkData() => Task.FromResult(new IntelBenchmarkData());

        public Task<uint> IntelGetPhysicalCpuCoreCount() => Task.FromResult(0u);

        public Task<uint> IntelGetPhysicalCpuEfficientCoreCount() => Task.FromResult(0u);

        public void StartIntelOCMonitors()
        {
        }

        public Task<bool> IntelOCIsMonitorAvailable(uint xtuMonitorID) => Task.FromResult(false);

        public Task<List<decimal>> IntelOCGetMonitorValue(uint xtuMonitorID) => Task.FromResult(new List<decimal>());

        public Task<bool> GetIntelOCLockStatus() => Task.FromResult(false);
    }
}
