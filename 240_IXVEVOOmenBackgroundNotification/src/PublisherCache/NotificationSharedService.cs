/*
 * Writes the notification count as indented JSON into a file in the Windows publisher cache
 * folder. That folder is shared by apps from the same publisher, so another app can read the
 * count. The folder is looked up once per process and cached in a static field. Writes are
 * serialized through a static lock.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.IO;
using Windows.ApplicationModel;
using Windows.Storage;

namespace IXVEVO.Omen.Background.NotificationBg.PublisherCache
{
    public class NotificationSharedService
    {
        /// <summary>
        /// Cached after the first lookup and never refreshed for the life of the process.
        /// </summary>
        private static StorageFolder _sharedLocalFolder;
        /// <summary>
        /// Guards the default-filling, the folder lookup and the file write, so concurrent updates
        /// in this process don't interleave.
        /// </summary>
        private static readonly object _sharedNotificationLock = new object();

        #region Notification
        private static readonly string NOTIFICATION_SHARED_FOLDER = "NOTIFICATIONS";
        private static readonly string NOTIFICATION_SHARED_FILE = "notifications_shared.json";

        public static void UpdateNotificationPublisherCache(NotificationSharedModel notificationSharedModel, string fileName = null, string folderPath = null)
        {
            try
            {
                lock (_sharedNotificationLock)
                {
                    // Null or empty file and folder arguments fall back to the fixed file name and
                    // the shared publisher-cache folder.
                    if (string.IsNullOrEmpty(fileName))
                    {
                        fileName = NOTIFICATION_SHARED_FILE;
                    }

                    if (string.IsNullOrEmpty(folderPath))
                    {
                        folderPath = SHARED_NOTIFICATION_FOLDER;
                    }

                    OMENEventSource.Log.Info("UpdateNotificationPublisherCache: Folder Path: " + folderPath + " : FileName: " + fileName);
                    // Including default values means a count of 0 is still written, giving a file
                    // with "notification-count": 0.
                    var model = JsonConvert.SerializeObject(notificationSharedModel, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings
                    {
                        DefaultValueHandling = DefaultValueHandling.Include,
                    });
                    // Replaces the whole file on every call; there is no merge with earlier
                    // content.
                    File.WriteAllText(Path.Combine(folderPath, fileName), model);
                }
            }
            catch (Exception e)
            {
                // Any failure, from serialization, the folder lookup or the write, is logged and
                // swallowed, so callers never see an exception.
                OMENEventSource.Log.Error("Failed to create instanced of NotificationSharedModel. Ex: " + e.Message);
            }
        }

        private static string SHARED_NOTIFICATION_FOLDER
        {
            get
            {
                if (_sharedLocalFolder == null)
                {
                    // Looks up the named folder through ApplicationData.GetPublisherCacheFolder;
                    // only its Path is used.
                    _sharedLocalFolder = ApplicationData.Current.GetPublisherCacheFolder(NOTIFICATION_SHARED_FOLDER);
                }

                return _sharedLocalFolder.Path;
            }
        }
        #endregion
    }
}
