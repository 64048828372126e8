using System.Windows.Controls;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Utilities;
using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// The event used when a notification is removed
    /// </summary>    
    public class NotificationRemovedEvent : PubSubEvent<string>
    {
    }
}
