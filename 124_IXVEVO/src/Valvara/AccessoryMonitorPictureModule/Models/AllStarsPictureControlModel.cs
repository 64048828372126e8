/*
 * Adds nothing to MewPictureControlModel; it only forwards the root name and product, so every
 * product mapped here behaves as the Mew model does.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using static IXVEVO.Omen.Core.Common.Monitor.MonitorVCPConfiguration;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Models
{
    public class AllStarsPictureControlModel : MewPictureControlModel
    {
        public AllStarsPictureControlModel(string rootName, DisplayProductEnum displayProduct) : base(rootName, displayProduct)
        {
        }
    }
}
