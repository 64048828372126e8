namespace IXVEVO.Omen.Core.UI.Common
{
    /// <summary>
    /// Names of the feature views and tabs that modules navigate to; each value is the view's
    /// registered (class) name, the same strings the shell's feature lists use.
    /// </summary>
    public static class FeatureView
    {
        public const string RewardsV3 = "RewardsV3";
        public const string AvailableRewards = "AvailableRewards";
        public const string AvailableChallenges = "AvailableChallenges";
        public const string InProgressRewards = "InProgressRewards";
        public const string CompletedRewards = "CompletedRewards";
        public const string RewardDetailControl = "RewardDetailControl";
        public const string RedemptionControl = "RedemptionControl";
        public const string RewardsErrorControl = "RewardsErrorControl";
    }
}
