/*
 * Names two launch actions; the member names are camelCase, so ToString yields appLaunch or
 * dontShowAgain.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    public enum NotificationLaunchAction
    {
        appLaunch,
        dontShowAgain

    }
}
