using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.TyphonLightingModule.ViewModels
{
    /// <summary>
    /// Chassis Lighting Zone UI information
    /// </summary>
    public class ChassisLightingInfoValue
    {
        /// <summary>
        /// Zone button information.
        /// </summary>
        public LightingMenuItem ZoneButtonMenuItem { get; set; }
        /// <summary>
        /// Zone information.
        /// </summary>
        public LightingZoneMenuItem ZoneLightingMenuItem { get; set; }
        /// <summary>
        /// Zone Label information.
        /// </summary>
        public LightingMenuItem ZoneLabelMenuItem { get; set; }

        /// <summary>
        /// Percentage zone information.
        /// </summary>
        public LightingMenuItem ZonePercentageLabelMenuItem { get; set; }
        /// <summary>
        /// ZIndex information.
        /// </summary>
        public int ZIndex { get; set; }
    }
}
