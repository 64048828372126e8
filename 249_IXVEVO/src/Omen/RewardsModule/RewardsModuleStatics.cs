namespace IXVEVO.Omen.RewardsModule
{
    /// <summary>
    /// Provides various important statics to be consumed by the rewards module.
    /// </summary>
    public static class RewardsModuleStatics
    {
        /// <summary>
        /// The rewards tutorial keep track of your progress state departing.
        /// </summary>
        public static readonly string RewardsTutorial_KeepTrackOfYourProgress_Departing = "RewardsTutorial_KeepTrackOfYourProgress_Departing";

        /// <summary>
        /// The rewards tutorial keep track of your progress state showing.
        /// </summary>
        public static readonly string RewardsTutorial_KeepTrackOfYourProgress_Showing = "RewardsTutorial_KeepTrackOfYourProgress_Showing";

        /// <summary>
        /// The rewards tutorial reap the rewards state departing.
        /// </summary>
        public static readonly string RewardsTutorial_ReapTheRewards_Departing = "RewardsTutorial_ReapTheRewards_Departing";

        /// <summary>
        /// The rewards tutorial reap the rewards state showing.
        /// </summary>
        public static readonly string RewardsTutorial_ReapTheRewards_Showing = "RewardsTutorial_ReapTheRewards_Showing";
    }
}
