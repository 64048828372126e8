using IXVEVO.Omen.Core.Analytics.Infrastructure;
using System.Threading.Tasks;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;

namespace IXVEVO.Omen.Features.Services.GameStore.Common
{
    /// <summary>
    /// Static helpers that send usage-tracking hits for store screens and actions.
    /// </summary>
    public class GameStoreAnalytics : ModuleAnalyticsBase
    {
        /// <summary>
        /// Track GameStore screen view event
        /// </summary>
        public static void TrackGameStoreScreenEvent()
        {
            // Argument order is category then view name; ScreenViewHitEvent passes its arguments
            // reversed to match this order.
            GetAnalyticsViewTask("GameStore", GameStoreCommonLibStatics.GameStoreScreenView);
        }

        /// <summary>
        /// Track GameStore screen view event
        /// </summary>
        public static Task TrackGameStoreViewEvent(string cd)
        {
            // The only method here that returns its send task, so callers can await it.
            return SetViewAnalytics(cd).SendAsync();
        }

        /// <summary>
        /// Track View
        /// </summary>
        public static void ScreenViewHitEvent(string cd, string cd19)
        {
            // cd19 goes first and cd second, the reverse of the parameter order.
            GetAnalyticsViewTask(cd19, cd);
        }

        /// <summary>
        /// GMStore Event track without value
        /// </summary>
        /// <param name="eventCategory">Event Category</param>
        /// <param name="eventAction">Event Action</param>
        /// <param name="eventLable">Event Lable</param>
        public static void EventHit(string eventCategory, string eventAction, string eventLable)
        {
            // Sends 0 as the value; the send is not awaited.
            GetOrCreateBuilder(eventCategory, eventAction, eventLable, 0L).SendAsync();
        }

        /// <summary>
        /// GMStore Event track with value
        /// </summary>
        /// <param name="eventCategory">Event Category</param>
        /// <param name="eventAction">Event Action</param>
        /// <param name="eventLable">Event Lable</param>
        /// <param name="value">Value</param>
        public static void EventHitHasValue(string eventCategory, string eventAction, string eventLable, long value)
        {
            // The send is not awaited, so the caller does not see failures from it.
            GetOrCreateBuilder(eventCategory, eventAction, eventLable, value).SendAsync();
        }
    }
}
