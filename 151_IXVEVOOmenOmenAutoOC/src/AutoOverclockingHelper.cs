/*
 * Shared definitions for the auto-overclocking code. These are enums for algorithm versions and
 * default profiles, and a constants class of paths, a service name, thresholds and numeric ids.
 * There is also DynamicAdjustObject with adjustable thresholds and intervals, the serializable
 * OcObject holding ratio, voltage offset and benchmark values, and a Json.NET converter that
 * writes byte arrays as lists of numbers.
 */
using IXVEVO.Omen.CommonData;
using IXVEVO.Omen.Core.Common.Utilities;
using Microsoft.Win32.TaskScheduler;
using System;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Security.Principal;
using System.Runtime.CompilerServices;
using System.Net.NetworkInformation;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device;
using System.Dynamic;
using System.Management;
using Newtonsoft.Json;

namespace IXVEVO.Omen.OmenAutoOC
{
    /// <summary>
    /// Order matters: Program.StartBackgroundThreads compares versions with &gt;, so V12 and both
    /// undervolting values rank above V11.
    /// </summary>
    public enum AlgorithmVersion
    {
        V10 = 0,
        V11 = 1,
        V12 = 2,
        UndervoltingV0 = 3,
        UndervoltingV1 = 4
    }

    public enum DefaultProfiles
    {
        Dragons = 0,
        Hurricane = 1
    }    

    internal class OmenAutoOcConsts :CommonConsts
    {
        /// <summary>
        /// Both paths sit under SystemSaveDir, inherited from CommonConsts, and are computed once
        /// when the type initializes.
        /// </summary>
        internal static readonly string TuningProfilePath = Path.Combine(SystemSaveDir, "TuningProfile.bin");
        internal static readonly string TuningProfileBakPath = Path.Combine(SystemSaveDir, "TuningProfile.bak");
        internal const string ServiceName = "XTU3SERVICE";
        internal const string ResultDir = "result-benchmark";
        internal const int MaxTempThreshold = 97;
        internal const int HashKey = 256;
        internal const uint CPUCoreVoltageOffset = 34;

        internal const uint CPUMaxFrequency = 5;
        /// <summary>
        /// Holds {34, 79}. CacheVoltage is declared below but is a const, so its value is already
        /// fixed here. A static readonly field in its place would still read 0 when this array is
        /// built.
        /// </summary>
        internal static readonly uint[] TurningPlanVoltage = { CPUCoreVoltageOffset, CacheVoltage };

        internal static readonly int[] Turning_plan_level_2 = { 512, 19712 };
        internal const uint CacheVoltage = 79;

        internal static readonly int[] Cpu_acrive_core_id = { 29, 30, 31, 32, 42, 43, 96, 97, 107, 108, 218, 219, 220, 221, 222, 223, 224, 225 };
        internal static readonly int[] Cpu_core_id = { 116, 117, 118, 119, 120, 121, 122, 123, 124, 125, 126, 127, 128, 129, 130, 131 };
        internal static readonly int[] Cpu_core_voltage_off = { 164, 165, 166, 167, 168, 169, 170, 171, 172, 173, 174, 175, 176, 177, 178, 179, 180, 181, 182, 183, 184, 185, 186, 187 };
        internal const uint eTdpWindow              = 48;
        internal const uint sTdpWindow              = 47;
        internal const uint CacheRatio              = 76;
        internal const uint ActiveCoreCount         = 4;
        internal const uint ProcessCoreRatio        = 0xD0000005;
        internal static readonly uint[] Cpu_core_freq = { 41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55 };
        internal const uint CPUCoreID               = 0x005A;
        internal const uint MaxCPUFreqID            = 0x0005;
        internal const uint CPUTempID               = 0xA1000001;
        internal const uint CoreVoltage             = 0xA5000004;
        internal const uint PackageTemp             = 0xA1000002;
        internal const uint FanySpeed               = 0xA4000001;
        internal static readonly uint[] Cpu_temp    = { 7, 8, 9, 10, 11, 12, 13, 14, 24, 25, 26, 27, 28, 29 };
        internal static readonly uint[] Cpu_voltage = { 65, 66, 67, 68, 69, 70, 71, 72, 73, 74, 75, 76, 77, 78 };

