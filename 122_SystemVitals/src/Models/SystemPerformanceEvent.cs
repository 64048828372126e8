using IXVEVO.Omen.Core.Common.Events;
using System.Collections.ObjectModel;

namespace SystemVitals.Models
{
    /// <summary>
    /// Pub/sub event whose payload is a collection of MenuItem entries.
    /// </summary>
    sealed class SystemPerformanceEvent : OmenPubSubEventBase<SystemPerformanceEvent, ObservableCollection<MenuItem>>
    {
    }
}
