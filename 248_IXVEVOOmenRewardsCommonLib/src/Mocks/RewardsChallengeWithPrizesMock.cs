/*
 * Settable implementation of the challenge-with-prizes grouping; each property is null until
 * assigned.
 */
using IXVEVO.Omen.RewardsCommonLib.Interfaces;

namespace IXVEVO.Omen.RewardsCommonLib.Mocks
{
    public class RewardsChallengeWithPrizesMock : IRewardsChallengesWithPrizes
    {
        public IRewardsChallenge Challenge { get; set; }
        public IRewardsPrize[] Prizes { get; set; }
        public IPrizeChallenge[] PrizeChallenges { get; set; }
    }
}
