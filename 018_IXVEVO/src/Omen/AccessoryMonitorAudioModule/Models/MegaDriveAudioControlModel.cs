/*
 * Monitor audio model that targets one fixed hardware ID, reads volume back from the device, turns
 * off profile support and asks for firmware update checks; everything else comes from the base.
 */
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Models
{
    public class MegaDriveAudioControlModel : AccessoryMonitorAudioControlModel
    {
        /// <summary>
        /// Built once per instance and returned on each TargetHWID read.
        /// </summary>
        private readonly HWID _hwid = new HWID() { VID = "03F0", PID = "03B8", InterfaceString = "mi_02&col04" };
        public override HWID TargetHWID => _hwid;

        public override bool VolumeCheckFromDevice => true;

        public override bool ProfileSupport => false;

        public override bool NeedCheckFWUpdateAvailable => true;

        public MegaDriveAudioControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
        }
    }
}
