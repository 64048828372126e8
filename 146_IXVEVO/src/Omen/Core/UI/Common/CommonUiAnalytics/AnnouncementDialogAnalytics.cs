/*
 * Sends click events from the feature highlight dialog to analytics. Each public method pairs the
 * one category FeatureHighlightDialog with its own action, both enum names turned into text by
 * ToString. It then passes the caller's label to SendAnalytics, which gets a builder from the
 * inherited GetOrCreateBuilder and returns that builder's SendAsync task.
 */
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;

/// <summary>
/// this class contains the analytics desired for the announcement dialogs
/// </summary>
public sealed class AnnouncementDialogAnalytics : ModuleAnalyticsBase
{
    #region Module View Paths and Names
    public const string MODULE_NAME_VIEW = "/FeatureHighlightDialog";
    #endregion Module View Paths and Names

    #region Event Categories and Actions
    internal enum EventCategoryNames
    {
        FeatureHighlightDialog
    }

    internal enum EventActionNames
    {
        MaybeLaterDialogClicked,
        CheckItOutDialogClicked,
        /// <summary>
        /// The member names are sent as the action text, so renaming one changes the recorded
        /// action.
        /// </summary>
        GOTITClicked
    }
    #endregion Event Categories and Actions

    #region Event Simulators
    // Send analytics for ui

    public static Task MaybeLaterDialogClicked(string label)
    {
        return SendAnalytics(EventCategoryNames.FeatureHighlightDialog.ToString(), EventActionNames.MaybeLaterDialogClicked.ToString(), label);
    }

    public static Task CheckItOutDialogClicked(string label)
    {
        return SendAnalytics(EventCategoryNames.FeatureHighlightDialog.ToString(), EventActionNames.CheckItOutDialogClicked.ToString(), label);
    }
    public static Task GotItClicked(string label)
    {
        return SendAnalytics(EventCategoryNames.FeatureHighlightDialog.ToString(), EventActionNames.GOTITClicked.ToString(), label);
    }

    /// <summary>
    /// The value defaults to 0, and no caller in this class passes another.
    /// </summary>
    private static Task SendAnalytics(string category, string action, string label, long value = 0)
    {
        return GetOrCreateBuilder(category, action, label, value).SendAsync();
    }
    #endregion Event Simulators
}
