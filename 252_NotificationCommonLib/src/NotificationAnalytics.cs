/*
 * Sends notification analytics to three sinks: Microsoft Store custom events, a GA helper and an
 * NS helper. The Store event names are built here in the form "N-<FriendlyId>-<action>". The
 * public extension methods fan one notification out in a fixed order: MS, GA, NS for user actions;
 * MS, NS, GA for "shown"; GA then NS for "received". The batch path reads notifications by a state
 * flag from the repository and submits those lacking a target flag. It sets that flag on each one
 * that succeeds and writes the whole batch back. Because the flags live in Notification.State,
 * notifications already marked are filtered out on later runs.
 */
using IXVEVO.Omen.Core.Utilities;
using NotificationCommonLib.Models;
using NotificationCommonLib.Utilities;
using System;
using System.Linq;
using NotificationCommonLib.Repository;
using IXVEVO.Omen.Core.Common.Utilities;
using NotificationCommonLib.Enums;
using IXVEVO.Omen.Core.Common.ConsentManager;
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;

namespace NotificationCommonLib
{
    public static class NotificationAnalytics
    {
        /// <summary>
        /// Building blocks of the MS event name: the category, a '-', the FriendlyId, a '-', then
        /// one action code. The R-prefixed codes are used instead of the plain blocked codes when
        /// reshowBlocked is true.
        /// </summary>
        private const string CATEGORY_MS_NOTIFICATION = "N";
        private const string ACTION_MS_DISMISSED = "D";
        private const string ACTION_MS_BLOCKED_FOR_OGH = "BO";
        private const string ACTION_MS_BLOCKED_FOR_ALL = "BA";
        private const string ACTION_MS_BLOCKED_FOR_OGH_R = "RBO";
        private const string ACTION_MS_BLOCKED_FOR_ALL_R = "RBA";
        private const string ACTION_MS_CLICKED = "C";
        private const string ACTION_MS_SHOWN = "S";

        /// <summary>
        /// Single repository instance shared by the batch path, both for reading notifications by
        /// flag and for writing their updated State back.
        /// </summary>
        private static readonly NotificationsRepository _notificationsRepository = new NotificationsRepository(false);
        private static readonly NotificationAnalyticsGAHelper _notificationAnalyticsGAHelper = new NotificationAnalyticsGAHelper();
        private static readonly NotificationAnalyticsNSHelper _notificationAnalyticsNSHelper = null;
        public static NotificationAnalyticsNSHelper NotificationAnalyticsNSHelper
        {
            get
            {
                // The backing field is readonly and starts as null, so this branch runs on every
                // read and each access builds a new helper instance; no helper state carries over
                // between calls.
                if (_notificationAnalyticsNSHelper == null)
                {
                    return new NotificationAnalyticsNSHelper();
                }
                return _notificationAnalyticsNSHelper;
            }
        }

        /// <summary>
        /// Expression-bodied, so FeatureToggle.Instance is queried again on every read; nothing is
        /// cached in this class.
        /// </summary>
        public static bool ShouldEnableAnalyticsToNotificationService => FeatureToggle.Instance.ShouldEnableAnalyticsToNotificationService();

