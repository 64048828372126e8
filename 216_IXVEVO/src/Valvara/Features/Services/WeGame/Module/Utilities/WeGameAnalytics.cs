/*
 * Static helpers that report this module to the shared analytics service under the WeGame name.
 * They add it to or remove it from the loaded and total module counts, send a screen view for
 * either the plain or the game store entry path, and send a Launch event labelled NA. Each call
 * goes through AnalyticsLocator.AnalyticsService or the ModuleAnalyticsBase helpers. The returned
 * tasks are left to callers to await or drop.
 */
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Core.Analytics;
using Task = System.Threading.Tasks.Task;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Features.Services.WeGame.Module.Utilities
{
    internal sealed class WeGameAnalytics : ModuleAnalyticsBase
    {
        public static bool AddToLoadedModules()
        {
            return AnalyticsLocator.AnalyticsService.AddToLoadedModules(WeGameStatics.WeGame);
        }

        public static void RemoveFromLoadedModules()
        {
            AnalyticsLocator.AnalyticsService.RemoveFromLoadedModules(WeGameStatics.WeGame);
        }
        public static bool AddToTotalModules()
        {
            return AnalyticsLocator.AnalyticsService.AddToTotalModules(WeGameStatics.WeGame);
        }

        public static void RemoveFromTotalModules()
        {
            AnalyticsLocator.AnalyticsService.RemoveFromTotalModules(WeGameStatics.WeGame);
        }

        /// <summary>
        /// Reports the view path "/WeGame". ScreenViewHitFromGameStore reports "/GameStore.WeGame"
        /// under the GameStore category.
        /// </summary>
        public static Task ScreenViewHit() => GetAnalyticsViewTask(WeGameStatics.WeGame, WeGameStatics.WeGameViewName);

        public static Task ScreenViewHitFromGameStore() => GetAnalyticsViewTask(WeGameStatics.GameStoreWeGame, WeGameStatics.WeGameViewName2);

        public static Task EventHits()
        {
            return ((IAnalyticsBuilder)GetOrCreateBuilder(WeGameStatics.WeGame,
                WeGameStatics.WeGameEventHitAction,
                WeGameStatics.WeGameEventLabel)).SendAsync();
        }

    }
}
