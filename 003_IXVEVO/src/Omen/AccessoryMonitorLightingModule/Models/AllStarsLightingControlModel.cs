/*
 * Reuses all of MewLightingControlModel's behavior for the Crash products mapped here by the
 * helper, and reports no support for applying to all zones.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Models
{
    public class AllStarsLightingControlModel : MewLightingControlModel
    {
        public AllStarsLightingControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
        }

        public override bool ApplyAllZonesSupport => false;
    }
}
