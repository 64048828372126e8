/*
 * Gives callers notification and template storage behind INotificationRepositoryHelper. Most
 * methods pass straight through to the notifications repository, and the template lookup goes to
 * the template repository. Three methods build their own queries by chaining Where and AndWhere
 * filters and ending with Select on the repository's Table. The helper keeps no state beyond the
 * two repositories made in its constructor.
 */
#nullable disable
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
using IXVEVO.Omen.Features.Services.Notifications.Common.Enums;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository.Interfaces;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utility
{
    public class NotificationRepositoryHelper : INotificationRepositoryHelper
    {
        private readonly NotificationsRepository _notificationsRepository;
        private readonly NotificationTemplateRepository _notificationTemplateRepository;

        public NotificationRepositoryHelper() : this(isTest: false) { }
        /// <summary>
        /// isTest reaches only the notifications repository; the template repository is built with
        /// false in both constructors.
        /// </summary>
        public NotificationRepositoryHelper(bool isTest)
        {
            _notificationsRepository = new NotificationsRepository(isTest);
            _notificationTemplateRepository = new NotificationTemplateRepository(false);
        }

        public void Add(List<Notification> notifications)
        {
            _notificationsRepository.Add(notifications);
        }

        public bool DeleteExpiredToastNotifications()
        {
            return _notificationsRepository.DeleteExpiredToastNotifications();
        }

        public Notification GetById(string notificationId)
        {
            return _notificationsRepository.GetById(notificationId);
        }

        public Notification GetLatestNotificationBySubCategory(string notificationSubcategory, string category)
        {
            return _notificationsRepository.GetLatestNotificationBySubCategory(notificationSubcategory, category);
        }

        /// <summary>
        /// Trim('"') strips any double quotes from both ends, so a stored id written as "abc" in
        /// quotes matches the row with ID abc. FirstOrDefault gives null when no row matches.
        /// </summary>
        public Notification GetNotificationById(string remoteId)
        {
            return _notificationsRepository.Where(nameof(Notification.ID), remoteId.Trim('"')).Select(_notificationsRepository.Table).FirstOrDefault();
        }

        public List<Notification> GetNotificationsByStateFlags(NotificationSF state)
        {
            return _notificationsRepository.GetNotificationsByStateFlags(state);
        }

        public List<Notification> GetNotificationsFromRepo()
        {
            // The filters combine as: type is not IN_APP, the current Unix seconds value is below
            // ExpiryTimeStamp (not yet expired), State is ENABLED, NotificationAction is
            // HiddenNotification, and Category is not EVENT_BASED. The $"{{0}} < {{1}}" literal
            // yields the format "{0} < {1}", which string.Format then fills, giving for example "N
            // < ExpiryTimeStamp" with N as the current seconds.
            return _notificationsRepository.Where("NotificationType != '" + NotificationConstants.IN_APP + "'").AndWhere(string.Format($"{{0}} < {{1}}", ((System.DateTimeOffset)System.DateTime.UtcNow).ToUnixTimeSeconds(), nameof(Notification.ExpiryTimeStamp))).AndWhere(nameof(Notification.State), (int)NotificationSF.ENABLED).AndWhere(string.Format($"{{0}} = '{{1}}'", nameof(Notification.NotificationAction), (int)NotificationActionType.HiddenNotification)).AndWhere("Category != '" + NotificationCategory.EVENT_BASED.ToString() + "'").Select(_notificationsRepository.Table);
        }

        public NotificationTemplate GetNotificationTemplateFromRepo(string category, string subcategory)
        {
            return _notificationTemplateRepository.GetNotificationTemplate(category, subcategory);
        }

        public List<Notification> GetReshowToastNotifications()
        {
            return _notificationsRepository.GetReshowToastNotifications();
        }

        /// <summary>
        /// Upserts one notification into the repository's Table and returns the repository's bool
        /// result.
        /// </summary>
        public bool InsertOrUpdate(Notification notification)
        {
            return _notificationsRepository.InsertOrUpdate(_notificationsRepository.Table, notification);
        }

        /// <summary>
        /// Batch form of the upsert above, against the same Table.
        /// </summary>
        public bool InsertOrUpdate(IEnumerable<Notification> notificationsToShow)
        {
            return _notificationsRepository.InsertOrUpdate(_notificationsRepository.Table, notificationsToShow);
        }

        /// <summary>
        /// Uses the same type and expiry filters as GetNotificationsFromRepo but selects
        /// ShowNotification actions. It applies no State or Category filter, so disabled and
        /// EVENT_BASED rows are included.
        /// </summary>
        public List<Notification> GetCustomNotifications()
        {
            return _notificationsRepository.Where("NotificationType != '" + NotificationConstants.IN_APP + "'")
                .AndWhere(string.Format($"{{0}} < {{1}}", ((System.DateTimeOffset)System.DateTime.UtcNow).ToUnixTimeSeconds(), nameof(Notification.ExpiryTimeStamp)))
                .AndWhere(string.Format($"{{0}} = '{{1}}'", nameof(Notification.NotificationAction), (int)NotificationActionType.ShowNotification))
                .Select(_notificationsRepository.Table);
        }
    }
}
