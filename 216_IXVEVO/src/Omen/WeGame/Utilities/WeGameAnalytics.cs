using System.Threading.Tasks;

using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;

using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.WeGame.Utilities
{
    /// <inheritdoc />
    internal sealed class WeGameAnalytics : ModuleAnalyticsBase
    {
        /// <summary>
        /// Attempts to add the WeGame module to the loaded modules.
        /// </summary>
        /// <returns>true if it was added; false otherwise.</returns>
        public static bool AddToLoadedModules()
        {
            // Returns false when the module was not added.
            return AnalyticsLocator.AnalyticsService.AddToLoadedModules(WeGameStatics.WeGame);
        }

        /// <inheritdoc cref="Analytics.AddToTotalModules"/>
        public static bool AddToTotalModules()
        {
            return AnalyticsLocator.AnalyticsService.AddToTotalModules(WeGameStatics.WeGame);
        }

        /// <inheritdoc cref="ApplicationModuleAnalyticsBase.EventHits"/>
        public static Task EventHits()
        {
            // The action and label come from WeGameStatics, so this event is always sent as
            // "Launch" with label "NA".
            return GetOrCreateBuilder(WeGameStatics.WeGame, WeGameStatics.WeGameEventHitAction, WeGameStatics.WeGameEventLabel).SendAsync();
        }

        /// <summary>
        /// clear the Loaded modules.
        /// </summary>
        public static void RemoveFromLoadedModules()
        {
            AnalyticsLocator.AnalyticsService.RemoveFromLoadedModules(WeGameStatics.WeGame);
        }

        /// <summary>
        /// clear the Total modules.
        /// </summary>
        public static void RemoveFromTotalModules()
        {
            AnalyticsLocator.AnalyticsService.RemoveFromTotalModules(WeGameStatics.WeGame);
        }

        /// <inheritdoc cref="ApplicationModuleAnalyticsBase.ScreenViewHit"/>
        public static Task ScreenViewHit()
        {
            // The screen name is the module name with a leading slash, "/WeGame".
            return GetAnalyticsViewTask(WeGameStatics.WeGame, WeGameStatics.WeGameViewName);
        }
    }
}
