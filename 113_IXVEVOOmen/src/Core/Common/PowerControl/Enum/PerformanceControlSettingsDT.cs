using System;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FanControl.Enums;

namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Desktop performance-control settings (power mode and fan mode).
    /// </summary>
    public class PerformanceControlSettingsDT
    {
        private PerformanceMode _mode;
        public PerformanceMode Mode
        {
            get => _mode;
            set { _mode = value; OnValueChanged(nameof(Mode), (int)value); }
        }

        private FanMode _fanMode;
        public FanMode FanMode
        {
            get => _fanMode;
            set { _fanMode = value; OnValueChanged(nameof(FanMode), (int)value); }
        }

        /// <summary>
        /// Raised on every change with the setting's storage name and its value as a number
        /// (enums and bools as int), so the listener can save it under that name.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        private void OnValueChanged(string name, int value) => ValueChanged?.Invoke(this, new ValueChangedEventArgs(name, value));
    }
}
