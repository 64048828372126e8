/*
 * Sends telemetry for the deals screen through the analytics base class. Every event method gets
 * or creates a builder from a category, an action name and a label (plus a numeric value for
 * hovers), sends it asynchronously and passes a callback that logs the exception message if
 * sending fails. All events share the deals category, and labels carry the section and/or deal
 * name so events can be told apart. The screen-view method instead returns a view task built from
 * the module name and view path.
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
    public class DealsModuleAnalytics : ModuleAnalyticsBase
    {
        /// <summary>
        /// Reports a page view rather than an event, and no error-logging callback is attached
        /// here.
        /// </summary>
        public static Task TrackDealsScreenEvent()
        {
            return GetAnalyticsViewTask(DealCommonLibStatics.DealsModuleName, DealCommonLibStatics.DealsScreenView);
        }

        public static Task DealsLauncher()
        {
            // The label is a shared step label, not a caller-supplied value, so every launch event
            // looks the same.
            return GetOrCreateBuilder(DealCommonLibStatics.DealsCategory, DealCommonLibStatics.LaunchDeals, SharedAnalyticsConstants.StepLabel).SendAsync()
                .AwaitAsync(exception =>
                {
                    OMENEventSource.Log.Error("DealsLauncher exception: " + exception.Message);
                });
        }

        public static Task ShowDealsTiles(string sectionName)
        {
            return GetOrCreateBuilder(DealCommonLibStatics.DealsCategory, DealCommonLibStatics.ShownDealsTiles, sectionName).SendAsync()
                .AwaitAsync(exception =>
                {
                    OMENEventSource.Log.Error("ShowDealsTiles exception: " + exception.Message);
                });
        }

        public static Task HoverDeal(string sectionName, string dealName, TimeSpan hoverDuration)
        {
            // The label joins section and deal with a pipe, e.g. section "Top" and deal "Bundle"
            // give "Top|Bundle". The value is the hover time cut to whole seconds by the int cast,
            // so 2.9 s is sent as 2.
            return GetOrCreateBuilder(DealCommonLibStatics.DealsCategory, DealCommonLibStatics.HoverDeals, sectionName + "|" + dealName,
             (int)hoverDuration.TotalSeconds).SendAsync().AwaitAsync(exception =>
                {
                    OMENEventSource.Log.Error("HoverDeal exception: " + exception.Message);
                });
        }

        public static Task ClickDeal(string sectionName, string dealName)
        {
            // Uses the same pipe-joined label as a hover but sends no value.
            return GetOrCreateBuilder(DealCommonLibStatics.DealsCategory, DealCommonLibStatics.ClickDeals, sectionName + "|" + dealName).SendAsync()
                .AwaitAsync(exception =>
                {
                    OMENEventSource.Log.Error("HoverDeals exception: " + exception.Message);
                });
        }

        public static Task ScrollTiles(bool isLeft, string sectionName)
        {
            // The action comes from the direction flag: true gives "ScrollLeft", false gives
            // "ScrollRight". These two names are literals here rather than entries in the statics
            // class.
            return GetOrCreateBuilder(DealCommonLibStatics.DealsCategory, (isLeft ? "ScrollLeft" : "ScrollRight"), sectionName).SendAsync()
                .AwaitAsync(exception =>
                {
                    OMENEventSource.Log.Error("ScrollTiles exception: " + exception.Message);
                });
        }

        public static Task SeeAll(string sectionName)
        {
            return GetOrCreateBuilder(DealCommonLibStatics.DealsCategory, DealCommonLibStatics.SeeAllClicked, sectionName).SendAsync()
                .AwaitAsync(exception =>
                {
                    OMENEventSource.Log.Error("SeeAll exception: " + exception.Message);
                });
        }
        public static Task Filter(string sectionName)
        {
            // The action is the category-click name, with the section name as the label.
            return GetOrCreateBuilder(DealCommonLibStatics.DealsCategory, DealCommonLibStatics.CategoryClicked, sectionName).SendAsync()
                .AwaitAsync(exception =>
                {
                    OMENEventSource.Log.Error("Filter exception: " + exception.Message);
                });
        }
        public static Task FeaturedDealShown(string dealName)
        {
            // Featured-deal events use the deal name alone as the label, with no section.
            return GetOrCreateBuilder(DealCommonLibStatics.DealsCategory, DealCommonLibStatics.FeaturedDealShown, dealName).SendAsync()
                .AwaitAsync(exception =>
                {
                    OMENEventSource.Log.Error("FeaturedDealShown exception: " + exception.Message);
                });
        }
        public static Task FeaturedDealHover(string dealName)
        {
            return GetOrCreateBuilder(DealCommonLibStatics.DealsCategory, DealCommonLibStatics.FeaturedDealHover, dealName).SendAsync()
                .AwaitAsync(exception =>
                {
                    OMENEventSource.Log.Error("FeaturedDealHover exception: " + exception.Message);
                });
        }

        public static Task FeaturedDealClicked(string dealName)
        {
            return GetOrCreateBuilder(DealCommonLibStatics.DealsCategory, DealCommonLibStatics.FeaturedDealClicked, dealName).SendAsync()
                .AwaitAsync(exception =>
                {
                    OMENEventSource.Log.Error("FeaturedDealHover exception: " + exception.Message);
                });
        }
    }
}
