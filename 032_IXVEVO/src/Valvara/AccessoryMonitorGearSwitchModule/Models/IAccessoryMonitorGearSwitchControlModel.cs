using IXVEVO.Valvara.Core.UI.Common.Models;

namespace IXVEVO.Valvara.AccessoryMonitorGearSwitchModule.Models
{
    /// <summary>
    /// Adds a gear-switch data query to the base accessory monitor model.
    /// </summary>
    public interface IAccessoryMonitorGearSwitchControlModel : IAccessoryMonitorBaseModel
    {
        void QueryGearSwitchDataInfo();
    }
}
