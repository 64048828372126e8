using IXVEVO.Omen.Core.Analytics.Infrastructure;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;

public sealed class AccessoryMacroAnalytics : ModuleAnalyticsBase
{
    public static string EventLabelNa => "N/A";

    private static string MacroScreenName => "/Macros";

    public static Task TrackMacroModelView(string viewName)
    {
        return TrackView(MacroScreenName, viewName);
    }

    public static Task TrackMacroTutorialView(string viewName)
    {
        return TrackView($"{MacroScreenName}/Tutorial", viewName);
    }
}
