using Prism.Events;

namespace IXVEVO.Omen.Application.Background.App.Events
{
    /// <summary>
    /// Event that represents Popup Timer Elapsed
    /// </summary>
    public class BoostNotificationTimerElapsedEvent : PubSubEvent
    {
    }
}
