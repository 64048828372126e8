/*
 * Sends rewards-module analytics through helpers inherited from ModuleAnalyticsBase. Page-view
 * methods pass the module name and one of the view paths below to GetAnalyticsViewTask. Event
 * methods build an event from a category, an action and a label with GetOrCreateBuilder and then
 * send it. The category text comes from EventCategoryNames.Rewards.ToString(), the action from
 * nameof the calling method or from an EventActionNames member, and the label from
 * EventLabelNames, an error code or a challenge name. Each method returns its send task so callers
 * can await it.
 */
namespace IXVEVO.Omen.RewardsModule;

using System.Threading.Tasks;
using IXVEVO.Omen.Core.Analytics.Infrastructure;

internal sealed class RewardsAnalytics : ModuleAnalyticsBase
{
    /// <summary>
    /// Callers pass one of these members as the action for challenge-state and dashboard-tab
    /// events; its ToString() name, not its number, becomes the event action.
    /// </summary>
    public enum EventActionNames
    {
        RewardChallengeResendEmail = 118,
        RewardChallengeResendEmailError = 119,
        ClickChallengesTab = 138,
        ClickNewTab = 139,
        ClickInProgressTab = 140,
        ClickCompleteTab = 141,
    }

    public enum EventCategoryNames
    {
        Rewards = 19,
    }

    public enum EventLabelNames
    {
        NA = 3,
        Yes = 13,
    }

    /// <summary>
    /// Module name passed to every view task in this class and to the custom dimension set on
    /// dashboard tab events.
    /// </summary>
    public const string REWARDS_MODULE = "Rewards";
    public const string STEP_LABEL = "NA";

    /// <summary>
    /// Page paths reported as views; DeepLinkPrizeNotAvailable uses an inline path instead of a
    /// property here.
    /// </summary>
    public static string Rewards2FAPhoneNumberView { get; } = "/rewards_2fa_phonenumber";

    public static string Rewards2FAVerifyCodeView { get; } = "/rewards_2fa_verifycode";

    public static string RewardsNoLongerAvailableView { get; } = "/reward_nolonger_available_play_others";

    public static string RewardsDashboardNewView { get; } = "/rewards_dashboard_new";

    public static string RewardsDashboardChallenges { get; } = "/rewards_dashboard_challenges";

    public static string RewardsDashboardInProgressView { get; } = "/rewards_dashboard_inprogress";

    public static string RewardsDashboardCompleteView { get; } = "/rewards_dashboard_complete";

    public static string RewardsNeedLocationView { get; } = "/rewards_need_location";

    public static string RewardsDetailsView { get; } = "/rewards_view_detail";

    public static string RewardsTurnOnLocationPermissionView { get; } = "/rewards_turn_on_location_permission";

    public static string RewardsOnboardingNotThisLocationView { get; } = "/rewards_onboarding_not_this_location";

    public static string RewardsClaimPrizeView { get; } = "/rewards_prize";

    public static string RewardsOnboardingDateOfBirthView { get; } = "/rewards_onboarding_date_of_birth";

    internal static Task ClaimablePrizeNoLongerAvailable()
    {
        return GetAnalyticsViewTask(REWARDS_MODULE, RewardsNoLongerAvailableView);
    }

    internal static Task DeepLinkPrizeNotAvailable()
    {
        return GetAnalyticsViewTask(REWARDS_MODULE, "/reward_no_prizes_available");
    }

    internal static Task PhoneNumberChange()
    {
        // The action is the method's own name through nameof, so renaming the method changes the
        // event action that is sent.
        return GetOrCreateBuilder(
            RewardsAnalytics.EventCategoryNames.Rewards.ToString(),
            nameof(RewardsAnalytics.PhoneNumberChange),
            RewardsAnalytics.EventLabelNames.NA.ToString())
        .SendAsync();
    }

    internal static Task PhoneNumberClicked()
    {
        return GetOrCreateBuilder(
            RewardsAnalytics.EventCategoryNames.Rewards.ToString(),
            nameof(RewardsAnalytics.PhoneNumberClicked),
            RewardsAnalytics.EventLabelNames.NA.ToString())
        .SendAsync();
    }

    internal static Task PhoneNumberPageLoaded()
    {
        return GetAnalyticsViewTask(REWARDS_MODULE, Rewards2FAPhoneNumberView);
    }

    internal static Task PhoneNumberResponse(int errorCode)
    {
        // Error code 0 gives the label "success"; any other code is appended to "error", so 5
        // becomes "error5" and -1 becomes "error-1".
        string label = (errorCode == 0) ? "success" : "error" + errorCode;
        return GetOrCreateBuilder(
                   RewardsAnalytics.EventCategoryNames.Rewards.ToString(),
                   nameof(RewardsAnalytics.PhoneNumberResponse),
                   label)
               .SendAsync();
    }

    internal static Task VerifyCodeClicked()
    {
        return GetOrCreateBuilder(
                   RewardsAnalytics.EventCategoryNames.Rewards.ToString(),
                   nameof(RewardsAnalytics.VerifyCodeClicked),
                   RewardsAnalytics.EventLabelNames.NA.ToString())
               .SendAsync();
    }

    internal static Task VerifyCodePageLoaded()
    {
        return GetAnalyticsViewTask(REWARDS_MODULE, Rewards2FAVerifyCodeView);
    }

    internal static Task VerifyCodeResend()
    {
        return GetOrCreateBuilder(
                   RewardsAnalytics.EventCategoryNames.Rewards.ToString(),
                   nameof(RewardsAnalytics.VerifyCodeResend),
                   RewardsAnalytics.EventLabelNames.NA.ToString())
               .SendAsync();
    }

    internal static Task VerifyCodeResponse(int errorCode)
    {
        string label = (errorCode == 0) ? "success" : "error" + errorCode;
        return GetOrCreateBuilder(
                   RewardsAnalytics.EventCategoryNames.Rewards.ToString(),
                   nameof(RewardsAnalytics.VerifyCodeResponse),
                   label)
               .SendAsync();
    }

    /// <summary>
    /// Uses the Yes label where the other event methods use NA.
    /// </summary>
    internal static Task VersusConsent()
    {
        return GetOrCreateBuilder(
                   RewardsAnalytics.EventCategoryNames.Rewards.ToString(),
                   nameof(RewardsAnalytics.VersusConsent),
                   RewardsAnalytics.EventLabelNames.Yes.ToString())
               .SendAsync();
    }

    /// <summary>
    /// Challenge events use the given action's name and put the challenge name in the label slot.
    /// </summary>
    public static Task TrackRewardsChallengeStateChange(string challengeName, RewardsAnalytics.EventActionNames action)
    {
        return GetOrCreateBuilder(
                   RewardsAnalytics.EventCategoryNames.Rewards.ToString(),
                   action.ToString(),
                   challengeName)
               .SendAsync();
    }

    public static Task TrackRewardsDashboardViewChange(
        string view,
        RewardsAnalytics.EventActionNames action)
    {
        // The page view task is started but not awaited; only the event task below is returned, so
        // awaiting this method waits for the event send and not for the view.
        GetAnalyticsViewTask(REWARDS_MODULE, view).ConfigureAwait(false);
        // The tab event carries the fixed NA step label and is passed with the module name through
        // SetModuleCustomDimension before it is sent.
        return SetModuleCustomDimension(
            GetOrCreateBuilder(
                RewardsAnalytics.EventCategoryNames.Rewards.ToString(),
                action.ToString(),
                STEP_LABEL),
            REWARDS_MODULE)
        .SendAsync();
    }
}
