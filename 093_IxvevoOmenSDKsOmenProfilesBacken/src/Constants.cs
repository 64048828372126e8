/*
 * Holds the shared string keys, API result words, file names and status-code strings, plus lazily
 * resolved paths into the shared profile storage. SHARED_PROFILES_FOLDER resolves the publisher
 * cache folder once under a lock and caches its path. PROFILE_FILE_PATH, PROFILE_ACTIVE_PATH and
 * PROFILE_IMAGE_PATH join that folder with a fixed name on every read. If the folder cannot be
 * resolved, the getter returns an empty string, so the derived paths become bare relative names.
 */
using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure;
using Ixvevo.Omen.SDKs.OmenProfilesBackend.Utilities;
using System;
using System.Collections.Generic;
using Windows.Storage;

namespace Ixvevo.Omen.SDKs.OmenProfilesBackend
{
    internal class Constants
    {
        #region Shared
        /// <summary>
        /// Same text as RegistryUtility.StartOfOmenProfileKey, which keeps its own copy, so change
        /// both together.
        /// </summary>
        internal const string START_OF_OMEN_PROFILE_KEY = "OmenProfile";

        internal const string APP_SERVICE_NAME = "omen.hp.appservice";

        internal const string PACKAGE_FAMILY_NAME = "AD2F1837.OMENCommandCenter_v10z8vjag6ke6";

        #endregion Shared

        #region PROFILES_BE_API_CONSTANTS

        internal const string PASSED = "passed";

        internal const string FAILED = "failed";

        internal const string FAILED_BAD_REQ = "bad-request";

        internal const string FAILED_ALL_EXIST = "already-exist";

        internal const string FAILED_NOT_EXIST = "not-exist";

        internal const string FAILED_ADD_EXISTS = "add-exists";

        internal const string PROFILES_TARGET = "PROFILES";

        internal static readonly string PROFILE_ID = "ID";

        internal static readonly string PROFILES_USER_ID = "UserID";

        internal static readonly string PROFILES_METADATA = "Metadata";

        internal static readonly string PROFILE_ACT_TYPE = "ProfileActType";

        internal static readonly string PROFILES_ACT_USER_PROPERTIES = "userProperties";

        internal const string PROFILES_ACT_ALL = "ALL";

        internal const string PROFILES_ACT_DELETE = "DELETE";

        internal const string PROFILES_ACT_UPDATE = "UPDATE";

        internal const string PROFILES_ACT_ADD = "ADD";

        internal const string PROFILES_ACT_SINGLE = "PROFILE";

        internal const string PROFILES_ACT_ACTIVE = "ACTIVEPROFILE";

        /// <summary>
        /// These are relative names that only become usable paths when the properties below join
        /// them to SHARED_PROFILES_FOLDER.
        /// </summary>
        internal static readonly string PROFILES_META_FILE = "profiles.json";
        internal static readonly string PROFILES_ACTIVE_FILE = "activeprofile.json";
        internal static readonly string PROFILES_FOLDER_OMEN = "OMEN"; 
        internal static readonly string PROFILES_FOLDER_DEBUG = "SharedTest"; 
		internal static readonly string PROFILES_IMAGE_FOLDER = "ProfileImages"; 

        internal static readonly string SUCCESS_OK = "200";
        internal static readonly string SUCCESS_NO_CONTENT = "204";

        internal static readonly string ERROR_FILE_HANDLING = "502";
        internal static readonly string ERROR_BAD_REQUEST = "400";
        internal static readonly string ERROR_FILE_CORRUPTED = "503";
        #endregion PROFILES_BE_API_CONSTANTS

        #region API_USED_KEYWORDS

        internal static readonly string STATUS = "Status";

        internal static readonly string MESSAGE = "Message";

        internal static readonly string PROFILES_MODULE_NAME = "Profile";

        internal static readonly string ACCHEADSET_MODULE_NAME = "AccHeadSet";

        internal static readonly string AUDIO_LAB_KEY = "AudioLab";

        /// <summary>
        /// Guid.Empty rendered in the default hyphenated format: 32 zero digits in five groups.
        /// </summary>
        internal static readonly string DEFAULT_PROFILE_ID = Guid.Empty.ToString();

        /// <summary>
        /// Same text as one entry of RegistryUtility.KEYS_TO_IGNORE, so a value with this name is
        /// skipped on registry export and import.
        /// </summary>
        internal static readonly string PERSISTENT_PROFILE_KEY = "PersistentProfile";

        #endregion API_USED_KEYWORDS

        /// <summary>
        /// Names of the RegistryValueKind members, such as "String", "DWord" and "Binary", in the
        /// order Enum.GetNames returns them. These are the same names RegistryUtility writes in
        /// front of its "+" delimiter.
        /// </summary>
        internal static readonly List<string> REGISTRY_VALUE_KIND_LIST = new List<string>(Enum.GetNames(typeof(Microsoft.Win32.RegistryValueKind)));

        /// <summary>
        /// Stays null until a lookup succeeds, so a failed lookup is tried again on the next read.
        /// </summary>
        private static string _sharedLocalFolderPath = null;

        internal static readonly object _sharedFolderLock = new object();

        internal static string SHARED_PROFILES_FOLDER
        {
            get
            {
                try
                {
                    // Double-checked locking. The unlocked test skips the lock once a path is
                    // cached, and the inner test stops a thread that waited on the lock from
                    // resolving the folder a second time.
                    if (_sharedLocalFolderPath == null)
                    {
                        LoggingUtility.LogInfo("Getting _sharedLocalFolderPath");
                        lock (_sharedFolderLock)
                        {
                            if (_sharedLocalFolderPath == null)
                            {
                                // GetPublisherCacheFolder throws unless the package declares this
                                // folder name, and that exception lands in the catch below.
                                StorageFolder sharedLocalFolder = Windows.Storage.ApplicationData.Current.GetPublisherCacheFolder(PROFILES_FOLDER_OMEN);
                                string debugSharedFolder = sharedLocalFolder == null ? "null" : sharedLocalFolder.Path;
                                LoggingUtility.LogInfo("Getting sharedLocalFolder is " + debugSharedFolder + " ");
                                // A null folder still reaches this line after logging "null".
                                // Reading Path then throws, and the catch returns an empty string
                                // without caching anything.
                                _sharedLocalFolderPath = sharedLocalFolder.Path;
                            }
                        }
                    }
                    return _sharedLocalFolderPath;
                }
                catch (Exception e)
                {
                    LoggingUtility.LogError("Failed get SharedProfilesFolder in profileBackend " + e.Message);
                    // Callers get an empty string instead of an exception. Path.Combine("",
                    // "profiles.json") then yields just "profiles.json", which is relative to the
                    // current directory.
                    return string.Empty;
                }
            }
        }

        internal static string PROFILE_FILE_PATH
        {
            get
            {
                return System.IO.Path.Combine(SHARED_PROFILES_FOLDER, PROFILES_META_FILE);
            }
        }

        internal static string PROFILE_ACTIVE_PATH
        {
            get
            {
                return System.IO.Path.Combine(SHARED_PROFILES_FOLDER, PROFILES_ACTIVE_FILE);
            }
        }

        internal static string PROFILE_IMAGE_PATH
        {
            get
            {
                return System.IO.Path.Combine(SHARED_PROFILES_FOLDER, PROFILES_IMAGE_FOLDER);
            }
        }
    }
}
