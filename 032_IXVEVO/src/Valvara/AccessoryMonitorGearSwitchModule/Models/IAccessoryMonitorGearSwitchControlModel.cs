/*
 * Extends the base accessory monitor model with a call that queries gear switch data.
 */
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models
{
    public interface IAccessoryMonitorGearSwitchControlModel : IAccessoryMonitorBaseModel
    {
        void QueryGearSwitchDataInfo();
    }
}
