/*
 * Works out which notification-service action word a notification's state calls for, and marks the
 * notification as submitted once an action is found. LogToNS reads the State bit flags and, for a
 * completed toast, asks SetActionBasedOnNotificationBlockSetting to choose between the block and
 * reshow-block words. HandleAnalyticsForNS only sets the submitted flags. Both are gated by the
 * same feature toggle and mutate the caller's Notification in place.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common;

using System;
using global::IXVEVO.Omen.Core.Common.Extensions;
using global::IXVEVO.Omen.Core.Common.Utilities;
using global::IXVEVO.Omen.Core.Utilities;
using global::IXVEVO.Omen.Core.Utilities.Notification;
using global::IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using global::IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using System.Threading;

/// <summary>
/// Notification analytics helper for the notification service.
/// </summary>
public class NotificationAnalyticsNSHelper
{
    /// <summary>
    /// Virtual, so a subclass can override the gate. The base getter queries the feature toggle on
    /// every read rather than caching it.
    /// </summary>
    public virtual bool ShouldEnableAnalyticsToNotificationService {get
        {
            return FeatureToggle.Instance.ShouldEnableAnalyticsToNotificationService();
        }
    }

    public string LogToNS(Notification notification, bool reshowBlocked = false)
    {
        try
        {
            // When the toggle is off, execution falls through to the final return, so callers get
            // an empty string and State is left unchanged.
            if (ShouldEnableAnalyticsToNotificationService)
            {
                this.LogInfo($"LogToNS: Start for id {notification.FriendlyId}");

                // Culture names are uppercased, so "en-US" becomes "EN-US". Action starts empty
                // and stays empty unless one of the state branches below matches.
                NotificationAnalyticsRequest analytics = new NotificationAnalyticsRequest()
                {
                    FriendlyId = notification.FriendlyId,
                    NotificationId = notification.ID,
                    Action = string.Empty,
                    ClientID = NotificationStore.AnonymousCid,
                    Language = Thread.CurrentThread.CurrentCulture.Name.ToUpper()
                };

                // Each test requires every bit of the flag to be set, and the branches are checked
                // in order. A state with both Clicked_NS and UserDismissed_NS therefore reports
                // "clicked".
                if ((notification.State & (int)NotificationState.Clicked_NS) == (int)NotificationState.Clicked_NS)
                {
                    analytics.Action = NotificationConstants.ACTION_NS_CLICKED;
                }
                else if ((notification.State & (int)NotificationState.UserDismissed_NS) == (int)NotificationState.UserDismissed_NS)
                {
                    analytics.Action = NotificationConstants.ACTION_NS_DISMISSED;
                }
                else if ((notification.State & (int)NotificationState.CompletedSuccess_NS) == (int)NotificationState.CompletedSuccess_NS)
                {
                    analytics.Action = SetActionBasedOnNotificationBlockSetting(Core.Common.Utilities.Utility.DetectNotificationBlockedSetting(), reshowBlocked);
                }

                // The submitted flags are ORed in only when an action was chosen. For example, a
                // completed toast whose block setting maps to no action leaves State untouched.
                if (!string.IsNullOrEmpty(analytics.Action))
                {
                    notification.State |= (int)(NotificationState.Submitted_GA | NotificationState.Submitted_NS);
                }

                return analytics.Action;
            }
        }
        catch (Exception ex)
        {
            // Uses the null-conditional so a null notification, which throws at the first access
            // above, can still be logged here before the empty result is returned.
            this.LogInfo($"{nameof(LogToNS)}: - ###Error for id {notification?.FriendlyId} with reason {ex.Message}");
        }

        return string.Empty;
    }

    /// <summary>
    /// Example: NotificationBlockedForAllApps with reshowBlocked true gives "reshowBlockAll". Any
    /// setting other than the two blocked states gives an empty string.
    /// </summary>
    public string SetActionBasedOnNotificationBlockSetting(Core.Common.Utilities.Utility.NotificationSettingState notificationSettingState, bool reshowBlocked)
    {
        switch (notificationSettingState)
        {
            case Core.Common.Utilities.Utility.NotificationSettingState.NotificationBlockedForOghApp:
                return reshowBlocked == false ? NotificationConstants.ACTION_NS_BLOCKOMEN : NotificationConstants.ACTION_NS_RESHOWBLOCKOMEN;

            case Core.Common.Utilities.Utility.NotificationSettingState.NotificationBlockedForAllApps:
                return reshowBlocked == false ? NotificationConstants.ACTION_NS_BLOCKALL : NotificationConstants.ACTION_NS_RESHOWBLOCKALL;

            default: return string.Empty;
        }
    }

    /// <summary>
    /// Unlike LogToNS, this sets both submitted flags without checking State, as long as the toggle
    /// is on.
    /// </summary>
    public void HandleAnalyticsForNS(Notification notification)
    {
        try
        {
            if (ShouldEnableAnalyticsToNotificationService)
            {
                notification.State |= (int)(NotificationState.Submitted_GA | NotificationState.Submitted_NS);
                this.LogInfo($"{nameof(HandleAnalyticsForNS)}: Shown Analytics Submitted to MS for ID: " + notification.ID + "..");
            }
        }
        catch (Exception ex)
        {
            this.LogError($"Failed {nameof(HandleAnalyticsForNS)} with reason: {ex.Message}");
        }
    }
}
