/*
 * Overlay model for one product: it picks its background pipe name by looking the product up in a
 * per-product table, and it reports that the game timer conflicts with the FPS counter.
 */
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class AllStarsOverlayControlModel : AccessoryMonitorOverlayControlModel
    {
        public override string DCMPipeStr => CommonStr.AllStarsBackgroundPipeStr[_displayProduct];
        public override bool GameTimerConflictWithFPS => true;
        public AllStarsOverlayControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {

        }
    }
}
