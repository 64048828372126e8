/*
 * Reports notification lifecycle events to the analytics service: received, shown, and the
 * clicked, dismissed or blocked outcome. Each event passes through SubmitAnalytics(string, string,
 * int), which sends a tracked event when analytics privacy consent is on and an anonymous one
 * otherwise, with a new GUID per event. After a successful submission, the methods set State flags
 * on the notification so callers can see it was reported. Most entry points are gated by a feature
 * toggle; when it is off, the shown and received paths report an exception event instead. Toggles,
 * the blocked-setting lookup, submission and logging are all virtual so a subclass can replace
 * them.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    using System;
    using global::IXVEVO.Omen.Core.Analytics;
    using global::IXVEVO.Omen.Core.Common.Utilities;
    using global::IXVEVO.Omen.Core.Utilities;
    using global::IXVEVO.Omen.Features.Services.Notifications.Common;
    using global::IXVEVO.Omen.Features.Services.Notifications.Common.Models;
    using IXVEVO.Omen.Core.Common.Privacy;

    /// <summary>
    /// Notification analytics helper for submitting notification events to analytics.
    /// </summary>
    public class NotificationAnalyticsGAHelper
    {
        /// <summary>
        /// Used only by SubmitAnalytics(Notification). All other events go under the module
        /// category from NotificationConstants.
        /// </summary>
        private const string CATEGORY_GA_LAUNCH = "Launch";
        private const string ACTION_GA_NOTIFICATION_CLICKED = "NotificationClicked";
        private const string ACTION_GA_CLICKED = "NotificationToastClicked";
        private const string ACTION_GA_RECEIVED = "NotificationToastReceived";
        /// <summary>
        /// The shown action gets a numeric suffix for reshows; see SubmitShownAnalyticsGA.
        /// </summary>
        private const string ACTION_GA_SHOWN = "NotificationToastShown";
        private const string ACTION_GA_DISMISSED = "NotificationToastDismissed";
        private const string ACTION_GA_OGH_BLOCKED = "NotificationToastBlockedOGH";
        private const string ACTION_GA_ALL_BLOCKED = "NotificationToastBlockedAll";
        private const string ACTION_GA_RESHOW_OGH_BLOCKED = "NotificationToastReshownBlockedOGH";
        private const string ACTION_GA_RESHOW_ALL_BLOCKED = "NotificationToastReshownBlockedAll";

        internal virtual bool ShouldEnableWelcomeNotification
        {
            get
            {
                return FeatureToggle.Instance.ShouldEnableWelcomeNotification();
            }
        }

        internal virtual bool ShouldEnableNotificationGAAnalytics
        {
            get
            {
                return FeatureToggle.Instance.ShouldEnableNotificationGAAnalytics();
            }
        }

        internal void SubmitShownAnalyticsGA(Notification notification, bool isUserNotification)
        {
            try
            {
                if (this.ShouldEnableNotificationGAAnalytics)
                {
                    // The suffix is ReshowCount plus one. ReshowCount 0 gives
                    // "NotificationToastShown", and ReshowCount 1 gives "NotificationToastShown2".
                    string action = notification.ReshowCount == 0 ? ACTION_GA_SHOWN : ACTION_GA_SHOWN + (notification.ReshowCount + 1).ToString();
                    string label = this.GetEventLabel(notification, isUserNotification);

                    // Debug labels are appended and the stack is flushed both before and after the
                    // event is submitted. The shown flags are set only when both steps and the
                    // submission complete without throwing.
                    NotificationAnalytics.AppendDebugLabel("b20", true);
                    NotificationAnalytics.SubmitNotificationStack();
                    this.SubmitAnalytics(action, label, 2);

                    NotificationAnalytics.AppendDebugLabel("c20", true);
                    NotificationAnalytics.SubmitNotificationStack();
                    notification.State |= (int)(NotificationState.ShownToastCompleted | NotificationState.Submitted_GA);
                }
                else
                {
                    // This branch runs only when the toggle is false, so the logged and tracked
                    // messages always carry "False". Privacy consent picks between tracked and
                    // anonymous exception reporting.
                    this.LogInfo($"{nameof(this.SubmitShownAnalyticsGA)}: - Notification Analytics not sent. NotificationToggle:{this.ShouldEnableNotificationGAAnalytics}");
                    if (PrivacyConfigurationSingleton.Instance.IsAnalyticsEnabled)
                    {
                        AnalyticsLocator.AnalyticsService.TrackException($"NotificationGAAnalytics disabled:{this.ShouldEnableNotificationGAAnalytics}");
                    }
                    else
                    {
                        AnalyticsLocator.AnalyticsService.AnonymousTrackException($"NotificationGAAnalytics disabled:{this.ShouldEnableNotificationGAAnalytics}");
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{nameof(this.SubmitShownAnalyticsGA)}: - ###Error sending GA Analytics for shown notification " + ex.Message);
                if (PrivacyConfigurationSingleton.Instance.IsAnalyticsEnabled)
                {
                    AnalyticsLocator.AnalyticsService.TrackException("Error sending GA Analytics for shown notification: " + ex.Message);
                }
                else
                {
                    AnalyticsLocator.AnalyticsService.AnonymousTrackException("Error sending GA Analytics for shown notification: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// The welcome check comes first and needs both the toggle and an exact, case-sensitive
        /// Category of "WELCOME". Otherwise user notifications are labelled by SubCategory and all
        /// others by FriendlyId.
        /// </summary>
        private string GetEventLabel(Notification notification, bool isUserNotification = false)
        {
            string eventLabel = string.Empty;

            if (this.ShouldEnableWelcomeNotification && notification.Category == "WELCOME")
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
                if (this.ShouldEnableNotificationGAAnalytics)
                {
                    string action = ACTION_GA_RECEIVED;
                    // Relies on the default isUserNotification of false, so a non-welcome
                    // notification is labelled by its FriendlyId.
                    string label = this.GetEventLabel(notification);

                    this.SubmitAnalytics(action, label, 2);
                }
                else
                {
                    this.LogError($"{nameof(this.SubmitReceiveAnalyticsGA)}: - NotificationGAAnalyticsFlag: {this.ShouldEnableNotificationGAAnalytics}");
                    if (PrivacyConfigurationSingleton.Instance.IsAnalyticsEnabled)
                    {
                        AnalyticsLocator.AnalyticsService.TrackException($"ShouldEnableNotificationGAAnalytics flag is False");
                    }
                    else
                    {
                        AnalyticsLocator.AnalyticsService.AnonymousTrackException($"ShouldEnableNotificationGAAnalytics flag is False");
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{nameof(this.SubmitReceiveAnalyticsGA)}: - ###Error sending GA Analytics for Received notification " + ex.Message);
                if (PrivacyConfigurationSingleton.Instance.IsAnalyticsEnabled)
                {
                    AnalyticsLocator.AnalyticsService.TrackException("Error sending GA Analytics for Received notification: " + ex.Message);
                }
                else
                {
                    AnalyticsLocator.AnalyticsService.AnonymousTrackException("Error sending GA Analytics for Received notification: " + ex.Message);
                }
            }
        }

        internal void LogToGA(Notification n, string eventAction, bool reshowBlocked = false)
        {
            try
            {
                // Unlike the shown and received paths, a disabled toggle returns here silently,
                // with no exception telemetry and no State change.
                if (!this.ShouldEnableNotificationGAAnalytics)
                {
                    return;
                }

                string action = string.Empty;
                int eventValue = 0;

                // As in the notification-service helper, the checks run in order, so clicked wins
                // over dismissed, which wins over completed. Click and dismiss carry event value
                // 2.
                if ((n.State & (int)NotificationState.Clicked_NS) == (int)NotificationState.Clicked_NS)
                {
                    action = ACTION_GA_CLICKED;
                    eventValue = 2;
                }
                else if ((n.State & (int)NotificationState.UserDismissed_NS) == (int)NotificationState.UserDismissed_NS)
                {
                    action = ACTION_GA_DISMISSED;
                    eventValue = 2;
                }
                else if ((n.State & (int)NotificationState.CompletedSuccess_NS) == (int)NotificationState.CompletedSuccess_NS)
                {
                    // The blocked actions keep event value 0. The lookup goes through the virtual
                    // NotificationBlockedSetting so it can be overridden.
                    switch (this.NotificationBlockedSetting(n.FriendlyId))
                    {
                        case Utility.NotificationSettingState.NotificationBlockedForOghApp:
                            action = reshowBlocked == false ? ACTION_GA_OGH_BLOCKED : ACTION_GA_RESHOW_OGH_BLOCKED;
                            break;

                        case Utility.NotificationSettingState.NotificationBlockedForAllApps:
                            action = reshowBlocked == false ? ACTION_GA_ALL_BLOCKED : ACTION_GA_RESHOW_ALL_BLOCKED;
                            break;

                        default:
                            action = reshowBlocked == false ? ACTION_GA_ALL_BLOCKED : ACTION_GA_RESHOW_ALL_BLOCKED;
                            break;
                    }
                }

                if (!string.IsNullOrEmpty(action))
                {
                    string label = this.GetEventLabel(n, false);

                    this.SubmitAnalytics(action, label, eventValue);
                    n.State |= (int)(NotificationState.Submitted_GA | NotificationState.Submitted_NS);
                    this.LogInfo("LogToGA:Notification analytics submitted to GA for Id=" + n.ID);
                }

                // Reset so that a caller-supplied action other than click or dismiss is sent with
                // value 0, even after a state-derived action used 2.
                eventValue = 0;

                // This second submission is independent of the state-derived one above, so a
                // single call can send two events. Its label is always FriendlyId, not the
                // GetEventLabel result.
                if (!string.IsNullOrEmpty(eventAction))
                {
                    if (eventAction == ACTION_GA_CLICKED || eventAction == ACTION_GA_DISMISSED)
                    {
                        eventValue = 2;
                    }

                    this.SubmitAnalytics(eventAction, n.FriendlyId, eventValue);
                    n.State |= (int)(NotificationState.Submitted_GA | NotificationState.Submitted_NS);
                    this.LogInfo("LogToGA:Notification analytics submitted to GA for Id=" + n.ID);
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{nameof(this.LogToGA)}: - ###Error in sending GA Analytics " + ex.Message);
            }
        }

        internal virtual void SubmitAnalytics(Notification notification)
        {
            try
            {
                // Sends an event only for the clicked state, under the launch category with value
                // 0. It does not read the feature toggle or change State.
                if ((notification.State & (int)NotificationState.Clicked_NS) == (int)NotificationState.Clicked_NS)
                {
                    AnalyticsLocator.AnalyticsService.TrackEvent(Guid.NewGuid().ToString(), CATEGORY_GA_LAUNCH, ACTION_GA_NOTIFICATION_CLICKED, notification.FriendlyId, 0);
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{nameof(this.SubmitAnalytics)}: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the current blocked setting from Utility each time and returns it unchanged.
        /// </summary>
        internal virtual Utility.NotificationSettingState NotificationBlockedSetting(string friendlyId = "")
        {
            var notificationState = Utility.DetectNotificationBlockedSetting();
            return notificationState;
        }

        internal virtual void SubmitAnalytics(string eventAction, string eventLabel, int eventValue)
        {
            // Privacy consent decides between a tracked and an anonymous event. The GUID makes
            // each call a distinct event id.
            if (PrivacyConfigurationSingleton.Instance.IsAnalyticsEnabled)
            {
                AnalyticsLocator.AnalyticsService.TrackEvent(Guid.NewGuid().ToString(), NotificationConstants.NotificationModule, eventAction, eventLabel, eventValue);
            }
            else
            {
                AnalyticsLocator.AnalyticsService.AnonymousTrackEvent(Guid.NewGuid().ToString(), NotificationConstants.NotificationModule, eventAction, eventLabel, eventValue);
            }
        }

        /// <summary>
        /// Virtual logging hooks, so a subclass can capture or silence output; the base versions
        /// write to the shared event source.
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
