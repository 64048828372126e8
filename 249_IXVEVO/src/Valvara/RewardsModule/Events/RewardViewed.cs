using IXVEVO.Omen.RewardsModule.Models;
using Prism.Events;

namespace IXVEVO.Omen.RewardsModule.Events
{
    /// <summary>
    /// Represents the event fired when a prize has been marked as viewed.
    /// </summary>
    public sealed class RewardViewed : PubSubEvent<ChallengeItem> { }
}
