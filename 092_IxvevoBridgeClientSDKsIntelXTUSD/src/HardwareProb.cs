using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.IntelXTUSDK.Enums;
using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.SDKs.IntelXTUSDK
{
    /// <summary>
    /// Snapshot of processor overclocking capabilities, filled by InitOverclocking and returned as
    /// a copy by GetOverclockingSysInfo.
    /// </summary>
    public struct OverclockingInfo
    {
        public bool IsOverclockSupported { get; set; }
        public bool IsSystemUnlocked { get; set; }
        public bool IsTurboBoostTechnologyEnabled { get; set; }
        public bool IsProcessorIACoreOCEanbled { get; set; }
        public bool IsProcessorClrOCEnabled { get; set; }

        public bool IsWatchdogTimerPresent { get; set; }

        public bool IsWatchdogTimerFailed { get; set; }
        public string ServiceVersion { get; set; }
        /// <summary>
        /// Total physical cores as reported by the service; PhysicalCpuSmallCoreCount is read by a
        /// separate call.
        /// </summary>
        public uint PhysicalCpuCoreCount { get; set;  }

        public string CPUFamily { get; set; }

        public uint PhysicalCpuSmallCoreCount { get; set; }
    }

    /// <summary>
    /// Result of the checked init call; the service returns it as JSON, which is deserialized into
    /// this shape.
    /// </summary>
    public struct HPInitSDKResult
    {
       public bool Initialized { get; set; }
       /// <summary>
       /// InitIntelSDKServiceCheck starts this as an empty list, so it is not null unless the
       /// service JSON sets it so.
       /// </summary>
       public List<string> PlatformIssueList { get; set; }
    }

    /// <summary>
    /// Wraps a service name so it serializes as a single-field JSON object.
    /// </summary>
    public struct XTUClientServiceName
    {
        public XTUClientServiceName(string serviceName)
        {
            ServiceName = serviceName;
        }
        public string ServiceName { get; set; }
    }

    /// <summary>
    /// Starts the overclocking service and caches processor capability flags read through the local
    /// RPC service.
    /// </summary>
    public static class HardwareProb
    {
        // System service name
        private const string IntelXTUSdkServiceName = "XTU3SERVICE";

        // Service state reported when the service is running
        private const int ServiceRunning = 4;


        // store overclocking info
        static OverclockingInfo overclockingInfo;

        /// <summary>
        /// Function to call service to InitIntelSDKService
        ///     Command 769
        /// </summary>
        public static async Task<int> InitIntelSDKService()
        {

            // This text travels as the request message for the init opcode; the service receives
            // no other payload.
            const string Message = "InitIntelSDKService()";
            // Bounds the wait: at most 1000 polls with a 10 ms delay each, so roughly ten seconds
            // before init proceeds anyway.
            int retryCount = 1000; // retry count to wait for the service to finish init
            int status = await WinNTServiceHelper.StartService(IntelXTUSdkServiceName);
            // Any start status other than success skips the wait and init call, and that status is
            // returned unchanged.
            if (WinNTServiceErrors.HpHsaSuccess == status)
            {
                int serviceStatus;
                do
                {
                    serviceStatus = await WinNTServiceHelper.GetServiceStatus(IntelXTUSdkServiceName);
                    // The delay runs before the state check, so even an already running service
                    // costs one 10 ms pause.
                    await Task.Delay(10);
                    if (serviceStatus == ServiceRunning)
                    {
                        // wait for XTU initialization
                        break;
                    }
                    // Overwrites the polled state with the remaining retry count, so the loop
                    // condition counts down retries rather than testing service state.
                    serviceStatus = retryCount;
                    retryCount--;
                } while (serviceStatus > 0);

                // Extra settle time after the service reports running, before the first opcode is
                // sent to it.
                await Task.Delay(100);
                await IntelXTUHelper.XTUFunctionAsync<object>(Message, (uint)CommandHardwareProb.CMD_INIT_INTEL_SDK_SERVICE);
            }
            // Returns the start status, not the init call's result; a failed init after a
            // successful start still returns success.
            return status;
            
        }
        /// <summary>
        /// Function to call service to InitIntelSDKService
        ///     Command 769
        /// </summary>
        public static async Task<HPInitSDKResult> InitIntelSDKServiceCheck()
        {
            const string Message = "InitIntelSDKService()";
            int retryCount = 1000; // retry count to wait for the service to finish init
            int status = await WinNTServiceHelper.StartService(IntelXTUSdkServiceName);
            // Default result when start fails or the service replies empty: Initialized is false
            // and the issue list is empty.
            HPInitSDKResult initResult = new HPInitSDKResult { PlatformIssueList = new List<string> { } };

            if (WinNTServiceErrors.HpHsaSuccess == status)
            {
                do
                {
                    // Reuses status for polling, so after the loop it no longer holds the start
                    // result; only initResult is returned.
                    status = await WinNTServiceHelper.GetServiceStatus(IntelXTUSdkServiceName);
                    await Task.Delay(10);
                    if (status == ServiceRunning)
                    {
                        // wait for XTU initialization
                        break;
                    }
                    status = retryCount;
                    retryCount--;
                } while (status > 0);

                await Task.Delay(100);
                var result = await IntelXTUHelper.XTUFunctionAsync<string>(Message, (uint)CommandHardwareProb.CMD_INIT_INTEL_SDK_SERVICE);
                // An empty or null reply keeps the default result instead of being passed to the
                // deserializer.
                if (!string.IsNullOrEmpty(result))
                {
                    initResult = JsonConvert.DeserializeObject<HPInitSDKResult>(result);
                }
            }
            return initResult;
        }

        /// <summary>
        /// Starts and initializes the service, then fills the cached overclocking info one query at
        /// a time.
        /// </summary>
        public static async Task<int> InitOverclocking()
        {
            int status = await InitIntelSDKService();
            // On failure the cached info keeps whatever it held before, default values if never
            // filled.
            if (WinNTServiceErrors.HpHsaSuccess == status)
            {
                // Each query is awaited in turn, so a failure partway leaves earlier fields
                // updated and later ones stale.
                var is_overclock_support = await XTUIsOverclockSupported();
                overclockingInfo.IsOverclockSupported = is_overclock_support;
                var is_system_unlocked = await XTUIsSystemUnlocked();
                overclockingInfo.IsSystemUnlocked = is_system_unlocked;
                var is_turbo_boost_enabled = await XTUIsTurboBoostTechnologyEnabled();
                overclockingInfo.IsTurboBoostTechnologyEnabled = is_turbo_boost_enabled;
                var is_IA_core_oc = await XTUIsProcessorIACoreOCEnabled();
                overclockingInfo.IsProcessorIACoreOCEanbled = is_IA_core_oc;
                var is_clr_oc = await XTUIsProcessorClrOCEnabled();
                overclockingInfo.IsProcessorClrOCEnabled = is_clr_oc;
                var is_watchdogtimer_present = await XTUIsWatchdogTimerPresent();
                overclockingInfo.IsWatchdogTimerPresent = is_watchdogtimer_present;
                var is_watchdogtimer_fail = await XTUHasWatchdogTimerFailed();
                overclockingInfo.IsWatchdogTimerFailed = is_watchdogtimer_fail;
                
                var xtu_serivice_version = await XTUGetServiceVersion();
                overclockingInfo.ServiceVersion = xtu_serivice_version;
                var cpu_core_counts = await XTUGetPhysicalCpuCoreCount();
                overclockingInfo.PhysicalCpuCoreCount = cpu_core_counts;

                var cpu_Family = await XTUGetProcessorFamily();
                overclockingInfo.CPUFamily = cpu_Family;
                var smallcore_counts = await XTUGetPhysicalCpuSmallCoreCount();
                overclockingInfo.PhysicalCpuSmallCoreCount = smallcore_counts;
            }
            return status;
        }

        /// <summary>
        /// Returns the cached snapshot without contacting the service; call InitOverclocking first
        /// for current values.
        /// </summary>
        public static OverclockingInfo GetOverclockingSysInfo()
        {
            return overclockingInfo;
        }

        //
        // Following is for overclocking
        //

        /// <summary>
        /// Function to call service to retrieve status of overclock support
        ///     Command 263
        /// </summary>
        /// <returns> true if overclock is supported, or false if not</returns>
        public static async Task<bool> XTUIsOverclockSupported()
        {
            return await IntelXTUHelper.XTUFunctionAsync<bool>("XTUIsOverclockSupported()", (uint)CommandTuning.CMD_IS_OC_SUPPORTED);
        }


        /// <summary>
        /// Function to call service to retrieve status of overclock system lock
        ///     Command 264
        /// </summary>
        /// <returns> true if the system is unlocked, or false if not</returns>
        public static async Task<bool> XTUIsSystemUnlocked()
        {
            return await IntelXTUHelper.XTUFunctionAsync<bool>("XTUIsSystemUnlocked()", (uint)CommandTuning.CMD_IS_SYSTEM_UNLOCKED);
        }

        /// <summary>
        /// Function to call service to check if Intel turbo boost technology is enabled
        ///     Command 265
        /// </summary>
        /// <returns> true if turbo boost technology is enabled, or false if not</returns>
        public static async Task<bool> XTUIsTurboBoostTechnologyEnabled()
        {
            return await IntelXTUHelper.XTUFunctionAsync<bool>("XTUIsTurboBoostTechnologyEnabled()", (uint)CommandTuning.CMD_IS_TURBOBOOST_ENABLED);
        }

        /// <summary>
        /// Function to call service to check if processor IA core OC is enabled
        ///     Command 266
        /// </summary>
        /// <returns> true if processor IA core OC is enabled, or false if not</returns>
        public static async Task<bool> XTUIsProcessorIACoreOCEnabled()
        {
            return await IntelXTUHelper.XTUFunctionAsync<bool>("XTUIsProcessorIACoreOCEnabled()", (uint)CommandTuning.CMD_IS_PROCESSOR_IACORE_OC_ENABLED);
        }

        /// <summary>
        /// Function to call service to check if Processor clr (cache, ring, np, d2d & sa) OC is enabled. Used for both integrated measurement and overclocking.
        /// any overlcking API will fail if below is false
        ///     Command 267
        /// </summary>
        /// <returns> true if processor clr OC is enabled, or false if not</returns>
        public static async Task<bool> XTUIsProcessorClrOCEnabled()
        {
            return await IntelXTUHelper.XTUFunctionAsync<bool>("XTUIsProcessorClrOCEnabled()", (uint)CommandTuning.CMD_IS_PROCESSOR_CLR_OC_ENABLED);
        }

        /// <summary>
        /// Function to call service to check if platform watchdog timer is present in the system
        ///     Command 268
        /// </summary>
        /// <returns> true if the watchdog timer is present, or false if not</returns>
        public static async Task<bool> XTUIsWatchdogTimerPresent()
        {
            return await IntelXTUHelper.XTUFunctionAsync<bool>("XTUIsOverclockSupported()", (uint)CommandTuning.CMD_IS_WATCHDOG_TIMER_PRESENT);
        }

        /// <summary>
        /// Function to call service to check if platform watchdog timer has failed
        ///     Command 269
        /// </summary>
        /// <returns> true if the watchdog timer has failed, or false if not</returns>
        public static async Task<bool> XTUHasWatchdogTimerFailed()
        {
            return await IntelXTUHelper.XTUFunctionAsync<bool>("XTUHasWatchdogTimerFailed()", (uint)CommandTuning.CMD_IS_WATCHDOG_FAILED);
        }

        /// <summary>
        /// Function to call service to retrieve the XTU service version
        ///     Command 258
        /// </summary>
        /// <returns> service version</returns>
        public static async Task<string> XTUGetServiceVersion()
        {
            return await IntelXTUHelper.XTUFunctionAsync<string>("XTUGetServiceVersion()", (uint)CommandTuning.CMD_GET_SERVICE_VERSION);
        }

        /// <summary>
        /// Function to call service to retrieve the number of physical CPU cores
        ///     Command 257
        /// </summary>
        /// <returns> number of physical CPU cores</returns>
        public static async Task<uint> XTUGetPhysicalCpuCoreCount()
        {
            return await IntelXTUHelper.XTUFunctionAsync<uint>("XTUGetPhysicalCpuCoreCount()", (uint)CommandTuning.CMD_GET_PHYSICAL_CORES);
        }

        /// <summary>
        /// Function to call service to retrieve the processor family
        ///     Command 274
        /// </summary>
        /// <returns> CPU family name</returns>
        public static async Task<string> XTUGetProcessorFamily()
        {
            return await IntelXTUHelper.XTUFunctionAsync<string>("XTUGetProcessorFamily()", (uint)CommandTuning.CMD_GET_CPU_FAMILY);
        }

        /// <summary>
        /// Function to call service to check a number of small core (E core) present in the system
        ///     Command 275
        /// </summary>
        /// <returns> A number of small core (E core)</returns>
        public static async Task<uint> XTUGetPhysicalCpuSmallCoreCount()
        {
            return await IntelXTUHelper.XTUFunctionAsync<uint>("XTUGetPhysicalCpuSmallCoreCount()", (uint)CommandTuning.CMD_GET_PHYSICAL_SMALL_CORES);
        }
    }
}
