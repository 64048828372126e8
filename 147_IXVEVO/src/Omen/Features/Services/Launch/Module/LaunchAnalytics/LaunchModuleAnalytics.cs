/*
 * Sends launch-page analytics events when a hero card or dynamic card is loaded or clicked. Each
 * method asks the base class's GetOrCreateBuilder for a builder with the shared feature category,
 * the action name as text and the card's content name. Load events also pass the load time. Click
 * events add custom dimension 91 only when the login state is known, and every method returns the
 * builder's SendAsync task.
 */
namespace IXVEVO.Omen.Features.Services.Launch.Module.LaunchAnalytics;

using System.Threading.Tasks;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Features.Services.Launch.Module.LaunchAnalytics.Enums;


internal class LaunchModuleAnalytics : ModuleAnalyticsBase
{
    /// <summary>
    /// Where a card sits on the launch page; a card's TilePosition holds one of these as an int.
    /// </summary>
    internal enum TilePosition
    {
        HeroCard,
        DynamicCards
    }

    internal static Task TrackHeroCardLoaded(string cardContentName, long loadTime)
    {
        return GetOrCreateBuilder(SharedEventCategoryNames.EventFeatureCategory.ToString(), LaunchActionNames.HeroCardLoaded.ToString(), cardContentName, loadTime).SendAsync();
    }
    internal static Task TrackDynamicCardLoaded(string cardContentName, long loadTime)
    {
        return GetOrCreateBuilder(SharedEventCategoryNames.EventFeatureCategory.ToString(), LaunchActionNames.DynamicCardLoaded.ToString(), cardContentName, loadTime).SendAsync();
    }
    internal static Task TrackHeroCardClicked(string cardContentName, bool? isLoggedIn)
    {
        // The builder is cast to IEventAnalyticsBuilder so SetCustomDimension can be called on it.
        var builder = (IEventAnalyticsBuilder)GetOrCreateBuilder(SharedEventCategoryNames.EventFeatureCategory.ToString(), LaunchActionNames.HeroCardClicked.ToString(), cardContentName);
        // A null login state leaves dimension 91 unset instead of sending False.
        if (isLoggedIn.HasValue)
        {
            builder.SetCustomDimension(91, isLoggedIn.Value ? SharedAnalyticsConstants.True : SharedAnalyticsConstants.False);
        }
        return builder.SendAsync();
    }
    internal static Task TrackDynamicCardClicked(string cardContentName, bool? isLoggedIn)
    {
        // This is the same flow as the hero click, with the dynamic-card action name.
        var builder = (IEventAnalyticsBuilder)GetOrCreateBuilder(SharedEventCategoryNames.EventFeatureCategory.ToString(), LaunchActionNames.DynamicCardClicked.ToString(), cardContentName);
        if (isLoggedIn.HasValue)
        {
            builder.SetCustomDimension(91, isLoggedIn.Value ? SharedAnalyticsConstants.True : SharedAnalyticsConstants.False);
        }
        return builder.SendAsync();
    }
}
