/*
 * Brings notification settings from the cloud into the local settings table.
 * SyncNotificationSettings downloads the settings response, maps each model to an
 * OmenNotificationSettings row, and passes the rows to PopulateNotificationsSettingsToDB. That
 * method copies them once more and upserts them through a repository that is created lazily and
 * then reused. A separate method downloads a settings collection with a caller-built request and
 * reports the HTTP status.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using System.Collections.Generic;
using System.Net;
using IXVEVO.Omen.Core.Common.Extensions;
using NotificationCommonLib.Models;
using NotificationCommonLib.Repository;
using NotificationCommonLib.Utilities;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.Common.JSON;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.NotificationModule.Models;
using IXVEVO.Omen.Core.Common.PipeUtility;

namespace IXVEVO.Omen.Background.NotificationBg
{
    internal class NotificationSettingsBgHelper
    {
        /// <summary>
        /// Set on first use by the property below and reused for every later insert.
        /// </summary>
        private NotificationSettingsRepository _notificationSettingsRepository;

        public virtual NotificationSettingsRepository NotificationsSettingsRepository
        {
            get
            {
                //Since we need to disable fetching data from DB Share,So setting it to false

                if (_notificationSettingsRepository == null)
                {
                    _notificationSettingsRepository = new NotificationSettingsRepository(false);
                }
                return _notificationSettingsRepository;
            }
        }

        /// <summary>
        /// Only Category, AlertStyle and EnableNotification are copied into fresh objects, so any
        /// other properties on the input are not written.
        /// </summary>
        public virtual void PopulateNotificationsSettingsToDB(List<OmenNotificationSettings> omenNotificationsSettings)
        {
            List<OmenNotificationSettings> omenNotificationSettingsList = new List<OmenNotificationSettings>();
            foreach (OmenNotificationSettings omenNotificationSettings in omenNotificationsSettings)
            {
                omenNotificationSettingsList.Add(new OmenNotificationSettings
                {
                    Category = omenNotificationSettings.Category,
                    AlertStyle = omenNotificationSettings.AlertStyle,
                    EnableNotification = omenNotificationSettings.EnableNotification
                });
            }
            // The whole list is passed to InsertOrUpdate in one call against the repository's
            // Table; the repository method decides how matching rows are merged.
            NotificationsSettingsRepository.InsertOrUpdate(NotificationsSettingsRepository.Table, omenNotificationSettingsList);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it and the database write may finish after
        /// the call returns.
        /// </summary>
        internal virtual async void SyncNotificationSettings()
        {
            OmenNotificationSettingsResponse cloudResponse = await NotificationUtilities.DownloadNotificationsSettings();
            // A null cloud response leaves the stored settings untouched.
            if (cloudResponse != null)
            {
                List<OmenNotificationSettings> updatedNotificationSettings = new List<OmenNotificationSettings>();
                foreach (OmenNotificationSettingsModel omenNotificationSettingsModel in cloudResponse.NotificationSettingsResponse)
                {
                    updatedNotificationSettings.Add(new OmenNotificationSettings
                    {
                        Category = omenNotificationSettingsModel.Category,
                        AlertStyle = omenNotificationSettingsModel.AlertStyle,
                        EnableNotification = omenNotificationSettingsModel.EnableNotification
                    });
                }
                PopulateNotificationsSettingsToDB(updatedNotificationSettings);
            }
        }

        /// <summary>
        /// Passes the request to HttpRequestHelper.DownloadType and hands the status code back
        /// through the out parameter alongside the deserialized collection.
        /// </summary>
        internal virtual ObservableCollection<OmenNotificationSettings> DownloadNotificationsSettingsFromServer(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            return HttpRequestHelper.DownloadType<ObservableCollection<OmenNotificationSettings>>(httpRequestBuilder, out statusCode);
        }
    }
}
