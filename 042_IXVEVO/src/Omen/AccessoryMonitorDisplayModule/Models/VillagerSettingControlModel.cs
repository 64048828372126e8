/*
 * Setting model for Villager that turns SBandEdgeSupport off and DefaultByPictureModeSupport on,
 * leaving every other base class default as it is.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class VillagerSettingControlModel : AccessoryMonitorSettingControlModel
    {
        public override bool SBandEdgeSupport => false;
        public override bool DefaultByPictureModeSupport => true;

        public VillagerSettingControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {

        }
    }
}
