/*
 * Lists the cache categories with explicit byte values, so each number stays fixed when members
 * are added or reordered. The browser classes match these by name, comparing nameof results with
 * strings from Enum.GetNames or ToString, so renaming a member changes those strings.
 */
namespace SystemCleanerLib.CommonUtilities
{
    public enum CacheType : byte
    {
        /// <summary>
        /// Zero is default(CacheType), the value an unset field holds.
        /// </summary>
        DEFAULT = 0,
        BROWSER_COMPACT_DATABASE = 1,
        BROWSER_COOKIES = 2,
        BROWSER_INTERNET_CACHE = 3,
        BROWSER_HISTORY = 4,
        BROWSER_SESSION = 5,
        BROWSER_SAVED_PASSWORD = 6,
        WINDOWS_SYSTEM_TEMP = 7,
        WINDOWS_INSTALLER_TEMP = 8,
        WINDOWS_SYSTEM_LOGS = 9,
        WINDOWS_SYSTEM_CACHES = 10,
        WINDOWS_SYSTEM_LOCAL_SERVICE = 11,
        WINDOWS_SYSTEM_EXPIRED_FILES = 12,
        WINDOWS_ERROR_REPORT = 13,
        WINDOWS_DEFAULT_DOWNLOAD_FOLDER = 14,
        DOWNLOAD_CACHE = 15,
        DOWNLOAD_INSTALLER = 16,
        WINDOWS_RECENT_FILES = 17,
        HP_TEMP_FILES = 18,
        // Names the optimizer screens (159 SystemOptimizerModule) use as item ids.
        DeliveryOptimization = 19,
        DownloadHistory = 20,
        FontCache = 21,
        FormData = 22,
        MemoryDumps = 23,
        Prefetch = 24,
        StoreCache = 25,
        Thumbnails = 26,
        UpdateLogs = 27,
        WindowsUpdate = 28,
    }
}
