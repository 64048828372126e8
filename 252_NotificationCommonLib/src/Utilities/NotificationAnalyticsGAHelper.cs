/*
 * Sends notification events to AnalyticsLocator.AnalyticsService as anonymous events under the
 * NotificationModule category, each tagged with a new GUID. Shown, received and LogToGA events are
 * skipped unless the analytics toggle is on. SubmitAnalytics is not gated and reports clicks
 * through TrackEvent under the Launch category. GetEventLabel picks each label, and LogToGA
 * derives its action from the same State masks, in the same order, as LogToNS. Shown and LogToGA
 * events OR 2112 into State once sent, and the four reporting methods log exceptions instead of
 * throwing.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using NotificationCommonLib.Models;
using System;
using System.IO.Pipes;

namespace NotificationCommonLib.Utilities
{
    public class NotificationAnalyticsGAHelper
    {
        private const string CATEGORY_GA_LAUNCH = "Launch";

        private const string ACTION_GA_NOTIFICATION_CLICKED = "NotificationClicked";

        private const string ACTION_GA_CLICKED = "NotificationToastClicked";
        private const string ACTION_GA_RECEIVED = "NotificationToastReceived";
        private const string ACTION_GA_SHOWN = "NotificationToastShown";

        private const string ACTION_GA_DISMISSED = "NotificationToastDismissed";
        private const string ACTION_GA_OGH_BLOCKED = "NotificationToastBlockedOGH";
        private const string ACTION_GA_ALL_BLOCKED = "NotificationToastBlockedAll";
        private const string ACTION_GA_RESHOW_OGH_BLOCKED = "NotificationToastReshownBlockedOGH";
        private const string ACTION_GA_RESHOW_ALL_BLOCKED = "NotificationToastReshownBlockedAll";
        

        /// <summary>
        /// Both toggles are re-read on each access. The welcome toggle only changes which label
        /// GetEventLabel returns.
        /// </summary>
        internal virtual bool ShouldEnableWelcomeNotification => FeatureToggle.Instance.ShouldEnableWelcomeNotification();
        internal virtual bool ShouldEnableNotificationGAAnalytics => FeatureToggle.Instance.ShouldEnableNotificationGAAnalytics();

        internal void SubmitShownAnalyticsGA(Notification notification, bool isUserNotification)
        {
            try
            {
                if (ShouldEnableNotificationGAAnalytics)
                {
                    // ReshowCount 2, for example, gives "NotificationToastShown3".
                    var eventAction = notification.ReshowCount == 0 ? ACTION_GA_SHOWN : $"{ACTION_GA_SHOWN}{notification.ReshowCount + 1}"; //if reshow happens, record the reshow number
                    var eventLabel = GetEventLabel(notification, isUserNotification);

                    // If this throws, the State update below is skipped and the catch logs the
                    // error.
                    SubmitAnalyticsWithoutConsent(eventAction, eventLabel, 2);
                    notification.State |= 2112; //to limit triggering analytics submission to only once per notification session

                }
            }
            catch (Exception e)
            {
                this.LogError("SubmitShownAnalyticsGA: - ###Error sending GA Analytics for shown notification " + e.Message);
            }
        }

        /// <summary>
        /// The welcome check comes first: it needs the toggle on and Category exactly "WELCOME"
        /// (case-sensitive), and it applies even when isUserNotification is true. Otherwise user
        /// notifications use SubCategory and all others use FriendlyId.
        /// </summary>
        private string GetEventLabel(Notification notification, bool isUserNotification = false)
        {
            var eventLabel = string.Empty;
            //For welcome notification, use a hardcoded string as event label
            if (ShouldEnableWelcomeNotification && notification.Category == "WELCOME")
            {
                eventLabel = NotificationConstants.WELCOME_NOTIFICATION_EL;
            }
            else if (isUserNotification)
            {
                eventLabel = notification.SubCategory;
            }
            else
            {
                eventLabel = notification.FriendlyId;
            }
            return eventLabel;
        }

        internal void SubmitReceiveAnalyticsGA(Notification notification)
        {
            try
            {
                if (ShouldEnableNotificationGAAnalytics)
                {
                    var eventAction = ACTION_GA_RECEIVED;
                    // isUserNotification is false here, so the label is either the welcome label
                    // or FriendlyId.
                    var eventLabel = GetEventLabel(notification, false);

                    // Received events leave State untouched, unlike shown events.
                    SubmitAnalyticsWithoutConsent(eventAction, eventLabel, 2);
                }
            }
            catch (Exception e)
            {
                this.LogError("SubmitReceiveAnalyticsGA: - ###Error sending GA Analytics for Received notification " + e.Message);
            }
        }

        /// <summary>
        /// A single call can send two events: one derived from State, and one for eventAction when
        /// the caller passes a non-empty value.
        /// </summary>
        internal void LogToGA(Notification notification, string eventAction, bool reshowBlocked = false)
        {
            try
            {
                if (!ShouldEnableNotificationGAAnalytics)
                {
                    return;
                }
                var eventActionValue = string.Empty;

                // 11 (1|2|8) is checked before 7 (1|2|4) and 19 (1|2|16), so a State of 15 reports
                // a click, not a dismissal.
                if ((notification.State & 11) == 11)
                {
                    eventActionValue = ACTION_GA_CLICKED;
                }
                else if ((notification.State & 7) == 7)
                {
                    eventActionValue = ACTION_GA_DISMISSED;
                }
                else if ((notification.State & 19) == 19)
                {
                    // Any other block setting leaves the action empty, so no derived event is
                    // sent.
                    switch (this.NotificationBlockedSetting())
                    {
                        case IXVEVO.Omen.Core.Common.Utilities.Utility.NotificationSettingState.NotificationBlockedForOghApp:
                            eventActionValue = !reshowBlocked ? ACTION_GA_OGH_BLOCKED : ACTION_GA_RESHOW_OGH_BLOCKED;
                            break;
                        case IXVEVO.Omen.Core.Common.Utilities.Utility.NotificationSettingState.NotificationBlockedForAllApps:
                            eventActionValue = !reshowBlocked ? ACTION_GA_ALL_BLOCKED : ACTION_GA_RESHOW_ALL_BLOCKED;
                            break;
                    }
                }

                if (!string.IsNullOrEmpty(eventActionValue))
                {
                    // This label can be the fixed welcome label, while the caller's event below
                    // always uses FriendlyId.
                    var eventLabel = GetEventLabel(notification, false);
                    var eventValue = Constants.ZERO;
                    this.SubmitAnalyticsWithoutConsent(eventActionValue, eventLabel, eventValue);
                    // 2112 is 2048|64; the 64 bit is also part of the 8256 that
                    // NotificationAnalyticsNSHelper sets.
                    notification.State |= 2112;
                    this.LogInfo("LogToGA:Notification analytics submitted to GA for Id=" + notification.ID);
                }

                if (!string.IsNullOrEmpty(eventAction))
                {
                    var eventLabel = notification.FriendlyId;
                    var eventValue = Constants.ZERO;
                    this.SubmitAnalyticsWithoutConsent(eventAction, eventLabel, eventValue);
                    notification.State |= 2112;
                    this.LogInfo("LogToGA:Notification analytics submitted to GA for Id=" + notification.ID);
                }
            }
            catch (Exception e)
            {
                this.LogError("LogToGA: - ###Error in sending GA Analytics " + e.Message);
            }

        }

        internal virtual void SubmitAnalytics(Notification notification)
        {
            try
            {
                if ((notification.State & 11) == 11)
                {
                    // Not gated by the analytics toggle, and sent through TrackEvent rather than
                    // AnonymousTrackEvent. Only the click mask triggers it.
                    AnalyticsLocator.AnalyticsService.TrackEvent(Guid.NewGuid().ToString(), CATEGORY_GA_LAUNCH, ACTION_GA_NOTIFICATION_CLICKED, notification.FriendlyId, Constants.ZERO, false);
                }
            }
            catch (Exception e)
            {
                this.LogError("SubmitAnalytics: " + e.Message);
            }
        }

        /// <summary>
        /// Virtual wrapper over the static detection, so a subclass can supply the block setting.
        /// </summary>
        internal virtual IXVEVO.Omen.Core.Common.Utilities.Utility.NotificationSettingState NotificationBlockedSetting()
        {
            return IXVEVO.Omen.Core.Common.Utilities.Utility.DetectNotificationBlockedSetting();
        }

        internal virtual void SubmitAnalyticsWithoutConsent(string eventAction, string eventLabel, int eventValue)
        {
            // Category is always NotificationModule ("Notifications"), and a new GUID is generated
            // for each event.
            AnalyticsLocator.AnalyticsService.AnonymousTrackEvent(Guid.NewGuid().ToString(), NotificationConstants.NotificationModule, eventAction, eventLabel, eventValue);
        }

        /// <summary>
        /// Instance methods take precedence over extension methods in overload resolution. So
        /// this.LogInfo and this.LogError in this class land here and go to OMENEventSource.
        /// </summary>
        internal virtual void LogInfo(string msg)
        {
            OMENEventSource.Log.Info(msg);
        }

        internal virtual void LogError(string msg)
        {
            OMENEventSource.Log.Error(msg);
        }

        
    }
}
