using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.Common.PowerControl.Struct
{
    /// <summary>
    /// Power-control tuning of one platform/SKU, read from the PowerControl JSON tables.
    /// </summary>
    public class PlatformSettings
    {
        private const string ResourcePrefix = "IXVEVO.Omen.Core.Common.PowerControl.JSON.";

        public int Version { get; set; }

        [JsonIgnore]
        public string RawJson { get; set; }

        public int IntervalAlgoShort { get; set; }
        public int IntervalAlgoLong { get; set; }
        public int IntervalHeartbeat { get; set; }
        public int RecorderShort { get; set; }
        public int RecorderLong { get; set; }
        public decimal Increase { get; set; }
        public decimal Decrease { get; set; }
        public decimal PL1DeltaValue { get; set; }
        public decimal WorkingRatioPL1 { get; set; }
        public int PL1DefaultValue { get; set; }
        public int PL1DefaultValueI5 { get; set; }
        public int PL1DefaultValueI7 { get; set; }
        public int PL1DefaultValueI9 { get; set; }
        public int PL4_Threshold { get; set; }
        public int DtPL1UpperBound { get; set; }
        public int NbPL1UpperBound { get; set; }
        public int NbPL1UpperBoundDefault { get; set; }
        public int NbPL1UpperBoundPerformance { get; set; }
        public int NbPL1UpperBoundPerformanceWithOC { get; set; }
        public int NbPL1UpperBoundGaming { get; set; }
        public List<int> NbPL1LowerBound { get; set; }
        public int NbPL1LowerBoundMaxQ { get; set; }
        public int NbPL1LowerBoundL0 { get; set; }
        public int NbPL1LowerBoundL1 { get; set; }
        public int TppMinValue { get; set; }

        public int IrCycle { get; set; }
        public int IrSensorThreshold { get; set; }
        public List<int> IrSensorThresholdN18E { get; set; }
        public List<int> IrSensorThresholdN18P { get; set; }
        public List<int> IrOverheatThreshold { get; set; }
        public List<int> IrGpsThreshold { get; set; }
        public List<int> IrPl1Threshold { get; set; }
        public List<int> IrReleaseThreshold { get; set; }
        public int IrPl1Reduce { get; set; }
        public int IrOverheatPl1Reduce { get; set; }

        public int CpuOverheatThreshold { get; set; }
        public int GpuOverheatThreshold { get; set; }
        public int AmbientOverheatThreshold { get; set; }
        public int PchOverheatThreshold { get; set; }
        public int PchOverheatThreshold2 { get; set; }
        public int VrOverheatThreshold { get; set; }
        public int VrOverheatThreshold2 { get; set; }

        public int temperatureThrottlingIntel { get; set; }
        public int temperatureThrottlingAmdBalance { get; set; }
        public int temperatureThrottlingAmdPerformance { get; set; }
        public int temperatureThrottlingBalance { get; set; }
        public int temperatureThrottlingPerformance { get; set; }

        public bool PpabOnInPerformanceMode { get; set; }
        public bool PpabOffWhenIrOverheat { get; set; }

        public int UnleashedModeDefaultIccMax { get; set; }
        public int UnleashedModeMinIccMax { get; set; }
        public int UnleashedModeMaxIccMax { get; set; }
        public int UnleashedModeDefaultPL2 { get; set; }
        public int UnleashedModeMinPL2 { get; set; }
        public int UnleashedModeMaxPL2 { get; set; }
        public int UnleashedModeDefaultPL1 { get; set; }
        public int UnleashedModeMinPL1 { get; set; }
        public int UnleashedModeMaxPL1 { get; set; }
        public int UnleashedModeDefaultPL4 { get; set; }
        public int UnleashedModeMinPL4 { get; set; }
        public int UnleashedModeMaxPL4 { get; set; }
        public int UnleashedModeDefaultSurfaceTemp { get; set; }
        public int UnleashedModeMinSurfaceTemp { get; set; }
        public int UnleashedModeMaxSurfaceTemp { get; set; }
        public bool? UnleashedModeDefaultCtgp { get; set; }

        public bool AlwaysSupportPerformanceMode { get; set; }
        public bool TppDefualtMode { get; set; }
        public int TppMaxValue { get; set; }
        public int DtManualFanSliderLowerBound { get; set; }
        public int LightingBoardPid { get; set; }
        public int LightingBoardVid { get; set; }

        public int CleanCreekDuration { get; set; }
        public int CleanCreekCpuFanSpeed { get; set; }
        public int CleanCreekGpuFanSpeed { get; set; }
        public int CleanCreekCpuTemp { get; set; }
        public int CleanCreekGpuTemp { get; set; }
        public int CleanCreekIrTemp { get; set; }
        public int CleanCreekIdleTime { get; set; }

        public GpuSettings GpuSettings { get; set; } = new GpuSettings();

        /// <summary>
        /// Fan table and smoothing factors in use; copied from one of the SwFanControlCustom*
        /// tables when the mode changes.
        /// </summary>
        public FanTable FanTable { get; set; }
        public double Lamda_Increase { get; set; }
        public double Lamda_Decrease { get; set; }
        public SwFanControlCustom SwFanControlCustomDefault { get; set; }
        public SwFanControlCustom SwFanControlCustomPerformance { get; set; }
        public SwFanControlCustom SwFanControlCustomFanCurve { get; set; }

        /// <summary>
        /// Reads the embedded table "{platform}_{sku}.json" (or "{platform}.json" without a SKU).
        /// Returns null when this assembly holds no table for it.
        /// </summary>
        public static PlatformSettings Load(string platform, string sku, string displayName)
        {
            string postfix = string.IsNullOrEmpty(sku) ? (platform ?? string.Empty) : $"{platform}_{sku}";
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream($"{ResourcePrefix}{postfix}.json"))
            {
                if (stream == null)
                {
                    return null;
                }
                using (var reader = new StreamReader(stream))
                {
                    string json = reader.ReadToEnd();
                    var settings = JsonConvert.DeserializeObject<PlatformSettings>(json);
                    if (settings != null)
                    {
                        settings.RawJson = json;
                    }
                    return settings;
                }
            }
        }
    }

    public class GpuSettings
    {
        public int UsageThreshold { get; set; }
        public int DataCount { get; set; }
        public int UsageCount { get; set; }
        public int UsageGaming { get; set; }
        public int UsageVideo { get; set; }
    }

    /// <summary>
    /// Breakpoint tables of the laptop software fan control: temperatures and the fan speed used
    /// from each breakpoint on.
    /// </summary>
    public class FanTable
    {
        public List<int> Fan_Table_CPU_Temperature_List { get; set; } = new List<int>();
        public List<int> Fan_Table_CPU_Fan_Speed_List { get; set; } = new List<int>();
        public List<int> Fan_Table_GPU_Temperature_List { get; set; } = new List<int>();
        public List<int> Fan_Table_GPU_Fan_Speed_List { get; set; } = new List<int>();
        public List<int> Fan_Table_IR_Temperature_List { get; set; } = new List<int>();
        public List<int> Fan_Table_IR_Fan_Speed_List { get; set; } = new List<int>();
        public List<int> Fan_Table_CPU_Temperature_Low_List { get; set; } = new List<int>();
        public List<int> Fan_Table_GPU_Temperature_Low_List { get; set; } = new List<int>();
        public List<int> Fan_Table_IR_Temperature_Low_List { get; set; } = new List<int>();
        public List<int> Fan_Table_CPU_Fan_Speed_List_UI { get; set; } = new List<int>();
        public List<int> Fan_Table_GPU_Fan_Speed_List_UI { get; set; } = new List<int>();
        public List<int> Fan_Table_IR_Fan_Speed_List_UI { get; set; } = new List<int>();
    }

    /// <summary>
    /// Limits of the fan speed points the user may set on a laptop custom curve.
    /// </summary>
    public class FanTableBoundary
    {
        public List<int> CPU_Fan_Speed_Lower_Bound_List { get; set; } = new List<int>();
        public List<int> CPU_Fan_Speed_Upper_Bound_List { get; set; } = new List<int>();
        public List<int> GPU_Fan_Speed_Lower_Bound_List { get; set; } = new List<int>();
        public List<int> GPU_Fan_Speed_Upper_Bound_List { get; set; } = new List<int>();
        public List<int> IR_Fan_Speed_Lower_Bound_List { get; set; } = new List<int>();
        public List<int> IR_Fan_Speed_Upper_Bound_List { get; set; } = new List<int>();
    }

    public class SwFanControlCustom
    {
        public FanTable FanTable { get; set; }
        public FanTableBoundary Boundary { get; set; }
        public double Lamda_Increase { get; set; }
        public double Lamda_Decrease { get; set; }
    }
}
