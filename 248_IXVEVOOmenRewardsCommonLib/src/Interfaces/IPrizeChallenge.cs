/*
 * Pairs one rewards prize with one rewards challenge, read-only.
 */
namespace IXVEVO.Omen.RewardsCommonLib.Interfaces
{
    public interface IPrizeChallenge
    {
        IRewardsPrize Prize { get; }

        IRewardsChallenge Challenge { get; }
    }
}
