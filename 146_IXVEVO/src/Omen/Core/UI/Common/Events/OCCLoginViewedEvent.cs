using Prism.Events;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Published when the sign-in view is shown; the Prime sign-in view model answers by starting the login.
    /// </summary>
    public class OCCLoginViewedEvent : PubSubEvent
    {
    }
}
