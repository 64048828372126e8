/*
 * Defines the category enums of the system cleaner. Most members carry a Description attribute
 * whose upper-case text is a label kept separate from the member name. The small enums model
 * levels of a hierarchy: top-level groups, Windows temp file kinds, defragmenting, game platforms,
 * and one download cache item per platform. SystemCleanup2 flattens that hierarchy into one enum
 * whose names join the levels with underscores, for example Browser_Chrome_InternetCache, and the
 * browser classes use its names through ToString as their CategoryName. None of these enums assign
 * numbers explicitly, so values follow declaration order from zero.
 */
using System;
using System.ComponentModel;

namespace SystemCleanerLib.CleanupOptimizer
{
    /// <summary>
    /// Top-level groups. The browser group's label is GAME_BROWSER, not BROWSER, so labels cannot
    /// be derived from member names.
    /// </summary>
    public enum SystemCleanup
    {
        [Description("SYSTEM")]
        System,
        [Description("GAME_BROWSER")]
        Browser,
        [Description("GAME_PLATFORMS")]
        GamePlatforms
    }

    /// <summary>
    /// Enum for System Cleanup Categories [level 3]
    /// </summary>
    public enum WindowsTempFiles
    {
        /// <summary>
        /// These ten labels are the same, and in the same order, as those on the
        /// System_WindowsTempFiles_ members of SystemCleanup2.
        /// </summary>
        [Description("SYSTEM_TEMP_FILES")]
        SystemTempFiles,
        [Description("INSTALLER_TEMP_FILES")]
        InstallerTempFiles,
        [Description("DEFAULT_DOWNLOAD_FOLDER")]
        DefaultDownloadFolder,
        [Description("DOWNLOAD_INSTALLER")]
        DownloadedInstallers,
        [Description("RECENT_FILES")]
        RecentFiles,
        [Description("ERROR_REPORT")]
        ErrorReports,
        [Description("SYSTEM_LOGS")]
        SystemLogs,
        [Description("SYSTEM_CACHE")]
        SystemCache,
        [Description("WINDOWS_SYSTEM_LOCAL_SERVICE")]
        SystemLocalServices,
        [Description("WINDOWS_SYSTEM_EXPIRED_FILES")]
        SystemExpiredFiles
    }

    /// <summary>
    /// A single member with no matching item in SystemCleanup2.
    /// </summary>
    public enum Defragments
    {
        [Description("DISK_DEFRAGMENT")]
        DiskDefragment,
    }


    /// <summary>
    /// Enum for the game platforms [level 1]
    /// </summary>
    public enum GamePlatforms
    {
        /// <summary>
        /// Member names end in Platform and match the names of the level 2 enums below, e.g.
        /// SteamPlatform, while the labels drop that suffix.
        /// </summary>
        [Description("STEAM")]
        SteamPlatform,
        [Description("ORIGIN")]
        OriginPlatform,
        [Description("BATTLENET")]
        BattlenetPlatform,
        [Description("EPIC_GAMES")]
        EpicGamesPlatform
    }
    /// <summary>
    /// Enum for Steam Game Platform [level 2]
    /// </summary>
    public enum SteamPlatform
    {
        /// <summary>
        /// Each platform enum holds only DownloadCache with the same DOWNLOAD_CACHE label, so only
        /// the enum type tells the platforms apart.
        /// </summary>
        [System.ComponentModel.Description("DOWNLOAD_CACHE")]
        DownloadCache,
    }

    /// <summary>
    /// Enum for Origin Game Platform [level 2]
    /// </summary>
    public enum OriginPlatform
    {
        [System.ComponentModel.Description("DOWNLOAD_CACHE")]
        DownloadCache,
    }
    /// <summary>
    /// Enum for BattleNet Game Platform [level 2]
    /// </summary>
    public enum BattlenetPlatform
    {
        [System.ComponentModel.Description("DOWNLOAD_CACHE")]
        DownloadCache,
    }
    /// <summary>
    /// Enum for Epic Games Game Platform [level 2]
    /// </summary>
    public enum EpicGamesPlatform
    {
        [System.ComponentModel.Description("DOWNLOAD_CACHE")]
        DownloadCache,
    }

    public enum SystemCleanup2
    {
        /// <summary>
        /// Group headers such as System, Browser and Browser_Chrome have no Description, while leaf
        /// items carry a label. System has the value 0.
        /// </summary>
        System,
        [Description("RECYCLE_BIN")]
        System_RecycleBin,
        [Description("WINDOWS_TEMP_FILES")]
        System_WindowsTempFiles,
        [Description("SYSTEM_TEMP_FILES")]
        System_WindowsTempFiles_SystemTempFiles,
        [Description("INSTALLER_TEMP_FILES")]
        System_WindowsTempFiles_InstallerTempFiles,
        [Description("DEFAULT_DOWNLOAD_FOLDER")]
        System_WindowsTempFiles_DefaultDownloadFolder,
        [Description("DOWNLOAD_INSTALLER")]
        System_WindowsTempFiles_DownloadedInstallers, 
        [Description("RECENT_FILES")]
        System_WindowsTempFiles_RecentFiles, 
        [Description("ERROR_REPORT")]
        System_WindowsTempFiles_ErrorReports,
        [Description("SYSTEM_LOGS")]
        System_WindowsTempFiles_SystemLogs, 
        [Description("SYSTEM_CACHE")]
        System_WindowsTempFiles_SystemCache,
        [Description("WINDOWS_SYSTEM_LOCAL_SERVICE")]
        System_WindowsTempFiles_SystemLocalServices,
        [Description("WINDOWS_SYSTEM_EXPIRED_FILES")]
        System_WindowsTempFiles_SystemExpiredFiles,
        [Description("HP_TEMP_FILES")]
        System_HPTempFiles,
        Browser,
        /// <summary>
        /// Browser_Chrome.ToString() is Chrome's CategoryName.
        /// </summary>
        Browser_Chrome,
        [Description("INTERNET_CACHE")]
        Browser_Chrome_InternetCache,
        [Description("COMPACT_DATABASE")]
        Browser_Chrome_CompactDatabase,
        [Description("COOKIES")]
        Browser_Chrome_Cookies,
        [Description("HISTORY")]
        Browser_Chrome_History,
        [Description("SESSION")]
        Browser_Chrome_Session,
        [Description("SAVED_PASSWORD")]
        Browser_Chrome_SavedPassword,

