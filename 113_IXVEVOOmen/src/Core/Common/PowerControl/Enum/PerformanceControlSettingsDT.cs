using IXVEVO.Omen.Core.Model.DataStructure.Modules.FanControl.Enums;

namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Desktop performance-control settings (power mode and fan mode).
    /// </summary>
    public class PerformanceControlSettingsDT
    {
        public PerformanceMode Mode { get; set; }

        public FanMode FanMode { get; set; }
    }
}
