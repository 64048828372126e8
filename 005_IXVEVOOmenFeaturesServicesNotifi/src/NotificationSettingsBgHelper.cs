/*
 * Keeps notification settings in a registry-backed repository and fetches settings lists from a
 * server over HTTP. SyncNotificationSettings reads the repository's current settings list and
 * writes it straight back through PopulateNotificationsSettingsToDB.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository;

namespace IXVEVO.Omen.Features.Services.Notifications.Background
{
    internal class NotificationSettingsBgHelper
    {
        private NotificationSettingsRepository _notificationSettingsRepository;

        /// <summary>
        /// Lazily creates the repository over a WindowsRegistryService on first access and reuses
        /// it afterwards.
        /// </summary>
        public virtual NotificationSettingsRepository NotificationsSettingsRepository
        {
            get
            {
                return _notificationSettingsRepository ?? (_notificationSettingsRepository = new NotificationSettingsRepository(new WindowsRegistryService()));
            }
        }

        /// <summary>
        /// Builds new objects carrying only Category, AlertStyle and EnableNotification. It then
        /// writes them all in one InsertOrUpdate call against the repository's Table.
        /// </summary>
        public virtual void PopulateNotificationsSettingsToDB(List<OmenNotificationSettings> omenNotificationsSettings)
        {
            var caseInsensitiveOmenNotificationsSettings = new List<OmenNotificationSettings>();
            foreach (var omenNotificationsSetting in omenNotificationsSettings)
            {
                caseInsensitiveOmenNotificationsSettings.Add(new OmenNotificationSettings
                {
                    Category = omenNotificationsSetting.Category,
                    AlertStyle = omenNotificationsSetting.AlertStyle,
                    EnableNotification = omenNotificationsSetting.EnableNotification
                });
            }
            NotificationsSettingsRepository.InsertOrUpdate(NotificationsSettingsRepository.Table, caseInsensitiveOmenNotificationsSettings);
        }

        internal virtual void SyncNotificationSettings()
        {
            var djangoNotificationSettings = NotificationsSettingsRepository.NotificationSettingsList;
            PopulateNotificationsSettingsToDB(djangoNotificationSettings);
        }

        /// <summary>
        /// Delegates to HttpRequestHelper.DownloadType. The HTTP status is returned through
        /// statusCode alongside the deserialized collection.
        /// </summary>
        internal virtual ObservableCollection<OmenNotificationSettings> DownloadNotificationsSettingsFromServer(
            HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            return HttpRequestHelper.DownloadType<ObservableCollection<OmenNotificationSettings>>(httpRequestBuilder,
                out statusCode);
        }
    }
}