        /// <summary>
        /// Public method for submitting analytics to MS
        /// </summary>
        /// <param name="notification">Input Notification Object</param>
        /// <param name="microsoftStoreCustomEvent">MS Analytical object</param>
        /// <param name="reshowBlocked">Reshow Blocked Notification or not</param>
        /// <param name="eventAction">Event Action - (Click, Dismiss, Shown)</param>
        public static void SubmitAnalytics(this Notification notification, IMicrosoftStoreCustomEvent microsoftStoreCustomEvent, 
            bool reshowBlocked = false, string eventAction = null)
        {
            // One try covers all three sinks in order, so an exception from MS logging skips GA
            // and NS, and one from GA skips NS; the exception is only logged and never rethrown to
            // the caller.
            try
            {
                OMENEventSource.Log.Info("SubmitAnalytics: Submitting Analytics for: " + notification.ID);

                // Logging analytics to MS
                LogToMS(notification, microsoftStoreCustomEvent, reshowBlocked);

                // Logging analytics to GA
                _notificationAnalyticsGAHelper.LogToGA(notification, eventAction, reshowBlocked);
                // Logged after the GA call returns, so its presence in the log means GA completed
                // without throwing.
                OMENEventSource.Log.Info("SubmitAnalytics: - ###Finish - LogToGA for notification " + notification.FriendlyId);

                // Logging analytics to NS
                NotificationAnalyticsNSHelper.LogToNS(notification, reshowBlocked);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SubmitAnalytics: " + ex.Message);
            }
        }
        /// <summary>
        /// Reports a received notification to GA and then NS only; nothing goes to MS. A throw from
        /// GA skips NS and is only logged.
        /// </summary>
        public static void SubmitReceiveAnalytics(this Notification notification)
        {
            try
            {
                // Logging analytics to GA
                _notificationAnalyticsGAHelper.SubmitReceiveAnalyticsGA(notification);
                // Logging analytics to NS
                NotificationAnalyticsNSHelper.SubmitReceivedAnalyticsNS(notification);

                // Reached only when both GA and NS returned without throwing.
                OMENEventSource.Log.Info("SubmitReceiveAnalytics: - ###Finish - Receive Analytics for notification " + notification.FriendlyId);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SubmitReceiveAnalytics: " + ex.Message);
            }
        }

        /// <summary>
        /// Public method for submitting analytics to GA
        /// </summary>
        /// <param name="notification">Input Notification Object</param>
        public static void SubmitGAAnalytics(this Notification notification)
        {
            // Logging analytics to GA
            _notificationAnalyticsGAHelper.SubmitAnalytics(notification);
        }

        /// <summary>
        /// Public method for submitting "notification shown" analytics to GA/MS
        /// </summary>
        /// <param name="notification">Input Notification Object</param>
        /// <param name="microsoftStoreCustomEvent">MS Analytical object</param>
        public static void SubmitShownAnalytics(this Notification notification, IMicrosoftStoreCustomEvent microsoftStoreCustomEvent, bool isUserNotification)
        {
            // MS Store Custom Events
            HandleAnalyticsForMS(notification, microsoftStoreCustomEvent);

            // NS Analytical Events
            NotificationAnalyticsNSHelper.HandleAnalyticsForNS(notification);

            // GA Analytical Events
            HandleAnalyticsForGA(notification, isUserNotification);
        }

        /// <summary>
        /// Method for submitting "notification shown" analytics to GA
        /// </summary>
        /// <param name="notification">Input Notification Object</param>
        private static void HandleAnalyticsForGA(Notification notification, bool isUserNotification)
        {
            // Logging analytics to GA
            _notificationAnalyticsGAHelper.SubmitShownAnalyticsGA(notification, isUserNotification);
        }

        /// <summary>
        /// Method for submitting "notification shown" analytics to MS Store
        /// </summary>
        /// <param name="notification">Input notification object</param>
        /// <param name="microsoftStoreCustomEvent">MS Analytical object</param>
        public static void HandleAnalyticsForMS(this Notification notification, IMicrosoftStoreCustomEvent microsoftStoreCustomEvent)
        {
            // Logging analytics to MS only when feature toggle is enabled
            if (NotificationStore.NotificationMSCustomEventsEnabled)
            {
                // Only exceptions raised while building the name or starting the send are caught
                // here. The send's task isn't awaited, so a failure inside that task never reaches
                // this catch.
                try
                {
                    // For FriendlyId "abc": ReshowCount 0 gives "N-abc-S"; ReshowCount 1 gives
                    // "N-abc-S2"; ReshowCount 2 gives "N-abc-S3", because the suffix is the count
                    // plus one.
                    string eventType = (notification.ReshowCount == 0) ? CATEGORY_MS_NOTIFICATION + '-' + notification.FriendlyId + '-' + ACTION_MS_SHOWN 
                                                                       : CATEGORY_MS_NOTIFICATION + '-' + notification.FriendlyId + '-' + ACTION_MS_SHOWN + (notification.ReshowCount + 1);
                    // The null-conditional call means a null event sender sends nothing and raises
                    // no error.
                    microsoftStoreCustomEvent?.SendMSFTEventAsync(eventType);
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("SubmitShownAnalytics: " + ex.Message);
                }
            }
        }


