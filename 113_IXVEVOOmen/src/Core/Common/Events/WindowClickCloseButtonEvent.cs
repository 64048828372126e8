using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Utilities;
using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Sent when application window's close buttons are manually clicked.
    /// </summary>
    public class WindowClickCloseButtonEvent : PubSubEvent
    {
    }
}
