using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FanControl.Enums;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    /// <summary>
    /// Startup snapshot of performance control that the background sends to the interface.
    /// </summary>
    [Serializable]
    public struct PerformanceControlInitial
    {
        /// <summary>
        /// Whether performance control is available on this system. The property name is shared
        /// with every peer, so renaming it affects the other side too.
        /// </summary>
        public bool IsAvalalbe { get; set; }
        /// <summary>
        /// Modes the interface may offer. It can be null if the sender never sets it.
        /// </summary>
        public List<PerformanceModeOnUI> SupportModeList { get; set; }

        /// <summary>
        /// Performance mode
        /// </summary>
        public PerformanceMode CurrentMode { get; set; }
        /// <summary>
        /// The current thermal control mode
        /// </summary>
        public ThermalControl CurrentThermalMode { get; set; }
        /// <summary>
        /// The UI Themal type
        /// </summary>
        public ThermalModeOnUI ThermalModeUIType { get; set; }
        /// <summary>
        /// The Legacy fan mode
        /// </summary>
        public Model.DataStructure.Modules.FanControl.Enums.FanMode CurrentLegacyFanMode { get; set; }
        /// <summary>
        /// Indicates if extreme mode is unlock for this system
        /// </summary>
        public bool IsExtremeModeUnlock { get; set; }
    }
}
