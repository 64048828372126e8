using Prism.Events;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Takes no payload; it signals that the user closed the cloud-game offline notification with OK.
    /// </summary>
    public class CloudGameOfflineNotificationOkButtonClickedEvent : PubSubEvent
    {
    }
}
