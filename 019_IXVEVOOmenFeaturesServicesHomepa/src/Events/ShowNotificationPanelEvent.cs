using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Events
{
    /// <summary>
    /// Show notification panel event
    /// </summary>
    public class ShowNotificationPanelEvent : PubSubEvent
    {
    }
}
