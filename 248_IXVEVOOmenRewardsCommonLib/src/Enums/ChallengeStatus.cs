/*
 * Three challenge status values; Available is zero, the default.
 */
namespace IXVEVO.Omen.RewardsCommonLib.Enums
{
    public enum ChallengeStatus
    {
        Available,
        Active,
        History
    }
}
