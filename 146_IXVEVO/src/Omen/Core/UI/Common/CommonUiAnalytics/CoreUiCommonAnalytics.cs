using IXVEVO.Omen.Core.Analytics.Infrastructure;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;

public sealed class CoreUiCommonAnalytics : ModuleAnalyticsBase
{
    public static string EventLabelNa => "N/A";

    private static string AccountEventCategory => "Account";

    private static string SettingsScreenName => "/Settings";

    public static void AccountSettings(string label)
    {
        TrackEvent(AccountEventCategory, "AccountSettingsClicked", label, UNKNOWN);
    }

    public static Task TrackCheckDeviceSecurityView()
    {
        return TrackView(SettingsScreenName, "/CheckDeviceSecurity");
    }

    public static Task TrackSignOutEvent(string label)
    {
        return GetOrCreateBuilder(AccountEventCategory, "SignOutClicked", label).SendAsync();
    }
}
