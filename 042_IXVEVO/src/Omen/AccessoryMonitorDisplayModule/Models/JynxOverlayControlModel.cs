/*
 * Overlay model for Jynx that keeps every base class default except the pipe string it names.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class JynxOverlayControlModel : AccessoryMonitorOverlayControlModel
    {
        public override string DCMPipeStr => "IXVEVO.Omen.Background.JynxBg";
        public JynxOverlayControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
           
        }
    }
}
