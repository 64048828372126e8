namespace IXVEVO.Omen.RewardsCommonLib.Enums
{
    /// <summary>
    /// The type of rewards challenges
    /// </summary>
    public enum ChallengeType
    {
        Sweepstake,
        InGame,
        InstantWin
    }
}
