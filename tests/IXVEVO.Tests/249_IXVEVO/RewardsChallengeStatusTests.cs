using System;
using IXVEVO.Omen.RewardsCommonLib.Enums;
using IXVEVO.Omen.RewardsCommonLib.Mocks;
using IXVEVO.Omen.RewardsModule.Utilities;
using Xunit;

namespace IXVEVO.Tests.RewardsModule
{
    public class RewardsChallengeStatusTests
    {
        [Fact]
        public void PrizeStateDecidesFirst_ThenExpiryAndProgress()
        {
            Assert.Equal(RewardsPrizeStatus.New, RewardsUtility.GetChallengeStatus(null));
            Assert.Equal(RewardsPrizeStatus.Won, RewardsUtility.GetChallengeStatus(new RewardsChallengeMock { State = "WON", IsExpired = true }));
            Assert.Equal(RewardsPrizeStatus.Lost, RewardsUtility.GetChallengeStatus(new RewardsChallengeMock { State = "lost" }));
            Assert.Equal(RewardsPrizeStatus.InProgress, RewardsUtility.GetChallengeStatus(new RewardsChallengeMock { State = "running", IsExpired = true }));
            Assert.Equal(RewardsPrizeStatus.Lost, RewardsUtility.GetChallengeStatus(new RewardsChallengeMock { State = "unknown", IsExpired = true }));
            Assert.Equal(RewardsPrizeStatus.New, RewardsUtility.GetChallengeStatus(new RewardsChallengeMock(false, TimeSpan.Zero, "", "", "", null, "")));
            Assert.Equal(RewardsPrizeStatus.InProgress, RewardsUtility.GetChallengeStatus(new RewardsChallengeMock(false, TimeSpan.Zero, "", "", "", null, "2/5")));
        }
    }
}
