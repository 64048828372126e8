using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Utilities;
using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// The event used when the Left Menu is opened
    /// </summary>    
    public class LeftMenuOpenedEvent : PubSubEvent
    {
    }
}
