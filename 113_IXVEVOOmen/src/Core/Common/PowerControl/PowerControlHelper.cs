using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Core.Common.PowerControl
{
    /// <summary>
    /// Platform facts the power control algorithms share. Device answers are asked once through
    /// OmenHsaClient and kept.
    /// </summary>
    public static class PowerControlHelper
    {
        // Desktop default fan curves (temperature in degrees C, fan speed in percent).
        private static readonly List<int> DtDefaultTemperatureTable = new List<int> { 30, 40, 50, 60, 70, 80, 90 };
        private static readonly List<int> DtBalancedFanTable = new List<int> { 20, 25, 35, 45, 60, 80, 100 };
        private static readonly List<int> DtPerformanceFanTable = new List<int> { 30, 40, 50, 60, 75, 90, 100 };

        private static readonly OmenHsaClient _hsaClient = new OmenHsaClient();
        private static List<FanType> _fanTypeList;
        private static List<bool> _fanCapabilities;

        /// <summary>
        /// Platform name (a <see cref="Enum.Platform"/> member name) and SKU the settings were loaded for.
        /// </summary>
        public static string Platform { get; set; } = string.Empty;

        public static string Sku { get; set; } = string.Empty;

        public static bool IsIntelPlatform => HardwareInfo.CpuName.Contains("INTEL");

        public static bool IsAmdOcSupport => !IsIntelPlatform && _hsaClient.GetIsSupportOcControl() == SupportOcControlResult.CONNECTED;

        public static bool IsBiosPerformanceModeSupport => _hsaClient.GetThermalPolicyVersion() == ThermalPolicyVersion.V1;

        public static bool IsSwFanControlSupport => PowerContext.Settings?.SwFanControlCustomDefault != null;

        /// <summary>
        /// The GPU total graphics power / dynamic boost is enabled when the settings ask for it in performance mode.
        /// </summary>
        public static bool IsEnableTgpPpab => PowerContext.Settings != null && PowerContext.Settings.PpabOnInPerformanceMode;

        public static bool IsExtremeModeSupport => FanCapabilities.Count > 1 && FanCapabilities[1];

        public static bool IsExtremeModeUnlock => FanCapabilities.Count > 2 && FanCapabilities[2];

        public static decimal PL4DefaultValue { get; set; }

        public static List<FanType> FanTypeList
        {
            get
            {
                LoadFanTypes();
                return _fanTypeList;
            }
        }

        private static List<bool> FanCapabilities
        {
            get
            {
                LoadFanTypes();
                return _fanCapabilities;
            }
        }

        private static void LoadFanTypes()
        {
            if (_fanTypeList == null)
            {
                _hsaClient.GetFanType(out var types, out var capabilities);
                _fanCapabilities = capabilities ?? new List<bool>();
                _fanTypeList = types ?? new List<FanType>();
            }
        }

        public static void LoadDefaultDTBalancedTable(DtCustomFanCurve curve) => LoadDefaultDTTable(curve, DtBalancedFanTable);

        public static void LoadDefaultDTPerformanceTable(DtCustomFanCurve curve) => LoadDefaultDTTable(curve, DtPerformanceFanTable);

        private static void LoadDefaultDTTable(DtCustomFanCurve curve, List<int> fanTable)
        {
            curve.DtCustomTable = new DtSwFanControlCustom
            {
                TemperatureTable = DtDefaultTemperatureTable.ToList(),
                FanTable = fanTable.ToList(),
                UpperBound = Enumerable.Repeat(100, fanTable.Count).ToList(),
                LowerBound = Enumerable.Repeat(0, fanTable.Count).ToList(),
                Lamda_Increase = PowerContext.Settings?.Lamda_Increase ?? 0,
                Lamda_Decrease = PowerContext.Settings?.Lamda_Decrease ?? 0,
            };
        }

        /// <summary>
        /// NVIDIA max frame rate: 0 (off) or 5..1000 fps.
        /// </summary>
        public static bool IsValidNvidiaMaxFrameRate(int value) => value == 0 || (value >= 5 && value <= 1000);

        public static bool IsValidDisplayRefreshRate(int value) => value > 0 && value <= 1000;
    }
}
