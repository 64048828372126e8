using IXVEVO.Omen.Core.Common.PowerControl.Struct;

namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Laptop performance-control settings of the V2 pages (PerformanceControlV2, custom fan
    /// curve, unleashed mode), as restored from the "PerformanceControl" profile storage.
    /// </summary>
    public class PerformanceControlSettingsV1
    {
        public PerformanceMode Mode { get; set; }

        public MaxFanMode MaxFan { get; set; }

        public ThermalControl ThermalControl { get; set; }

        /// <summary>
        /// Manual fan speed.
        /// </summary>
        public int FanSpeed { get; set; }

        /// <summary>
        /// Custom fan curve; null when the platform has none.
        /// </summary>
        public CustomFanCurve CustomFanCurve { get; set; }

        public bool PerformanceModeTppMode { get; set; }

        public int? PerformanceModeTppOffset { get; set; }

        public int PerformanceModeMinimumBatteryValue { get; set; }

        public int PowerLimit1 { get; set; }

        public int PowerLimit2 { get; set; }

        public int PowerLimit4 { get; set; }

        public int IccMax { get; set; }

        public int? LoadLine { get; set; }

        public int SurfaceTemp { get; set; }

        public bool CtgpMode { get; set; }

        public bool DontShowUnleashedModeDisclaimerAgain { get; set; }

        public bool IsAutoCleanCreekDisabled { get; set; }
    }
}
