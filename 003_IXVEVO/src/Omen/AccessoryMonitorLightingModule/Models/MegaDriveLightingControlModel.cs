/*
 * Reuses the Mew per-zone lighting behavior but turns off all-zones and profile support and asks
 * for a firmware update check.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Models
{
    public class MegaDriveLightingControlModel : MewLightingControlModel
    {
        public override bool ApplyAllZonesSupport => false;

        public override bool ProfileSupport => false;
        public override bool NeedCheckFWUpdateAvailable => true;

        public MegaDriveLightingControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {

        }
    }
}
