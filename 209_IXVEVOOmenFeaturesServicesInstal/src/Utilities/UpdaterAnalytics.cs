/*
 * Sends the updater's analytics. Click and progress events go under the shared OGHUpdate category,
 * each with an action from EventActionNames and a step or mode label. The Track methods report
 * screen views named after the update screens, with the NA module dimension. Every method returns
 * the send task, so the caller chooses whether to await it. Event sends go through SendAnalytics
 * and the base class's GetOrCreateBuilder, and view sends go through the base class's
 * SetViewAnalytics chain.
 */
using System.Threading.Tasks;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;

namespace IXVEVO.Omen.Features.Services.Install.Updater.Module.Utilities;

public class UpdaterAnalytics : ModuleAnalyticsBase
{
    /// <summary>
    /// Used as the label for clicks that have no numbered step, and as the module dimension on
    /// every tracked view.
    /// </summary>
    internal static readonly string _stepLabel = "NA";
    internal static readonly string _stepLabel1 = "Step1";
    internal static readonly string _stepLabel2 = "Step2";
    internal static readonly string _stepLabel3 = "Step3";
    internal static readonly string _silentDLInstallLabel = "SilentD&I";
    internal static readonly string _dLInstallLabel = "D&I";
    internal static readonly string _requiredUpdateScreenName = "OGHUpdate_Required";
    internal static readonly string _progressScreenName = "OGHUpdate_Progress";
    internal static readonly string _updateRetryScreenName = "OGHUpdate_Retry";
    internal static readonly string _updateFailedScreenName = "OGHUpdate_Fail";

    internal enum EventCategoryNames
    {
        OGHUpdate
    }

    internal enum EventActionNames
    {
        UpdateRequiredOk_Clicked,
        Retry_Clicked,
        MSApp_Clicked,
        AddRemovePrograms_Clicked,
        Updating
    }

    public enum EventLabelNames
    {
        Success,
        Error
    }

    public static Task StartUpdateClicked()
    {
        return SendAnalytics(SharedAnalyticsConstants.OGHUpdate,
            EventActionNames.UpdateRequiredOk_Clicked.ToString(),
            _stepLabel);
    }

    public static Task RetryClicked()
    {
        return SendAnalytics(SharedAnalyticsConstants.OGHUpdate, EventActionNames.Retry_Clicked.ToString(),
            _stepLabel);
    }

    /// <summary>
    /// AppStoreSettingsClicked and AppStoreClicked share the MSApp_Clicked action and differ only
    /// by the Step1 or Step2 label.
    /// </summary>
    public static Task AppStoreSettingsClicked()
    {
        return SendAnalytics(SharedAnalyticsConstants.OGHUpdate, EventActionNames.MSApp_Clicked.ToString(),
            _stepLabel1);
    }

    public static Task AppStoreClicked()
    {
        return SendAnalytics(SharedAnalyticsConstants.OGHUpdate, EventActionNames.MSApp_Clicked.ToString(),
            _stepLabel2);
    }

    public static Task AddRemoveProgramsClicked()
    {
        return SendAnalytics(SharedAnalyticsConstants.OGHUpdate, EventActionNames.AddRemovePrograms_Clicked.ToString(),
            _stepLabel3);
    }

    public static Task SilentDownloadInstallStarted()
    {
        return SendAnalytics(SharedAnalyticsConstants.OGHUpdate, EventActionNames.Updating.ToString(),
            _silentDLInstallLabel);
    }

    public static Task DownloadInstallStarted()
    {
        return SendAnalytics(SharedAnalyticsConstants.OGHUpdate, EventActionNames.Updating.ToString(), _dLInstallLabel);
    }

    public static Task TrackRetryView()
    {
        return SetViewAnalytics(_updateRetryScreenName)
            .SetModuleCustomDimension(_stepLabel)
            .SendAsync();
    }

    public static Task TrackErrorView()
    {
        return SetViewAnalytics(_updateFailedScreenName)
            .SetModuleCustomDimension(_stepLabel)
            .SendAsync();
    }

    public static Task TrackUpdateRequiredView()
    {
        return SetViewAnalytics(_requiredUpdateScreenName)
            .SetModuleCustomDimension(_stepLabel)
            .SendAsync();
    }

    public static Task TrackProgressView()
    {
        return SetViewAnalytics(_progressScreenName)
            .SetModuleCustomDimension(_stepLabel)
            .SendAsync();
    }

    /// <summary>
    /// Builds the label from the outcome: an Error label gets the message appended after " : ", and
    /// a Success label drops any message. For example, Error with "Timeout" sends "Error :
    /// Timeout", Error with an empty message sends "Error", and Success with "Completed" sends
    /// "Success".
    /// </summary>
    public static Task UpdateStatus(EventLabelNames label, string errorMessage = "")
    {
        errorMessage = string.IsNullOrEmpty(errorMessage) ? errorMessage : $" : {errorMessage}";
        var faultyLabel =
            label == EventLabelNames.Error ? $"{label}{errorMessage}" : $"{label}";
        return SendAnalytics(SharedAnalyticsConstants.OGHUpdate, EventActionNames.Updating.ToString(), faultyLabel);
    }

    /// <summary>
    /// value defaults to 0 and is passed to the base builder together with the category, action and
    /// label.
    /// </summary>
    private static Task SendAnalytics(string category, string action, string label, long value = default)
    {
        return GetOrCreateBuilder(category, action, label, value).SendAsync();
    }
}
