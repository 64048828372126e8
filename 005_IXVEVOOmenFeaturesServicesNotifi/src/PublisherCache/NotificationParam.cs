/*
 * Serializes a NotificationSharedModel to indented JSON and writes it to a file. By default the
 * file is notifications_shared.json in the NOTIFICATIONS publisher cache folder; a caller may
 * supply another file name, folder or IFileSystem.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Features.Services.Notifications.Background.PublisherCache
{
    public static class NotificationSharedService
    {
        private static Windows.Storage.StorageFolder _sharedLocalFolder;
        private const string NOTIFICATION_SHARED_FOLDER = "NOTIFICATIONS";
        private const string NOTIFICATION_SHARED_FILE = "notifications_shared.json";
        private static readonly object _sharedNotificationLock = new object();

        /// <summary>
        /// Serialization runs outside the try, so its exceptions reach the caller. Write failures
        /// are logged and swallowed. The lock stops concurrent writes from this process from
        /// overlapping on the file.
        /// </summary>
        public static void UpdateNotificationPublisherCache(NotificationSharedModel notificationSharedModel,
            string fileName = null, string folderPath = null, System.IO.Abstractions.IFileSystem fileSystem = null)
        {
            fileSystem = fileSystem ?? new System.IO.Abstractions.FileSystem();

            if (string.IsNullOrEmpty(fileName))
                fileName = NOTIFICATION_SHARED_FILE;

            if (string.IsNullOrEmpty(folderPath))
                folderPath = SharedNotificationFolder;
            LoggingExtensions.LogInfo("UpdateNotificationPublisherCache", "Folder Path: " + folderPath + " : FileName: " + fileName, "UpdateNotificationPublisherCache");
            var cacheSharedAd = Newtonsoft.Json.JsonConvert.SerializeObject(notificationSharedModel, Newtonsoft.Json.Formatting.Indented,
                new Newtonsoft.Json.JsonSerializerSettings
                {
                    DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include
                });
            
            try
            {
                lock (_sharedNotificationLock)
                {
                    fileSystem.File.WriteAllText(System.IO.Path.Combine(folderPath, fileName), cacheSharedAd);
                }
            }
            catch (System.Exception e)
            {
                LoggingExtensions.LogException("UpdateNotificationPublisherCache", e, "Failed to create instance of NotificationSharedModel.");
            }
        } 
        
        /// <summary>
        /// The publisher cache folder is looked up once and kept in a static field for later calls.
        /// </summary>
        private static string SharedNotificationFolder
        {
            get
            {
                _sharedLocalFolder = _sharedLocalFolder ?? Windows.Storage.ApplicationData.Current.GetPublisherCacheFolder(NOTIFICATION_SHARED_FOLDER);

                return _sharedLocalFolder.Path;
            }
        }
    }

    [System.Serializable]
    public class NotificationSharedModel
    {
        /// <summary>
        /// Serialized under the key "notification-count"; with DefaultValueHandling.Include, a
        /// count of 0 is still written.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("notification-count")]
        public int NotificationCount { get; set; }
    }
}
