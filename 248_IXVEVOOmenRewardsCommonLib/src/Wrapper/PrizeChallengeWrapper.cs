/*
 * Pairs one prize, wrapped from a VsPrize into a RewardsPrizeWrapper, with the challenge it
 * belongs to. Both properties can still be set after construction.
 */
using System;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using Versus;

namespace IXVEVO.Omen.RewardsCommonLib.Wrapper
{
    [Serializable]

    public class PrizeChallengeWrapper : IPrizeChallenge
    {
        public PrizeChallengeWrapper(VsPrize prize, RewardsChallengeWrapper challenge)
        {
            Prize = new RewardsPrizeWrapper(prize);
            Challenge = challenge;
        }

        public IRewardsPrize Prize { get; set; }
        public IRewardsChallenge Challenge { get; set; }
    }
}