        /// <summary>
        /// Submit ACN analytics to GA for launched notifications when privacy consent is granted
        /// </summary>
        public static void SubmitNotificationAnalytics()
        {
            // Without privacy consent nothing is read from the repository or sent. With consent,
            // this entry point processes only USER_LAUNCHED notifications against the GA_SENT
            // target.
            if (ConsentDataStore.PrivacyPermissionGrantedReadonly)
            {
                OMENEventSource.Log.Info("SubmitNotificationAnalytics: Submitting Request to GA for Notifications USER_LAUNCHED");
                SubmitNotificationAnalytics(NotificationSF.GA_SENT, NotificationSF.USER_LAUNCHED);
            }
        }

        /// <summary>
        /// Submit ACN analytics to GA/MS for notifications that carry the given state flag
        /// </summary>
        /// <param name="target">Target</param>
        /// <param name="notificationEvent">State</param>
        private static void SubmitNotificationAnalytics(NotificationSF target, NotificationSF notificationEvent)
        {
            // A null result from the repository is replaced by an empty sequence, so the rest of
            // the method runs with nothing to process rather than failing.
            var notifications = _notificationsRepository.GetNotificationsByStateFlags(notificationEvent) ?? Enumerable.Empty<Notification>();
            // Keeps notifications that do not yet carry every bit of the target. With target
            // GA_SENT, a notification whose State already includes GA_SENT is dropped, while one
            // with only USER_LAUNCHED set is kept.
            var noTargetNotifications = notifications?.Where(n => (n.State & (int)target) != (int)target)?.ToList();
            // Logs each pending item as "ID=State" joined by commas; for an empty list the string
            // after "are" is empty.
            OMENEventSource.Log.Info($"{nameof(SubmitNotificationAnalytics)}:Notifications for {target} are {string.Join(",", noTargetNotifications.Select(n => n.ID + "=" + n.State))}");
            foreach (var item in noTargetNotifications)
            {
                // Only GA_SENT and MS_SENT are handled. For any other target the loop does
                // nothing, but the list is still written back below.
                switch (target)
                {
                    case NotificationSF.GA_SENT:
                        try
                        {
                            // Each GA submission has its own try, so one failing notification does
                            // not stop the rest of the batch.
                            OMENEventSource.Log.Info("SubmitNotificationAnalytics:Notification analytics submitting for GA " + item.ID);
                            item.SubmitGAAnalytics();
                            // The flag is set only after SubmitGAAnalytics returns without
                            // throwing. A failed item keeps no GA_SENT bit and is picked up again
                            // on the next run.
                            item.State |= (int)NotificationSF.GA_SENT;
                            OMENEventSource.Log.Info($"SubmitNotificationAnalytics:Notification analytics submitted for GA. IsdenId=null, field removed");
                        }
                        catch (Exception e)
                        {
                            OMENEventSource.Log.Error($"{nameof(SubmitNotificationAnalytics)}:Notification analytics submitting for GA {item.ID}. Error {e}");
                        }
                        break;
                    // No try is needed here because SubmitAnalytics catches its own exceptions.
                    // MS_SENT is only set inside LogToMS when an event name matched, so unmatched
                    // items stay pending. SubmitAnalytics also sends to GA and NS.
                    case NotificationSF.MS_SENT:
                        OMENEventSource.Log.Info("SubmitNotificationAnalytics:Notification analytics submitting for MS " + item.ID);
                        // A new store-event sender is created for every item in the batch.
                        var storeCustomEvent = new OCCCommonStore();
                        item.SubmitAnalytics(storeCustomEvent, false);
                        OMENEventSource.Log.Info($"SubmitNotificationAnalytics:Notification analytics submitted for MS.");
                        break;
                }
            }
            // Writes back every filtered notification, including ones whose submission failed and
            // whose State is unchanged; this is how the new flag bits are persisted.
            _notificationsRepository.InsertOrUpdate(_notificationsRepository.Table, noTargetNotifications);
            OMENEventSource.Log.Info($"{nameof(SubmitNotificationAnalytics)}:Notification analytics submitted. isGAEnabled: {ConsentDataStore.PrivacyPermissionGrantedReadonly}");
        }

