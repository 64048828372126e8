/*
 * Setting model for Jynx whose only change from the base class is turning on
 * DefaultByPictureModeSupport.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class JynxSettingControlModel : AccessoryMonitorSettingControlModel
    {
        public override bool DefaultByPictureModeSupport => true;
        public JynxSettingControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
        }
    }
}
