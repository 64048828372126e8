/*
 * Five prize status values; New is zero, the default.
 */
namespace IXVEVO.Omen.RewardsCommonLib.Enums
{
    public enum RewardsPrizeStatus
    {
        New,
        InProgress,
        Pending,
        Won,
        Lost
    }
}
