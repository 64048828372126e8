/*
 * Groups a challenge with its prize-challenge pairs and keeps a parallel Prizes array, filled once
 * in the constructor with each pair's Prize in the same order. A null prizeChallenges array throws
 * when its Length is read.
 */
using System;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;

namespace IXVEVO.Omen.RewardsCommonLib.Wrapper
{
    [Serializable]
    public class RewardsChallengesWithPrizesWrapper : IRewardsChallengesWithPrizes
    {
        public IRewardsChallenge Challenge { get; }
        public IRewardsPrize[] Prizes { get; }

        public IPrizeChallenge[] PrizeChallenges { get; }
        public RewardsChallengesWithPrizesWrapper(IRewardsChallenge challenge, IPrizeChallenge[] prizeChallenges)
        {
            Challenge = challenge;
            PrizeChallenges = prizeChallenges;

            Prizes = new IRewardsPrize[prizeChallenges.Length];
            for (int i = 0; i < prizeChallenges.Length; i++)
            {
                Prizes[i] = prizeChallenges[i].Prize;
            }
        }
    }
}
