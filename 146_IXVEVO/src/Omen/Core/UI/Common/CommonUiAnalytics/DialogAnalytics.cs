/*
 * Reports dialog views and dialog button clicks. A view goes to the inherited
 * GetAnalyticsViewTask, while a click is sent in category DialogPopup with the feature name as its
 * label.
 */
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;

/// <summary>
/// this class contains the analytics desired for the alert dialogs
/// </summary>
public sealed class DialogAnalytics : ModuleAnalyticsBase
{
    private static string DialogScreenName => "/Dialog";
    private static string DialogEventCategory => "DialogPopup";
    private static string DialogClickedEventAction => "Clicked";

    public static Task DialogScreenViewHit(string moduleName, string featureName)
    {
        // No separator is added: featureName "Update" gives the path "/DialogUpdate".
        return GetAnalyticsViewTask(moduleName, $"{DialogScreenName}{featureName}");
    }

    public static Task DialogCallToActionClicked(string callToActionName, string featureName)
    {
        // The action joins the button name and "Clicked", so "Ok" gives "OkClicked".
        return GetOrCreateBuilder(DialogEventCategory, $"{callToActionName}{DialogClickedEventAction}", featureName).SendAsync();
    }
}
