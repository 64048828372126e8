using IXVEVO.Valvara.RewardsModule.Models;
using Prism.Events;

namespace IXVEVO.Valvara.RewardsModule.Events
{
    /// <summary>
    /// Represents the event fired when a prize has been marked as viewed.
    /// </summary>
    public sealed class RewardViewed : PubSubEvent<ChallengeItem> { }
}
