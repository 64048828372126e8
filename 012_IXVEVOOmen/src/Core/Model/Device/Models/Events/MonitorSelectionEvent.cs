using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Core.Model.Device.Models.Events
{
    /// <summary>
    /// Published when the monitor selected for settings changes.
    /// </summary>
    public class MonitorSelectionEvent : OmenPubSubEventBase<MonitorSelectionEvent, MonitorSelectionInfo>
    {
    }
}
