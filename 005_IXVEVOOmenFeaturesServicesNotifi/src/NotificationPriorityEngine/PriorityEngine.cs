/*
 * Chooses which notifications to publish from a candidate list and publishes them as
 * (notification, false, appId) tuples on PriorityEngineEvent. The list is first cut to
 * notifications whose ShowAfterDays has been reached since first Windows login. Every survivor
 * that its category handler rates eligible is then published at once, and that ends the call.
 * Otherwise one notification is published only if the post-welcome block and the minimum gap
 * between toasts have both passed. That one is found by narrowing through reshow count, expiry,
 * activation time and content refresh time. Debug labels are appended to NotificationAnalytics at
 * each stage.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Events;
using static IXVEVO.Omen.Core.Common.Events.Mediator;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;

namespace IXVEVO.Omen.Features.Services.Notifications.Background.NotificationPriorityEngine
{
    internal class PriorityEngine : PriorityEngineBase
    {
        /// <summary>
        /// Created on first use by the property below and reused afterwards.
        /// </summary>
        private NotificationsBgUtility _notificationsBgUtility;

        /// <summary>
        /// Virtual, so a derived class can return a different utility; this class reads it through
        /// the property rather than the field.
        /// </summary>
        public virtual NotificationsBgUtility NotificationsBgUtility
        {
            get
            {
                if (_notificationsBgUtility == null)
                {
                    _notificationsBgUtility = new NotificationsBgUtility();
                }

                return _notificationsBgUtility;
            }
        }

        /// <summary>
        /// Returns a new list and leaves the input untouched. timeSpan.Days truncates, so after 3.9
        /// days a ShowAfterDays of 3 is kept and 4 is dropped.
        /// </summary>
        private List<Notification> CheckShowAfterDays(List<Notification> notificationsList)
        {
            var notificationsListCopy = new List<Notification>();
            var timeSpan = NotificationsBgUtility.GetTimeSinceWindowsFirstLogin();
           
            foreach (var notification in notificationsList)
            {
                if (notification.ShowAfterDays <= timeSpan.Days)
                    notificationsListCopy.Add(notification);
            }

            return notificationsListCopy;
        }

        /// <summary>
        /// Publishes every notification that its category's handler accepts, not just the first
        /// one. Returns true if at least one was published.
        /// </summary>
        public bool SendHighPriorityNotifications(List<Notification> notificationsList, string appId = null)
        {
            OMENEventSource.Log.Info("Inside SendHighPriorityNotifications to send welcome or -1 priority notifications");
            ExtendedNotificationsFactory extendedNotificationsFactory = new ConcreteExtendedNotificationsFactory();
            var anyNotificationSent = false;

            foreach (var notification in notificationsList)
            {
                var notificationDetails = extendedNotificationsFactory.GetExtendedNotificationObject(notification.Category).CheckNotificationEligibilityToShow(notification);
                if (notificationDetails)
                {
                    var tuple = Tuple.Create(notification, false, appId);
                    anyNotificationSent = true;
                    if(notification.Category == "WELCOME")
                    {
                        NotificationAnalytics.AppendDebugLabel("6");
                        NotificationAnalytics.SubmitNotificationStack();
                    }
                    else
                    {
                        NotificationAnalytics.AppendDebugLabel("a6");
                        NotificationAnalytics.SubmitNotificationStack();
                    }
                    EventAggregator.GetEvent<PriorityEngineEvent>().Publish(tuple);
                    OMENEventSource.Log.Info($"Notification with ID: {notification.ID} sent to user");
                }
            }

            return anyNotificationSent;
        }

        /// <summary>
        /// The gates run in a fixed order: empty input, ShowAfterDays, immediate high-priority
        /// sends, welcome block, toast gap, then the tie-break filters. Every early return clears
        /// the debug label.
        /// </summary>
        public void SendPriorityNotification(List<Notification> notificationsList, string appId = null)
        {
            OMENEventSource.Log.Info("Inside SendPriorityNotification to send highest priority notification(s).");
            if (notificationsList.Count == 0)
            {
                Core.Common.Analytics.CloudServiceAnalytics.ClearDebugLabel();
                return;
            }
                
            notificationsList = CheckShowAfterDays(notificationsList);
            if (notificationsList.Count == 0)
            {
                Core.Common.Analytics.CloudServiceAnalytics.ClearDebugLabel();
                return;
            }

            // Anything sent here bypasses both duration gates and the tie-break filters below.
            if (SendHighPriorityNotifications(notificationsList, appId))
                return;

            if (!NotificationsBgUtility.CheckEligibilityAsPerDuration())
            {
                NotificationAnalytics.AppendDebugLabel("f7");
                NotificationAnalytics.SubmitNotificationStack();
                NotificationAnalytics.SubmitDebugAnalytics();
                Core.Common.Analytics.CloudServiceAnalytics.ClearDebugLabel();
                return;
            }
            NotificationAnalytics.AppendDebugLabel("7");
            NotificationAnalytics.SubmitNotificationStack();

            // With false, a passing check also stores now as the last toast time. Every path after
            // this point publishes one notification.
            if (!NotificationsBgUtility.GetDurationBetweenTwoNotification(false))
            {
                NotificationAnalytics.AppendDebugLabel("f8");
                NotificationAnalytics.SubmitDebugAnalytics();
                Core.Common.Analytics.CloudServiceAnalytics.ClearDebugLabel();
                return;
            }
            NotificationAnalytics.AppendDebugLabel("8");
            NotificationAnalytics.SubmitNotificationStack();

            var notificationWithLessReshowCountList = FilteredByReshowCount(notificationsList);
         
            // A single survivor at any filter stage is published without running the remaining
            // filters.
            if (notificationWithLessReshowCountList.Count == 1)
            {
                var tuple = Tuple.Create(notificationWithLessReshowCountList[0], false, appId);
                EventAggregator.GetEvent<PriorityEngineEvent>().Publish(tuple);
                return;
            }
            NotificationAnalytics.AppendDebugLabel("9");
            NotificationAnalytics.SubmitNotificationStack();

            var notificationListWithShortestExpiryTimestamp = FilteredByExpringTimestamp(notificationWithLessReshowCountList);

            if (notificationListWithShortestExpiryTimestamp.Count == 1)
            {
                var tuple = Tuple.Create(notificationListWithShortestExpiryTimestamp[0], false, appId);
                EventAggregator.GetEvent<PriorityEngineEvent>().Publish(tuple);
                return;
            }

            var notificationListWithLeastActivationTimestamp =
                FilterByActivationTimestamp(notificationListWithShortestExpiryTimestamp);

            if (notificationListWithLeastActivationTimestamp.Count == 1)
            {
                NotificationAnalytics.AppendDebugLabel("10");
                NotificationAnalytics.SubmitNotificationStack();
                var tuple = Tuple.Create(notificationListWithLeastActivationTimestamp[0], false, appId);
                EventAggregator.GetEvent<PriorityEngineEvent>().Publish(tuple);
                return;
            }

            NotificationAnalytics.AppendDebugLabel("11");
            NotificationAnalytics.SubmitNotificationStack();
            // The last tie-break returns one notification rather than a list, so this publish
            // always happens.
            var finalNotification = FilterByContentRefreshTimestamp(notificationListWithLeastActivationTimestamp);
            var finalTuple = Tuple.Create(finalNotification, false, appId);
            EventAggregator.GetEvent<PriorityEngineEvent>().Publish(finalTuple);
        }
    }
}
