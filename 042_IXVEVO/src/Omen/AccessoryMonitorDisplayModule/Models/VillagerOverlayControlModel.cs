/*
 * Overlay model for Villager that turns off dynamic crosshair and game timer support and keeps the
 * base class pipe string.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class VillagerOverlayControlModel: AccessoryMonitorOverlayControlModel
    {
        public override bool DynamicCrosshairSupport => false;
        public override bool GameTimerSupport => false;
        public VillagerOverlayControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
        }
    }
}
