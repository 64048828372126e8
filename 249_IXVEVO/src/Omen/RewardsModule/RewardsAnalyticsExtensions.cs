namespace IXVEVO.Omen.RewardsModule;

using System.Threading.Tasks;
using Ixvevo.Omen.AnalyticsLibrary.APIs;

/// <summary>
/// Rewards tracking through the analytics library. Each event goes under the Rewards category,
/// with the method's own name as the action, as RewardsAnalytics does with nameof.
/// </summary>
public static class RewardsAnalyticsExtensions
{
    private static string Category => RewardsAnalytics.EventCategoryNames.Rewards.ToString();

    /// <summary>
    /// The reward id is "challenge_reward", as the caller builds it.
    /// </summary>
    public static Task RewardsClaimPrizeClicked(this IAnalyticsLibraryTrackEvent trackEvent, string rewardId)
    {
        return trackEvent.SetEventAnalytics(Category, nameof(RewardsClaimPrizeClicked), rewardId).SendAsync();
    }

    public static Task RewardsRedeemRewardClicked(this IAnalyticsLibraryTrackEvent trackEvent, string rewardId)
    {
        return trackEvent.SetEventAnalytics(Category, nameof(RewardsRedeemRewardClicked), rewardId).SendAsync();
    }

    public static Task TrackRewardsDetailsClick(this IAnalyticsLibraryTrackEvent trackEvent, string displayName)
    {
        return trackEvent.SetEventAnalytics(Category, nameof(TrackRewardsDetailsClick), displayName).SendAsync();
    }

    public static Task TrackRewardsChallengeClick(this IAnalyticsLibraryTrackEvent trackEvent, string challengeName)
    {
        return trackEvent.SetEventAnalytics(Category, nameof(TrackRewardsChallengeClick), challengeName).SendAsync();
    }

    public static Task TrackVersusLearnMore(this IAnalyticsLibraryTrackEvent trackEvent)
    {
        return trackEvent.SetEventAnalytics(Category, nameof(TrackVersusLearnMore), RewardsAnalytics.STEP_LABEL).SendAsync();
    }

    /// <summary>
    /// The label names the onboarding parts shown, such as "Consent".
    /// </summary>
    public static Task TrackOnboardingSectionsShown(this IAnalyticsLibraryTrackEvent trackEvent, string sectionsShown)
    {
        return trackEvent.SetEventAnalytics(Category, nameof(TrackOnboardingSectionsShown), sectionsShown).SendAsync();
    }

    /// <summary>
    /// The module name passed in is the category; the label is "success" or "error".
    /// </summary>
    public static Task TrackRewardsWinfiniteAccountCreated(this IAnalyticsLibraryTrackEvent trackEvent, bool isSuccessful, string moduleName)
    {
        return trackEvent.SetEventAnalytics(moduleName, nameof(TrackRewardsWinfiniteAccountCreated), isSuccessful ? "success" : "error").SendAsync();
    }

    /// <summary>
    /// Uses the same label rule as RewardsAnalytics.PhoneNumberResponse: "success", or "error"
    /// plus the code, with the challenge name before it.
    /// </summary>
    public static Task TrackRewardsJoinChallengeResponse(this IAnalyticsLibraryTrackEvent trackEvent, bool hasError, string challengeName, int errorCode)
    {
        string result = hasError ? "error" + errorCode : "success";
        return trackEvent.SetEventAnalytics(Category, nameof(TrackRewardsJoinChallengeResponse), challengeName + "_" + result).SendAsync();
    }

    /// <summary>
    /// The module name passed in is the category; the label tells whether the location came from
    /// the phone.
    /// </summary>
    public static Task TrackRewardsLocationSource(this IAnalyticsLibraryTrackEvent trackEvent, bool isFromMobile, string moduleName)
    {
        return trackEvent.SetEventAnalytics(moduleName, nameof(TrackRewardsLocationSource), isFromMobile ? "Mobile" : "PC").SendAsync();
    }
}
