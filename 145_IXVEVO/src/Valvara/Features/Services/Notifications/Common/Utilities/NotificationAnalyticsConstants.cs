/*
 * Holds a single string constant, STEP_LABEL, for notification analytics.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    public static class NotificationAnalyticsConstants
    {
        public const string STEP_LABEL = "NA";
    }
}
