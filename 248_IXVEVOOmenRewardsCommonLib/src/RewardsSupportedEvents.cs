/*
 * Display names of the rewards events. RewardsConfig uses them as the entries of its
 * supported-event sets and matches them by exact string against the disabled-event keys from the
 * config.
 */
namespace IXVEVO.Omen.RewardsCommonLib
{
    public static class RewardsSupportedEvents
    {
        public static readonly string AdjustMindframeCoolingOptionsEvent = "Mindframe Adjust Cooling Option";
        /// <summary>
        /// Unlike the other names, this one is not a readable phrase. It is in the standard set, so
        /// it is listed on every device unless disabled.
        /// </summary>
        public static readonly string ClaimPrizeEvent = "CLAIM:PRIZE";
        public static readonly string ConnectTwoDifferentOmenAccessoriesEvent = "Connect 2 different OMEN accessories to your PC at the same time";
        public static readonly string GameLauncherLaunchGameEvent = "Launch Game From GameLauncher";
        /// <summary>
        /// This field and the other three GameStream fields, the two mobile command-center fields
        /// and NetworkBoosterAssignPriortizationEvent are listed only when _isOmen is true.
        /// </summary>
        public static readonly string GameStreamForAndroidTimedEvent = "Use GameStream For Android";
        public static readonly string GameStreamForIosTimedEvent = "Use GameStream For iOS";
        public static readonly string GameStreamForPcTimedEvent = "Use GameStream For PC";
        public static readonly string GameStreamRunDiagnosticsEvent = "Run GameStream Diagnostics Test";
        public static readonly string ImageGalleyDownloadEvent = "Download image From ImageGallery";
        public static readonly string ImageGalleyLikeEvent = "Image like From ImageGallery";
        public static readonly string ImageGalleySetAsBackgroundEvent = "Set as background From ImageGallery";
        public static readonly string NetworkBoosterAssignPriortizationEvent = "Network Booster Assign Prioritization";
        public static readonly string OmenCommandCenterLaunchedEvent = "Launch OMEN Command Center";
        public static readonly string OmenCommandCenterMacroAssignedEvent = "OMEN Command Center Macro Assigned";
        public static readonly string OmenCommandCenterMacroCreatedEvent = "OMEN Command Center Macro Created";
        public static readonly string OmenCommandCenterOnAndroidMobileEvent = "Use OMEN Command Center on Android Mobile";
        public static readonly string OmenCommandCenterOnIosMobileEvent = "Use OMEN Command Center on iOS Mobile";
        public static readonly string OmenCommandCenterUseTimedEvent = "Use OMEN Command Center";
        /// <summary>
        /// This field and the next start in the standard set, and EnablePhotonEventsForRewards and
        /// EnableReactorEventsForRewards switch them off and on.
        /// </summary>
        public static readonly string OmenPhotonUseTimedEvent = "Use Omen Photon";
        public static readonly string OmenReactorUseTimedEvent = "Use Omen Reactor";
        /// <summary>
        /// Not in any fixed set; listed only after
        /// EnableIntelligentOverclockingEventsForRewards(true) is called.
        /// </summary>
        public static readonly string OverclockingIntelligentActivateEvent = "Activate Intelligent Overclocking";
        /// <summary>
        /// Listed only when _isPavilionGaming is true.
        /// </summary>
        public static readonly string PavilionGamingChallengeJoinedEvent = "Join a challenge on a Pavilion Gaming Unit";
    }
}
