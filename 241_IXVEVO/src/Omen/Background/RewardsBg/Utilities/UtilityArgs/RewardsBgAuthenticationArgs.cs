using IXVEVO.Omen.Background.RewardsBg.ChallengeRuleBook;
using IXVEVO.Omen.RewardsCommonLib;

namespace IXVEVO.Omen.Background.RewardsBg.Utilities.UtilityArgs
{
    /// <summary>
    /// Arguments used for Rewards Background to authenticat between Rewards SDK and Rewards back-end service
    /// </summary>
    public class RewardsBgAuthenticationArgs
    {
        /// <summary>
        /// The geographic location open interface
        /// </summary>
        public RewardsGeolocationUtil rewardsGeolocationUtil;
        /// <summary>
        /// The prepared challenge rules from Rewards backend server
        /// </summary>
        public RewardsChallengesRuleBook rewardsChallengesRuleBook;

        /// <summary>
        /// Constructor to initilize the attributes
        /// </summary>
        /// <param name="rewardsGeolocationUtil"></param>
        /// <param name="rewardsChallengesRuleBook"></param>
        public RewardsBgAuthenticationArgs(RewardsGeolocationUtil rewardsGeolocationUtil, RewardsChallengesRuleBook rewardsChallengesRuleBook)
        {
            // Both fields stay publicly writable after construction, so holders may swap them
            // later.
            this.rewardsGeolocationUtil = rewardsGeolocationUtil;
            this.rewardsChallengesRuleBook = rewardsChallengesRuleBook;
        }
    }
}
