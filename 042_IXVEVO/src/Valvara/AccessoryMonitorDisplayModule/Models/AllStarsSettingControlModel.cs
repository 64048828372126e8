/*
 * Setting model for one product: it drops shadow-boost and edge-enhancement handling, decodes
 * adaptive sync by bit 0, and takes its default settings from the current picture mode.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models {
    public class AllStarsSettingControlModel : AccessoryMonitorSettingControlModel {
        public override bool SBandEdgeSupport => false;
        public override bool ASFSDetailVersion => true;
        public override bool DefaultByPictureModeSupport => true;
        public AllStarsSettingControlModel(DisplayProductEnum displayProduct) : base(displayProduct) {

        }
    }
}
