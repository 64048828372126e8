/*
 * Overlay model for MegaDrive that names its own pipe string, turns off profile support, and turns
 * on manual reset to default and the firmware update availability check.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class MegaDriveOverlayControlModel : AccessoryMonitorOverlayControlModel
    {
        public override string DCMPipeStr => "IXVEVO.Omen.Background.MegaDriveBg";
        public override bool ManuallyResetDefault => true;
        public override bool ProfileSupport => false;
        public override bool NeedCheckFWUpdateAvailable => true;
        public MegaDriveOverlayControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
        }
    }
}
