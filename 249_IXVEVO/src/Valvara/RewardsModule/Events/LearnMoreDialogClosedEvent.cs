using Prism.Events;

namespace IXVEVO.Omen.RewardsModule.Events
{
    /// <summary>
    /// Represents the event fired when the "learn more" dialog has closed.
    /// </summary>
    public sealed class LearnMoreDialogClosedEvent : PubSubEvent<bool> { }
}
