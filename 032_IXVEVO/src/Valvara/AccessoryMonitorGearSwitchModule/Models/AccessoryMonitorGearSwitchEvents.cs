using IXVEVO.Valvara.Core.Common.Events;

namespace IXVEVO.Valvara.AccessoryMonitorGearSwitchModule.Models
{
    /// <summary>
    /// A pub-sub channel that carries pipe messages from the model to view models.
    /// </summary>
    public class AccessoryMonitorGearSwitchEvents : ValvaraPubSubEventBase<AccessoryMonitorGearSwitchEvents, GearSwitchEventData>
    { 
    }
}
