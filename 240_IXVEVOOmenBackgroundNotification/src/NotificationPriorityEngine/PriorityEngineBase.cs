/*
 * Holds the tie-breaking steps used by PriorityEngine. Each step takes a candidate list and
 * returns the subset that is best on one criterion. The two timestamp filters and the
 * content-refresh step sort the list passed to them in place by ascending timestamp. They then
 * keep the leading run of equal values, or the first element only. An empty input gives an empty
 * list, or null from the last step.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using NotificationCommonLib.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Background.NotificationBg.NotificationPriorityEngine
{
    internal class PriorityEngineBase
    {
        /// <summary>
        /// Splits by whether ReshowCount is exactly zero; any non-zero count, including a negative
        /// one, falls into the reshow group.
        /// </summary>
        public List<Notification> FilteredByReshowCount(List<Notification> notificationList)
        {
            OMENEventSource.Log.Info("Inside FilteredByReshowCount to filter notification list using ReshowCount.");

            List<Notification> noReshowList = new List<Notification>();
            List<Notification> reshowCountList = new List<Notification>();
            foreach (Notification notification in notificationList)
            {
                if (notification.ReshowCount == 0)
                {
                    noReshowList.Add(notification);
                }
                else
                {
                    reshowCountList.Add(notification);
                }
            }

            // The reshow group is returned only when no zero-reshow notification exists. An
            // all-empty input falls through and returns the empty zero-reshow list.
            if (reshowCountList.Count > 0 && noReshowList.Count == 0)
            {
                return reshowCountList;
            }

            return noReshowList;
        }

        public List<Notification> FilteredByExpringTimestamp(List<Notification> notificationList)
        {
            OMENEventSource.Log.Info("Inside FilteredByExpringTimestamp to filter notification list using ExpiryTimeStamp.");

            List<Notification> filteredNotification = new List<Notification>();
            if (notificationList.Count > 0)
            {
                // Sorting changes the caller's list order, which is why later steps can rely on
                // the earliest timestamp being first.
                notificationList.Sort((n1, n2) => n1.ExpiryTimeStamp.CompareTo(n2.ExpiryTimeStamp));

                Notification firstNotification = notificationList.First();

                foreach (Notification notification in notificationList)
                {
                    // The list is sorted ascending, so the first mismatch ends the run of equal
                    // earliest expiries. For example, expiries 5, 5, 9 keep the first two.
                    if (firstNotification.ExpiryTimeStamp != notification.ExpiryTimeStamp)
                    {
                        break;
                    }
                    filteredNotification.Add(notification);
                }
            }
            return filteredNotification;
        }

        public List<Notification> FilterByActivationTimestamp(List<Notification> notificationList)
        {
            OMENEventSource.Log.Info("Inside FilterByActivationTimestamp to filter notification list using ActivationTimeStamp.");


            List<Notification> filteredNotification = new List<Notification>();
            if (notificationList.Count > 0)
            {
                // Same technique as the expiry filter, keyed on ActiveFromTimestamp; the run of
                // equal earliest activation times is kept.
                notificationList.Sort((n1, n2) => n1.ActiveFromTimestamp.CompareTo(n2.ActiveFromTimestamp));

                Notification firstNotification = notificationList.First();

                foreach (Notification notification in notificationList)
                {
                    if (firstNotification.ActiveFromTimestamp != notification.ActiveFromTimestamp)
                    {
                        break;
                    }
                    filteredNotification.Add(notification);
                }
            }
            return filteredNotification;
        }

        public Notification FilterByContentRefreshTimestamp(List<Notification> notificationList)
        {
            OMENEventSource.Log.Info("Inside FilterByContentRefreshTimestamp to filter notification list using ContentRefreshTimeStamp.");


            Notification filteredNotification = null;
            if (notificationList.Count > 0)
            {
                // Only the single earliest entry is returned; if two share the earliest refresh
                // time, the one the sort places first wins.
                notificationList.Sort((n1, n2) => n1.ContentRefreshTimeStamp.CompareTo(n2.ContentRefreshTimeStamp));

                filteredNotification = notificationList.First();
            }
            return filteredNotification;
        }
    }
}
