/*
 * Passes three optional support flags (intelligent overclocking, Reactor and Photon) on to a
 * RewardsConfig. Each handler changes nothing when the flag or the config is null, and otherwise
 * forwards the flag's value, false as well as true.
 */
using IXVEVO.Omen.RewardsCommonLib;
using System.Diagnostics.CodeAnalysis;
using IXVEVO.Omen.GamesCommonLib;

namespace IXVEVO.Omen.Background.RewardsBg.Utilities
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1204", Justification = "Utility Class")]
    public static class RewardsBgEnableEventsUtility
    {
        internal static void HandleEnableIntelligentOverclockingEvents(bool? isSupported, RewardsConfig rewardsConfig)
        {
            // Only a flag that has a value reaches the config, so a null report keeps whatever
            // setting the config already had.
            if (isSupported.HasValue)
            {
                rewardsConfig?.EnableIntelligentOverclockingEventsForRewards(isSupported.Value);
            }
        }

        internal static void HandleEnableReactorEvents(bool? isSupported, RewardsConfig rewardsConfig)
        {
            if (isSupported.HasValue)
            {
                rewardsConfig?.EnableReactorEventsForRewards(isSupported.Value);
            }
        }

        internal static void HandleEnablePhotonEvents(bool? isSupported, RewardsConfig rewardsConfig)
        {
            if (isSupported.HasValue)
            {
                rewardsConfig?.EnablePhotonEventsForRewards(isSupported.Value);
            }
        }
    }
}
