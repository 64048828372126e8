/*
 * Analytics holder for this module that exposes the view name the notifications screen reports
 * when it is shown.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;

namespace IXVEVO.Omen.ReleaseNotesModule
{
    public class ReleaseNotesAnalytics : ModuleAnalyticsBase
    {
        public ReleaseNotesAnalytics()
        {
        }

        public static string NotificationsModuleNameView { get; } = "/Notifications";
    }
}
