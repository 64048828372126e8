/*
 * Setting model for Hypno whose only change from the base class is turning on
 * DefaultByPictureModeSupport.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class HypnoSettingControlModel : AccessoryMonitorSettingControlModel
    {
        public override bool DefaultByPictureModeSupport => true;
        public HypnoSettingControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
        }
    }
}
