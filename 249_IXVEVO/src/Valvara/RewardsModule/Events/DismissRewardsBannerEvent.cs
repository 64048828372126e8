using Prism.Events;

namespace IXVEVO.Valvara.RewardsModule.Events
{
    /// <summary>
    /// Event to notify that the banner should be dismissed.
    /// </summary>
    public sealed class DismissRewardsBannerEvent : PubSubEvent
    {
    }
}