        internal const uint CPUCoresTempID          = 0x0007;
        internal const uint MemFreqID               = 0x0011;
        internal const uint ThermalThrottID         = 0x0003;
        internal static readonly uint[] Cpu_utilization = { 90, 91, 92, 93, 94, 95, 96, 97, 98, 99, 100, 101, 102, 103 };
        internal const uint CacheFreq               = 0x0014;
        internal const uint PowerLimiteThrottID     = 0x0016;
        internal const uint CurrentLimiteThrottID   = 0x0017;

        /// <summary>
        /// 28 consecutive ids, 17664 through 17691.
        /// </summary>
        internal static readonly uint[] Cpu_small_core_id = { 17664, 17665, 17666, 17667, 17668, 17669, 17670, 17671, 17672, 17673, 17674, 17675,
                                                              17676, 17677, 17678, 17679, 17680, 17681, 17682, 17683, 17684, 17685, 17686, 17687,
                                                              17688, 17689, 17690, 17691 };
        /// <summary>
        /// Static readonly rather than const, so these cannot be used as case labels.
        /// </summary>
        internal static readonly uint CPU_SMALL_CORE_ID_START = 4500;
        internal static readonly uint CPU_SMALL_CORE_ID_END = 4999;
        internal const uint CPUTotalTDPID           = 0x3e8;
        internal const uint CPUCoreTDPID            = 0x3e9;
        internal const uint MemoryUtlizationID      = 0x0002;
        internal const int CPU_VOLTAGE = 1;
        internal const int CACHE_VOLTAGE = 2;
    }
    /// <summary>
    /// Copies the class constants into public mutable fields. Changing an instance leaves the
    /// constants, and other instances, untouched.
    /// </summary>
    public class DynamicAdjustObject
    {
        public const int GPU_THRESHOLD_HIGH = 50;
        public const int GPU_THRESHOLD_LOW = 20;
        public const int Long_IntervalMs = 30 * 1000;
        public const int Short_IntervalMs = 1000;
        public const int ROUND_MAX = 5;
        public const int NOTCH = 1;

        public int GpuThresholdHigh;
        public int GpuThresholdLow;
        public int LongIntervalMs;
        public int ShortIntervalMs;
        public int NumOfRound;
        public int NumOfNotch;

        public DynamicAdjustObject()
        {
            GpuThresholdHigh = GPU_THRESHOLD_HIGH;        //%
            GpuThresholdLow = GPU_THRESHOLD_LOW;         //%
            LongIntervalMs = Long_IntervalMs; // 30 Sec
            ShortIntervalMs = Short_IntervalMs;  // 1 Sec
            NumOfRound = ROUND_MAX;
            NumOfNotch = NOTCH;
        }
    }

    /// <summary>
    /// Has only public decimal fields, all of which are 0 after the empty constructor.
    /// </summary>
    [Serializable]
    public class OcObject
    {
		public decimal CpuAcoresRatio;
        public decimal CacheCoreRatio;
        public decimal CoreVoltageOffset;
        public decimal BenchmarkScore;

        public OcObject()
        {
        }
    }
    /// <summary>
    /// Writes byte[] as a JSON array of numbers instead of Json.NET's default base64 string.
    /// Reading is not supported.
    /// </summary>
    public class ByteArrayConvertor : JsonConverter
    {
        private readonly string _separator;

        public override bool CanConvert(Type objectType)
        {  
            return objectType == typeof(byte[]);             
        }
        /// <summary>
        /// Because CanRead is false, Json.NET does not call ReadJson and reads byte[] in its usual
        /// way.
        /// </summary>
        public override bool CanRead => false;
        public override bool CanWrite => true;
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// The separator is inserted between numbers exactly as given, so ", " produces [1, 200].
        /// </summary>
        public ByteArrayConvertor(string separator = ",")
        {
            _separator = separator;
        }
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Each byte is written in decimal: {1, 200} with the default separator becomes
            // [1,200].
            var s = string.Join(_separator, ((byte[])value).Select(p => p.ToString()));
            s = "[" + s +"]";
            // Byte digits never contain quotes, so this can only change a separator that contains
            // one.
            s = s.Replace('"', ' ');
            // Raw output skips the writer's escaping, so the text must already be valid JSON.
            writer.WriteRawValue(s);
        }
    }
}
