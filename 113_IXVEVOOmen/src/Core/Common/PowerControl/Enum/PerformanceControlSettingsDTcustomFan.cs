using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;

namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Desktop custom-fan settings: thermal control mode and the settings of each fan.
    /// </summary>
    public class PerformanceControlSettingsDTcustomFan
    {
        public ThermalControl ThermalControl { get; set; }

        public List<FanSettingsDT> FanList { get; set; } = new List<FanSettingsDT>();
    }
}
