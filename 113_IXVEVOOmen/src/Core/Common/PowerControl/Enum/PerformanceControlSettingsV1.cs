using System;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;

namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Laptop performance-control settings of the V2 pages (PerformanceControlV2, custom fan
    /// curve, unleashed mode), as restored from the "PerformanceControl" profile storage.
    /// </summary>
    public class PerformanceControlSettingsV1
    {
        private PerformanceMode _mode;
        public PerformanceMode Mode
        {
            get => _mode;
            set { _mode = value; OnValueChanged(nameof(Mode), (int)value); }
        }

        private MaxFanMode _maxFan;
        public MaxFanMode MaxFan
        {
            get => _maxFan;
            set { _maxFan = value; OnValueChanged(nameof(MaxFan), (int)value); }
        }

        private ThermalControl _thermalControl;
        public ThermalControl ThermalControl
        {
            get => _thermalControl;
            set { _thermalControl = value; OnValueChanged(nameof(ThermalControl), (int)value); }
        }

        /// <summary>
        /// Manual fan speed.
        /// </summary>
        private int _fanSpeed;
        public int FanSpeed
        {
            get => _fanSpeed;
            set { _fanSpeed = value; OnValueChanged(nameof(FanSpeed), value); }
        }

        /// <summary>
        /// Custom fan curve; null when the platform has none.
        /// </summary>
        public CustomFanCurve CustomFanCurve { get; set; }

        private bool _performanceModeTppMode;
        public bool PerformanceModeTppMode
        {
            get => _performanceModeTppMode;
            set { _performanceModeTppMode = value; OnValueChanged(nameof(PerformanceModeTppMode), value ? 1 : 0); }
        }

        private int? _performanceModeTppOffset;
        public int? PerformanceModeTppOffset
        {
            get => _performanceModeTppOffset;
            set { _performanceModeTppOffset = value; if (value.HasValue) OnValueChanged(nameof(PerformanceModeTppOffset), value.Value); }
        }

        private int _performanceModeMinimumBatteryValue;
        public int PerformanceModeMinimumBatteryValue
        {
            get => _performanceModeMinimumBatteryValue;
            set { _performanceModeMinimumBatteryValue = value; OnValueChanged(nameof(PerformanceModeMinimumBatteryValue), value); }
        }

        private int _powerLimit1;
        public int PowerLimit1
        {
            get => _powerLimit1;
            set { _powerLimit1 = value; OnValueChanged(nameof(PowerLimit1), value); }
        }

        private int _powerLimit2;
        public int PowerLimit2
        {
            get => _powerLimit2;
            set { _powerLimit2 = value; OnValueChanged(nameof(PowerLimit2), value); }
        }

        private int _powerLimit4;
        public int PowerLimit4
        {
            get => _powerLimit4;
            set { _powerLimit4 = value; OnValueChanged(nameof(PowerLimit4), value); }
        }

        private int _iccMax;
        public int IccMax
        {
            get => _iccMax;
            set { _iccMax = value; OnValueChanged(nameof(IccMax), value); }
        }

        private int? _loadLine;
        public int? LoadLine
        {
            get => _loadLine;
            set { _loadLine = value; if (value.HasValue) OnValueChanged(nameof(LoadLine), value.Value); }
        }

        private int _surfaceTemp;
        public int SurfaceTemp
        {
            get => _surfaceTemp;
            set { _surfaceTemp = value; OnValueChanged(nameof(SurfaceTemp), value); }
        }

        private bool _ctgpMode;
        public bool CtgpMode
        {
            get => _ctgpMode;
            set { _ctgpMode = value; OnValueChanged(nameof(CtgpMode), value ? 1 : 0); }
        }

        private bool _dontShowUnleashedModeDisclaimerAgain;
        public bool DontShowUnleashedModeDisclaimerAgain
        {
            get => _dontShowUnleashedModeDisclaimerAgain;
            set { _dontShowUnleashedModeDisclaimerAgain = value; OnValueChanged(nameof(DontShowUnleashedModeDisclaimerAgain), value ? 1 : 0); }
        }

        private bool _isAutoCleanCreekDisabled;
        public bool IsAutoCleanCreekDisabled
        {
            get => _isAutoCleanCreekDisabled;
            set { _isAutoCleanCreekDisabled = value; OnValueChanged(nameof(IsAutoCleanCreekDisabled), value ? 1 : 0); }
        }

        /// <summary>
        /// Raised on every change with the setting's storage name and its value as a number
        /// (enums and bools as int), so the listener can save it under that name.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        private void OnValueChanged(string name, int value) => ValueChanged?.Invoke(this, new ValueChangedEventArgs(name, value));
    }
}
