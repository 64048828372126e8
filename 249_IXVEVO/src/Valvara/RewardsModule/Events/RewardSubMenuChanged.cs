using Prism.Events;

namespace IXVEVO.Omen.RewardsModule.Events
{
    /// <summary>
    /// Represents the event fired to communicate to the dashboard that the Rewards sub-menu has changed.
    /// </summary>
    public sealed class RewardSubMenuChanged : PubSubEvent<string> { }
}
