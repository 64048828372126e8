/*
 * Sends telemetry for the deals widget: one screen view, plus click and hover events under the
 * widget category with the deal or category name as label. Each event is sent asynchronously with
 * a callback that logs the exception message if it fails.
 */
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Commons
{
    [CLSCompliant(false)]
    public class DealsWidgetModuleAnalytics : ModuleAnalyticsBase
    {
        public static Task TrackDealsWidgetScreenEvent()
        {
            // Builds a view entry from the widget's screen path; no error-logging callback is
            // attached.
            return SetViewAnalytics(DealsWigetCommonLibStatics.DealsWidgetScreenView)
                .SendAsync();
        }

        public static Task AllDealsClicked(string dealsName, int type)
        {
            // The only widget event that also sends a numeric value, the caller's type.
            return GetOrCreateBuilder(DealsWigetCommonLibStatics.DealsWidget, DealsWigetCommonLibStatics.AllDealsClicked, dealsName, type)
                .SendAsync()
                .AwaitAsync(exception =>
            {
                OMENEventSource.Log.Error("AllDealsClicked exception: " + exception.Message);
            });
        }

        public static Task ClaimClicked(string dealsName)
        {
            return GetOrCreateBuilder(DealsWigetCommonLibStatics.DealsWidget, DealsWigetCommonLibStatics.DealsCTAClicked, dealsName)
                .SendAsync()
                .AwaitAsync(exception =>
                {
                    OMENEventSource.Log.Error("ClaimClicked exception: " + exception.Message);
                });
        }
        public static Task DealsCategoryCTAClicked(string categoryName)
        {
            // The label is a category name, not a deal name.
            return GetOrCreateBuilder(DealsWigetCommonLibStatics.DealsWidget, DealsWigetCommonLibStatics.DealsCategoryCTAClicked, categoryName)
                .SendAsync()
                .AwaitAsync(exception =>
                {
                    OMENEventSource.Log.Error("ClaimClicked exception: " + exception.Message);
                });
        }
        public static Task WidgetHoverd(string dealsName)
        {
            return GetOrCreateBuilder(DealsWigetCommonLibStatics.DealsWidget, DealsWigetCommonLibStatics.HoverDealsWidget, dealsName)
                .SendAsync()
                .AwaitAsync(exception =>
                {
                    OMENEventSource.Log.Error("WidgetHoverd exception: " + exception.Message);
                });
        }
    }
}