        /// <summary>
        /// Used as CategoryName by both EdgeChromium and MicrosoftEdge.
        /// </summary>
        Browser_Edge,
        [Description("INTERNET_CACHE")]
        Browser_Edge_InternetCache,
        [Description("COMPACT_DATABASE")]
        Browser_Edge_CompactDatabase,
        [Description("COOKIES")]
        Browser_Edge_Cookies,
        [Description("HISTORY")]
        Browser_Edge_History,
        [Description("SESSION")]
        Browser_Edge_Session,
        [Description("SAVED_PASSWORD")]
        Browser_Edge_SavedPassword,

        /// <summary>
        /// Firefox has no compact database or saved password items.
        /// </summary>
        Browser_Firefox,
        [Description("INTERNET_CACHE")]
        Browser_Firefox_InternetCache,
        [Description("COOKIES")]
        Browser_Firefox_Cookies,
        [Description("HISTORY")]
        Browser_Firefox_History,
        [Description("SESSION")]
        Browser_Firefox_Session,
        /// <summary>
        /// IE's items are declared in a different order from the other browsers: history, cookies,
        /// then internet cache.
        /// </summary>
        Browser_IE,
        [Description("HISTORY")]
        Browser_IE_History,
        [Description("COOKIES")]
        Browser_IE_Cookies,
        [Description("INTERNET_CACHE")]
        Browser_IE_InternetCache,

        /// <summary>
        /// The game platform groups follow the same Group_Platform_Item pattern, each with one
        /// download cache item.
        /// </summary>
        GamePlatforms,
        GamePlatforms_Steam,
        [Description("DOWNLOAD_CACHE")]
        GamePlatforms_Steam_DownloadCache,

        GamePlatforms_Battlenet,
        [Description("DOWNLOAD_CACHE")]
        GamePlatforms_Battlenet_DownloadCache,

        GamePlatforms_Origin,
        [Description("DOWNLOAD_CACHE")]
        GamePlatforms_Origin_DownloadCache,

        GamePlatforms_EpicGames,
        [Description("DOWNLOAD_CACHE")]
        GamePlatforms_EpicGames_DownloadCache,

        // Names the optimizer screens (159 SystemOptimizerModule) use as item ids.
        BAM,
        /// <summary>
        /// From here on, members have no Description. Because no values are assigned explicitly,
        /// adding or removing any member above shifts the numeric value of every later one.
        /// </summary>
        BattleNetCache,
        BrowserDataAndCache,
        Browser_EdgeLegacy,
        Browser_EdgeLegacy_Cookies_etc,
        Browser_EdgeLegacy_DOMStorage,
        Browser_EdgeLegacy_Hisotry,
        Browser_EdgeLegacy_InternetCache,
        Browser_EdgeLegacy_OtherData,
        Browser_EdgeLegacy_Session,
        Browser_GoogleChrome_DataAndCache_OpenTabs_JSON,
        Browser_GoogleChrome_DataAndCache_etc,
        Browser_MicrosoftEdge_OtherSetting,
        ChromeCache,
        ChromeCookies,
        ChromeDownloadHistory,
        ChromeFormData,
        ChromeHistory,
        ChromeSessionData,
        DeliveryOptimizationFiles,
        EdgeCache,
        EdgeCookies,
        EdgeDownloadHistory,
        EdgeFormData,
        EdgeHistory,
        EdgeSessionData,
        EpicGamesCache,
        FirefoxCookies,
        FirefoxDownloadHistory,
        FirefoxHistory,
        FirefoxSessionData,
        FontCache,
        MSStore,
        MSStore_WindowsStoreCache,
        MSStore_WindowsStoreInstaller,
        MSStore_WindowsStoreTilesCache,
        MSWindows,
        MemoryDumpFiles,
        MicrosoftStoreCache,
        OperaCookies,
        OperaDownloadHistory,
        OperaHistory,
        Shimcache,
        SteamCache,
        ThumbnailCache,
        Tool_CleanMemory,
        UbisoftConnectCache,
        WindowsErrorReports,
        WindowsLogFiles,
        WindowsPrefetchFiles,
        WindowsTempFiles_MSDRMWebCacheFiles,
        WindowsTempFiles_NetworkTempFiles,
        WindowsTemporaryFiles,
        WindowsUpdateCache,
        WindowsUpdateLogs,

    }

}
