/*
 * Groups one challenge with an array of prizes and an array of prize-challenge pairs.
 */
namespace IXVEVO.Omen.RewardsCommonLib.Interfaces
{
    public interface IRewardsChallengesWithPrizes
    {
        IRewardsChallenge Challenge { get; }
        
        IRewardsPrize[] Prizes { get; }
        
        IPrizeChallenge[] PrizeChallenges { get; }
    }
}
