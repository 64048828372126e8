/*
 * Static helpers that report privacy onboarding and settings actions as analytics events. Each
 * call builds an event from category, action and label strings through the inherited
 * GetOrCreateBuilder and sends it with either SendAsync or ForceSendAsync. Enum values passed
 * through ToString become their names, for example "Onboarding" or "AcceptBtnClicked". A
 * PrivacyPreferenceAction cast to int first becomes a digit, so YesToAll is sent as "7". The
 * constants name screens and labels that callers elsewhere in the module pass in.
 */
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using System.Threading.Tasks;

namespace IXVEVO.Omen.PrivacyModule
{
    public sealed class PrivacyAnalytics : ModuleAnalyticsBase
    {
        internal const string PRIVACY_NOTICE_SCREEN = "/privacy_notice";
        internal const string PRIVACY_PREFERENCE_SCREEN = "/privacy_preferences";
        internal const string DUAL_PRIVACY_SCREEN = "DualPrivacy";
        internal const string PRIVACY_SETTINGS_MODULE_NAME_VIEW = "/privacy_settings";
        internal const string STEP_LABEL = "NA";
        private const string PRIVACY_MANAGE_OPTIONS_SCREEN = "ManageOptions";
        internal const string PRIVACY_STANDALONE_SCREEN = "StandalonePrivacy";
        internal const string DUAL_PRIVACY_CATEGORY = "DualPrivacy";
        internal const string CONTINUE_ACTION = "Continue";


        /// <summary>
        /// Sends an Onboarding event whose action is the given enum member's name and whose label
        /// is "NA".
        /// </summary>
        internal static Task PrivacyOnboardingManageOptions(EventActionNames actionName)
        {
            return GetOrCreateBuilder(EventCategoryNames.Onboarding.ToString(), actionName.ToString(),
                EventLabelNames.NA.ToString()).SendAsync();
        }

        public static Task PrivacyOnboardingAcceptAllEvent()
        {
            // Two events are sent here, and only the task of the second one is returned to the
            // caller.
            GetOrCreateBuilder(EventCategoryNames.Onboarding.ToString(), EventActionNames.AcceptBtnClicked.ToString(),
                EventLabelNames.NA.ToString()).SendAsync();

            // The action is the numeric preference, "7" for YesToAll, and the label names the
            // button.
            return GetOrCreateBuilder(EventCategoryNames.Onboarding.ToString(),
                ((int)PrivacyPreferenceAction.YesToAll).ToString(),
                EventActionNames.AcceptBtnClicked.ToString()).SendAsync();
        }

        public static Task PrivacyOnboardingDeclineAllEvent()
        {
            // Decline events go through ForceSendAsync, while the accept events above use
            // SendAsync.
            GetOrCreateBuilder(EventCategoryNames.Onboarding.ToString(), EventActionNames.DeclineBtnClicked.ToString(),
                EventLabelNames.NA.ToString()).ForceSendAsync();

            // NoToAll is the first enum member, so this event's action is "0".
            return GetOrCreateBuilder(EventCategoryNames.Onboarding.ToString(),
                ((int)PrivacyPreferenceAction.NoToAll).ToString(),
                EventActionNames.DeclineBtnClicked.ToString()).ForceSendAsync();
        }

        public static Task PrivacyOnboardingLinkClicked(string linkName)
        {
            return GetOrCreateBuilder(EventCategoryNames.Onboarding.ToString(),
                EventActionNames.NoticeLinkClicked.ToString(), linkName).ForceSendAsync();
        }

        public static Task PrivacyOnboardingManageLinkClicked(string linkName)
        {
            var onboardingManageOptionsLinkClicked = GetOrCreateBuilder(EventCategoryNames.Onboarding.ToString(),
                EventActionNames.ManageOptionsLinkClicked.ToString(), linkName);

            return onboardingManageOptionsLinkClicked.SendAsync();
        }

        public static Task PrivacyOnboardingManageOptionsBack()
        { 
            return GetOrCreateBuilder(EventCategoryNames.Onboarding.ToString(),
                EventActionNames.BackBtnClicked.ToString(), EventLabelNames.NA.ToString()).SendAsync();
        }

        /// <summary>
        /// Only forwards both arguments to GetAnalyticsViewTask and returns that task.
        /// </summary>
        public static Task SetCurrentViewAndTrackView(string moduleName, string currentView)
        { 
            return GetAnalyticsViewTask(moduleName, currentView);
        }

        public static void TrackDualPrivacyView()
        {
            TrackViewWithTrackId(string.Empty, DUAL_PRIVACY_SCREEN);
        }

        public static Task PrivacyOnboardingContinueClicked(PrivacyPreferenceAction preferenceAction, bool isFirstSelect)
        {
            // A first selection is labelled "ManageOptions", and any later one
            // "StandalonePrivacy".
            var moduleName = isFirstSelect ? PRIVACY_MANAGE_OPTIONS_SCREEN : PRIVACY_STANDALONE_SCREEN;

            return GetOrCreateBuilder(EventCategoryNames.Onboarding.ToString(),
                    ((int)preferenceAction).ToString(), moduleName)
                .ForceSendAsync();
        }


        public static Task DualPrivacyContinueClicked(string appWhereAttentionNeeded)
        {
            // An argument of "Game" produces the label "OMEN:Game".
            string trackerLabel = "OMEN" + ":" + appWhereAttentionNeeded;

            return GetOrCreateBuilder(
                    DUAL_PRIVACY_SCREEN, CONTINUE_ACTION, trackerLabel)
                .ForceSendAsync();
        }

        /// <summary>
        /// Member order fixes the numbers 0 to 7 that are sent as event actions.
        /// GetPrivacyPreferenceAction casts raw selection values straight into this enum, so
        /// reordering the members changes both.
        /// </summary>
        public enum PrivacyPreferenceAction
        {
            NoToAll,
            AdvertisingOnly,
            SuggestionsOnly,
            SuggestionsAndAdvertizing,
            GAOnly,
            AdvertisingAndGA,
            SuggestionsAndGA,
            YesToAll
        }

        internal enum EventActionNames
        {
            /// <summary>
            /// Members without an explicit value continue from here, so ManageOptionsLinkClicked is
            /// 246. The shown code sends these members by name, not by number.
            /// </summary>
            AcceptBtnClicked = 241,
            DeclineBtnClicked,
            NoticeLinkClicked,
            BackBtnClicked,
            ManageOptionsClicked,
            ManageOptionsLinkClicked
        }

        internal enum EventCategoryNames
        {
            Onboarding = 27
        }

        internal enum EventLabelNames
        {
            NA = 3
        }
    }
}
