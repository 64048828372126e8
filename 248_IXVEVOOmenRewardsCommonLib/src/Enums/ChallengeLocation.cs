/*
 * Two challenge location values; Hero is zero, the default.
 */
namespace IXVEVO.Omen.RewardsCommonLib.Enums
{
    public enum ChallengeLocation
    {
        Hero,
        Regular
    }
}
