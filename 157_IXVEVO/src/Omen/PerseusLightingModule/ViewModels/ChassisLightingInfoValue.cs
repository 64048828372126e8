/*
 * Pairs a zone's menu button item with its lighting-zone menu item in one holder.
 */
namespace IXVEVO.Omen.PerseusLightingModule.ViewModels
{
    using IXVEVO.Omen.Core.UI.Common.Models;

    public class ChassisLightingInfoValue
    {
        public LightingMenuItem ZoneButtonMenuItem { get; set; }
        public LightingZoneMenuItem ZoneLightingMenuItem { get; set; }
    }
}
