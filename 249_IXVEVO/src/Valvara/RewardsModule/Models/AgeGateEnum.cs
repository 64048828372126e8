namespace IXVEVO.Omen.RewardsModule.Models
{
    /// <summary>
    /// Used to keep  track of which age-gate option the user has selected during On-Boarding
    /// </summary>
    public enum AgeGateEnum
    {
        /// <summary>
        /// Listed youngest first; ZeroToSix is 0, so it is also the default value.
        /// </summary>
        ZeroToSix,
        SevenToTwelve,
        ThirteenToEighteen,
        NineteenToTwentyFour,
        TwentyFiveToThirty,
        OverThirtyOne
    }
}
