namespace IXVEVO.Omen.RewardsCommonLib.Interfaces
{
    /// <summary>
    /// A single prize together with the challenges that award it.
    /// </summary>
    public interface IRewardsPrizesWithChallenges
    {
        IRewardsChallenge[] Challenges { get; }
        
        IRewardsPrize Prize { get; }
    }
}
