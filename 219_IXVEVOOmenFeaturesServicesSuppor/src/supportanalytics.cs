/*
 * Wraps the shared analytics base for the support feature. Every screen view and event is tagged
 * with the "Support" category, and module registration calls go to the located analytics service.
 * Click events build a category, action and label record with value zero and send it
 * asynchronously.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Supports.Module
{
    public class SupportAnalytics : ModuleAnalyticsBase
    {
        private const string SUPPORT_CATEGORY = "Support";
        public const string SCREEN_HIT_MYPRODUCT = "/myproduct.support";
        public const string SCREEN_HIT_VIDEOS = "/videos.support";
        public const string SCREEN_HIT_ABOUT = "/about.support";
        public const string EVENT_ACT_VIDEOCLICK = "videoclicked";

        public static int CustomDimensionNameModuleName => 19;

        public static bool AddToLoadedModules()
        {
            return AnalyticsLocator.AnalyticsService.AddToLoadedModules(SUPPORT_CATEGORY);
        }

        public static bool AddToTotalModules()
        {
            return AnalyticsLocator.AnalyticsService.AddToTotalModules(SUPPORT_CATEGORY);
        }

        internal static Task ScreenViewHit(string view)
        {
            return GetAnalyticsViewTask(SUPPORT_CATEGORY, view);
        }

        public static Task EventHit_MyProductClickAnalytics(string function, string platform)
        {
            // The function argument becomes the event action and the platform argument the label;
            // the task is returned unawaited, so callers decide whether to wait.
            return ((IAnalyticsBuilder)GetOrCreateBuilder(SUPPORT_CATEGORY, function, platform, 0L)).SendAsync();
        }

        public static Task EventHit_VideoClickAnalytics(string videoCID)
        {
            return ((IAnalyticsBuilder)GetOrCreateBuilder(SUPPORT_CATEGORY, EVENT_ACT_VIDEOCLICK, videoCID, 0L)).SendAsync();
        }
    }
}
