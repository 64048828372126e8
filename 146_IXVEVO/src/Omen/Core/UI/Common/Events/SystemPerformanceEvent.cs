using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models.Homepage;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Asks the home page to refresh its system performance items; the performance page publishes
    /// it (with no payload) when auto-switching to Eco mode changes.
    /// </summary>
    public class SystemPerformanceEvent : OmenPubSubEventBase<SystemPerformanceEvent, ObservableCollection<SystemPerformanceMenuItem>> { }
}
