using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Analytics;
using Ixvevo.Omen.SDKs.CylaNex.AnalyticsBuilder.Interfaces;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace IXVEVO.Omen.OmenCommandCenter
{
    [ExcludeFromCodeCoverage]
    public class OmenCommandCenterAnalytics : ModuleAnalyticsBase
    {
        public const string PROFILE_FEATURE_NAME = "Profiles";
        public const string REWARDS_MODULE = "Rewards";
        public const string HOME_MODULE_V_2_NAME_VIEW = "/HomePage";
        public const string STEP_LABEL = "NA";


        /// <summary>
        /// The action is sent as the numeric enum value, for example SuggestionsOnly is sent as
        /// "2".
        /// </summary>
        public static Task SendPrivacyConfigChangedAnalytics(PrivacyPreferenceAction privacyPreferenceAction)
        {
            return GetOrCreateBuilder(EventCategoryNames.Onboarding.ToString(),
                ((int)privacyPreferenceAction).ToString(),
                EventLabelNames.StandalonePrivacy.ToString()).SendAsync();
        }

        /// <summary>
        /// Sends under the WindowsButton category with label "NA", tagging the module name,
        /// "/Shell" by default, as a custom dimension.
        /// </summary>
        public static Task TrackHomeClicked(EventActionNames action, string moduleName = "/Shell")
        {
            return SetModuleCustomDimension(GetOrCreateBuilder(EventCategoryNames.WindowsButton.ToString(), action.ToString(), STEP_LABEL),
                moduleName).SendAsync();
        }

        public static Task TrackSiginModalInitiated(EventActionNames action)
        {
            return GetOrCreateBuilder(SharedAnalyticsConstants.Account, action.ToString(), STEP_LABEL).SendAsync();
        }

        /// <summary>
        /// Explicit numbers are the values reported to analytics; keep them unchanged when adding
        /// members.
        /// </summary>
        public enum EventCategoryNames
        {
            /// <summary>
            /// Windows button
            /// </summary>
            WindowsButton = 0,

            /// <summary>
            /// Account
            /// </summary>
            Account = 10,

            /// <summary>
            /// Onboarding
            /// </summary>
            Onboarding = 27,
        }

        /// <summary>
        /// Implicit numbering from 0 is sent as the action value, so reordering or inserting
        /// members changes reported data.
        /// </summary>
        public enum PrivacyPreferenceAction
        {
            /// <summary>
            /// user declines all privacy settings
            /// </summary>
            NoToAll = 0,

            /// <summary>
            /// user allows advertising only privacy setting
            /// </summary>
            AdvertisingOnly,

            /// <summary>
            /// user allows suggestions only privacy setting
            /// </summary>
            SuggestionsOnly,

            /// <summary>
            /// user allows suggestions and advertising category of privacy settings
            /// </summary>
            SuggestionsAndAdvertizing,

            /// <summary>
            /// user allows ga only privacy setting
            /// </summary>
            GAOnly,

            /// <summary>
            /// user allows advertising and ga category of privacy settings
            /// </summary>
            AdvertisingAndGA,

            /// <summary>
            /// user allows suggestions and ga category of privacy settings
            /// </summary>
            SuggestionsAndGA,

            /// <summary>
            /// user allows all privacy settings
            /// </summary>
            YesToAll,
        }

        public enum EventLabelNames
        {
            /// <summary>
            /// Standalone privacy
            /// </summary>
            StandalonePrivacy = 55,
        }

        /// <summary>
        /// Numbers are the reported action values and must stay stable.
        /// </summary>
        public enum EventActionNames
        {
            // Close
            CloseClicked = 0,

            /// <summary>
            /// FiveStarRatingSelected
            /// </summary>
            FiveStarRatingSelected = 151,

            /// <summary>
            /// Banner clicked event
            /// </summary>
            BannerClicked = 157
        }
    }
}
