/*
 * Sends rating-dialog analytics events through the base class's GetOrCreateBuilder and SendAsync,
 * and holds the view path that the dialog's view model tracks on load. The enums are converted
 * with ToString, so the strings sent are member names such as "AppRating", not their numbers.
 */
using System.Reflection;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Analytics.Infrastructure;

namespace IXVEVO.Omen.Features.Services.AppRating.Module
{
    public class AppRatingAnalytics : ModuleAnalyticsBase
    {
        public static readonly string _appRatingView = "/apprating";

        public enum EventCategoryNames
        {
            AppRating = 24
        }
        public enum EventActionNames
        {
            SentimentSelected = 150,
            FiveStarRatingSelected = 151,
        }
        public enum EventLabelNames
        {
            Yes = 13,
            /// <summary>
            /// No takes 14, and MissedMark and RemindLater take 42 and 43, by implicit increment
            /// from the value before them.
            /// </summary>
            No,
            OnTarget = 41,
            MissedMark,
            RemindLater
        }

        public static async Task AppRatingHowDoYouFeel(bool missedMark)
        {
            // missedMark true sends the label "MissedMark" and false sends "OnTarget", passed as
            // the third builder argument.
            var action = missedMark ? "MissedMark" : "OnTarget";
            await GetOrCreateBuilder(AppRatingAnalytics.EventCategoryNames.AppRating.ToString(), EventActionNames.SentimentSelected.ToString(), action).SendAsync();
        }

        public static async Task AppRatingFiveStarRatingSelected(EventLabelNames label)
        {
            await GetOrCreateBuilder(AppRatingAnalytics.EventCategoryNames.AppRating.ToString(), EventActionNames.FiveStarRatingSelected.ToString(), label.ToString()).SendAsync();

        }
    }
}
