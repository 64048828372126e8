/*
 * Declares the pub/sub event that carries GearSwitchEventData from the pipe receiver to its
 * subscribers.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models
{
    public class AccessoryMonitorGearSwitchEvents : OmenPubSubEventBase<AccessoryMonitorGearSwitchEvents, GearSwitchEventData>
    { 
    }
}
