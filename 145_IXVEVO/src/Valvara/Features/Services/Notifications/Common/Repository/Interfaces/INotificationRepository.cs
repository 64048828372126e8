/*
 * Declares the storage contract for notification records: bulk add, queries by state flags, by id
 * or for in-app display, an update of one record's read value, and several forms of delete. The
 * mutating methods return a bool, so callers should check it to learn whether the store changed.
 */
using IXVEVO.Omen.Features.Services.Notifications.Common.Enums;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Repository.Interfaces
{
    public interface INotificationRepository
    {
        List<Notification> GetNotificationsByStateFlags(NotificationSF state);

        bool Add(List<Notification> notificationList);

        List<Notification> GetInAppNotifications(string sortMethod = "DESC");

        bool DeleteAll();

        bool Delete();

        bool DeleteByIds(List<string> notificationId);

        bool DeleteUserSpecificNotifications();

        Notification GetById(string notificationId);

        bool Update(string notificationId, int isRead = 2);
    }
}
