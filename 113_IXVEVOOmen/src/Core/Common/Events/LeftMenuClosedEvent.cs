using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Utilities;
using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Notify that Left Menu is closed
    /// </summary>
    public class LeftMenuClosedEvent : PubSubEvent
    {
    }
}
