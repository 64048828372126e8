/*
 * Declares a notification store API with lookups by id or remote id, the latest record in a
 * subcategory and category, and templates. It also lists toast reshow and custom notifications,
 * inserts or updates one or many records, and removes expired toasts. Add returns nothing, unlike
 * the repository's bool Add.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common.Repository.Interfaces
{
    using System.Collections.Generic;
    using IXVEVO.Omen.Features.Services.Notifications.Common.Enums;
    using IXVEVO.Omen.Features.Services.Notifications.Common.Models;

    public interface INotificationRepositoryHelper
    {
        void Add(List<Notification> notifications);

        bool DeleteExpiredToastNotifications();

        Notification GetById(string notificationId);

        /// <summary>
        /// Subcategory comes before category here, while GetNotificationTemplateFromRepo takes
        /// category first; both are strings, so swapped arguments still compile.
        /// </summary>
        Notification GetLatestNotificationBySubCategory(string notificationSubcategory, string category);

        Notification GetNotificationById(string remoteId);

        List<Notification> GetNotificationsByStateFlags(NotificationSF state);

        List<Notification> GetNotificationsFromRepo();

        NotificationTemplate GetNotificationTemplateFromRepo(string category, string subcategory);

        List<Notification> GetReshowToastNotifications();

        List<Notification> GetCustomNotifications();

        bool InsertOrUpdate(Notification notification);

        bool InsertOrUpdate(IEnumerable<Notification> notificationsToShow);
    }
}
