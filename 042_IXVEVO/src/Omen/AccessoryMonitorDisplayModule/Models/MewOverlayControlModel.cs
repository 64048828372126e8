/*
 * Overlay model for Mew that names its own pipe string and reports that the game timer conflicts
 * with the FPS counter.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class MewOverlayControlModel : AccessoryMonitorOverlayControlModel
    {
        public override string DCMPipeStr => "IXVEVO.Omen.Background.MewBg";
        public override bool GameTimerConflictWithFPS => true;
        public MewOverlayControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        { 
        }
    }
}
