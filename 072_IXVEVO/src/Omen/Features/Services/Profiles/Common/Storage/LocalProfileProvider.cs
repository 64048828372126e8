/*
 * Holds one process-wide profile provider created lazily over a JSON metadata file in the OMEN
 * publisher cache folder. SetProfileProvider builds it once under a lock with double-checked null
 * tests, substituting profiles.json and the shared folder path for empty arguments, and logs
 * rather than rethrows any failure, leaving ProfileProvider null. A second step only logs whether
 * the metadata file exists.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Ixvevo.Omen.SDKs;
using System;
using System.IO;
using Windows.Storage;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.Storage
{
    /// <summary>
    /// LocalProfileProvider will provide a singleton ProfileProvider instance for the shared publisher cache folder.
    /// </summary>
    public class LocalProfileProvider
    {
        private static readonly object _localProfileProviderLock = new object();
        private static readonly string PROFILES_FOLDER_OMEN = "OMEN";
        /// <summary>
        /// Default metadata file name used when SetProfileProvider gets none.
        /// </summary>
        private static readonly string PROFILES_META_FILE = "profiles.json";

        /// <returns>ProfileProvider|null</returns>
        public static IProfileProvider ProfileProvider { get; internal set; }

        /// <summary>
        /// Initializes the singleton instance of the ProfileProvider if it is not already initialized
        /// </summary>
        public static void SetProfileProvider(string fileName = null, string folderPath = null)
        {
            try
            {
                // The outer test skips the lock once the provider is set; the inner test stops two
                // threads that both passed it from creating two providers.
                if (ProfileProvider == null)
                {
                    lock (_localProfileProviderLock) //for thread terminators
                    {
                        if (ProfileProvider == null)
                        {
                            if (string.IsNullOrEmpty(fileName))
                            {
                                fileName = PROFILES_META_FILE;
                            }

                            if (string.IsNullOrEmpty(folderPath))
                            {
                                folderPath = SHARED_PROFILES_FOLDER;
                            }

                            ProfileProvider = new ProfileProvider(fileName, folderPath);
                        }
                    }
                    
                }
        }
            catch(Exception ex)
            {
                OMENEventSource.Log.Error($"Failed to create instanced of ProfileProvider. Ex: {ex.Message}");
            }

            try
            {
                // fileName and folderPath get defaults only when the provider was created in this
                // call; if it already existed and no arguments were passed, both stay null and no
                // existence check is logged.
                if(!string.IsNullOrEmpty(folderPath) && !string.IsNullOrEmpty(fileName))
                {
                    var filePath = Path.Combine(folderPath, fileName);
                    if (File.Exists(filePath))
                    {
                        OMENEventSource.Log.Info($"Pofile initialize file path in the ProfileProvider EXIST ~~~ {filePath}");
                    }
                    else
                    {
                        OMENEventSource.Log.Info($"Pofile initialize file path in the ProfileProvider NOT EXIST ~~~ {filePath}");
                    }
                }
                
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"Failed to create instanced of ProfileProvider. Ex: {ex.Message}");
            }
        }

        /// <summary>
        /// Gets the shared Profiles Folder from the publisher cache folder named OMEN
        /// to store profiles information for multiple users
        /// </summary>
        /// <value>The path of the OMEN publisher cache folder</value>
        internal static string SHARED_PROFILES_FOLDER
        {
            get
            {
                if (_sharedLocalFolder == null)
                {
                    // The StorageFolder is fetched once and cached; later reads only return its
                    // Path.
                    _sharedLocalFolder = ApplicationData.Current.GetPublisherCacheFolder(PROFILES_FOLDER_OMEN);
                }
                return _sharedLocalFolder.Path;
            }
        }

        private static StorageFolder _sharedLocalFolder = null;
    }
}
