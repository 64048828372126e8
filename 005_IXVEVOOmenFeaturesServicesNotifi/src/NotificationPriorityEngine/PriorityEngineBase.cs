/*
 * Narrows a list of notifications by one field at a time, logging on entry to each method. The
 * timestamp filters sort the caller's list in place by ascending value and keep only the entries
 * tied for the smallest value. The content refresh filter returns a single earliest entry, and
 * reshow filtering prefers entries with a zero count.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Notifications.Background.NotificationPriorityEngine
{
    internal class PriorityEngineBase
    {
        /// <summary>
        /// Returns the zero-count entries when any exist, otherwise the nonzero ones; an empty
        /// input yields an empty list.
        /// </summary>
        public List<Notification> FilteredByReshowCount(List<Notification> notificationList)
        {
            OMENEventSource.Log.Info("Inside FilteredByReshowCount to filter notification list using ReshowCount.");

            // valueList collects the entries whose ReshowCount is zero, and zeroList collects all
            // others.
            List<Notification> valueList = new List<Notification>();
            List<Notification> zeroList = new List<Notification>();

            foreach (Notification n in notificationList)
            {
                if (n.ReshowCount == 0)
                {
                    valueList.Add(n);
                }
                else
                {
                    zeroList.Add(n);
                }
            }

            // For counts [0, 2, 0] the two zero entries come back; for [1, 3] valueList is empty,
            // so both entries are returned.
            if (zeroList.Count > 0 && valueList.Count == 0)
            {
                return zeroList;
            }
            else
            {
                return valueList;
            }
        }

        public List<Notification> FilteredByExpringTimestamp(List<Notification> notificationList)
        {
            OMENEventSource.Log.Info("Inside FilteredByExpringTimestamp to filter notification list using ExpiryTimeStamp.");

            List<Notification> filteredList = new List<Notification>();
            // An empty list skips the sort and returns an empty list.
            if (notificationList.Count > 0)
            {
                //Sort list depending upon expiry timeStamp
                notificationList.Sort((n1, n2) => n1.ExpiryTimeStamp.CompareTo(n2.ExpiryTimeStamp));

                Notification firstNotification = notificationList[0];

                foreach (Notification notificationObj in notificationList)
                {
                    // Because the list is sorted, the first differing timestamp ends the run of
                    // ties; expiries [5, 3, 3, 8] sort to [3, 3, 5, 8], and the two entries with 3
                    // are returned.
                    if (firstNotification.ExpiryTimeStamp != notificationObj.ExpiryTimeStamp)
                        break;
                    filteredList.Add(notificationObj);
                }
            }
            return filteredList;
        }

        /// <summary>
        /// Works like the expiry filter but on ActiveFromTimestamp, and also leaves the caller's
        /// list sorted.
        /// </summary>
        public List<Notification> FilterByActivationTimestamp(List<Notification> notificationList)
        {
            OMENEventSource.Log.Info("Inside FilterByActivationTimestamp to filter notification list using ActivationTimeStamp.");

            List<Notification> filteredList = new List<Notification>();
            if (notificationList.Count > 0)
            {
                //Sort list depending upon Activation timeStamp
                notificationList.Sort((n1, n2) => n1.ActiveFromTimestamp.CompareTo(n2.ActiveFromTimestamp));
                
                Notification firstNotification = notificationList[0];

                foreach (Notification notificationObj in notificationList)
                {
                    if (firstNotification.ActiveFromTimestamp != notificationObj.ActiveFromTimestamp)
                        break;
                    filteredList.Add(notificationObj);
                }
            }
            return filteredList;
        }

        public Notification FilterByContentRefreshTimestamp(List<Notification> notificationList)
        {
            OMENEventSource.Log.Info("Inside FilterByContentRefreshTimestamp to filter notification list using ContentRefreshTimeStamp.");

            Notification filteredNotifications = null;
            // An empty list leaves the result null, so callers get null rather than an exception.
            if (notificationList.Count > 0)
            {
                //Sort list depending upon content refresh timeStamp
                notificationList.Sort((n1, n2) => n1.ContentRefreshTimeStamp.CompareTo(n2.ContentRefreshTimeStamp));

                // List.Sort is unstable, so when ContentRefreshTimeStamp values tie, which of the
                // tied entries comes first is not fixed.
                filteredNotifications = notificationList[0];
            }
            return filteredNotifications;
        }        
    }
}
