using System.Threading.Tasks;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using static IXVEVO.Omen.Core.Analytics.AnalyticsBuilderExtension;

namespace IXVEVO.Omen.Features.Services.Login.Management;

/// <summary>
/// Object to hold Login Management Analytics
/// <para>
/// Note: The analytics value and values should not be changed unless coordinated with Data Analytics team
/// as it impacts the BI PowerBI reports.
/// </para>
/// </summary>
public class LoginManagementAnalytics : ModuleAnalyticsBase
{
    #region Analytics Event Names
    internal enum EventCategoryNames
    {
        Account = 10,
        
    }

    internal enum EventActionNames
    {
        ChangePassword = 159,
        SetGamerHandle = 167,
        Save = 82,
    }

    /// <summary>
    /// Small enum to track the result of an account update
    /// (Expected values are success or error)
    /// </summary>
    public enum EventLabelNames
    {
        success,
        error,
    }

    #endregion

    #region Constants

    internal static readonly string _stepLabel = "NA";
    internal static readonly string _social = "Social";
    internal static readonly string _myAccountModuleNameView = "/myaccount";

    #endregion

    public static Task ChangePaswordButtonClickedAnalytics()
    {
        return SendAnalytics(SharedAnalyticsConstants.Account,
                                EventActionNames.ChangePassword.ToString(),
                                _stepLabel);
    }

    public static Task GamerTagUpdate(bool isSocialCall = false)
    {
        // A social call is labelled "Social"; every other call is labelled "NA".
        var newLabel = isSocialCall ? _social : _stepLabel;

        return SendAnalytics(SharedAnalyticsConstants.Account,
                                EventActionNames.SetGamerHandle.ToString(),
                                newLabel);
    }

    public static Task AccountUpdateAnalytics(EventLabelNames label, string errorMessage = "")
    {
        // if error message has any,
        errorMessage = string.IsNullOrEmpty(errorMessage) ? errorMessage : $" : {errorMessage}";
        // For example, error with "timeout" gives "error : timeout", while success ignores any
        // message and sends just "success".
        var eventLabel = label == EventLabelNames.error? $"{label}{errorMessage}" : $"{label}";

        return SendAnalytics(SharedAnalyticsConstants.Account,
                                EventActionNames.Save.ToString(),
                                eventLabel);
    }

    // Fire this for when Account Info is updated. 
    // Either by changing First/Last name, email address, or gamer handle.
    public static Task AccountInfoUpdate(string error = "")
    {
        // Unlike AccountUpdateAnalytics, the colon has no space before it, so "bad" gives "error:
        // bad"; any non-empty text marks the event as an error.
        var eventLabel = string.IsNullOrEmpty(error) ? EventLabelNames.success.ToString() : $"{EventLabelNames.error}: {error}";

        return SendAnalytics(SharedAnalyticsConstants.Account,
                             EventActionNames.Save.ToString(),
                             eventLabel);
    }

    public static Task TrackManageAccountView()
    {
        // Page view for the "/myaccount" path, with "NA" as the module custom dimension.
        return SetViewAnalytics(_myAccountModuleNameView)
                .SetModuleCustomDimension(_stepLabel)
                .SendAsync();
    }

    private static Task SendAnalytics(string category,
                                        string action,
                                        string label,
                                        long value = 0L)
    {
        // All events share the Account category; the action is the enum name, not its number.
        return GetOrCreateBuilder(category, action, label, value).SendAsync();
    }
}
