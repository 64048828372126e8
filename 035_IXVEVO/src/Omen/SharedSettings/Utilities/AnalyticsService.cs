/*
 * Sends notification-screen analytics through a tracker assigned from outside. AnalyticsTrackEvent
 * must be set first; while it is null, every method returns null instead of a Task, so callers
 * must check before awaiting.
 */
using System.Threading.Tasks;
using Ixvevo.Omen.AnalyticsLibrary.APIs;

namespace IXVEVO.Omen.SharedSettings.Utilities
{
    public static class AnalyticsService
    {
        public static IAnalyticsLibraryTrackEvent AnalyticsTrackEvent { get; set; } = null;
        /// <summary>
        /// set Page view analytics
        /// </summary>
        /// <param name="viewname">page to be tracked</param>
        /// <returns>Task</returns>
        private static Task SetViewAnalytics(string viewname)
        {
            return AnalyticsTrackEvent?.SetViewAnalytics(viewname).SendAsync();
        }

        /// <summary>
        /// set event view analytics
        /// </summary>
        /// <param name="category">category</param>
        /// <param name="action">action</param>
        /// <param name="label">label</param>
        /// <returns>Task</returns>
        private static Task SetEventAnalytics(string category, string action, string label)
        {
            return AnalyticsTrackEvent?.SetEventAnalytics(category, action, label).SendAsync();
        }

        /// <summary>
        /// Records a page view for the notification settings screen path held in Constants.
        /// </summary>
        public static Task SetNotificationViewAnalytics()
        {
            return SetViewAnalytics(Constants.NotificationScreenView);
        }

        /// <summary>
        /// Every event sent here is filed under the shared-settings category from Constants; action
        /// and label pass through unchanged.
        /// </summary>
        public static Task SendNotificationGAEvent(string action, string label)
        {
            return SetEventAnalytics(Constants.NotificationGACategory, action, label);
        }

    }
}
