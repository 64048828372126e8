/*
 * Wraps the Intel XTU client SDK (tuning, benchmark, monitor and hardware-probe calls) behind
 * IIntelOCHelper and copies SDK result types into the application's own models. Tuning writes go
 * through SetIntelTuningList and IntelXTUApplyMethod, which propose a batch of changes and then
 * apply them. SetOCControlValue sends voltage offsets as a separate first batch. Control reads and
 * writes log their failures and return null or false. Benchmark, monitor-availability, watchdog
 * and core-count calls let SDK exceptions reach the caller.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using Ixvevo.Bridge.Client.SDKs.IntelXTUSDK;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client;
using System.Diagnostics;


namespace IXVEVO.Omen.Core.Common.IntelSDK.Models
{
    public class HPIntelOCHelper : IIntelOCHelper
    {
        private const string ERROR_CLASS_PREFIX = nameof(HPIntelOCHelper);
        private const string RPC_CALL_EVENT = "RpcCallEvent";

        /// <summary>
        /// Created on the first read of Instance. The constructor is private, so this property is
        /// the only way to get an object.
        /// </summary>
        private static HPIntelOCHelper _instance = null;
        public static HPIntelOCHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new HPIntelOCHelper();
                }
                return _instance;
            }
        }

        private HPIntelOCHelper() { }

        /// <summary>
        /// Initialize Intel OC SDK service
        /// </summary>
        public bool InitializeIntelOC()
        {
            // Passes through whatever OmenHsaClient.InitializeIntelSDK reports, without logging or
            // catching.
            bool isSuccess = OmenHsaClient.InitializeIntelSDK();
            return isSuccess;
        }

        /// <summary>
        /// Returns a list holding exactly one control on success. It returns null if the SDK call
        /// throws or reports a different control id, so callers must check for null before reading
        /// the list.
        /// </summary>
        public async Task<List<IntelOCControl>> GetOCControlValue(CONTROL_ID crlID)
        {
            var revCrls = new List<IntelOCControl>();
            IntelOCControl revCrl = default;
            var errMsg = string.Empty;
            XTUClientTuningControl xtuCrl;
            try
            {
                xtuCrl = await XTUTuning.XTUGetControl((uint)crlID);
            }
            catch (Exception exp)
            {
                errMsg = exp.Message;
                this.LogError(exp.Message ?? "");
                this.LogError(exp.StackTrace ?? "");
                VSAppCenterLogger.Instance.SendEvent(RPC_CALL_EVENT, "GetControlValueFromValvaraCapService: " + exp.Message);
                return null;
            }

            // Rejects a reply for the wrong control. For example, if 5 is requested and the
            // returned Id is 0, it logs "Get <name>:0:" and returns null.
            if ((uint)crlID != xtuCrl.Id)
            {
                var msg = $"Get {crlID}:{xtuCrl.Id.ToString()}:{errMsg}";
                this.LogError(ERROR_CLASS_PREFIX + ":" + "GetOCControlValue" + " " + msg);
                return null;
            }

            revCrl.Id = xtuCrl.Id;
            revCrl.ActiveValue = xtuCrl.ActiveValue;
            revCrl.DefaultValue = xtuCrl.DefaultValue;
            revCrl.Enabled = xtuCrl.Enabled;
            revCrl.MaxPossibleValue = xtuCrl.MaxPossibleValue;
            revCrl.MinPossibleValue = xtuCrl.MinPossibleValue;
            revCrl.RequiresReboot = xtuCrl.RequiresReboot;
            revCrl.ReadOnly = xtuCrl.ReadOnly;
            revCrl.SupportedValues = xtuCrl.SupportedValues;

            revCrls.Add(revCrl);

            return revCrls;
        }

        /// <summary>
        /// Applies the changes in two batches: processor and cache voltage offsets first, then
        /// everything else. If the offset batch fails, it returns false at once and the second
        /// batch is never sent. An empty offset batch is still proposed and applied, so it still
        /// costs the 500 ms pause.
        /// </summary>
        public async Task<bool> SetOCControlValue(Dictionary<CONTROL_ID, decimal> xtuDatas)
        {
            // Apply offset first
            var cacheOffset = xtuDatas.Where(x => x.Key == CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET ||
                                                x.Key == CONTROL_ID.CACHE_VOLTAGE_OFFSET).ToDictionary(x => x.Key, x => x.Value);
            var isApply = await SetIntelTuningList(cacheOffset);
            if (!isApply)
            {
                return isApply;
            }

            // This removes the offset entries from the caller's dictionary, so the caller sees
            // fewer keys afterwards. For {PROCESSOR_VOLTAGE_OFFSET:-50, X:3}, only X remains.
            xtuDatas.Remove(CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET);
            xtuDatas.Remove(CONTROL_ID.CACHE_VOLTAGE_OFFSET);

            isApply = await SetIntelTuningList(xtuDatas);
            return isApply;
        }

        /// <summary>
        /// Tunes one control per XTUTune call in dictionary order, blocking the thread for 20 ms
        /// between calls. The first exception stops the loop, but controls already tuned keep their
        /// new values. It returns true only when every entry went through.
        /// </summary>
        public async Task<bool> SetOCControlValueByTune(Dictionary<CONTROL_ID, decimal> xtuDatas)
        {
            bool isSuccess = false;
            this.LogInfo(ERROR_CLASS_PREFIX + ":" + nameof(SetOCControlValueByTune) + ":" + "[XTUTune]" + " " + "Enter");
            try
            {
                foreach (var data in xtuDatas)
                {
                    await XTUTuning.XTUTune(new XTUClientTuningProposal
                    {
                        Id = (uint)data.Key,
                        Value = data.Value
                    });

                    Thread.Sleep(20);
                }
                isSuccess = true;
                this.LogInfo($"{ERROR_CLASS_PREFIX}:{nameof(SetOCControlValueByTune)}:[XTUTune] [{isSuccess}]");
            }
            catch (Exception exp)
            {
                this.LogError(ERROR_CLASS_PREFIX + ":" + nameof(SetOCControlValueByTune) + ":" + "[XTUTune]" + " " + exp.Message);
            }
            return isSuccess;
        }

        /// <summary>
        /// SDK exceptions are not caught here or in the benchmark, monitor-availability and
        /// core-count wrappers below.
        /// </summary>
        public async Task<bool> HasWatchdogTimerFailed()
        {
            var isFaiked = await HardwareProb.XTUHasWatchdogTimerFailed();
            return isFaiked;
        }

        public async Task IntelStartBenchmarkRun()
        {
            await XTUBenchmark.XTUStartBenchmarkRun();
        }

        public async Task IntelStopBenchmarkRun()
        {
            await XTUBenchmark.XTUStopBenchmarkRun();
        }

        public async Task<decimal> IntelPollingBenchmarkPercentage()
        {
            var percentage = await XTUBenchmark.XTUPollingBenchmarkPercentage();
            return percentage;
        }

        /// <summary>
        /// Copies five fields of the SDK benchmark result into IntelBenchmarkData.
        /// </summary>
        public async Task<IntelBenchmarkData> IntelRetrieveBenchmarkData()
        {
            var result = await XTUBenchmark.XTURetrieveBenchmarkData();
            var intelResult = new IntelBenchmarkData
            {
                BenchmarkScore = result.BenchmarkScore,
                HighestCpuTemperature = result.HighestCpuTemperature,
                MaxCpuFrequency = result.MaxCpuFrequency,
                Status = result.Status,
                Timestamp = result.Timestamp,
            };
            return intelResult;
        }

        public async Task<uint> IntelGetPhysicalCpuCoreCount()
        {
            var coreCount = await HardwareProb.XTUGetPhysicalCpuCoreCount();
            return coreCount;
        }

        /// <summary>
        /// The efficient-core count comes from the SDK's small-core count.
        /// </summary>
        public async Task<uint> IntelGetPhysicalCpuEfficientCoreCount()
        {
            var coreCount = await HardwareProb.XTUGetPhysicalCpuSmallCoreCount();
            return coreCount;
        }

        /// <summary>
        /// Runs synchronously and copies the probe's system info field by field.
        /// </summary>
        public IntelOverclockingInfo GetOverClockingInfo()
        {
            var xtuIinfo = HardwareProb.GetOverclockingSysInfo();
            var intelInfo = new IntelOverclockingInfo
            {
                CPUFamily = xtuIinfo.CPUFamily,
                IsOverclockSupported = xtuIinfo.IsOverclockSupported,
                IsSystemUnlocked = xtuIinfo.IsSystemUnlocked,
                IsTurboBoostTechnologyEnabled = xtuIinfo.IsTurboBoostTechnologyEnabled,
                IsProcessorIACoreOCEanbled = xtuIinfo.IsProcessorIACoreOCEanbled,
                IsProcessorClrOCEnabled = xtuIinfo.IsProcessorClrOCEnabled,
                IsWatchdogTimerPresent = xtuIinfo.IsWatchdogTimerPresent,
                IsWatchdogTimerFailed = xtuIinfo.IsWatchdogTimerFailed,
                ServiceVersion = xtuIinfo.ServiceVersion,
                PhysicalCpuCoreCount = xtuIinfo.PhysicalCpuCoreCount,
                PhysicalCpuSmallCoreCount = xtuIinfo.PhysicalCpuSmallCoreCount,
            };
            return intelInfo;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or learn whether the monitors started.
        /// Exceptions are logged here instead.
        /// </summary>
        public async void StartIntelOCMonitors()
        {
            try
            {
                await XTUMonitor.XTUStartMointors();
            }
            catch (Exception exp)
            {
                this.LogException(exp);
            }
        }

        public async Task<bool> IntelOCIsMonitorAvailable(uint xtuMonitorID)
        {
            var availabe = await XTUMonitor.XTUIsMonitorAvailable(xtuMonitorID);
            return availabe;
        }

        /// <summary>
        /// Wraps the single monitor reading in a one-element list.
        /// </summary>
        public async Task<List<decimal>> IntelOCGetMonitorValue(uint xtuMonitorID)
        {
            var result = await XTUMonitor.XTUGetValue(xtuMonitorID);
            var returnValue = new List<decimal> { result };
            return returnValue;
        }

        /// <summary>
        /// Reports true without querying the SDK.
        /// </summary>
        public Task<bool> GetIntelOCLockStatus()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Converts each dictionary entry into an XTUClientTuningProposal, casting the CONTROL_ID
        /// key to uint, and hands the whole list to IntelXTUApplyMethod in one call.
        /// </summary>
        private async Task<bool> SetIntelTuningList(Dictionary<CONTROL_ID, decimal> proposeData)
        {
            var list = new List<XTUClientTuningProposal>();
            foreach (var data in proposeData)
            {
                list.Add(new XTUClientTuningProposal { Id = (uint)data.Key, Value = data.Value });
            }

            var isSuccess = await IntelXTUApplyMethod(list);
            return isSuccess;
        }

        /// <summary>
        /// Proposes the list, blocks for 500 ms, then applies. A failed proposal is only logged and
        /// the apply step still runs. The returned value comes from XTUApplyChange alone, and is
        /// false if that call throws.
        /// </summary>
        private async Task<bool> IntelXTUApplyMethod(List<XTUClientTuningProposal> tuningProposalList)
        {
            var isApply = false;

            try
            {
                await XTUTuning.XTUChangePropose(tuningProposalList);
                this.LogInfo("[XTUChangePropose]" + " " + "done");
            }
            catch (Exception exp)
            {
                this.LogError($"[XTUChangePropose] Exception => {exp.Message}");
            }

            // Blocks the calling thread rather than awaiting, so the pause holds whichever thread
            // resumed after the proposal.
            Thread.Sleep(500);

            try
            {
                isApply = await XTUTuning.XTUApplyChange(false);
                this.LogInfo($"[XTUApplyChange] [{isApply}]");
            }
            catch (Exception exp)
            {
                this.LogError("[XTUApplyChange]" + " " + exp.Message);
                VSAppCenterLogger.Instance.SendEvent(RPC_CALL_EVENT, "SetOCValueToHSA::Apply Error: " + exp.Message);
            }

            return isApply;
        }
    }
}
