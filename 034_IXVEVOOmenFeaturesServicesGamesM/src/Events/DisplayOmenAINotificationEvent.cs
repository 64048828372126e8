using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Games.Module.Events
{
    /// <summary>
    /// Notification event to display OmenAI notification
    /// </summary>
    /// <remarks>
    /// No need to pass the OmenAI status here. Status should be retrieved in the notification handler.
    /// </remarks>
    public class DisplayOmenAINotificationEvent : PubSubEvent
    {
    }
}
