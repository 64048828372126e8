using System.Windows.Controls;
using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Occurs when the network changes between being available and unavailable.
    /// </summary>
    public class NetworkStatusChangedEvent : PubSubEvent
    {
    }
}
