namespace IXVEVO.Omen.Core.UI.Common
{
    /// <summary>
    /// Feature names published with feature-seen, module-change and feature-navigation events.
    /// </summary>
    public static class FeatureNames
    {
        public const string RewardsV3 = "RewardsV3";
        public const string LaunchView = "LaunchView";
    }
}
