using System.Collections.Generic;
using IXVEVO.Omen.RewardsCommonLib;
using Xunit;

namespace IXVEVO.Tests.RewardsCommonLib
{
    public class RewardsConfigTests
    {
        [Fact]
        public void SupportedEvents_KeepGivenGamesAndFeatures_AndDropDisabledOnes()
        {
            var config = new RewardsConfig(isOmen: false, isPavilionGaming: true);
            config.CurrentlySupportedGameList.Add("Play Game A");
            config.SetOptionalFeatureSupport("Optional X", true);
            config.SetOptionalFeatureSupport("Optional Y", true);
            config.SetOptionalFeatureSupport("Optional Y", false);
            config.SetDisabledEvents(new Dictionary<string, string>
            {
                { RewardsSupportedEvents.ClaimPrizeEvent, RewardsConstants.REWARDS_VERSION },
                { RewardsSupportedEvents.ImageGalleyLikeEvent, "other version" }
            });

            var events = config.CurrentlySupportedEvents;

            Assert.Equal("Play Game A", events[0]);
            Assert.Contains("Optional X", events);
            Assert.DoesNotContain("Optional Y", events);
            Assert.Contains(RewardsSupportedEvents.PavilionGamingChallengeJoinedEvent, events);
            Assert.DoesNotContain(RewardsSupportedEvents.GameStreamForPcTimedEvent, events);
            Assert.DoesNotContain(RewardsSupportedEvents.ClaimPrizeEvent, events);
            Assert.Contains(RewardsSupportedEvents.ImageGalleyLikeEvent, events);
        }

        [Fact]
        public void AccessoryEvents_SwitchedOffOrDisabled_AreNoLongerSupported()
        {
            var switchedOff = new RewardsConfig(isOmen: true, isPavilionGaming: false);
            switchedOff.EnablePhotonEventsForRewards(false);
            Assert.DoesNotContain(RewardsSupportedEvents.OmenPhotonUseTimedEvent, switchedOff.DeviceSupportedEvents);

            var disabled = new RewardsConfig(isOmen: true, isPavilionGaming: false);
            disabled.EnableReactorEventsForRewards(true);
            disabled.SetDisabledEvents(new Dictionary<string, string>
            {
                { RewardsSupportedEvents.OmenReactorUseTimedEvent, RewardsConstants.REWARDS_VERSION }
            });
            Assert.DoesNotContain(RewardsSupportedEvents.OmenReactorUseTimedEvent, disabled.CurrentlySupportedEvents);
        }
    }
}
