/*
 * Chooses which notification or notifications to publish to the client through the event
 * aggregator. SendPriorityNotification first publishes every notification whose category handler
 * reports it eligible. If none qualifies, it goes through two time gates in
 * NotificationsBgUtility. It then narrows the list step by step: lowest reshow count, earliest
 * expiry, earliest activation, and finally earliest content refresh. It publishes exactly one
 * winner. The narrowing helpers come from PriorityEngineBase and sort the lists they receive in
 * place, but the first helper returns a new list, so the caller's list keeps its order.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Utilities;
using NotificationCommonLib.Models;
using NotificationCommonLib.Utilities;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Background.NotificationBg.NotificationPriorityEngine
{
    internal class PriorityEngine : PriorityEngineBase
    {
        private NotificationsBgUtility _notificationsBgUtility;

        public virtual NotificationsBgUtility NotificationsBgUtility
        {
            get
            {
                // Created lazily on first access and reused afterwards, so the duration checks and
                // the stamp of the last-shown time go through one instance per engine.
                _notificationsBgUtility = _notificationsBgUtility ?? new NotificationsBgUtility();
                return _notificationsBgUtility;
            }
        }

        /// <summary>
        ///Gets the Welcome notifications or any other higher priority
        ///notifications
        ///and send it to client
        ///Returns bool which specifies whether any such notification was sent
        /// default return false
        /// </summary>
        /// <param name="notificationsList"></param>
        /// <param name="appId"></param>
        public bool SendHighPriorityNotifications(List<Notification> notificationsList, string appId = null)
        {
            OMENEventSource.Log.Info("Inside SendHighPriorityNotifications to send welcome or -1 priority notifications");
            // A new factory is created on every call, and each notification is routed by its
            // Category to the handler that decides eligibility.
            var notificationFactory = new ConcreteExtendedNotificationsFactory();
            bool hpaPromoFound = false;
            foreach (Notification notification in notificationsList)
            {
                // Each eligible notification is published, so several high-priority notifications
                // can go out in one call; none is skipped after the first match.
                if (notificationFactory.GetExtendedNotificationObject(notification.Category).CheckNotificationEligibilityToShow(notification))
                {
                    // The tuple sent to subscribers is (notification, false, appId); every publish
                    // in this class uses the same shape with false as the second item.
                    var notificationSendObject = Tuple.Create(notification, false, appId);
                    hpaPromoFound = true;
                    EventAggregator.GetEvent<PriorityEngineEvent>().Publish(notificationSendObject);
                    OMENEventSource.Log.Info("Notification with ID: " + notification.ID + " sent to user");
                }

            }
            // A true result makes the caller stop, so the duration gates and the ordering filters
            // are skipped whenever any high-priority notification was sent.
            return hpaPromoFound;
        }
        /// <summary>
        /// Principle: Highest notification is the one with
        /// 1. Lowest reshow count
        /// 2. Soonest Expiry
        /// 3. Soonest activation
        /// 4. Soonest content refresh
        /// </summary>
        /// <param name="notificationsList"></param>
        public void SendPriorityNotification(List<Notification> notificationsList, string appId = null)
        {
            OMENEventSource.Log.Info("Inside SendPriorityNotification to send highest priority notification(s).");
            Tuple<Notification, bool, string> notificationSendObject;

            // An empty list returns before anything else, which guarantees every later filter
            // receives at least one notification.
            if (notificationsList.Count == 0)
            {
                return;
            }

            //Send Welcome Notification or any other notification with priority -1
            if (SendHighPriorityNotifications(notificationsList, appId))
            {
                return;
            }

            // Blocks ordinary notifications until the configured period has passed since the
            // welcome point that NotificationsBgUtility picks.
            if (!NotificationsBgUtility.CheckEligibilityAsPerDuration())
            {
                return;
            }

            //CheckForDurationBetweenTwoNotification
            if (!NotificationsBgUtility.GetDurationBetweenTwoNotification(false))
            {
                return;
            }

            // Because the input here is non-empty, this result is never empty: it holds the
            // zero-reshow notifications if any exist, and otherwise all of them.
            List<Notification> filteredResult = FilteredByReshowCount(notificationsList);
            if (filteredResult.Count == 1)
            {
                notificationSendObject = Tuple.Create(filteredResult[0], false, appId);

                EventAggregator.GetEvent<PriorityEngineEvent>().Publish(notificationSendObject);
                return;
            }

            // Each filter keeps at least the first element after sorting, so the lists here stay
            // non-empty. For example, A and B with reshow 0 and the same expiry both survive into
            // the activation filter.
            List<Notification> filteredByExpringResult = FilteredByExpringTimestamp(filteredResult);
            if (filteredByExpringResult.Count == 1)
            {
                notificationSendObject = Tuple.Create(filteredByExpringResult[0], false, appId);
                EventAggregator.GetEvent<PriorityEngineEvent>().Publish(notificationSendObject);
                return;
            }

            List<Notification> filteredByActivationResult = FilterByActivationTimestamp(filteredByExpringResult);
            if (filteredByActivationResult.Count == 1)
            {
                notificationSendObject = Tuple.Create(filteredByActivationResult[0], false, appId);

                EventAggregator.GetEvent<PriorityEngineEvent>().Publish(notificationSendObject);
                return;
            }

            // The list is non-empty at this point, so the content-refresh filter returns a
            // notification and not null.
            var contentResult = FilterByContentRefreshTimestamp(filteredByActivationResult);

            // Ties that remain after all four criteria go to whichever notification sorts first by
            // content refresh time.
            var notificationObject = Tuple.Create(contentResult, false, appId);

            EventAggregator.GetEvent<PriorityEngineEvent>().Publish(notificationObject);
        }
    }
}
