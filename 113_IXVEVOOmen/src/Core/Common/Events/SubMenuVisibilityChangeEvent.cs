using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Utilities;
using Prism.Events;
using System.Windows;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Event will be sent to subscribed user controls if anything listens to SubMenuVisibilityChangeEvent
    /// Such as MainMenu control sends some thing to those controls who subscribe to submenuvisibilitychange event.
    /// </summary>
    public class SubMenuVisibilityChangeEvent : PubSubEvent<Visibility>
    {

    }

}
