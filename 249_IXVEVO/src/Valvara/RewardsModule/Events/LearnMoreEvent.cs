using Prism.Events;

namespace IXVEVO.Omen.RewardsModule.Events
{
    /// <summary>
    /// Represents the event fired when the "learn more" section is expanded or collapsed.
    /// </summary>
    public sealed class LearnMoreEvent : PubSubEvent<bool> { }
}
