/*
 * Overlay model for Hypno that names its own pipe string and reports that the game timer conflicts
 * with the FPS counter.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class HypnoOverlayControlModel : AccessoryMonitorOverlayControlModel
    {
        public override string DCMPipeStr => "IXVEVO.Omen.Background.HypnoBg";
        public override bool GameTimerConflictWithFPS => true;
        public HypnoOverlayControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {

        }
    }
}
