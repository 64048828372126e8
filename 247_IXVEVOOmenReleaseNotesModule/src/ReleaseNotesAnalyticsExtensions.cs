using System.Threading.Tasks;
using Ixvevo.Omen.AnalyticsLibrary.APIs;

namespace IXVEVO.Omen.ReleaseNotesModule
{
    /// <summary>
    /// Release notes tracking through the analytics library.
    /// </summary>
    public static class ReleaseNotesAnalyticsExtensions
    {
        /// <summary>
        /// Tracks one notification shown in the list; the message is the label.
        /// </summary>
        public static Task TrackNotificationListItem(this IAnalyticsLibraryTrackEvent trackEvent, string message)
        {
            return trackEvent.SetEventAnalytics(ReleaseNotesAnalytics.NotificationsModuleNameView, "NotificationListItem", message).SendAsync();
        }
    }
}
