using System.Threading.Tasks;

namespace IXVEVO.Omen.Application.Foreground.App
{
    public partial class OmenCommandCenterAnalytics
    {
        /// <summary>
        /// The action is sent as the numeric enum value, for example SuggestionsOnly is sent as
        /// "2", under the Onboarding category with label StandalonePrivacy.
        /// </summary>
        public static Task SendPrivacyConfigChangedAnalytics(PrivacyPreferenceAction privacyPreferenceAction)
        {
            return GetOrCreateBuilder("Onboarding",
                ((int)privacyPreferenceAction).ToString(),
                "StandalonePrivacy").SendAsync();
        }

        public enum PrivacyPreferenceAction
        {
            NoToAll = 0,
            AdvertisingOnly,
            SuggestionsOnly,
            SuggestionsAndAdvertizing,
            GAOnly,
            AdvertisingAndGA,
            SuggestionsAndGA,
            YesToAll,
        }
    }
}
