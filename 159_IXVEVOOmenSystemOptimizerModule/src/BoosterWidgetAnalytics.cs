/*
 * Sends booster-widget analytics events through builders from ModuleAnalyticsBase. Each method
 * gets or creates a builder with the widget name as first and third argument and an event name as
 * second, then returns the SendAsync task without awaiting it.
 */
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using System.Threading.Tasks;

namespace IXVEVO.Omen.SystemOptimizerModule
{
    internal class BoosterWidgetAnalytics : ModuleAnalyticsBase
    {
        private const string BOOSTER_WIDGET = "BoosterWidget";
        private const string CONFIGURE_CLICKED = "ConfigureClicked";
        internal enum BoosterConfiguration
        {
            BoosterAllEnabled,
            BoosterAllDisabled
        }

        internal static Task ConfigureClickAnalytics()
        {
            IAnalyticsBuilder analyticsBuilder = GetOrCreateBuilder(BOOSTER_WIDGET, CONFIGURE_CLICKED, BOOSTER_WIDGET);
            return analyticsBuilder.SendAsync();
        }
        internal static Task BoostAllClickAnalytics(BoosterConfiguration action)
        {
            // The event name is the enum member's name, so BoosterAllDisabled is sent as
            // "BoosterAllDisabled".
            IAnalyticsBuilder analyticsBuilder = GetOrCreateBuilder(BOOSTER_WIDGET, action.ToString(), BOOSTER_WIDGET);
            return analyticsBuilder.SendAsync();
        }


    }
}
