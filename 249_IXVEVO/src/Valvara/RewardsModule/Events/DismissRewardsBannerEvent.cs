using Prism.Events;

namespace IXVEVO.Omen.RewardsModule.Events
{
    /// <summary>
    /// Event to notify that the banner should be dismissed.
    /// </summary>
    public sealed class DismissRewardsBannerEvent : PubSubEvent
    {
    }
}
