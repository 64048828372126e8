/*
 * Reads machine telemetry and drives firmware settings for the app, mostly through static helpers
 * plus a few instance wrappers. Typed firmware wrappers for fan mode, fan tables, lighting,
 * thermal policy, adapter state and graphics mode pass command and type numbers into the
 * BiosWmiCmd_Get/GetSync/Set overloads. Those call ExecuteBiosWmiCommand(Async), which tries a
 * driver buffer exchange first, falls back to WMIHelper, and finally substitutes a 255
 * placeholder. CPU, GPU and memory readings go through bridge SDK helpers, performance counters,
 * WMI or native exports, with static caches for vendor detection and flags that switch to a
 * fallback after a failure. Overclocking SDK startup keeps process-wide flags and a fail reason,
 * and IsAutoOCSupported initializes the SDK before it reads OverclockingInfo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.NVidiaApi;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.GPU;
using IXVEVO.Omen.Core.Common.WMI;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.GraphicsSwitcher.Enums;
using IXVEVO.Omen.Logger;
using Ixvevo.Bridge.Client.SDKs.AppHomeInfoSDK;
using Ixvevo.Bridge.Client.SDKs.HOMEInfoSDK;
using Ixvevo.Bridge.Client.SDKs.IntelXTUSDK;
using Ixvevo.Bridge.Client.SDKs.IntelXTUSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK;
using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.Enums;
using Ixvevo.Bridge.Client.SDKs.WMISDK;
using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// Static members share process-wide caches and flags. Instances hold only LastFusionError and
    /// the last seen BIOS protection byte, so two instances record firmware errors independently of
    /// each other.
    /// </summary>
    public class OmenHsaClient
    {
        /// <summary>
        /// Sentinel returned by the telemetry readers and several initialization paths on failure;
        /// ResotrePerformaceCounter also starts from it, cast to int.
        /// </summary>
        public static readonly double ResultFailed = -1;
        public static readonly double ResultNoSupport = -2;

        /// <summary>
        /// Set the first time the managed counter throws. From then on GetCpuUsageAPI routes every
        /// call to the native V2 export, and nothing in this class clears it again.
        /// </summary>
        private static bool _isPerfCounterV1Fail = false;
        /// <summary>
        /// Created lazily by GetCpuUsageApiV1 and reused, because a rate counter computes each
        /// value from two successive NextValue samples; the very first sample of such a counter
        /// reads 0.
        /// </summary>
        static PerformanceCounter theCPUCounter = null;

        private static bool _hasGetCpuUsageApiFailed = false;
        /// <summary>
        /// Serializes counter recovery in GetCpuUsageCap so that concurrent failures run one
        /// restore at a time instead of several in parallel.
        /// </summary>
        private static SemaphoreSlim _recoveryLock = new SemaphoreSlim(1);
        /// <summary>
        /// Built on first use by the GPU readers on the IsIntelDiscreteGPU path and then reused for
        /// every later reading; it is public, so other code may replace it.
        /// </summary>
        public static INTELGPU _intel = null;

        /// <summary>
        /// Maps lowercase CPU family names to support predicates. It is filled only inside
        /// IsAutoOCSupported, whose cached result keeps the four Add calls from running twice,
        /// which Dictionary.Add would reject with an exception.
        /// </summary>
        private static Dictionary<string, CheckIfSupport> _supportedList = new Dictionary<string, CheckIfSupport>();

        /// <summary>
        /// Tri-state cache: null until the first GPU reading calls ChechIfnVidiaAsync, then holds
        /// that detection result for the rest of the process.
        /// </summary>
        private static System.Nullable<bool> _isNVdGPU;

        private static System.Nullable<bool> _isIntelGraphics;
        /// <summary>
        /// Computed on first read and cached; because IsIntelGraphics turns its own exceptions into
        /// false, a failed query caches false as well.
        /// </summary>
        public static bool IsIntelGPU
        {
            get
            {
                if (!_isIntelGraphics.HasValue)
                {
                    _isIntelGraphics = IsIntelGraphics();
                }
                return _isIntelGraphics.Value;
            }
        }

        private static System.Nullable<bool> _gpuSupport;
        /// <summary>
        /// True whenever IsIntelGPU is false, so a machine whose adapters all match the
        /// adapter-name check reports no GPU support. Computed on first read and cached.
        /// </summary>
        public static bool IsGpuSupport
        {
            get
            {
                if (!_gpuSupport.HasValue)
                {
                    _gpuSupport = !IsIntelGPU; 
                }
                return _gpuSupport.Value;
            }
        }

        /// <summary>
        /// Queries Win32_VideoController and collects each adapter Name. All() means every adapter
        /// must match; with zero adapters All() returns true. A null Name throws on ToString, and
        /// the catch turns that into false.
        /// </summary>
        public static bool IsIntelGraphics()
        {
            bool isIntel;
            try
            {
                List<string> gpuNames = new List<string>();
                string scope = "root\\CIMV2";
                string query = "SELECT AdapterCompatibility, Name FROM Win32_VideoController";
                System.Management.EnumerationOptions options = new System.Management.EnumerationOptions();
                // A shallow, non-rewindable enumeration gives a forward-only result set, which is
                // enough for the single pass below.
                options.EnumerateDeep = false;
                options.Rewindable = false;
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query, options))
                {
                    using (ManagementObjectCollection collection = searcher.Get())
                    {
                        foreach (ManagementBaseObject mo in collection)
                        {
                            gpuNames.Add(mo["Name"].ToString());
                        }
                    }
                }
                // Example: two adapters where only one name contains the tested text give false;
                // one adapter whose name matches gives true.
                isIntel = gpuNames.All(gpu => gpu.Contains("Intel") || gpu.Contains("Intel(R)"));
            }
            catch (Exception ex)
            {
                isIntel = false;
                OMENEventSource.Log.Error(ex.Message);
            }
            return isIntel;
        }

        /// <summary>
        /// Native exports bound on first call; a missing DLL or entry point surfaces as
        /// DllNotFoundException or EntryPointNotFoundException at that call, which the GPU readers'
        /// catch blocks absorb.
        /// </summary>
        [DllImport("OMENFUNC.dll", EntryPoint = "GetAmdGpuUsage")]
        static extern int GetAmdGpuUsage();

        /// <summary>
        /// Fills a GPUINFO by ref for the given adapter index, so the struct layout must match the
        /// native side field for field.
        /// </summary>
        [DllImport("OMENFUNC.dll", EntryPoint = "QueryAmdGpuInfoAll")]
        public static extern int QueryAmdGpuInfoAll(int adapterIndex, ref GPUINFO gpuInfo);
        [DllImport("OMENFUNC.dll", EntryPoint = "GetAmdGpuTemperature")]
        static extern int GetAmdGpuTemperature();

        /// <summary>
        /// Fallback CPU usage source for GetCpuUsageApiV2; a native result of -1 is passed through
        /// unchanged.
        /// </summary>
        [DllImport("IXVEVO.Omen.PerfCounterV2.dll", EntryPoint = "GetCpuUsageV2")]
        static extern int GetCpuUsageV2();

        /// <summary>
        /// Flag file under the common application data folder. Its existence alone makes
        /// CheckIntelServiceFailReason report UNEXPECTED_REBOOT, ahead of the device and service
        /// checks.
        /// </summary>
        public static string SDK_UNEXPECTED_REBOOT_FLG => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"IXVEVO\OMEN Gaming Hub\SDKInterrupt.flg");

        private const byte MethodID_hpqBIOSInt0 = 1;     // For commands with no ReturnData
        private const byte MethodID_hpqBIOSInt4 = 2;     // For commands that return 4 bytes as ReturnData
        private const byte MethodID_hpqBIOSInt128 = 3;   // For commands that return 128 bytes as ReturnData
        private const byte MethodID_hpqBIOSInt1024 = 4;  // For commands that return 1024 bytes as ReturnData
        private const byte MethodID_hpqBIOSInt4096 = 5;  // For commands that return 4096 bytes as ReturnData
        /// <summary>
        /// Written by each BiosWmiCmd_Get, BiosWmiCmd_GetSync and BiosWmiCmd_Set overload: the
        /// no-error value on success, or the caught exception's HResult cast to FusionError. It
        /// reflects only the most recent call on this instance.
        /// </summary>
        public FusionError LastFusionError { get; private set; }

        /// <summary>
        /// Sequential with Pack = 1, so the 21 doubles occupy 168 contiguous bytes in declared
        /// order. Reordering or adding fields changes which native value lands in each member.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct GPUINFO
        {
            public double GPU_CLOCK_CORE;       // Clock Core in MHz
            public double GPU_CLOCK_MEMORY;     // Clock Memory in MHz
            public double GPU_CLOCK_SHADER;     // Clock Shader in MHz
            public double GPU_CLOCK_SOC;        // Clock Soc in MHz
            public double GPU_TEMP_GPU;         // Temperature of GPU in Celcius
            public double GPU_TEMP_CORE;        // Temperature of GPU Core in Celcius
            public double GPU_TEMP_BOARD;       // Temperature of GPU PCB Board in Celcius
            public double GPU_TEMP_MEMORY;      // Temperature of GPU Memory in Celcius
            public double GPU_TEMP_POWERSUPPLY; // Temperature of GPU Power Supply
            public double GPU_LOAD_CORE;        // GPU Core Load in percentage
            public double GPU_LOAD_FRAMEBUFFER; // GPU Frame Buffer in percentage
            public double GPU_LOAD_VIDEOENG;    // GPU Video engine load in percentage
            public double GPU_LOAD_BUS;         // GPU Bus load in percentage
            public double GPU_LOAD_MEMORY;      // GPU Memory load
            public double GPU_POWER;            // GPU Power consumption in watts,
            public double GPU_MEMORY_USED;      // GPU Memory used in bytes
            public double GPU_MEMORY_FREE;      // GPU Memory Free in bytes
            public double GPU_MEMORY_TOTAL;     // GPU Total Memory in bytes
            public double GPU_MEMORY_USAGE;     // GPU Memory Usage in percentage
            public double GPU_PCIE_RX;          // GPU PCIE RX Utilization
            public double GPU_PCIE_TX;          // GPU PCIE TX Utilization
        }

        public const double DefaultValue = 99999999.00000000;

        /// <summary>
        /// Signature of the per-family predicates stored in _supportedList and called by
        /// IsAutoOCSupported.
        /// </summary>
        private delegate bool CheckIfSupport();

        /// <summary>
        /// When a value is set, the GPU temperature readers return it without touching any GPU API;
        /// GPUUsage does the same for the usage readers.
        /// </summary>
        public static double? GPUTemperature = null;
        public static double? GPUUsage = null;
        /// <summary>
        /// Filled by InitializeIntelSDK after a successful SDK start. It keeps its default until
        /// then, and also when GetOverclockingSysInfo throws.
        /// </summary>
        static OverclockingInfo _overclockingInfo;
        /// <summary>
        /// Becomes true only in InitializeIntelSDK, after InitOverclocking returns 1, and is never
        /// reset in this class; InitializeIntelSDKService does not change it.
        /// </summary>
        static bool InitIntelSDK = false;
        /// <summary>
        /// Guards InitializeIntelSDKService so that only one thread at a time runs the service
        /// check and InitOverclocking.
        /// </summary>
        private static readonly object InitializeIntelSDKServiceLock = new object();

        /// <summary>
        /// Holds the most recently recorded failure reason. CheckIntelServiceFailReason and both
        /// init paths write it, and other code reads it to explain a failed start.
        /// </summary>
        public static OverClockingSDKFailReason IntelSDKInitFailReason { get; set; } = OverClockingSDKFailReason.SUCCESS;

        /// <summary>
        /// Reads DataValue through the bridge helper and casts it via object, so T must be the
        /// exact runtime type of the stored value; unboxing an int as long throws. Any failure,
        /// including that cast, returns default(T).
        /// </summary>
        public async Task<T> ReadRegistryValue<T>(string keyPath, string keyName)
        {
            try
            {
                var val = (await WindowsRegistryHelper.ReadRegistryValueAsync(keyPath, keyName).ConfigureAwait(false)).DataValue;
                return (T)(object)val;
            }
            catch (System.Exception e)
            {
                e.ToString();

                return default;
            }
        }

        /// <summary>
        /// Returns every value under keyPath, keyed by value name. Exceptions from the helper
        /// propagate to the caller, unlike in the neighbouring registry methods.
        /// </summary>
        public async Task<Dictionary<string, Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.JsonObjects.RegistryValueResult>> ReadRgistryKeyValueNames(string keyPath)
        {
            return await WindowsRegistryHelper.ReadRegistryValuesAsync(keyPath).ConfigureAwait(false);
        }

        /// <summary>
        /// Writes through the bridge helper with the given kind, String by default. Any exception
        /// is swallowed and reported as false.
        /// </summary>
        public async Task<bool> WriteRegistryValue(string keyPath, string keyName, object keyValue, RegistryValueDataTypes valueKind = RegistryValueDataTypes.String)
        {
            try
            {
                return await WindowsRegistryHelper.WriteRegistryValueAsync(keyPath, keyName, valueKind, keyValue).ConfigureAwait(false);
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Opens keyPath under the current user hive, creating it if it is absent, then removes the
        /// child key keyName; a missing child is ignored. DeleteSubKey still throws if that child
        /// has subkeys of its own.
        /// </summary>
        public void DeleteRegistryKey(string keyPath, string keyName)
        {
            using (var registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(keyPath))
            {
                if (registryKey == null)
                {
                    return;
                }

                registryKey.DeleteSubKey(keyName, throwOnMissingSubKey: false);
            }
        }

        /// <summary>
        /// An exception from the helper is reported as false, the same answer as a path that does
        /// not exist.
        /// </summary>
        public async Task<bool> IsKeyPathExist(string keyPath)
        {
            try
            {
                return await WindowsRegistryHelper.CheckKeyPathExistsAsync(keyPath).ConfigureAwait(false);
            }
            catch { }

            return false;
        }

        /// <summary>
        /// The lighting accessors share the fixed command used in BiosWmiCmd_Get and BiosWmiCmd_Set
        /// and differ only in commandType. Each setter uses its getter's type plus one: 2/3 for
        /// color, 4/5 for brightness, 6/7 for animation.
        /// </summary>
        public Task<byte[]> BiosWmiCmd_GetColor()
        {
            var commandType = 2;
            return BiosWmiCmd_Get(commandType);
        }

        /// <summary>
        /// Set lighting effects.
        /// </summary>
        /// <param name="inputData">Input color data.</param>
        public Task<int> BiosWmiCmd_SetColor(byte[] inputData)
        {
            var commandType = 3;
            return BiosWmiCmd_Set(commandType, inputData);
        }

        public Task<byte[]> BiosWmiCmd_GetBrightness()
        {
            var commandType = 4;
            return BiosWmiCmd_Get(commandType);
        }
        /// <summary>
        /// Set brightness.
        /// </summary>
        /// <param name="inputData">Input brightness data.</param>
        public Task<int> BiosWmiCmd_SetBrightness(byte[] inputData)
        {
            var commandType = 5;
            return BiosWmiCmd_Set(commandType, inputData);
        }

        public Task<byte[]> BiosWmiCmd_GetLedAnimation()
        {
            var commandType = 6;
            return BiosWmiCmd_Get(commandType);
        }
        /// <summary>
        /// Set the animation effect. 
        /// </summary>
        /// <param name="inputData">Input animation data.</param>
        public Task<int> BiosWmiCmd_SetLedAnimation(byte[] inputData)
        {
            var commandType = 7;
            return BiosWmiCmd_Set(commandType, inputData);
        }

        /// <summary>
        /// Sends a single zero byte as input and asks for a 128-byte reply. The
        /// InvalidOperationException thrown below lands in this method's own catch, so
        /// LastFusionError takes its HResult and the caller gets null. Any other code yields the
        /// parsed returnData.
        /// </summary>
        private async Task<byte[]> BiosWmiCmd_Get(int commandType)
        {
            const int command = 131081;
            const int returnDataSize = 128;
            int inputDataSize = 1;
            byte[] inputData = new byte[inputDataSize];
            byte[] resultData = null;
            try
            {
                JObject resultWmi = await ExecuteBiosWmiCommandAsync(command, commandType, inputDataSize, inputData, returnDataSize).ConfigureAwait(false);
                // The executor never returns null. A 255 return code means both transports failed,
                // and a null result comes from that or from an exception during parsing.
                if (resultWmi["returnCode"].ToObject<int>() == 255)
                    throw new InvalidOperationException("BIOS command failed on driver and WMI");
                resultData = resultWmi["returnData"].ToObject<byte[]>();
                LastFusionError = FusionError.HP_SERVICE_HOST_NO_ERROR;
            }
            catch (Exception ex)
            {
                LastFusionError = (FusionError)ex.HResult;
                OutputLogError(string.Format("LastFusionError={0}, {1}", LastFusionError, ex.Message));
            }
            return resultData;
        }

        /// <summary>
        /// The input size comes from inputData itself, so a null array throws
        /// NullReferenceException inside the try and the method returns -1. Otherwise it returns
        /// the firmware code, or 255 when both transports failed, and in that 255 case
        /// LastFusionError stays at no-error.
        /// </summary>
        private async Task<int> BiosWmiCmd_Set(int commandType, byte[] inputData)
        {
            const int command = 131081;
            const int returnDataSize = 4;
            int nresult = -1;
            try
            {
                JObject resultWmi = await ExecuteBiosWmiCommandAsync(command, commandType, inputData.Length, inputData, returnDataSize).ConfigureAwait(false);
                if (resultWmi != null)
                    nresult = resultWmi["returnCode"].ToObject<int>();
                LastFusionError = FusionError.HP_SERVICE_HOST_NO_ERROR;
            }
            catch (Exception ex)
            {
                LastFusionError = (FusionError)ex.HResult;
                OutputLogError(string.Format("LastFusionError={0}, {1}", LastFusionError, ex.Message));
            }
            return nresult;
        }

        /// <summary>
        /// Unlike the private overload, this one does not test for 255. When both transports fail
        /// it returns the zero-filled placeholder of returnDataSize bytes rather than null; null
        /// comes back only when an exception is caught.
        /// </summary>
        public async Task<byte[]> BiosWmiCmd_Get(int command, int commandType, byte[] inputData, int inputDataSize, int returnDataSize)
        {
            byte[] resultData = null;
            try
            {
                JObject resultWmi = await ExecuteBiosWmiCommandAsync(command, commandType, inputDataSize, inputData, returnDataSize).ConfigureAwait(false);
                resultData = resultWmi["returnData"].ToObject<byte[]>();
                LastFusionError = FusionError.HP_SERVICE_HOST_NO_ERROR;
            }
            catch (Exception ex)
            {
                LastFusionError = (FusionError)ex.HResult;
                OutputLogError(string.Format("LastFusionError={0}, {1}", LastFusionError, ex.Message));
            }
            return resultData;
        }

        /// <summary>
        /// Blocking twin of the public async getter, using ExecuteBiosWmiCommand so no task is
        /// created. Callers wait on their own thread for the driver and WMI round trips.
        /// </summary>
        public byte[] BiosWmiCmd_GetSync(int command, int commandType, byte[] inputData, int inputDataSize, int returnDataSize)
        {
            byte[] resultData = null;
            try
            {
                JObject resultWmi = ExecuteBiosWmiCommand(command, commandType, inputDataSize, inputData, returnDataSize);
                resultData = resultWmi["returnData"].ToObject<byte[]>();
                LastFusionError = FusionError.HP_SERVICE_HOST_NO_ERROR;
            }
            catch (Exception ex)
            {
                LastFusionError = (FusionError)ex.HResult;
                OutputLogError(string.Format("LastFusionError={0}, {1}", LastFusionError, ex.Message));
            }
            return resultData;
        }

        /// <summary>
        /// Same contract as the private setter. In addition, it stores in
        /// Application.Current.Properties whether the failure HResult equals
        /// CAP_MODULE_CANT_LOAD_ERROR.
        /// </summary>
        public async Task<int> BiosWmiCmd_Set(int command, int commandType, byte[] inputData)
        {
            var returnDataSize = 4;
            int returnCode = -1;
            try
            {
                JObject resultWmi = await ExecuteBiosWmiCommandAsync(command, commandType, inputData.Length, inputData, returnDataSize).ConfigureAwait(false);

                if (resultWmi != null)
                    returnCode = resultWmi["returnCode"].ToObject<int>();
                LastFusionError = FusionError.HP_SERVICE_HOST_NO_ERROR;
            }
            catch (Exception ex)
            {
                LastFusionError = (FusionError)ex.HResult;
                OutputLogError(string.Format("LastFusionError={0}, {1}", LastFusionError, ex.Message));
                Application.Current.Properties[OmenHsaConsts.CAP_MODULE_CANT_LOAD] = ex.HResult.Equals(OmenHsaConsts.CAP_MODULE_CANT_LOAD_ERROR);
            }

            return returnCode;
        }

        /// <summary>
        /// Reply from the driver path. executeResult becomes true only after the buffer was parsed,
        /// returnCode is the single byte at offset 4, and returnData holds exactly returnDataSize
        /// bytes.
        /// </summary>
        public class wmiReturn
        {
            public bool executeResult;
            public byte returnCode;
            public byte[] returnData;
        }

        /// <summary>
        /// Runs the blocking driver exchange on the thread pool so that async callers are not
        /// blocked while it runs.
        /// </summary>
        public static async Task<wmiReturn> ExecuteBiosWmiCommandThruDriverAsync(int command, int commandType, int inputDataSize, byte[] inputData, int returnDataSize)
        {
            return await Task.Run(() => ExecuteBiosWmiCommandThruDriver(command, commandType, inputDataSize, inputData, returnDataSize));
        }

        /// <summary>
        /// Packs the request into one fixed 4116-byte buffer, passes it by ref to ReadHWData.Rdmsr,
        /// and reads the reply back from the same buffer. It returns executeResult false with a
        /// zeroed returnData when the driver is absent, when the call reports failure, or when
        /// parsing throws.
        /// </summary>
        public static wmiReturn ExecuteBiosWmiCommandThruDriver(int command, int commandType, int inputDataSize, byte[] inputData, int returnDataSize)
        {
            OMENEventSource.Log.Info(string.Format("[ExecuteBiosWmiCommandThruDriver] command={0}, commandType={1}, inputDataSize={2}, returnDataSize={3}", command, commandType, inputDataSize, returnDataSize));

            var ret = new wmiReturn();
            ret.executeResult = false;
            ret.returnData = new byte[returnDataSize];
            // Without the driver the method returns at once with executeResult false, which makes
            // ExecuteBiosWmiCommand(Async) move on to WMI.
            if (!CommonUtility.IsDriverInstalled())
            {
                OMENEventSource.Log.Info("[ExecuteBiosWmiCommandThruDriver] driver is not installed");
                return ret;
            }

            // Logs each input byte as a comma-terminated decimal list; for example {1,0,0,0} is
            // logged as "1,0,0,0,".
            if (inputData != null)
            {
                string inputDataString = string.Empty;
                foreach (var data in inputData)
                {
                    inputDataString = inputDataString + string.Format("{0},", data);
                }
                OMENEventSource.Log.Info("[ExecuteBiosWmiCommandThruDriver] inputData=" + inputDataString);
            }
            else
            {
                OMENEventSource.Log.Info("[ExecuteBiosWmiCommandThruDriver] inputData is null");
            }

            try
            {
                // [WmiMethodId] 1 - hpqBIOSInt0, 2 - hpqBIOSInt4, 3 - hpqBIOSInt128, 4 - hpqBIOSInt1024, 5 - hpqBIOSInt4096
                byte method_id = 1;
                // Picks the smallest reply bucket that fits: up to 0 gives 1, 1 to 4 gives 2, 5 to
                // 128 gives 3, 129 to 1024 gives 4, and anything larger gives 5. Example: a
                // returnDataSize of 128 gives 3, and 129 gives 4.
                if (returnDataSize <= 0)
                {
                    method_id = 1;
                }
                else if (returnDataSize > 0 && returnDataSize <= 4)
                {
                    method_id = 2;
                }
                else if (returnDataSize > 4 && returnDataSize <= 128)
                {
                    method_id = 3;
                }
                else if (returnDataSize > 128 && returnDataSize <= 1024)
                {
                    method_id = 4;
                }
                else if (returnDataSize > 1024)
                {
                    method_id = 5;
                }

                //[inputDataSize]  min = 0, max = 4096
                if (inputDataSize <= 0)
                {
                    // The declared input size is rounded up to the same buckets: 0, 4, 128, 1024
                    // or 4096. Example: 2 becomes 4, 200 becomes 1024, 5000 becomes 4096. Only the
                    // rounded size goes into the header; the copy below still moves at most 4096
                    // actual bytes.
                    inputDataSize = 0;
                }
                else if (inputDataSize > 0 && inputDataSize <= 4)
                {
                    inputDataSize = 4;
                }
                else if (inputDataSize > 4 && inputDataSize <= 128)
                {
                    inputDataSize = 128;
                }
                else if (inputDataSize > 128 && inputDataSize <= 1024)
                {
                    inputDataSize = 1024;
                }
                else if (inputDataSize > 1024)
                {
                    inputDataSize = 4096;
                }

                // Layout: bytes 0-3 hold the signature; bytes 4-7 command, 8-11 commandType and
                // 12-15 the rounded input size, each little-endian; bytes 16-4111 the payload;
                // byte 4112 the method id; bytes 4113-4115 stay zero. Example: commandType 26 sets
                // byte 8 to 26 and bytes 9-11 to 0.
                byte[] protocol = new byte[4116];                               // total 4116 bytes
                protocol[0] = (byte)'S';                                        // 4 bytes
                protocol[1] = (byte)'E';
                protocol[2] = (byte)'C';
                protocol[3] = (byte)'U';
                // The low byte is written first. The 0xff000000 mask is a uint literal, so the int
                // operand is widened to long and a negative value still yields its correct top
                // byte.
                protocol[4] = (byte)((command & 0x000000ff));                   // 4 bytes
                protocol[5] = (byte)((command & 0x0000ff00) >> 8);
                protocol[6] = (byte)((command & 0x00ff0000) >> 16);
                protocol[7] = (byte)((command & 0xff000000) >> 24);
                protocol[8] = (byte)((commandType & 0x000000ff));               // 4 bytes
                protocol[9] = (byte)((commandType & 0x0000ff00) >> 8);
                protocol[10] = (byte)((commandType & 0x00ff0000) >> 16);
                protocol[11] = (byte)((commandType & 0xff000000) >> 24);
                protocol[12] = (byte)((inputDataSize & 0x000000ff));            // 4 bytes
                protocol[13] = (byte)((inputDataSize & 0x0000ff00) >> 8);
                protocol[14] = (byte)((inputDataSize & 0x00ff0000) >> 16);
                protocol[15] = (byte)((inputDataSize & 0xff000000) >> 24);
                // Copies up to 4096 payload bytes; a longer array is cut off, and a shorter one
                // leaves the rest of the payload zero.
                if (inputData != null)
                {
                    var cnt = inputData.Count();
                    for (int i = 0; i < 4096; ++i)
                    {
                        if (i < cnt)
                            protocol[16 + i] = inputData[i];                        // 4096 bytes
                        else
                            break;
                    }
                }
                protocol[4112] = method_id;                                     // 1 bytes

                // Open comes before every exchange. The same buffer carries the request in and the
                // reply out, so its contents mean a reply only after Rdmsr returns true.
                ReadHWData.Open();
                if (ReadHWData.Rdmsr(ref protocol))
                {
                    OMENEventSource.Log.Info(string.Format("[ExecuteBiosWmiCommandThruDriver] result string = {0} , {1} , {2} , {3} ; PASS=80/65/83/83 , FAI=70/65/73/76", protocol[0], protocol[1], protocol[2], protocol[3]));
                    var outputData = new List<byte>();
                    try
                    {
                        // Reply data starts at offset 8 and is returnDataSize bytes long. A size
                        // above 4108 makes GetRange throw, which leaves executeResult false, so
                        // the caller falls back to WMI.
                        outputData = protocol.ToList().GetRange(8, returnDataSize);
                        ret.executeResult = true;
                        ret.returnCode = protocol[4];
                        ret.returnData = outputData.ToArray();
                        OMENEventSource.Log.Info(string.Format("[ExecuteBiosWmiCommandThruDriver] ret.returnCode = {0}", ret.returnCode));
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error("[ExecuteBiosWmiCommandThruDriver] Failed to parse WMI result, exception = " + ex.Message);
                    }
                }
                else
                {
                    OMENEventSource.Log.Info("[ExecuteBiosWmiCommandThruDriver] ReadHWData.Rdmsr failed");
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("[ExecuteBiosWmiCommandThruDriver] Unknown exception = " + ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Tries the driver path first and calls WMIHelper only when that path fails; both
        /// transports receive the length of inputData, or 0 when it is null, as the input size.
        /// Either result is normalized into a JObject with returnCode and returnData. When both
        /// fail, a placeholder with code 255 and returnDataSize zero bytes is returned.
        /// </summary>
        public static async Task<JObject> ExecuteBiosWmiCommandAsync(int command, int commandType, int inputDataSize, byte[] inputData, int returnDataSize)
        {
            JObject returnWMI = null;
            var driverResult = false;
            try
            {
                var driverResultObj = await ExecuteBiosWmiCommandThruDriverAsync(command, commandType, inputData == null ? 0 : inputData.Length, inputData, returnDataSize).ConfigureAwait(false);
                driverResult = driverResultObj.executeResult;

                if (driverResult)
                {
                    returnWMI = new JObject();
                    // The driver stores its byte return code as it is, while the WMI branch
                    // converts its code to int; readers call ToObject<int>(), so both forms read
                    // the same.
                    returnWMI.Add("returnCode", driverResultObj.returnCode);
                    returnWMI.Add("returnData", driverResultObj.returnData);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("Wmi through driver, " + ex.Message);
            }

            if (!driverResult)
            {
                OMENEventSource.Log.Info("Cannot get WMI from driver, try fusion");
                try
                {
                    // An exception here is only logged with its HResult; returnWMI stays null, and
                    // the placeholder below takes over.
                    var wmiResult = await WMIHelper.ExecuteBiosWmiCommandAsync(command, commandType, inputData == null ? 0 : inputData.Length, inputData, returnDataSize).ConfigureAwait(false);
                    returnWMI = new JObject();
                    returnWMI.Add("returnCode", wmiResult["returnCode"].ToObject<int>());
                    returnWMI.Add("returnData", wmiResult["returnData"].ToObject<byte[]>());
                }
                catch (Exception ex)
                {
                    FusionError lastid = (FusionError)ex.HResult;
                    OMENEventSource.Log.Error(string.Format("LastFusionError={0}, {1}", lastid, ex.Message));
                }
            }

            if (returnWMI == null)
            {
                returnWMI = new JObject();
                returnWMI.Add("returnCode", 255);
                returnWMI.Add("returnData", new byte[returnDataSize]);
            }

            return returnWMI;
        }

        /// <summary>
        /// Synchronous mirror of ExecuteBiosWmiCommandAsync, with the same fallback order and the
        /// same 255 placeholder. The GetSync paths use it because they cannot await.
        /// </summary>
        public static JObject ExecuteBiosWmiCommand(int command, int commandType, int inputDataSize, byte[] inputData, int returnDataSize)
        {
            JObject returnWMI = null;
            var driverResult = false;
            try
            {
                var driverResultObj = ExecuteBiosWmiCommandThruDriver(command, commandType, inputData == null ? 0 : inputData.Length, inputData, returnDataSize);
                driverResult = driverResultObj.executeResult;

                if (driverResult)
                {
                    returnWMI = new JObject();
                    returnWMI.Add("returnCode", driverResultObj.returnCode);
                    returnWMI.Add("returnData", driverResultObj.returnData);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("Wmi through driver, " + ex.Message);
            }

            if (!driverResult)
            {
                OMENEventSource.Log.Info("Cannot get WMI from driver, try fusion");
                try
                {
                    var wmiResult = WMIHelper.ExecuteBiosWmiCommand(command, commandType, inputData == null ? 0 : inputData.Length, inputData, returnDataSize);
                    returnWMI = new JObject();
                    returnWMI.Add("returnCode", wmiResult["returnCode"].ToObject<int>());
                    returnWMI.Add("returnData", wmiResult["returnData"].ToObject<byte[]>());
                }
                catch (Exception ex)
                {
                    FusionError lastid = (FusionError)ex.HResult;
                    OMENEventSource.Log.Error(string.Format("LastFusionError={0}, {1}", lastid, ex.Message));
                }
            }

            if (returnWMI == null)
            {
                returnWMI = new JObject();
                returnWMI.Add("returnCode", 255);
                returnWMI.Add("returnData", new byte[returnDataSize]);
            }

            return returnWMI;
        }

        /// <summary>
        /// Prefixes the message with this.ToString(). This class does not override ToString, so the
        /// prefix is the type's full name.
        /// </summary>
        void OutputLogInfo(string message)
        {
            OMENEventSource.Log.Info($"{this}{" : "}{message}");
        }

        void OutputLogError(string message)
        {
            OMENEventSource.Log.Error($"{this}{" : "}{message}");
        }

        /// <summary>
        /// Asks the bridge SDK for CPU usage. On a module-load HResult it records the flag and
        /// returns ResultFailed. Any other failure runs ResotrePerformaceCounter under
        /// _recoveryLock and returns that method's integer status converted to double, so the
        /// caller then sees 0 or an error code, not a usage percentage.
        /// </summary>
        public static async Task<double> GetCpuUsageCap()
        {
            try
            {
                return await HomeInfoHelper.GetCPUUsageAsync().ConfigureAwait(false);
            }
            catch (System.Exception ex)
            {
                OMENEventSource.Log.Info("Home: GetCpuUsage: " + ex.ToString());
                bool bNoModule = ex.HResult.Equals(OmenHsaConsts.CAP_MODULE_CANT_LOAD_ERROR);
                Application.Current.Properties[OmenHsaConsts.CAP_MODULE_CANT_LOAD] = bNoModule;
                if (bNoModule)
                    return OmenHsaClient.ResultFailed;

                // Waiting before the try and releasing in finally keeps the semaphore balanced
                // even when the restore throws.
                await _recoveryLock.WaitAsync().ConfigureAwait(false);
                try
                {
                    return await OmenHsaClient.ResotrePerformaceCounter().ConfigureAwait(false);
                }
                finally
                {
                    _recoveryLock.Release();
                }
            }
        }

        /// <summary>
        /// Starts at -1 so that an exception from the bridge call counts as failure. Any non-zero
        /// result, including that -1, is logged as an API error.
        /// </summary>
        public static async Task<int> ResotrePerformaceCounter()
        {
            int iresult = (int)ResultFailed;
            try
            {
                iresult = await HOMEInfoHelper.RestorePerformaceCounter().ConfigureAwait(false);
            }
            catch(Exception ex)
            {
                OMENEventSource.Log.Error($"RestorePerformaceCounter exception={ex.Message}");
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"RestorePerformaceCounter exception={ex.Message}");
            }

            if (iresult != 0)
                OMENEventSource.Log.Error(string.Format("RestorePerformaceCounter API error={0}", iresult));

            return iresult;
        }

        /// <summary>
        /// Uses the managed counter until it has thrown once, then the native V2 export for every
        /// later call. The call that failed still returns ResultFailed itself.
        /// </summary>
        public static double GetCpuUsageAPI()
        {
            if (!_isPerfCounterV1Fail)
                return GetCpuUsageApiV1();
            else
                return GetCpuUsageApiV2();
        }

        /// <summary>
        /// Rounds the counter sample and clamps it into 0..100. Example: 57.6 becomes 58, 100.4
        /// becomes 100, -3 becomes 0. A value at or below Int32.MinValue maps to 100, not 0,
        /// because that test comes first.
        /// </summary>
        public static double GetCpuUsageApiV1()
        {
            try
            {
                if (theCPUCounter == null)
                {
                    theCPUCounter = new PerformanceCounter("Processor Information", "% Processor Utility", "_Total");
                }

                double result = Math.Round(theCPUCounter.NextValue());

                if ((result >= 100 || result <= Int32.MinValue))
                    result = 100;
                else if (result < 0)
                    result = 0;

                return result;
            }
            catch (Exception ex)
            {
                _isPerfCounterV1Fail = true;

                OMENEventSource.Log.Error("Home: GetCpuUsageApiV1: " + ex.ToString());
                return ResultFailed;
            }
        }

        /// <summary>
        /// Clamps the native result the same way as V1, except that -1 is left alone so it matches
        /// ResultFailed. Example: 103 becomes 100, -5 becomes 0, -1 stays -1.
        /// </summary>
        public static double GetCpuUsageApiV2()
        {
            try
            {
                double result = GetCpuUsageV2();

                if (result != -1)
                {
                    if ((result >= 100 || result <= Int32.MinValue))
                        result = 100;
                    else if (result < 0)
                        result = 0;
                }
                return result;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("Home: GetCpuUsageApiV2: " + ex.ToString());
                return ResultFailed;
            }
        }

        /// <summary>
        /// Returns the PercentProcessorUtility of the first "_Total" row as an integer. No rows, or
        /// any exception, gives ResultFailed.
        /// </summary>
        public static double GetCpuUsageWMI()
        {
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PerfFormattedData_Counters_ProcessorInformation WHERE Name = '_Total'");

                foreach (ManagementObject mo in mos.Get())
                {
                    return Convert.ToInt32(mo["PercentProcessorUtility"].ToString());
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info("Home: GetCpuUsageWMI: " + ex.ToString());
                return ResultFailed;
            }
            return ResultFailed;
        }

        /// <summary>
        /// Picks the WMI query when _hasGetCpuUsageApiFailed is set, and the counter chain in
        /// GetCpuUsageAPI otherwise.
        /// </summary>
        public static double GetCpuUsage()
        {
            if (_hasGetCpuUsageApiFailed.Equals(true))
                return GetCpuUsageWMI();
            else
                return GetCpuUsageAPI();
        }

        /// <summary>
        /// Bridge SDK temperature. On failure it records whether the module could not load and
        /// returns ResultFailed.
        /// </summary>
        public static async Task<double> GetCpuTemperature()
        {
            try
            {
                return await HomeInfoHelper.GetCPUTempAsync().ConfigureAwait(false);
            }
            catch (System.Exception ex)
            {
                OMENEventSource.Log.Info("Home: GetCpuTemperature: " + ex.ToString());
                Application.Current.Properties[OmenHsaConsts.CAP_MODULE_CANT_LOAD] = ex.HResult.Equals(OmenHsaConsts.CAP_MODULE_CANT_LOAD_ERROR);
                return ResultFailed;
            }
        }

        /// <summary>
        /// Treats NVAPI_Init returning 0 as detection of that vendor's GPU; any other code or an
        /// exception gives false. The GPU readers cache this answer in _isNVdGPU.
        /// </summary>
        public static async Task<bool> ChechIfnVidiaAsync()
        {
            bool nVidiaGpu = false;

            try
            {
                await Task.Run(() => { }).ConfigureAwait(false);
                int iret = NvApiWrapper.NVAPI_Init();
                if (iret == 0)
                {
                    nVidiaGpu = true;
                }
            }
            catch
            {
                OMENEventSource.Log.Info("Home: ChechIfnVidiaAsync: cannot initialize NVIDIA API");
            }

            return nVidiaGpu;
        }

        /// <summary>
        /// Chooses a source in this order: the GPUTemperature override, the NvApiWrapper path when
        /// that GPU was detected, the IsIntelDiscreteGPU path, then IsAMDDiscreteGPU. It differs
        /// from GetGpuTemperature only in calling NvApiWrapper directly instead of the bridge
        /// helper.
        /// </summary>
        public static async Task<double> GetGpuTemperatureV2()
        {
            if (GPUTemperature.HasValue)
                return GPUTemperature.Value;

            try
            {
                if (!_isNVdGPU.HasValue)
                {
                    var isNvidia = await ChechIfnVidiaAsync().ConfigureAwait(false);
                    _isNVdGPU = isNvidia;
                }

                if (_isNVdGPU.HasValue && _isNVdGPU.Value)
                {
                    return NvApiWrapper.NVAPI_GetGPUTemperature();
                }
                else if (HardwareInfo.IsIntelDiscreteGPU)
                {
                    if(_intel == null)
                    {
                        _intel = new INTELGPU(string.Empty);
                    }
                    // Update returns a fresh dictionary of readings. If the key is absent, the
                    // code falls through to ResultFailed instead of trying the next branch.
                    var returnDic = _intel.Update();
                    if(returnDic.ContainsKey("GPU_TEMP_GPU"))
                    {
                        return returnDic["GPU_TEMP_GPU"];
                    }
                }
                else if (HardwareInfo.IsAMDDiscreteGPU)
                {
                    return GetAmdGpuTemperature();
                }

                return ResultFailed;
            }
            catch (System.Exception ex)
            {
                OMENEventSource.Log.Info("Home: GetGpuTemperatureV2: " + ex.ToString());
                Application.Current.Properties[OmenHsaConsts.CAP_MODULE_CANT_LOAD] = ex.HResult.Equals(OmenHsaConsts.CAP_MODULE_CANT_LOAD_ERROR);
                return ResultFailed;
            }
        }

        /// <summary>
        /// Same order as GetGpuTemperatureV2, but the detected-vendor branch goes through
        /// HomeInfoHelper. A failure in any branch sets the module-load flag only when its HResult
        /// matches CAP_MODULE_CANT_LOAD_ERROR.
        /// </summary>
        public static async Task<double> GetGpuTemperature()
        {
            if (GPUTemperature.HasValue)
                return GPUTemperature.Value;

            try
            {
                if (!_isNVdGPU.HasValue)
                {
                    var isNvidia = await ChechIfnVidiaAsync().ConfigureAwait(false);
                    _isNVdGPU = isNvidia;
                }

                if (_isNVdGPU.HasValue && _isNVdGPU.Value)
                {
                    return await HomeInfoHelper.GetnVidiaGPUTempAsync().ConfigureAwait(false);
                }
                else if (HardwareInfo.IsIntelDiscreteGPU)
                {
                    if (_intel == null)
                    {
                        _intel = new INTELGPU(string.Empty);
                    }
                    var returnDic = _intel.Update();
                    if (returnDic.ContainsKey("GPU_TEMP_GPU"))
                    {
                        return returnDic["GPU_TEMP_GPU"];
                    }
                }
                else if (HardwareInfo.IsAMDDiscreteGPU)
                {
                    return GetAmdGpuTemperature();
                }

                return ResultFailed;
            }
            catch (System.Exception ex)
            {
                OMENEventSource.Log.Info("Home: GetGpuTemperature: " + ex.ToString());
                Application.Current.Properties[OmenHsaConsts.CAP_MODULE_CANT_LOAD] = ex.HResult.Equals(OmenHsaConsts.CAP_MODULE_CANT_LOAD_ERROR);
                return ResultFailed;
            }
        }

        /// <summary>
        /// Usage counterpart of GetGpuTemperatureV2: the GPUUsage override first, then NvApiWrapper
        /// utilization, then the GPU_LOAD_CORE entry from _intel.Update(), then GetAmdGpuUsage.
        /// </summary>
        public static async Task<double> GetGpuUsageV2()
        {
            if (GPUUsage.HasValue)
                return GPUUsage.Value;

            try
            {
                if (!_isNVdGPU.HasValue)
                {
                    var isNvidia = await ChechIfnVidiaAsync().ConfigureAwait(false);
                    _isNVdGPU = isNvidia;
                }

                if (_isNVdGPU.HasValue && _isNVdGPU.Value)
                {
                    return NvApiWrapper.NVAPI_GetGPUUtilization();
                }
                else if (HardwareInfo.IsIntelDiscreteGPU)
                {
                    if (_intel == null)
                    {
                        _intel = new INTELGPU(string.Empty);
                    }

                    var returnDic = _intel.Update();
                    if (returnDic.ContainsKey("GPU_LOAD_CORE"))
                    {
                        return returnDic["GPU_LOAD_CORE"];
                    }
                }

                else if (HardwareInfo.IsAMDDiscreteGPU)
                {
                    return GetAmdGpuUsage();
                }

                return ResultFailed;
            }
            catch (System.Exception ex)
            {
                OMENEventSource.Log.Info("Home: GetGpuUsageV2: " + ex.ToString());
                Application.Current.Properties[OmenHsaConsts.CAP_MODULE_CANT_LOAD] = ex.HResult.Equals(OmenHsaConsts.CAP_MODULE_CANT_LOAD_ERROR);
                return ResultFailed;
            }
        }

        /// <summary>
        /// Same as GetGpuUsageV2, except that the detected-vendor branch uses the bridge helper
        /// GetnVidiaGPUUsageAsync.
        /// </summary>
        public static async Task<double> GetGpuUsage()
        {
            if (GPUUsage.HasValue)
                return GPUUsage.Value;

            try
            {
                if (!_isNVdGPU.HasValue)
                {
                    var isNvidia = await ChechIfnVidiaAsync().ConfigureAwait(false);
                    _isNVdGPU = isNvidia;
                }

                if (_isNVdGPU.HasValue && _isNVdGPU.Value)
                {
                    return await HomeInfoHelper.GetnVidiaGPUUsageAsync().ConfigureAwait(false);
                }
                else if (HardwareInfo.IsIntelDiscreteGPU)
                {
                    if (_intel == null)
                    {
                        _intel = new INTELGPU(string.Empty);
                    }

                    var returnDic = _intel.Update();
                    if (returnDic.ContainsKey("GPU_LOAD_CORE"))
                    {
                        return returnDic["GPU_LOAD_CORE"];
                    }
                }

                else if (HardwareInfo.IsAMDDiscreteGPU)
                {
                    return GetAmdGpuUsage();
                }

                return ResultFailed;
            }
            catch (System.Exception ex)
            {
                OMENEventSource.Log.Info("Home: GetGpuUsage: " + ex.ToString());
                Application.Current.Properties[OmenHsaConsts.CAP_MODULE_CANT_LOAD] = ex.HResult.Equals(OmenHsaConsts.CAP_MODULE_CANT_LOAD_ERROR);
                return ResultFailed;
            }
        }

        /// <summary>
        /// True only when NVAPI_SYS_UIControl(true) returns 0. Exceptions are logged, record the
        /// module-load flag and give false.
        /// </summary>
        public static bool LaunchNVDDS()
        {
            bool dds = false;
            try
            {
                int iret = NvApiWrapper.NVAPI_SYS_UIControl(true);

                if (iret == 0)
                {
                    dds = true;
                }
            }
            catch (System.Exception ex)
            {
                OMENEventSource.Log.Info("Home: LaunchNVDDS: " + ex.ToString());
                Application.Current.Properties[OmenHsaConsts.CAP_MODULE_CANT_LOAD] = ex.HResult.Equals(OmenHsaConsts.CAP_MODULE_CANT_LOAD_ERROR);
            }

            return dds;
        }

        /// <summary>
        /// Bridge SDK memory usage; any exception gives ResultFailed.
        /// </summary>
        public static async Task<double> GetMemoryUsage()
        {
            try
            {
                return await HomeInfoHelper.GetMemoryUsageAsync().ConfigureAwait(false);
            }
            catch (System.Exception ex)
            {
                OMENEventSource.Log.Info("Home: GetMemoryUsage: " + ex.ToString());
                Application.Current.Properties[OmenHsaConsts.CAP_MODULE_CANT_LOAD] = ex.HResult.Equals(OmenHsaConsts.CAP_MODULE_CANT_LOAD_ERROR);
                return ResultFailed;
            }
        }

        /// <summary>
        /// Holds its default until InitializeIntelSDK has succeeded and GetOverclockingSysInfo did
        /// not throw.
        /// </summary>
        public static OverclockingInfo OverclockingInfo
        {
            get
            {
                return _overclockingInfo;
            }
        }

        public static bool IsIntelSDKInitialized()
        {
            return InitIntelSDK;
        }

        /// <summary>
        /// Checks in priority order and keeps the first hit: the reboot flag file, then the
        /// software device being absent, then the service under INTEL_XTU_SERVICE_NAME missing or
        /// stopped. If none of these applies, IntelSDKInitFailReason keeps whatever value it held
        /// before.
        /// </summary>
        public static void CheckIntelServiceFailReason()
        {
            if (File.Exists(SDK_UNEXPECTED_REBOOT_FLG))
            {
                IntelSDKInitFailReason = OverClockingSDKFailReason.UNEXPECTED_REBOOT;
            }
            else if (Utility.GetDeviceStatus(INTEL_XTU_SOFTWARE_DEVICE_NAME) == DeviceStatus.NotExisting)
            {
                IntelSDKInitFailReason = OverClockingSDKFailReason.HARDWARE_ID_ERROR;
            }
            else
            {
                ServiceStatus intelSDKServiceStatus = Utility.GetServiceStatus(INTEL_XTU_SERVICE_NAME);
                if (intelSDKServiceStatus == ServiceStatus.NotExisting)
                {
                    IntelSDKInitFailReason = OverClockingSDKFailReason.SERVICE_NOT_FOUND;
                }
                else if (intelSDKServiceStatus == ServiceStatus.Stoped)
                {
                    IntelSDKInitFailReason = OverClockingSDKFailReason.SERVICE_NOT_RUNNING;
                }
            }
        }

        public const string INTEL_XTUSERVICE_PROCESS_NAME = @"XTUService";
        public const string INTEL_XTU_SERVICE_NAME = @"XTU3SERVICE";
        public const string INTEL_XTU_SERVICE_NAME_2024 = @"XTUSERVICE";
        public const string INTEL_XTU_SOFTWARE_DEVICE_NAME = @"SWC\PROVIDER_Intel_COMPONENT_XTU";

        /// <summary>
        /// Returns early in two cases: IsVBSEnable is set while the service process is not running
        /// (after recording a reason), or the SDK is already initialized. Otherwise it runs the
        /// platform check and InitOverclocking on the thread pool and blocks on Result, so no
        /// continuation needs the caller's context; success requires a result of exactly 1.
        /// </summary>
        public static bool InitializeIntelSDK()
        {
            if ((Utilities.UtilitySingleton.Instance.IsVBSEnable) && !(Utilities.UtilitySingleton.Instance.IsProcessRunning(INTEL_XTUSERVICE_PROCESS_NAME)))
            {
                OMENEventSource.Log.Error("Overclocking InitializeIntelSDK XTUService not running!");
                CheckIntelServiceFailReason();
                return InitIntelSDK;
            }
            if (InitIntelSDK)
            {
                return true;
            }
            //Init IntelSDK
            int xtuSdkResult = Task.Run(async () =>
            {
                try
                {
                    HPInitSDKResult portingResult = await HardwareProb.InitIntelSDKServiceCheck().ConfigureAwait(false);
                    // Any reported platform issue stops initialization before InitOverclocking,
                    // recording SERVICE_FUNCTION_LOST and returning -1.
                    if (portingResult.PlatformIssueList != null
                        && portingResult.PlatformIssueList.Count > 0)
                    {
                        foreach (var error in portingResult.PlatformIssueList)
                        {
                            OMENEventSource.Log.Error("Overclocking InitializeIntelSDK Platform Error = [" + error + "]");
                        }
                        IntelSDKInitFailReason = OverClockingSDKFailReason.SERVICE_FUNCTION_LOST;
                        return -1;
                    }

                    return await HardwareProb.InitOverclocking().ConfigureAwait(false);
                }
                catch (System.Exception ex)
                {
                    OMENEventSource.Log.Error("Overclocking InitializeIntelSDK Error = " + ex.Message);
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "Overclocking InitializeIntelSDK Error = " + ex.Message);
                    Application.Current.Properties[OmenHsaConsts.CAP_MODULE_CANT_LOAD] = ex.HResult.Equals(OmenHsaConsts.CAP_MODULE_CANT_LOAD_ERROR);
                    return -1;
                }
            }).Result;
            // Every value other than 1, including the -1 from the lambda's own failure paths,
            // leaves InitIntelSDK unchanged and returns it.
            if (1 != xtuSdkResult)
            {
                OMENEventSource.Log.Error("Overclocking InitializeIntelSDK OMEN Cap Error code = " + xtuSdkResult.ToString());
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "Overclocking InitializeIntelSDK OMEN Cap Error code = " + xtuSdkResult.ToString());
                return InitIntelSDK;
            }
            try
            {
                // A failure here is only reported; initialization still counts as successful, and
                // _overclockingInfo keeps its previous value.
                _overclockingInfo = HardwareProb.GetOverclockingSysInfo();
            }
            catch (System.Exception ex)
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "GetOverclockingSysInfo: " + ex.Message);
            }

            InitIntelSDK = true;
            OMENEventSource.Log.Info("Overclocking InitializeIntelSDK=" + InitIntelSDK.ToString());

            return InitIntelSDK;
        }

        /// <summary>
        /// Runs the same check and InitOverclocking as InitializeIntelSDK, but under a lock, and
        /// returns only whether the result equals WinNTServiceErrors.HpHsaSuccess. It never sets
        /// InitIntelSDK and never reads the overclocking info.
        /// </summary>
        public static bool InitializeIntelSDKService()
        {
            lock (InitializeIntelSDKServiceLock)
            {
                bool ret = false;
                if ((Utilities.UtilitySingleton.Instance.IsVBSEnable) && !(Utilities.UtilitySingleton.Instance.IsProcessRunning(INTEL_XTUSERVICE_PROCESS_NAME)))
                {
                    CheckIntelServiceFailReason();
                    OMENEventSource.Log.Error("InitializeIntelSDKService XTUService not running!");
                    return ret;
                }

                // Task.Run followed by Result runs the async work on the pool, so blocking inside
                // the lock does not wait on a captured context.
                var isInitialized = Task.Run(async () =>
                {
                    try
                    {
                        var portingResult = await HardwareProb.InitIntelSDKServiceCheck().ConfigureAwait(false);
                        if (portingResult.PlatformIssueList != null
                            && portingResult.PlatformIssueList.Count > 0)
                        {
                            foreach (var error in portingResult.PlatformIssueList)
                            {
                                OMENEventSource.Log.Error("InitializeIntelSDKService Init Issue = " + error);
                            }
                            IntelSDKInitFailReason = OverClockingSDKFailReason.SERVICE_FUNCTION_LOST;
                            return -1;
                        }
                        return await HardwareProb.InitOverclocking().ConfigureAwait(false);
                    }
                    catch (System.Exception ex)
                    {
                        // INIT_FAIL is written first so that CheckIntelServiceFailReason can
                        // replace it with a more specific reason when one of its checks matches.
                        IntelSDKInitFailReason = OverClockingSDKFailReason.INIT_FAIL;
                        CheckIntelServiceFailReason();
                        OMENEventSource.Log.Error("InitializeIntelSDKService Error = " + ex.Message);
                        VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "Overclocking InitializeIntelSDK Error = " + ex.Message);
                        Application.Current.Properties[OmenHsaConsts.CAP_MODULE_CANT_LOAD] = ex.HResult.Equals(OmenHsaConsts.CAP_MODULE_CANT_LOAD_ERROR);
                        return -1;
                    }
                }).Result;

                if (WinNTServiceErrors.HpHsaSuccess == isInitialized)
                {
                    ret = true;
                }

                return ret;
            }
        }

        /// <summary>
        /// System ID 839F needs a CPU model starting with I7-77, and the other listed IDs need
        /// I7-7; the comparisons ignore case under en-US rules. Example: "i7-7700HQ" on 8375
        /// passes, and "i7-7820HK" on 839F fails because its prefix is I7-78. Any unlisted ID
        /// returns false.
        /// </summary>
        private static bool CheckIfSupportForKBL()
        {
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US");
            string ssid = OmenSMBiosHelper.SystemID;
            string cpuModel = HardwareInfo.CpuModel;
            bool result = false;

            string[] kblSsids = { "83A5", "8375", "82E0", "839F" };

            if (ssid.Equals("839F"))
            {
                // Require i7
                if (cpuModel.StartsWith("I7-77", true, ci))
                {
                    result = true;
                }
            }
            else if (kblSsids.Any(s => ssid.Equals(s)))
            {
                if (cpuModel.StartsWith("I7-7", true, ci))
                {
                    result = true;
                }
            }

            return result;
        }

        private static bool CheckIfSupportForCML()
        {
            return true;
        }

        private static bool AlwaysSupport()
        {
            return true;
        }

        private static bool? _isAutoOCSupported = null;

        /// <summary>
        /// Computed once. The cache is set to false before any work, so a later throw in this block
        /// leaves false cached. It ensures the SDK is initialized, lowercases the CPU family and
        /// runs the matching predicate from _supportedList; an empty or unknown family stays false.
        /// Example: "CoffeeLake" becomes "coffeelake", and AlwaysSupport returns true.
        /// </summary>
        public static bool IsAutoOCSupported()
        {
            if (_isAutoOCSupported == null)
            {
                System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US");
                _isAutoOCSupported = false;

                if (!IsIntelSDKInitialized())
                {
                    InitializeIntelSDK();
                }

                _supportedList.Add("kabylake", CheckIfSupportForKBL);
                _supportedList.Add("coffeelake", AlwaysSupport);
                _supportedList.Add("cometlake", CheckIfSupportForCML);
                _supportedList.Add("rocketlake", AlwaysSupport);
                var chipsetName = OverclockingInfo.CPUFamily;

                OMENEventSource.Log.Info("IsAutoOCSupported ChipSet Name = " + chipsetName);
                if (!string.IsNullOrEmpty(chipsetName))
                    if (_supportedList.ContainsKey(chipsetName.ToLower(ci)))
                    {
                        var function = _supportedList[chipsetName.ToLower(ci)];
                        _isAutoOCSupported = function();
                    }

                OMENEventSource.Log.Info("_isAutoOCSupported = " + _isAutoOCSupported.ToString());
            }
            return _isAutoOCSupported.Value;
        }

        // to set Performance Mode on BIOS side
        public async Task<int> SetFanModeAsync(PerformanceMode mode, bool isMapped = true, bool fanControlByBios = false)
        {
            // Builds the payload {0xFF, mode, fanControlByBios as 0 or 1, 0}. When isMapped is
            // set, it rewrites the mode for the thermal policy version: V1 maps Default and Eco to
            // L2, Performance to L7 and Cool to L4; V0 turns Eco into Default; other versions and
            // modes pass unchanged. Returns -1 only after an exception, 255 when both transports
            // failed, and the firmware code otherwise.
            byte[] inputData = new byte[4] { 0xFF, (byte)mode, Convert.ToByte(fanControlByBios), 0x00 };
            OMENEventSource.Log.Info("SetFanModeAsync(), mode = " + mode.ToString());
            if (isMapped)
            {
                var version = GetThermalPolicyVersion();
                if (version == ThermalPolicyVersion.V1)
                {
                    switch (mode)
                    {
                        case PerformanceMode.Default:
                            mode = PerformanceMode.L2;
                            break;
                        case PerformanceMode.Performance:
                            mode = PerformanceMode.L7;
                            break;
                        case PerformanceMode.Cool:
                            mode = PerformanceMode.L4;
                            break;
                        case PerformanceMode.Eco:
                            mode = PerformanceMode.L2;
                            break;
                    }
                }
                else if (version == ThermalPolicyVersion.V1_5)
                {
                    // No action.
                }
                else if (version == ThermalPolicyVersion.V0)
                {
                    if (mode == PerformanceMode.Eco)
                    {
                        mode = PerformanceMode.Default;
                    }
                }
                // Byte 1 is rewritten here because it was filled from the unmapped mode when the
                // array was built.
                inputData[1] = (byte)mode;
                OMENEventSource.Log.Info("SetFanModeAsync(), newMode = " + mode.ToString());
            }
            int iret = await BiosWmiCmd_Set(131080, 26, inputData).ConfigureAwait(false);
            if (iret == -1)
            {
                OMENEventSource.Log.Error("SetFanModeAsync(), BiosWmiCmd_Set error");
            }
            return iret;
        }

        /// <summary>
        /// Sends the mode as a one-byte payload; the driver header rounds this input size up to 4.
        /// </summary>
        public async Task<int> SetMaxFanAsync(MaxFanMode mode)
        {
            byte[] inputData = new byte[1];
            OMENEventSource.Log.Info("SetMaxFanAsync(), mode = " + mode.ToString());
            inputData[0] = (byte)mode;
            return await BiosWmiCmd_Set(131080, 39, inputData).ConfigureAwait(false);
        }

        /// <summary>
        /// Reads byte 0 of a 4-byte reply as the mode. Because the public getter returns a
        /// zero-filled placeholder when both transports fail, that case reads as (MaxFanMode)0
        /// rather than keeping Off.
        /// </summary>
        public async Task<MaxFanMode> GetMaxFanAsync()
        {
            byte[] inputData = new byte[4];
            var getMode = MaxFanMode.Off;
            byte[] mode = await BiosWmiCmd_Get(131080, 38, inputData, inputData.Length, 4).ConfigureAwait(false);
            if (mode != null && mode.Length > 0)
            {
                getMode = (MaxFanMode)mode[0];
            }
            return getMode;
        }

        /// <summary>
        /// Loaded once per process and shared by every instance; the lock keeps two threads from
        /// querying the firmware at the same time.
        /// </summary>
        private static readonly object _systemDesignDataLock = new object();

        private static byte[] _systemDesignData = null;
        /// <summary>
        /// Double-checked lazy load. A value cached in the current user's Settings key is used
        /// first, without re-reading the firmware. Otherwise the firmware is queried synchronously
        /// for 128 bytes, and a non-null result is written back as Binary for the next run.
        /// </summary>
        public byte[] SystemDesignData
        {
            get
            {
                if (_systemDesignData == null)
                {
                    lock (_systemDesignDataLock)
                    {
                        // Add a registry to cahce the system design data.
                        var basekey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\IXVEVO\\OMEN Ally\\Settings");
                        var regValue = basekey?.GetValue("SystemDesignData");

                        if (regValue == null)
                        {
                            byte[] inputData = new byte[4];
                            _systemDesignData = BiosWmiCmd_GetSync(131080, 40, inputData, inputData.Length, 128);
                            if (_systemDesignData != null)
                            {
                                basekey?.SetValue("SystemDesignData", _systemDesignData, Microsoft.Win32.RegistryValueKind.Binary);
                            }
                        }
                        else
                        {
                            _systemDesignData = (byte[])regValue;
                        }
                    }
                }
                return _systemDesignData;
            }
        }

        /// <summary>
        /// Deletes the cached value named by OmenRegistrySetting.FN_SYSTEM_DESIGN_DATA under
        /// RegPathOmenSettingRoot. DeleteValue throws when that value is absent, and the exception
        /// is caught and logged.
        /// </summary>
        public void RemoveSystemDesignDataKey()
        {
            // Add a registry to cahce the system design data.
            lock (_systemDesignDataLock)
            {
                try
                {
                    var basekey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(OmenRegistrySetting.RegPathOmenSettingRoot);
                    basekey?.DeleteValue(OmenRegistrySetting.FN_SYSTEM_DESIGN_DATA);
                    basekey?.Dispose();
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"RemoveSystemDesignDataKey(), exception = {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Byte 3 of SystemDesignData is cast to the version, and missing or empty data gives V0.
        /// The listed system IDs are forced to V0 whatever that byte holds. Example: byte 3 = 1 on
        /// an unlisted system gives (ThermalPolicyVersion)1, while on 8746 it gives V0.
        /// </summary>
        public ThermalPolicyVersion GetThermalPolicyVersion()
        {
            var mode = ThermalPolicyVersion.V0;
            byte[] systemDesignData = SystemDesignData;
            if (systemDesignData != null && systemDesignData.Length > 0)
            {
                mode = (ThermalPolicyVersion)systemDesignData[3];
            }
            //Eligible GS for mode2
            string[] thermGS = { "8607", "8746", "8747", "8749", "874A", "8748" };
            if (thermGS.Contains(OmenSMBiosHelper.SystemID))
            {
                mode = ThermalPolicyVersion.V0;
            }
            OMENEventSource.Log.Info("GetThermalPolicyVersion(), version = " + mode.ToString());
            return mode;
        }

        /// <summary>
        /// Queries command 1, type 15 with no input and a 4-byte reply, and casts byte 0 to the
        /// status. Without a reply it reports MeetsRequirement.
        /// </summary>
        public async Task<SmartAdapterStatus> GetSmartAdapterStatusAsync()
        {
            SmartAdapterStatus status = SmartAdapterStatus.MeetsRequirement;
            byte[] inputData = null;
            int returnDataSize = 0;
            byte[] adapterState = await BiosWmiCmd_Get(1, 15, inputData, returnDataSize, 4).ConfigureAwait(false);
            if (adapterState != null && adapterState.Length > 0)
            {
                status = (SmartAdapterStatus)adapterState[0];
            }
            return status;
        }

        /// <summary>
        /// Sends a 4-byte zero payload and expects a 128-byte reply; byte 0 is cast to the
        /// scenario, and Ok is returned when nothing came back.
        /// </summary>
        public async Task<UsbTypeCScenario> ReadUsbTypeCAsync()
        {
            UsbTypeCScenario scenario = UsbTypeCScenario.Ok;
            byte[] inputData = new byte[4];
            int returnDataSize = inputData.Length;
            byte[] usbTypeCStatus = await BiosWmiCmd_Get(131083, 1, inputData, returnDataSize, 128).ConfigureAwait(false);
            if (usbTypeCStatus != null && usbTypeCStatus.Length > 0)
            {
                scenario = (UsbTypeCScenario)usbTypeCStatus[0];
            }
            return scenario;
        }

        /// <summary>
        /// Besides its bool result, tracks byte 1 of the reply as protection flags, logging bit 0
        /// as OCP and bit 1 as OTP, but only when the byte differs from the last one this instance
        /// saw. Example: 3 logs (1, 1, 1), a later 2 logs (1, 0, 1), and a repeated 2 logs nothing.
        /// Returns true for any non-empty reply.
        /// </summary>
        public bool GetNumOfFan()
        {
            byte[] inputData = new byte[4];
            var result = BiosWmiCmd_GetSync(131080, 16, inputData, inputData.Length, 4);
            if (result != null && result.Length > 0)
            {
                if (result.Length > 1)
                {
                    byte bPorotectValue = result[1];
                    if (_lastBiosProtection != bPorotectValue)
                    {
                        _lastBiosProtection = bPorotectValue;
                        int result2 = ((bPorotectValue == 0) ? 0 : 1);
                        int ocpOn = (((bPorotectValue & 0x01) == 0 ) ? 0 : 1);
                        int otpOn = (((bPorotectValue & 0x02) == 0 ) ? 0 : 1);
                        Pl1ClipEventSource.Log.Info(string.Format("BIOS Protection ({0}) - OCP ({1}), OTP ({2})", result2, ocpOn, otpOn));
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Because the starting value is 0, a first reply of 0 is never logged.
        /// </summary>
        private const byte NO_BIOS_PROTECTION = 0;
        private byte _lastBiosProtection = NO_BIOS_PROTECTION;


        /// <summary>
        /// Reads byte 0 of a 4-byte reply (command 1, type 82, no input) and casts it to
        /// GraphicsSwitcherMode. A null reply logs an error and yields mode 0.
        /// </summary>
        public GraphicsSwitcherMode GetGraphicsMode()
        {
            const int cInputDataSize = 0;
            const int cReturnDataSize = 4;

            int mode = 0;

            var result = BiosWmiCmd_GetSync(1, 82, null, cInputDataSize, cReturnDataSize);
            if (result == null)
            {
                this.LogError("GetGraphicMode Error", nameof(GetGraphicsMode));
            }
            else
                mode = result[0];

            this.LogInfo($"GetGraphicMode {(GraphicsSwitcherMode)mode}", nameof(GetGraphicsMode));
            return (GraphicsSwitcherMode)mode;
        }

        /// <summary>
        /// Convert.ToByte throws OverflowException for levels outside 0..255 before any firmware
        /// call, and that exception leaves this method. Any non-zero firmware result, including -1
        /// and 255, is logged.
        /// </summary>
        public async Task<int> SetSwFanControlLevel(int cpuFanLevel, int gpuFanLevel)
        {
            byte[] inputData = new byte[2];
            inputData[0] = Convert.ToByte(cpuFanLevel);
            inputData[1] = Convert.ToByte(gpuFanLevel);
            int iRet = await BiosWmiCmd_Set(131080, 46, inputData).ConfigureAwait(false);
            if(iRet != 0)
            {
                FanSpeedEventSource.Log.Error($"SetSwFanControlLevel(): result = {iRet}");
            }

            return iRet;
        }

        /// <summary>
        /// Collects reply bytes up to the first zero, which ends the list. Example: a reply of 30,
        /// 32, 0, 5 gives [30, 32]. A null reply gives an empty list.
        /// </summary>
        public async Task<List<byte>> GetFanLevel()
        {
            byte[] inputData = new byte[4];
            List<byte> FanList = new List<byte>();
            byte[] FanLevel = await BiosWmiCmd_Get(131080, 45, inputData, inputData.Length, 128).ConfigureAwait(false);
            if (FanLevel != null && FanLevel.Length > 0)
            {
                foreach(var level in FanLevel)
                {
                    if (level == 0)
                        break;
                    else
                        FanList.Add(level);
                }
            }
            return FanList;
        }

        /// <summary>
        /// Returns the raw 128-byte reply, or null when the getter returned null or an empty array.
        /// </summary>
        public async Task<byte[]> GetFanTable()
        {
            byte[] inputData = new byte[4];
            byte[] FanList = null;
            OMENEventSource.Log.Info($"GetFanTable()");

            byte[] FanTable = await BiosWmiCmd_Get(131080, 47, inputData, inputData.Length, 128).ConfigureAwait(false);
            if (FanTable != null && FanTable.Length > 0)
            {
                FanList = FanTable;
            }
            return FanList;
        }

        /// <summary>
        /// Wraps the raw table in SwFanControlTable and passes null through unchanged.
        /// </summary>
        public async Task<PowerControl.Struct.SwFanControlTable> GetSwFanControlTable()
        {
            byte[] table = await GetFanTable().ConfigureAwait(false);
            return table == null ? null : new PowerControl.Struct.SwFanControlTable(table);
        }

        /// <summary>
        /// Blocks the caller until the reply is decoded. Bytes 0-3 each hold two fan types, low
        /// nibble first; of the eight entries the last is dropped, leaving seven. Bytes 8 and 9
        /// expand into 16 capability flags, least significant bit first. Example: byte 0 = 0x21
        /// gives types 1 then 2. A reply shorter than 10 bytes throws, and Wait surfaces that as
        /// AggregateException.
        /// </summary>
        public void GetFanType(out List<FanType> types, out List<bool> capabilities)
        {
            byte[] inputData = new byte[4];
            List<FanType> fanList = new List<FanType>();
            List<bool> capabilityList = new List<bool>();

            OMENEventSource.Log.Info($"GetFanType()");
            Task.Run(async () =>
            {
                var fanType = await BiosWmiCmd_Get(131080, 44, inputData, inputData.Length, 128).ConfigureAwait(false);
                if (fanType != null && fanType.Length > 0)
                {
                    for (var i = 0; i < 4; i++)
                    {
                        OMENEventSource.Log.Info($"byte[{i}] = 0x{fanType[i]:X}");

                        int byte0 = fanType[i] & 0xF;
                        fanList.Add((FanType)byte0);

                        int byte1 = (fanType[i] & 0xF0) >> 4;
                        fanList.Add((FanType)byte1);
                    }

                    // Removing the last entry discards the high nibble of byte 3.
                    fanList.RemoveAt(fanList.Count - 1);

                    capabilityList.Add((fanType[8] & 0x01) != 0);
                    capabilityList.Add((fanType[8] & 0x02) != 0);
                    capabilityList.Add((fanType[8] & 0x04) != 0);
                    capabilityList.Add((fanType[8] & 0x08) != 0);
                    capabilityList.Add((fanType[8] & 0x10) != 0);
                    capabilityList.Add((fanType[8] & 0x20) != 0);
                    capabilityList.Add((fanType[8] & 0x40) != 0);
                    capabilityList.Add((fanType[8] & 0x80) != 0);
                    capabilityList.Add((fanType[9] & 0x01) != 0);
                    capabilityList.Add((fanType[9] & 0x02) != 0);
                    capabilityList.Add((fanType[9] & 0x04) != 0);
                    capabilityList.Add((fanType[9] & 0x08) != 0);
                    capabilityList.Add((fanType[9] & 0x10) != 0);
                    capabilityList.Add((fanType[9] & 0x20) != 0);
                    capabilityList.Add((fanType[9] & 0x40) != 0);
                    capabilityList.Add((fanType[9] & 0x80) != 0);
                }
            }).Wait();

            types = fanList;
            capabilities = capabilityList;
        }

		/// <summary>
		/// Copies the first seven reply bytes as they are, zeros included, unlike GetFanLevel,
		/// which stops at the first zero. A non-null reply shorter than seven bytes throws.
		/// </summary>
		public async Task<List<int>> DtGetFanLevel()
        {
            byte[] inputData = new byte[4];
            List<int> fanList = new List<int>();
            byte[] fanLevels = await BiosWmiCmd_Get(131080, 45, inputData, inputData.Length, 128).ConfigureAwait(false);
            if (fanLevels != null && fanLevels.Length > 0)
            {
                for (var i = 0; i < 7; i++)
                {
                    fanList.Add(fanLevels[i]);
                }
            }

            return fanList;
        }

        /// <summary>
        /// Packs each level into a 128-byte payload with a truncating cast, so 300 becomes 44, and
        /// the driver header declares 128 input bytes. More than 128 levels throws
        /// IndexOutOfRangeException. The send runs on the pool and is not awaited, so the method
        /// returns before the firmware call finishes, and its result is dropped.
        /// </summary>
        public void DtSetFanLevel(List<int> fanList)
        {
            byte[] inputData = new byte[128];

            OMENEventSource.Log.Info($"DtSetFanLevel()");

            if (fanList != null && fanList.Count > 0)
            {
                for (var i = 0; i < fanList.Count; i++)
                {
                    OMENEventSource.Log.Info($"fan level = {fanList[i]}");
                    inputData[i] = (byte)fanList[i];
                }

                Task<int> task = Task.Run(async () =>
                {
                    return await BiosWmiCmd_Set(131080, 50, inputData).ConfigureAwait(false);
                });
            }
        }

        /// <summary>
        /// Blocks on task.Result while the read runs on the pool. Returns byte 0 of the 4-byte
        /// reply, or -1 when nothing came back or an exception was caught.
        /// </summary>
        public int DtGetTemperature()
        {
            byte[] inputData = new byte[4];
            int result = -1;

            var task = Task.Run(async () =>
            {
                try
                {
                    inputData[0] = 0x01;    // the first byte must be 1, or there would be error

                    byte[] results = await BiosWmiCmd_Get(131080, 35, inputData, inputData.Length, 4).ConfigureAwait(false);
                    if (results != null && results.Length > 0)
                    {
                        result = results[0];

                    }
                }
                catch (System.Exception ex)
                {
                    OMENEventSource.Log.Error($"DtGetTemperature(), error: {ex.Message}");
                }

                return result;
            });

            result = task.Result;
            return result;
        }

        private static System.Nullable<bool> _initAppIntelXTU;
        public static bool IsAppIntelXTUInitialized
        {
            get
            {
                if (!_initAppIntelXTU.HasValue)
                {
                    return false;
                }

                return _initAppIntelXTU.Value;
            }
        }
        public bool InitializeAppIntelXTU()
        {
            if (!_initAppIntelXTU.HasValue)
            {
                _initAppIntelXTU = false;
            }

            return _initAppIntelXTU.Value;
        }
        private static bool? _isAppIntelXTUServiceInitialized;
        /// <summary>
        /// ConfigureAwait(true) resumes on the caller's synchronization context before the flag is
        /// read and returned.
        /// </summary>
        public static async Task<bool> InitializeAppIntelXTUService()
        {
            await Task.Delay(1).ConfigureAwait(true);
            if (!_isAppIntelXTUServiceInitialized.HasValue)
            {
                _isAppIntelXTUServiceInitialized = false;
            }

            return _isAppIntelXTUServiceInitialized.Value;
        }

        /// <summary>
        /// Sends a 4-byte payload whose first byte is 1 for on and 0 for off, in the background and
        /// without awaiting. The result, or an exception message, goes only to the info log.
        /// </summary>
        public void SetIdleCommandOnOff(bool cmd)
        {
            byte[] wmiData = cmd? new byte[] { 0x01, 0x00, 0x00, 0x00 } : new byte[] { 0x00, 0x00, 0x00, 0x00 };
            Task.Run(async () =>
            {
                try
                {
                    var result = await BiosWmiCmd_Set(131080, 49, wmiData);
                    OMENEventSource.Log.Info($"SetIdleCommandOnOff WMI Command = [{result}] [{wmiData[0]}]");
                }
                catch (System.Exception ex)
                {
                    OMENEventSource.Log.Info($"SetIdleCommandOnOff WMI Command = [{ex.Message}]");
                }
            });
        }

        /// <summary>
        /// Blocks until the read finishes. Byte 2 of the 128-byte reply decides the result, with
        /// any non-zero value meaning CONNECTED; no reply or an exception leaves DISCONNECTED.
        /// </summary>
        public SupportOcControlResult GetIsSupportOcControl()
        {
            byte[] inputData = new byte[4];
            var isSupportOcControl = SupportOcControlResult.DISCONNECTED;
            Task.Run(async () =>
            {
                try
                {
                    byte[] result = await BiosWmiCmd_Get(131080, 53, inputData, inputData.Length, 128);
                    if (result != null && result.Length > 0)
                    {
                        isSupportOcControl = result[2] == 0 ? SupportOcControlResult.DISCONNECTED : SupportOcControlResult.CONNECTED;
                    }
                }
                catch (System.Exception ex)
                {
                    OMENEventSource.Log.Error($"GetIsSupportOcControl(), error: {ex.Message}");
                }
            }).Wait();

            return isSupportOcControl;
        }



        /// <summary>
        /// Tests bit 1 of the first reply byte. Example: 2 gives (2 &gt;&gt; 1) &amp; 1 = 1, so
        /// true; 5 gives 2 &amp; 1 = 0, so false. A null or empty reply gives false.
        /// </summary>
        public async Task<bool> BiosLightBarWmiCmd_GetPlatformSupport()
        {
            byte[] results = await BiosWmiCmd_Get(131080, 1, null, 0, 4).ConfigureAwait(false);
            return results != null && results.Length > 0 && ((results[0] >> 1) & 1) == 1;
        }
    }
}