        /// <summary>
        /// Method for submitting analytics to MS
        /// </summary>
        /// <param name="n">Input Notification Object</param>
        /// <param name="microsoftStoreCustomEvent">MS Analytical object</param>
        /// <param name="reshowBlocked">Reshow Blocked Notification or not</param>
        private static void LogToMS(Notification n, IMicrosoftStoreCustomEvent microsoftStoreCustomEvent, bool reshowBlocked = false)
        {
            // With MS custom events disabled, nothing is sent and no MS_SENT or FINISHED bits are
            // set.
            if (!NotificationStore.NotificationMSCustomEventsEnabled)
            {
                return;
            }

            // Stays empty when no pattern below matches; an empty name means no event is sent and
            // State is left untouched.
            string eventType = string.Empty;
            // Each test requires all three bits to be set, and the tests run in order: clicked,
            // then dismissed, then blocked. A State carrying both the clicked set and
            // USER_DISMISSED gives "N-<FriendlyId>-C", because the first match wins.
            if ((n.State & (byte)(NotificationSF.USER_CLICKED | NotificationSF.USER_LAUNCHED | NotificationSF.USER_FOCUSSED)) == 
                        ((byte)(NotificationSF.USER_CLICKED | NotificationSF.USER_LAUNCHED | NotificationSF.USER_FOCUSSED)))
            {
                eventType = CATEGORY_MS_NOTIFICATION + '-' + n.FriendlyId + '-' + ACTION_MS_CLICKED;
            }
            else if ((n.State & (byte)(NotificationSF.USER_DISMISSED | NotificationSF.USER_LAUNCHED | NotificationSF.USER_FOCUSSED))
                        == ((byte)(NotificationSF.USER_DISMISSED | NotificationSF.USER_LAUNCHED | NotificationSF.USER_FOCUSSED)))
            {
                eventType = CATEGORY_MS_NOTIFICATION + '-' + n.FriendlyId + '-' + ACTION_MS_DISMISSED;
            }
            else if ((n.State & (byte)(NotificationSF.ACCEPTED | NotificationSF.USER_LAUNCHED | NotificationSF.DISABLED))
                        == ((byte)(NotificationSF.ACCEPTED | NotificationSF.USER_LAUNCHED | NotificationSF.DISABLED)))
            {
                // The blocked name depends on the current notification setting reported by the
                // system. Any result other than the two cases below leaves the name empty, so
                // nothing is sent even though the state bits matched.
                switch (IXVEVO.Omen.Core.Common.Utilities.Utility.DetectNotificationBlockedSetting())
                {
                    case IXVEVO.Omen.Core.Common.Utilities.Utility.NotificationSettingState.NotificationBlockedForOghApp:
                        // For FriendlyId "abc": reshowBlocked true gives "N-abc-RBO", false gives
                        // "N-abc-BO".
                        eventType = (reshowBlocked) ? CATEGORY_MS_NOTIFICATION + '-' + n.FriendlyId + '-' + ACTION_MS_BLOCKED_FOR_OGH_R :
                            CATEGORY_MS_NOTIFICATION + '-' + n.FriendlyId + '-' + ACTION_MS_BLOCKED_FOR_OGH;
                        break;
                    case IXVEVO.Omen.Core.Common.Utilities.Utility.NotificationSettingState.NotificationBlockedForAllApps:
                        eventType = (reshowBlocked) ? CATEGORY_MS_NOTIFICATION + '-' + n.FriendlyId + '-' + ACTION_MS_BLOCKED_FOR_ALL_R :
                            CATEGORY_MS_NOTIFICATION + '-' + n.FriendlyId + '-' + ACTION_MS_BLOCKED_FOR_ALL;
                        break;
                }
            }

            // A non-null microsoftStoreCustomEvent is required here. A null one throws before the
            // flags are set, and SubmitAnalytics then catches it, which skips GA and NS.
            if (!String.IsNullOrEmpty(eventType))
            {
                // Triggering an event when user takes actions on ACN
                microsoftStoreCustomEvent.SendMSFTEventAsync(eventType);
                // Marks the in-memory notification only; persisting it is up to the caller, as the
                // batch path does when it writes back.
                n.State |= (int)(NotificationSF.MS_SENT | NotificationSF.FINISHED);
                OMENEventSource.Log.Info("LogToMS:Notification analytics submitted to MS for Id=" + n.ID);
            }
        }
    }
}
