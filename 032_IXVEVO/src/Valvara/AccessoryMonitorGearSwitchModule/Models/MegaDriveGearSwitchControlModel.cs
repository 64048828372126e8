/*
 * A control model variant that turns off profile support, turns on the firmware update check, and
 * hands the product to the base class.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models
{
    public class MegaDriveGearSwitchControlModel : AccessoryMonitorGearSwitchControlModel
    {
        public override bool ProfileSupport => false;

        public override bool NeedCheckFWUpdateAvailable => true;

        public MegaDriveGearSwitchControlModel( DisplayProductEnum displayProduct ) : base(displayProduct)
        {
        }
    }
}
