/*
 * Defines an empty event class that takes all its behavior from OmenPubSubEventBase, with itself
 * and AccessoryMonitorLightingInfo as the base's two type arguments.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using PubSubEventBase = IXVEVO.Omen.Core.Common.Events.OmenPubSubEventBase<IXVEVO.Omen.AccessoryMonitorLightingModule.Models.AccessoryMonitorLightingEvents, IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.AccessoryMonitorLightingInfo>;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Models
{
    using IXVEVO.Omen.Core.Common.Events;

    public class AccessoryMonitorLightingEvents : PubSubEventBase
    {
    }
}
