/*
 * Sends notification analytics to three sinks: Microsoft Store custom events, a Google Analytics
 * helper and a second helper. Per-notification entry points run those sinks in a fixed order.
 * Outcomes are encoded as "category-friendlyId-action" strings built from the notification's State
 * bit flags. A batch pass reads launched notifications that lack the GA_SENT flag and submits each
 * one. It then sets the flag and writes every row back through the shared repository, so a later
 * pass skips notifications that went through. Several small members forward directly to
 * CloudServiceAnalytics for friendly-id, stack submission and debug-label handling.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common
{
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Common.Analytics;
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Core.Common.Privacy;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.Logger;
    using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.Features.Services.Notifications.Common.Enums;
    using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
    using IXVEVO.Omen.Features.Services.Notifications.Common.Repository;
    using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
    using Microsoft.Toolkit.Uwp.Notifications;
    using System;
    using System.Linq;
    using static IXVEVO.Omen.Core.Common.Utilities.Utility;

    /// <summary>
    /// static class to case all notification analytics.
    /// </summary>
    public static class NotificationAnalytics
    {
        /// <summary>
        /// Instance of Notification Repo for notification specific analytic call
        /// </summary>
        private static readonly NotificationsRepository _notificationsRepository = new NotificationsRepository(false);

        /// <summary>
        /// One shared Google Analytics helper serves every GA call in this class, both the
        /// per-notification paths and the batch pass.
        /// </summary>
        private static readonly NotificationAnalyticsGAHelper _notificationAnalyticsGAHelper = new NotificationAnalyticsGAHelper();

        /// <summary>
        /// This field is never assigned anything but null, so the property below decides which
        /// helper is used.
        /// </summary>
        private static readonly NotificationAnalyticsNSHelper _notificationAnalyticsNSHelper = null;

        #region Analytics Constants

        #region category

        /// <summary>
        /// The notification MS category
        /// </summary>
        private const string CATEGORY_MS_NOTIFICATION = "N";
        #endregion

        #region ACTION

        /// <summary>
        /// The action to be used when notification is dismissed.
        /// </summary>
        private const string ACTION_MS_DISMISSED = "D";

        /// <summary>
        /// The action to be used when notification is blocked.
        /// </summary>
        private const string ACTION_MS_BLOCKED_FOR_OGH = "BO";

        /// <summary>
        /// The action to be used when notification is blocked.
        /// </summary>
        private const string ACTION_MS_BLOCKED_FOR_ALL = "BA";

        /// <summary>
        /// The action to be used when notification is blocked.
        /// </summary>
        private const string ACTION_MS_BLOCKED_FOR_OGH_R = "RBO";

        /// <summary>
        /// The action to be used when notification is blocked.
        /// </summary>
        private const string ACTION_MS_BLOCKED_FOR_ALL_R = "RBA";

        /// <summary>
        /// The action to be used when notification is clicked.
        /// </summary>
        private const string ACTION_MS_CLICKED = "C";

        /// <summary>
        /// The action to be used when notification is shown.
        /// </summary>
        private const string ACTION_MS_SHOWN = "S";

        #endregion
        #endregion

        /// <summary>
        /// Because the backing field is null, every read of this property constructs a new
        /// NotificationAnalyticsNSHelper rather than returning a shared one.
        /// </summary>
        public static NotificationAnalyticsNSHelper NotificationAnalyticsNSHelper => _notificationAnalyticsNSHelper == null ? new NotificationAnalyticsNSHelper() : _notificationAnalyticsNSHelper;

        /// <summary>
        /// Re-evaluated through the feature toggle on every read; nothing is cached here.
        /// </summary>
        public static bool ShouldEnableAnalyticsToNotificationService => FeatureToggle.Instance.ShouldEnableAnalyticsToNotificationService();

        /// <summary>
        /// This member and the ones down to ClearDebugLabel hold no logic of their own; each passes
        /// its arguments straight to the same-named CloudServiceAnalytics call.
        /// </summary>
        public static string GetConstFriendlyId()
        {
            return CloudServiceAnalytics.GetFriendlyId(); 
        }

        public static void NeedSubmitNotification(bool needSubmit)
        {
            CloudServiceAnalytics.NeedSubmitNotification(needSubmit);
        }

        public static void SubmitNotificationStack()
        {
            CloudServiceAnalytics.SubmitToastNotificationStack();
        }

        /// <summary>
        /// The debug text and label members share whatever state CloudServiceAnalytics keeps, so
        /// the set, append, submit and clear calls act on the same debug buffer.
        /// </summary>
        public static void SetDebugRootText(string param)
        {
            CloudServiceAnalytics.SetDebugRootText(param);
        }

        public static string GetDebugRootText()
        {
            return CloudServiceAnalytics.GetDebugRootText();
        }

        public static void AppendDebugLabel(string param, bool islast = true)
        {
            CloudServiceAnalytics.AppendDebugLabel(param, islast);
        }

        public static void SubmitDebugAnalytics()
        {
            CloudServiceAnalytics.SubmitToastNotificationStackAnalytics();
        }

        public static void SubmitToastNotificationStackAnalyticsForFile()
        {
            CloudServiceAnalytics.SubmitToastNotificationStackAnalyticsForFile();
        }

        public static void ClearDebugLabel()
        {
            CloudServiceAnalytics.ClearDebugLabel();
        }

        /// <summary>
        /// Method to submit notification analytics to IMicrosoftStoreCustomEvent
        /// </summary>
        /// <param name="notification">Instance of type <see cref="Notification"/></param>
        /// <param name="microsoftStoreCustomEvent">Instance of type <see cref="IMicrosoftStoreCustomEvent"/></param>
        /// <param name="reshowBlocked">Their are two types of blocked notifications, one is shown for the first time and another is a reshow blocked notifications. This is to differentiate between these two in analytics</param>
        public static void SubmitAnalytics(this Notification notification, IMicrosoftStoreCustomEvent microsoftStoreCustomEvent, bool reshowBlocked = false, string eventAction = null)
        {
            // Log Notification Analytics for MS CloudServices 
            try
            {
                // The three sinks run in order: MS, then GA, then the second helper.
                LoggingExtensions.LogInfo($"SubmitAnalytics: Submitting Analytics for: {notification.ID}", "", nameof(SubmitAnalytics));
                // LogToMS catches its own exceptions, so an MS failure does not stop GA. An
                // exception from GA or the second helper skips the steps after it and lands in the
                // catch below.
                LogToMS(notification, microsoftStoreCustomEvent, reshowBlocked);

                // Log Notification Analytics for Google Services (Firebase)
                _notificationAnalyticsGAHelper.LogToGA(notification, eventAction, reshowBlocked);

                LoggingExtensions.LogInfo($"SubmitAnalytics: - ###Finish - LogToGA for notification {notification.FriendlyId}", "", nameof(SubmitAnalytics));

                // Log Notification Analytics for New Sevice (OCC First-side GADictionary)
                NotificationAnalyticsNSHelper.LogToNS(notification, reshowBlocked);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"SubmitAnalytics: {ex.Message}");
                // The caught exception is reported with user tracking only when analytics is
                // enabled in privacy settings. Otherwise it goes through the anonymous exception
                // call.
                if (PrivacyConfigurationSingleton.Instance.IsAnalyticsEnabled)
                {
                    AnalyticsLocator.AnalyticsService.TrackException($"SubmitAnalytics: {ex.Message}");
                }
                else
                {
                    AnalyticsLocator.AnalyticsService.AnonymousTrackException($"SubmitAnalytics: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Only the GA helper is called for receipt; any exception is logged and reported the same
        /// way as in SubmitAnalytics, then swallowed.
        /// </summary>
        public static void SubmitReceiveAnalytics(this Notification notification)
        {
            try
            {
                _notificationAnalyticsGAHelper.SubmitReceiveAnalyticsGA(notification);

                LoggingExtensions.LogInfo($"SubmitReceiveAnalytics: - ###Finish - Receive Analytics for notification {notification.FriendlyId}", "", nameof(SubmitReceiveAnalytics));
            }
            // Log error for Analytics and continue with code flow.
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"SubmitReceiveAnalytics: {ex.Message}");
                if (PrivacyConfigurationSingleton.Instance.IsAnalyticsEnabled)
                {
                    AnalyticsLocator.AnalyticsService.TrackException($"Error Receive Analytics for notification: {ex.Message}");
                }
                else
                {
                    AnalyticsLocator.AnalyticsService.AnonymousTrackException($"Error Receive Analytics for notification: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// There is no try/catch here, so exceptions reach the caller; the batch pass below relies
        /// on this to leave GA_SENT unset when a submission throws.
        /// </summary>
        public static void SubmitGAAnalytics(this Notification notification)
        {
            // Log Notification Analytics for Google Services (Firebase)
            _notificationAnalyticsGAHelper.SubmitAnalytics(notification);
        }

        /// <summary>
        /// The sinks run in the order MS, second helper, GA. Only the MS step guards itself, so an
        /// exception from the second helper prevents the GA call.
        /// </summary>
        public static void SubmitShownAnalytics(this Notification notification, IMicrosoftStoreCustomEvent microsoftStoreCustomEvent, bool isUserNotification)
        {
            //Log Analytics for Microsoft
            notification.HandleAnalyticsForMS(microsoftStoreCustomEvent);

            //Log Analytics for New Service (OCC First-side GADictionary)
            NotificationAnalyticsNSHelper.HandleAnalyticsForNS(notification);

            //Log Analytics for Firebase
            HandleAnalyticsForGA(notification, isUserNotification);
        }

        /// <summary>
        /// isUserNotification is passed only to the GA helper; the MS and second-helper paths do
        /// not receive it.
        /// </summary>
        private static void HandleAnalyticsForGA(Notification notification, bool isUserNotification)
        {
            _notificationAnalyticsGAHelper.SubmitShownAnalyticsGA(notification, isUserNotification);
        }

        /// <summary>
        /// Does nothing unless MS custom events are enabled in NotificationStore. Errors are logged
        /// and not rethrown.
        /// </summary>
        public static void HandleAnalyticsForMS(this Notification notification, IMicrosoftStoreCustomEvent microsoftStoreCustomEvent)
        {
            if (NotificationStore.NotificationMSCustomEventsEnabled)
            {
                // Log Notification Analytics for MS CloudServices 
                try
                {
                    // A first showing gives "N-{FriendlyId}-S". A reshow appends ReshowCount + 1,
                    // so FriendlyId 7 with ReshowCount 2 gives "N-7-S3", counting the original
                    // showing as the first.
                    string actionValue = notification.ReshowCount == 0 ? $"N-{notification.FriendlyId}-{ACTION_MS_SHOWN}" :
                    $"{CATEGORY_MS_NOTIFICATION}-{notification.FriendlyId}-{ACTION_MS_SHOWN}{notification.ReshowCount + 1}";

                    // The null-conditional call skips sending when no event sink is supplied.
                    microsoftStoreCustomEvent?.SendMSFTEventAsync(actionValue);
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"SubmitShownAnalytics: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Method to submit analytics
        /// </summary>
        public static void SubmitNotificationAnalytics()
        {
            // The batch pass runs only when analytics is enabled in privacy settings. Nothing is
            // read or marked otherwise, so pending notifications stay pending.
            if (PrivacyConfigurationSingleton.Instance.IsAnalyticsEnabled)
            {
                LoggingExtensions.LogInfo($"NotificationAnalytics::SubmitNotificationAnalytics", $"Submitting Request to GA for Notifications USER_LAUNCHED", $"SubmitNotificationAnalytics");
                // The GA_SENT target is paired with the USER_LAUNCHED state, so only launched
                // notifications are considered.
                SubmitNotificationAnalytics(NotificationSF.GA_SENT, NotificationSF.USER_LAUNCHED);
            }
        }

        private static void SubmitNotificationAnalytics(NotificationSF target, NotificationSF notificationEvent)
        {
            // Rows are fetched by the event flag. Those whose State already contains every bit of
            // the target are then dropped. For example, State USER_LAUNCHED alone passes, while
            // USER_LAUNCHED | GA_SENT is filtered out.
            var notifications = _notificationsRepository.GetNotificationsByStateFlags(notificationEvent).Where(
                    n => (n.State & (int)target) != (int)target).ToArray();
            var tag = nameof(NotificationAnalytics) + "::" + nameof(SubmitNotificationAnalytics);
            LoggingExtensions.LogInfo(tag, $"Notifications for {target.ToString()} are " + string.Join(",", notifications.Select(n => $"{n.ID}={n.State}")), $"SubmitNotificationAnalytics");
            // The common store is passed as the IMicrosoftStoreCustomEvent sink to SubmitAnalytics
            // in the MS branch.
            OCCCommonStore commonStore = new OCCCommonStore();
            foreach (var notification in notifications)
            {
                switch (target)
                {
                    case NotificationSF.GA_SENT:
                        try
                        {
                            LoggingExtensions.LogInfo(tag, $"Notification analytics submitting for GA {notification.ID}", $"SubmitNotificationAnalytics");
                            notification.SubmitGAAnalytics();
                            // The flag is set only after SubmitGAAnalytics returns. A throwing
                            // submission leaves it clear, so that notification is picked up again
                            // by the next pass.
                            notification.State |= (int)NotificationSF.GA_SENT;
                            LoggingExtensions.LogInfo(tag, $"Notification analytics submitted for GA.", $"SubmitNotificationAnalytics");
                        }
                        catch (Exception e)
                        {
                            // The exception is logged and the loop continues with the next
                            // notification.
                            LoggingExtensions.LogException(tag, e, $"Exception submitting Notification {notification.ID} analytics", $"SubmitNotificationAnalytics");
                        }
                        break;
                    case NotificationSF.MS_SENT:
                        LoggingExtensions.LogInfo(tag, $"Notification analytics submitting for MS {notification.ID}", $"SubmitNotificationAnalytics");
                        notification.SubmitAnalytics(commonStore);
                        LoggingExtensions.LogInfo(tag, $"Notification analytics submitted for MS.", $"SubmitNotificationAnalytics");
                        break;
                }
            }

            // All selected rows are written back in one call, whether or not their submission
            // succeeded, so the flag changes made in the loop are persisted together.
            _notificationsRepository.InsertOrUpdate(_notificationsRepository.Table, notifications);
            LoggingExtensions.LogInfo(tag, $"Notification analytics submitted. IsAnalyticsEnabled: {PrivacyConfigurationSingleton.Instance.IsAnalyticsEnabled}", $"SubmitNotificationAnalytics");
        }

        #region UTILITY METHOD

        /// <summary>
        /// Chooses one MS action from the notification's State and sends it. It marks the
        /// notification as sent only when an action was chosen, and it swallows all exceptions
        /// after logging.
        /// </summary>
        private static void LogToMS(Notification n,
                                   IMicrosoftStoreCustomEvent microsoftStoreCustomEvent,
                                   bool reshowBlocked = false)
        {
            try
            {
                // Disabled MS custom events return before any State change, so MS_SENT and NS_SENT
                // stay clear.
                if (!NotificationStore.NotificationMSCustomEventsEnabled)
                {
                    return;
                }

                string actionValue = string.Empty;

                // Every branch needs USER_LAUNCHED. The checks run in order clicked, dismissed,
                // blocked, so a State carrying both CLICKED_IN_APP and DISMISS reports "C". For
                // example, FriendlyId 12 clicked gives "N-12-C".
                if ((n.State & (int)NotificationSF.USER_LAUNCHED) == (int)NotificationSF.USER_LAUNCHED &&
                             (n.State & (int)NotificationSF.CLICKED_IN_APP) == (int)NotificationSF.CLICKED_IN_APP)
                {
                    actionValue = $"{CATEGORY_MS_NOTIFICATION}-{n.FriendlyId}-{ACTION_MS_CLICKED}";
                }
                else if ((n.State & (int)NotificationSF.USER_LAUNCHED) == (int)NotificationSF.USER_LAUNCHED &&
                             (n.State & (int)NotificationSF.DISMISS) == (int)NotificationSF.DISMISS)
                {
                    actionValue = $"{CATEGORY_MS_NOTIFICATION}-{n.FriendlyId}-{ACTION_MS_DISMISSED}";
                }
                else if ((n.State & (int)NotificationSF.USER_LAUNCHED) == (int)NotificationSF.USER_LAUNCHED &&
                            (n.State & (int)NotificationSF.BLOCKED_SETTING) == (int)NotificationSF.BLOCKED_SETTING)
                {
                    // For a blocked notification the action depends on the current system
                    // notification setting. reshowBlocked picks the "R"-prefixed variant, so
                    // blocked-for-all on a reshow gives "N-12-RBA".
                    switch (Core.Common.Utilities.Utility.DetectNotificationBlockedSetting())
                    {
                        case NotificationSettingState.NotificationBlockedForOghApp:
                            actionValue = reshowBlocked == false ? $"{CATEGORY_MS_NOTIFICATION}-{n.FriendlyId}-{ACTION_MS_BLOCKED_FOR_OGH}" :
                                $"{CATEGORY_MS_NOTIFICATION}-{n.FriendlyId}-{ACTION_MS_BLOCKED_FOR_OGH_R}";
                            break;
                        case NotificationSettingState.NotificationBlockedForAllApps:
                            actionValue = reshowBlocked == false ? $"{CATEGORY_MS_NOTIFICATION}-{n.FriendlyId}-{ACTION_MS_BLOCKED_FOR_ALL}" :
                                $"{CATEGORY_MS_NOTIFICATION}-{n.FriendlyId}-{ACTION_MS_BLOCKED_FOR_ALL_R}";
                            break;
                    }
                }

                // Any other combination, including a blocked setting state that is neither of the
                // two cases, leaves actionValue empty. Then nothing is sent and State is
                // unchanged.
                if (!string.IsNullOrEmpty(actionValue))
                {
                    microsoftStoreCustomEvent.SendMSFTEventAsync(actionValue);

                    // Both MS_SENT and NS_SENT are set in memory only. Persisting them is left to
                    // whoever saves the notification, such as the batch pass's InsertOrUpdate.
                    n.State |= (int)(NotificationSF.MS_SENT | NotificationSF.NS_SENT);

                    LoggingExtensions.LogInfo($"LogToMS:Notification analytics submitted to MS for Id={n.ID}", "", nameof(LogToMS));
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LogToMS: {ex.Message}");
            }
        }
        #endregion
    }
}
