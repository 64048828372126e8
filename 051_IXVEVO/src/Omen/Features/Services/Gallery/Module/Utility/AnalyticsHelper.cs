using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Utility
{
    internal class AnalyticsHelper
    {
        /// <summary>
        /// Called after the like state was updated, so IsHighlightLike is the new state. Sends
        /// HeartClick and then one liked event when it is true (a like was added). When it is
        /// false, sends HeartUnclick. Sends are not awaited, so this returns before any of them
        /// finishes. A null AnaLibTrackEvent skips the event silently.
        /// </summary>
        internal static void SendLikeOperationAnalytics(bool isUserLoggedIn, IAnalyticsService analyticsService, WallpaperViewModel wallpaperObj)
        {
            if (wallpaperObj.IsHighlightLike)
            {
                analyticsService.AnaLibTrackEvent?.SetEventAnalytics(AnalyticsEventCategoryNames.UWP_Wallpaper_Gallery.ToString(), AnalyticsEventActionNames.HeartClick.ToString(), wallpaperObj.LabelForGAAnalytics()).SendAsync().ConfigureAwait(false);
            }
            else
            {
                analyticsService.AnaLibTrackEvent?.SetEventAnalytics(AnalyticsEventCategoryNames.UWP_Wallpaper_Gallery.ToString(), AnalyticsEventActionNames.HeartUnclick.ToString(), wallpaperObj.LabelForGAAnalytics()).SendAsync().ConfigureAwait(false);
            }

            if (wallpaperObj.IsHighlightLike)
            {
                // Login state only picks the liked action name; category and label stay the same.
                if (isUserLoggedIn)
                {
                    analyticsService.AnaLibTrackEvent?.SetEventAnalytics(AnalyticsEventCategoryNames.UWP_Wallpaper_Gallery.ToString(), AnalyticsEventActionNames.HP_Wallpaper_Liked.ToString(), wallpaperObj.LabelForGAAnalytics()).SendAsync().ConfigureAwait(false);
                }
                else
                {
                    analyticsService.AnaLibTrackEvent?.SetEventAnalytics(AnalyticsEventCategoryNames.UWP_Wallpaper_Gallery.ToString(), AnalyticsEventActionNames.UWP_Wallpaper_Liked.ToString(), wallpaperObj.LabelForGAAnalytics()).SendAsync().ConfigureAwait(false);
                }
            }
        }
    }
}
