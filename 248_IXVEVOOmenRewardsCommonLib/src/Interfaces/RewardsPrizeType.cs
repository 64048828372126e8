namespace IXVEVO.Omen.RewardsCommonLib.Interfaces
{
    /// <summary>
    /// The type of a rewards prize
    /// </summary>
    public enum RewardsPrizeType
    {
        Honor,
        VirtualCurrency,
        DigitalGood,
        PhysicalGood,
        SweepstakeTicket,
        Error
    }
}
