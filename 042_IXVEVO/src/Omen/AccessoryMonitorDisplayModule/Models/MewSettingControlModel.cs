/*
 * Setting model for Mew that sets the frame rate threshold to 75 and turns on
 * DefaultByPictureModeSupport.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class MewSettingControlModel : AccessoryMonitorSettingControlModel
    {
        public override int FrameRateThreshold => 75;
        public override bool DefaultByPictureModeSupport =>true;
        public MewSettingControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
        }
    }
}
