/*
 * Settable pairing of one prize with a challenge array; both are null until assigned.
 */
using IXVEVO.Omen.RewardsCommonLib.Interfaces;

namespace IXVEVO.Omen.RewardsCommonLib.Mocks
{
    public class RewardsPrizesWithChallengesMock : IRewardsPrizesWithChallenges
    {
        public IRewardsChallenge[] Challenges { get; set; }
        public IRewardsPrize Prize { get; set; }
    }
}
