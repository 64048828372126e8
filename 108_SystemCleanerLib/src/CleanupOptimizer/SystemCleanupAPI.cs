/*
 * Routes system-cleanup work by item name. Shared static cleaner instances for browsers, game
 * platforms, the recycle bin and temp-file groups are wired into three string-keyed tables:
 * install checks, scan actions and clean actions. GetSystemCleanups2 picks the enum names whose
 * install check passes, and Scan2, AutoScanAll, Clean2 and AutoClean walk that selection (or one
 * the caller supplies), invoking the matching table entry for each item. Each scan and clean runs
 * on the thread pool but is awaited with Wait, so items are handled one after another on the
 * shared instances. A static cancel flag set by CancelActions makes each per-item action return
 * early with an empty result until ResetScanActions clears it.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
using IXVEVO.Omen.Logger;
using SystemCleanerLib.BrowserOptimize;
using SystemCleanerLib.CommonUtilities;
using SystemCleanerLib.Defragment;
using SystemCleanerLib.JunkFiles;
using SystemCleanerLib.TweaksOptimizer;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;

namespace SystemCleanerLib.CleanupOptimizer
{
    /// <summary>
    /// All members are static, so the cleaner instances, measured sizes and cancel flags below are
    /// shared by every caller of these methods in the process.
    /// </summary>
    public class SystemCleanupAPI
    {
        // Aggregate each module for CleanupItemList generation
        static Browser _ie = new IE();
        static Browser _chrome = new Chrome(null);
        static Browser _firefox = new Firefox();
        static Browser _edgeChromium = new EdgeChromium();
        static CleanObject _microsoftEdge = new MicrosoftEdge();
        static RecycleBin _recycleBin = new RecycleBin();
        static HPTempFiles _HPTempFiles = new HPTempFiles();
        static Steam _steam = new Steam();
        static Battlenet _battlenet = new Battlenet();
        static Origin _origin = new Origin();
        static EpicGames _epicGames = new EpicGames();
        /// <summary>
        /// Ten TempFile instances, one per Windows temp-file group, each built with a single
        /// category string. The short keys here are read by the System_WindowsTempFiles_* entries
        /// of the checkup, cleanup and scan tables, so a key renamed here must be renamed in all
        /// three.
        /// </summary>
        static Dictionary<string, TempFile> _tempFile = new Dictionary<string, TempFile>()
        {
            { "DefaultDownloadFolder", new TempFile(new List<string>(){ "WINDOWS_DEFAULT_DOWNLOAD_FOLDER"})},
            { "DownloadedInstallers", new TempFile(new List<string>(){ "DOWNLOAD_INSTALLER"})},
            { "ErrorReports", new TempFile(new List<string>(){ "WINDOWS_ERROR_REPORT"})},
            { "InstallerTempFiles", new TempFile(new List<string>(){ "WINDOWS_INSTALLER_TEMP"})},
            { "RecentFiles", new TempFile(new List<string>(){ "WINDOWS_RECENT_FILES"})},
            { "SystemCache", new TempFile(new List<string>(){ "WINDOWS_SYSTEM_CACHES"})},
            { "SystemExpiredFiles", new TempFile(new List<string>(){ "WINDOWS_SYSTEM_EXPIRED_FILES"})},
            { "SystemLocalServices", new TempFile(new List<string>(){ "WINDOWS_SYSTEM_LOCAL_SERVICE"})},
            { "SystemLogs", new TempFile(new List<string>(){ "WINDOWS_SYSTEM_LOGS"})},
            { "SystemTempFiles", new TempFile(new List<string>(){ "WINDOWS_SYSTEM_TEMP"})}
        };
        /// <summary>
        /// Built with a null list and used only as the System_WindowsTempFiles entry of
        /// _supportDictionary; the per-group checks, scans and cleans go through _tempFile instead.
        /// </summary>
        static TempFile _tmpFile2 = new TempFile(null);

        /// <summary>
        /// Keyed by coarse enum values such as Browser_Chrome, unlike the action tables, which use
        /// per-item names; GetSystemCleanupDictionary returns this same dictionary object.
        /// </summary>
        static Dictionary<SystemCleanup2, CleanObject> _supportDictionary = new Dictionary<SystemCleanup2, CleanObject>()
        {
            { SystemCleanup2.Browser_IE_Cookies, _ie },
            { SystemCleanup2.Browser_Chrome, _chrome },
            { SystemCleanup2.Browser_Firefox, _firefox },
            { SystemCleanup2.Browser_Edge, _edgeChromium },
            { SystemCleanup2.System_RecycleBin, _recycleBin },
            { SystemCleanup2.GamePlatforms_Steam, _steam },
            { SystemCleanup2.GamePlatforms_Origin, _origin },
            { SystemCleanup2.GamePlatforms_Battlenet, _battlenet },
            { SystemCleanup2.GamePlatforms_EpicGames, _epicGames },
            { SystemCleanup2.System_WindowsTempFiles, _tmpFile2 },
            { SystemCleanup2.System_HPTempFiles, _HPTempFiles },

        };

        // Functions that supports each specific cleanup item
        static Dictionary<string, Func<bool>> _checkupActions2 = new Dictionary<string, Func<bool>>()
        {
            { "System_RecycleBin", () => _recycleBin.CheckInstall() },
            { "System_HPTempFiles", () => _HPTempFiles.CheckInstall() },
            { "GamePlatforms_Steam_DownloadCache", () => _steam.CheckInstall() },
            { "GamePlatforms_Battlenet_DownloadCache", () => _battlenet.CheckInstall() },
            { "GamePlatforms_Origin_DownloadCache", () => _origin.CheckInstall() },
            { "GamePlatforms_EpicGames_DownloadCache", () => _epicGames.CheckInstall() },
            { "Browser_Chrome_CompactDatabase", () => _chrome.CheckInstall() },
            { "Browser_Chrome_Cookies", () => _chrome.CheckInstall() },
            { "Browser_Chrome_History", () => _chrome.CheckInstall() },
            { "Browser_Chrome_InternetCache", () => _chrome.CheckInstall() },
            { "Browser_Chrome_SavedPassword", () => _chrome.CheckInstall() },
            { "Browser_Chrome_Session", () => _chrome.CheckInstall() },
            { "Browser_Edge_CompactDatabase", () => _edgeChromium.CheckInstall() },
            { "Browser_Edge_Cookies", () => _edgeChromium.CheckInstall() },
            { "Browser_Edge_History", () => _edgeChromium.CheckInstall() },
            { "Browser_Edge_InternetCache", () => _edgeChromium.CheckInstall() },
            { "Browser_Edge_SavedPassword", () => _edgeChromium.CheckInstall() },
            { "Browser_Edge_Session", () => _edgeChromium.CheckInstall() },
            { "Browser_Firefox_Cookies", () => _firefox.CheckInstall() },
            { "Browser_Firefox_History", () => _firefox.CheckInstall() },
            { "Browser_Firefox_InternetCache", () => _firefox.CheckInstall() },
            { "Browser_Firefox_Session", () => _firefox.CheckInstall() },
            { "Browser_IE_History", () => _ie.CheckInstall() },
            { "Browser_IE_Cookies", () => _ie.CheckInstall() },
            { "Browser_IE_InternetCache", () => _ie.CheckInstall() },
            { "System_WindowsTempFiles_DefaultDownloadFolder", () => _tempFile["DefaultDownloadFolder"].CheckInstall() },
            { "System_WindowsTempFiles_DownloadedInstallers", () => _tempFile["DownloadedInstallers"].CheckInstall() },
            { "System_WindowsTempFiles_ErrorReports", () => _tempFile["ErrorReports"].CheckInstall() },
            { "System_WindowsTempFiles_InstallerTempFiles", () => _tempFile["InstallerTempFiles"].CheckInstall() },
            { "System_WindowsTempFiles_RecentFiles", () => _tempFile["RecentFiles"].CheckInstall() },
            { "System_WindowsTempFiles_SystemCache", () => _tempFile["SystemCache"].CheckInstall() },
            { "System_WindowsTempFiles_SystemExpiredFiles", () => _tempFile["SystemExpiredFiles"].CheckInstall() },
            { "System_WindowsTempFiles_SystemLocalServices", () => _tempFile["SystemLocalServices"].CheckInstall() },
            { "System_WindowsTempFiles_SystemLogs", () => _tempFile["SystemLogs"].CheckInstall() },
            { "System_WindowsTempFiles_SystemTempFiles", () => _tempFile["SystemTempFiles"].CheckInstall() }
        };

        // Functions that supports cleanup action for each specific cleanup item (only system cleanup items)
        static Dictionary<string, Func<List<long>>> _cleanupActions2 = new Dictionary<string, Func<List<long>>>()
        {
            { "System_RecycleBin", () => Cleanup(_recycleBin)},
            { "System_HPTempFiles", () => Cleanup(_HPTempFiles)},
            { "GamePlatforms_Steam_DownloadCache", () => Cleanup(_steam) },
            { "GamePlatforms_Battlenet_DownloadCache", () => Cleanup(_battlenet) },
            { "GamePlatforms_Origin_DownloadCache", () => Cleanup(_origin) },
            { "GamePlatforms_EpicGames_DownloadCache", () => Cleanup(_epicGames) },
            { "Browser_Chrome_CompactDatabase", () => Cleanup(_chrome, CacheType.BROWSER_COMPACT_DATABASE) },
            { "Browser_Chrome_Cookies", () => Cleanup(_chrome, CacheType.BROWSER_COOKIES) },
            { "Browser_Chrome_History", () => Cleanup(_chrome, CacheType.BROWSER_HISTORY) },
            { "Browser_Chrome_InternetCache", () => Cleanup(_chrome, CacheType.BROWSER_INTERNET_CACHE) },
            { "Browser_Chrome_SavedPassword", () => Cleanup(_chrome, CacheType.BROWSER_SAVED_PASSWORD) },
            { "Browser_Chrome_Session", () => Cleanup(_chrome, CacheType.BROWSER_SESSION) },
            { "Browser_Edge_CompactDatabase", () => Cleanup(_edgeChromium, CacheType.BROWSER_COMPACT_DATABASE) },
            { "Browser_Edge_Cookies", () => Cleanup(_edgeChromium, CacheType.BROWSER_COOKIES) },
            { "Browser_Edge_History", () => Cleanup(_edgeChromium, CacheType.BROWSER_HISTORY) },
            { "Browser_Edge_InternetCache", () => Cleanup(_edgeChromium, CacheType.BROWSER_INTERNET_CACHE) },
            { "Browser_Edge_SavedPassword", () => Cleanup(_edgeChromium, CacheType.BROWSER_SAVED_PASSWORD) },
            { "Browser_Edge_Session", () => Cleanup(_edgeChromium, CacheType.BROWSER_SESSION) },
            { "Browser_Firefox_Cookies", () => Cleanup(_firefox, CacheType.BROWSER_COOKIES) },
            { "Browser_Firefox_History", () => Cleanup(_firefox, CacheType.BROWSER_HISTORY) },
            { "Browser_Firefox_InternetCache", () => Cleanup(_firefox, CacheType.BROWSER_INTERNET_CACHE) },
            { "Browser_Firefox_Session", () => Cleanup(_firefox, CacheType.BROWSER_SESSION) },
            { "Browser_IE_History", () => Cleanup(_ie, CacheType.BROWSER_HISTORY) },
            { "Browser_IE_Cookies", () => Cleanup(_ie, CacheType.BROWSER_COOKIES) },
            { "Browser_IE_InternetCache", () => Cleanup(_ie, CacheType.BROWSER_INTERNET_CACHE) },
            { "System_WindowsTempFiles_DefaultDownloadFolder", () => Cleanup(_tempFile["DefaultDownloadFolder"]) },
            { "System_WindowsTempFiles_DownloadedInstallers", () => Cleanup(_tempFile["DownloadedInstallers"]) },
            { "System_WindowsTempFiles_ErrorReports", () => Cleanup(_tempFile["ErrorReports"]) },
            { "System_WindowsTempFiles_InstallerTempFiles", () => Cleanup(_tempFile["InstallerTempFiles"]) },
            { "System_WindowsTempFiles_RecentFiles", () => Cleanup(_tempFile["RecentFiles"]) },
            { "System_WindowsTempFiles_SystemCache", () => Cleanup(_tempFile["SystemCache"]) },
            { "System_WindowsTempFiles_SystemExpiredFiles", () => Cleanup(_tempFile["SystemExpiredFiles"]) },
            { "System_WindowsTempFiles_SystemLocalServices", () => Cleanup(_tempFile["SystemLocalServices"]) },
            { "System_WindowsTempFiles_SystemLogs", () => Cleanup(_tempFile["SystemLogs"]) },
            { "System_WindowsTempFiles_SystemTempFiles", () => Cleanup(_tempFile["SystemTempFiles"]) }
        };

        // Functions that supports scanning items for each specific cleanup item (only system cleanup items)
        static Dictionary<string, Func<SizeObject>> _scanActions2 = new Dictionary<string, Func<SizeObject>>()
        {
            { "System_RecycleBin", () => Scan(_recycleBin)},
            { "System_HPTempFiles", () => Scan(_HPTempFiles)},
            { "GamePlatforms_Steam_DownloadCache", () => Scan(_steam) },
            { "GamePlatforms_Battlenet_DownloadCache", () => Scan(_battlenet) },
            { "GamePlatforms_Origin_DownloadCache", () => Scan(_origin) },
            { "GamePlatforms_EpicGames_DownloadCache", () => Scan(_epicGames) },
            { "Browser_Chrome_CompactDatabase", () => Scan(_chrome, CacheType.BROWSER_COMPACT_DATABASE) },
            { "Browser_Chrome_InternetCache", () => Scan(_chrome, CacheType.BROWSER_INTERNET_CACHE) },
            { "Browser_Chrome_Cookies", () => Scan(_chrome, CacheType.BROWSER_COOKIES) },
            { "Browser_Chrome_History", () => Scan(_chrome, CacheType.BROWSER_HISTORY) },
            { "Browser_Chrome_SavedPassword", () => Scan(_chrome, CacheType.BROWSER_SAVED_PASSWORD) },
            { "Browser_Chrome_Session", () => Scan(_chrome, CacheType.BROWSER_SESSION) },
            { "Browser_Edge_CompactDatabase", () => Scan(_edgeChromium, CacheType.BROWSER_COMPACT_DATABASE) },
            { "Browser_Edge_InternetCache", () => Scan(_edgeChromium, CacheType.BROWSER_INTERNET_CACHE) },
            { "Browser_Edge_Cookies", () => Scan(_edgeChromium, CacheType.BROWSER_COOKIES) },
            { "Browser_Edge_History", () => Scan(_edgeChromium, CacheType.BROWSER_HISTORY) },
            { "Browser_Edge_SavedPassword", () => Scan(_edgeChromium, CacheType.BROWSER_SAVED_PASSWORD) },
            { "Browser_Edge_Session", () => Scan(_edgeChromium, CacheType.BROWSER_SESSION) },
            { "Browser_Firefox_InternetCache", () => Scan(_firefox, CacheType.BROWSER_INTERNET_CACHE) },
            { "Browser_Firefox_Cookies", () => Scan(_firefox, CacheType.BROWSER_COOKIES) },
            { "Browser_Firefox_History", () => Scan(_firefox, CacheType.BROWSER_HISTORY) },
            { "Browser_Firefox_Session", () => Scan(_firefox, CacheType.BROWSER_SESSION) },
            { "Browser_IE_History", () => Scan(_ie, CacheType.BROWSER_HISTORY) },
            { "Browser_IE_Cookies", () => Scan(_ie, CacheType.BROWSER_COOKIES) },
            { "Browser_IE_InternetCache", () => Scan(_ie, CacheType.BROWSER_INTERNET_CACHE) },
            { "System_WindowsTempFiles_DefaultDownloadFolder", () => Scan(_tempFile["DefaultDownloadFolder"])},
            { "System_WindowsTempFiles_DownloadedInstallers", () => Scan(_tempFile["DownloadedInstallers"])},
            { "System_WindowsTempFiles_ErrorReports", () => Scan(_tempFile["ErrorReports"])},
            { "System_WindowsTempFiles_InstallerTempFiles", () => Scan(_tempFile["InstallerTempFiles"])},
            { "System_WindowsTempFiles_RecentFiles", () => Scan(_tempFile["RecentFiles"])},
            { "System_WindowsTempFiles_SystemCache", () => Scan(_tempFile["SystemCache"])},
            { "System_WindowsTempFiles_SystemExpiredFiles", () => Scan(_tempFile["SystemExpiredFiles"])},
            { "System_WindowsTempFiles_SystemLocalServices", () => Scan(_tempFile["SystemLocalServices"])},
            { "System_WindowsTempFiles_SystemLogs", () => Scan(_tempFile["SystemLogs"])},
            { "System_WindowsTempFiles_SystemTempFiles", () => Scan(_tempFile["SystemTempFiles"])},
        };

        /// <summary>
        /// Filled by GetSystemCleanupDictionary with the enum names of installed entries; it is
        /// cleared at the start of each such call, so it holds only the latest check.
        /// </summary>
        static List<string> _supportList = new List<string>();  // Cache Platform/Browsers installed
        /// <summary>
        /// Sets the cancel flags of the cleaning, tweaks and defragment code together; the Scan and
        /// Cleanup helpers here test CleanObject.Cancel before doing any work, and Scan2 and Clean2
        /// also test it between items.
        /// </summary>
        public static void CancelActions()
        {
            CleanObject.Cancel = true;
            TweaksObject.Cancel = true;
            DefragmentAPI.Cancel = true;
        }

        /// <summary>
        /// Must be called before a new scan or clean that follows CancelActions, because the flags
        /// stay set and every helper here would otherwise return a zero or empty result; it also
        /// clears the failed-clean log held by CleanObject.
        /// </summary>
        public static void ResetScanActions()
        {
            CleanObject.Cancel = false;
            TweaksObject.Cancel = false;
            DefragmentAPI.Cancel = false;
            CleanObject.ResetFailedCleanLog();
        }

        /// <summary>
        /// Reloads the object's folders, measures them and saves the result by category. The work
        /// runs on the thread pool, but Wait blocks until it ends, so the lambda's assignment to
        /// size is finished before size is returned. A null object or a set cancel flag leaves the
        /// initial zero size, and an exception inside the task reaches the caller wrapped in an
        /// AggregateException.
        /// </summary>
        private static SizeObject Scan(CleanObject obj)
        {
            SizeObject size = new SizeObject(0, 0);
            Task.Run(() =>
            {
                if (obj != null)
                {
                    if (CleanObject.Cancel)
                        return;
                    Stopwatch sw1 = new Stopwatch();
                    sw1.Start();
                    obj.ReloadCacheFolders();
                    sw1.Stop();
                    OMENEventSource.Log.Info($"SCANNNN {obj.Info.DisplayName}: reload finish tooks {sw1.ElapsedMilliseconds}ms with folders[{obj.CleanFolders.Count.ToString()}]");
                    size = obj.GetCacheDataSize();
                    FileOperationUtility.SaveResultByCategory(obj);
                }
            }).Wait();

            return size;
        }

        /// <summary>
        /// Same flow as the CleanObject overload, but it first narrows the shared browser instance
        /// to one cache type, so the reload and the size cover only that category. Because one
        /// instance serves all of that browser's items, the cache type is set again on every call
        /// rather than kept from a previous one.
        /// </summary>
        private static SizeObject Scan(Browser obj, CacheType type)
        {
            SizeObject size = new SizeObject(0, 0);
            Task.Run(() =>
            {
                if (obj != null)
                {
                    if (CleanObject.Cancel)
                        return;
                    // The type is passed by its enum name as a one-item list, and the result is
                    // saved under that same name further down.
                    obj.SetCacheType(new List<string>() { type.ToString() });
                    obj.ReloadCacheFolders();
                    size = obj.GetCacheDataSize();
                    FileOperationUtility.SaveResultByCategory(obj, type.ToString());
                }
            }).Wait();

            return size;
        }

        /// <summary>
        /// Returns a two-item list: index 0 is the freed size and index 1 is the size still left.
        /// For example, if the last scan left Size.ActualSize at 500 and the reload after cleaning
        /// measures 120, the list is [380, 120]. The starting size comes from obj.Size as the last
        /// scan left it. There is no catch here, so a failure surfaces through Wait to the caller's
        /// catch.
        /// </summary>
        private static List<long> Cleanup(CleanObject obj)
        {
            List<long> size = new List<long>();
            long sizeDiff = 0;
            Task.Run(() =>
            {
                if (obj != null)
                {
                    if (CleanObject.Cancel)
                        return;
                    Stopwatch sw0 = new Stopwatch();
                    Stopwatch sw1 = new Stopwatch();
                    Stopwatch sw2 = new Stopwatch();

                    sw0.Start();
                    // Size is null when nothing has measured this object yet; sizeDiff then starts
                    // at 0.
                    if (obj.Size != null)
                        sizeDiff = obj.Size.ActualSize;
                    sw0.Stop();

                    sw1.Start();
                    // Counted before Clean, so the log shows how many files were listed for
                    // removal.
                    var count = obj.CleanFiles.Count;
                    obj.Clean();
                    sw1.Stop();

                    sw2.Start();
                    // Reload followed by GetCacheDataList recomputes obj.Size from disk, which
                    // gives the remaining size after cleaning.
                    obj.ReloadCacheFolders();
                    obj.GetCacheDataList();
                    sizeDiff -= obj.Size.ActualSize;

                    // Abs keeps the freed figure from being negative when the remaining size
                    // exceeds the starting value.
                    sizeDiff = Math.Abs(sizeDiff);
                    // Order matters: Clean2 and AutoClean read index 0 as the freed size and index
                    // 1 as the remaining size.
                    size.Add(sizeDiff);
                    size.Add(obj.Size.ActualSize);
                    FileOperationUtility.SaveResultByCategory(obj);
                    sw2.Stop();

                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("CLEANNNN " + obj.Info.DisplayName + ": ")
                    .AppendLine($" | load   [{sw0.ElapsedMilliseconds}]ms {count.ToString()} files")
                    .AppendLine($" | clean  [{sw1.ElapsedMilliseconds}]ms {sizeDiff.ConvertSizePresent().ShowString}")
                    .AppendLine($" | remain [{sw2.ElapsedMilliseconds}]ms {obj.Size.ShowString}");
                    OMENEventSource.Log.Info(sb.ToString());
                }
            }).Wait();

            return size;
        }

        /// <summary>
        /// Measures the chosen cache type afresh before cleaning instead of relying on obj.Size,
        /// because the shared browser instance may last have been loaded for another type.
        /// Exceptions are caught and logged here. A failure returns whatever list was built so far,
        /// which may be empty or hold one value, and callers only use lists of exactly two items.
        /// </summary>
        private static List<long> Cleanup(Browser obj, CacheType type)
        {
            List<long> size = new List<long>();
            long sizeDiff = 0;
            try
            {
                Task.Run(() =>
                {
                    if (obj != null)
                    {
                        if (CleanObject.Cancel)
                            return;

                        obj.SetCacheType(new List<string>() { type.ToString() });
                        obj.ReloadCacheFolders();
                        obj.GetCacheDataList();
                        sizeDiff = obj.Size.ActualSize;
                        // FileOperationUtility is called for this sub-category before any files
                        // are removed; the refreshed result is saved under the same name once the
                        // remaining size has been measured.
                        FileOperationUtility.CleanSubCategoryResult(obj, type.ToString());
                        obj.Clean();
                        obj.ReloadCacheFolders();
                        obj.GetCacheDataList();
                        // For example, 800 before and 50 after leaves sizeDiff at 750, and the
                        // list returned is [750, 50].
                        sizeDiff -= obj.Size.ActualSize;

                        sizeDiff = Math.Abs(sizeDiff);
                        size.Add(sizeDiff);
                        size.Add(obj.Size.ActualSize);
                        FileOperationUtility.SaveResultByCategory(obj, type.ToString());
                    }
                }).Wait();
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("Cleanup error: " + e.Message);
            }

            return size;
        }

        /// <summary>
        /// Runs every install check again on each call. It keeps only those enum names that have a
        /// checkup entry and whose check returns true, and maps each name to a one-item list
        /// holding itself. Coarse members such as Browser_Chrome have no checkup entry and are left
        /// out. With Chrome installed, the six Browser_Chrome_* names each appear as name -&gt;
        /// [name]. The result is never null; it is empty when no check passes.
        /// </summary>
        public static Dictionary<string, List<string>> GetSystemCleanups2()
        {
            Dictionary<string, List<string>> supportList = new Dictionary<string, List<string>>();

            var nameList = Enum.GetNames(typeof(SystemCleanup2)).ToList();
            nameList.ForEach(x =>
            {
                if (_checkupActions2.ContainsKey(x) && _checkupActions2[x]())
                {
                    supportList.Add(x.ToString(), new List<string> { x.ToString() });
                }
            });

            return supportList;
        }

        /// <summary>
        /// Runs CheckInstall on every entry and records the installed ones in _supportList. It
        /// returns the whole shared dictionary, installed or not, so callers must read
        /// Info.IsInstall themselves, and any change they make to it is seen by this class.
        /// </summary>
        public static Dictionary<SystemCleanup2, CleanObject> GetSystemCleanupDictionary()
        {
            _supportList.Clear();
            foreach (var system in _supportDictionary)
            {
                system.Value.CheckInstall();
                if (system.Value.Info.IsInstall)
                {
                    _supportList.Add(system.Key.ToString());
                }
            }
            return _supportDictionary;
        }

        /// <summary>
        /// Scans each available item in turn and reports progress after each one. It returns true
        /// only when the loop finishes. A cancelled token throws OperationCanceledException, which
        /// the catch below logs and turns into false. A set CleanObject.Cancel returns false at
        /// once.
        /// </summary>
        public static bool Scan2(CancellationToken cancellationToken, Action<string, int, SizeObject> progressCallback = null)
        {
            bool ret = false;
            var supportDictionary = GetSystemCleanups2();
            if (supportDictionary != null)
            {
                try
                {
                    // index starts at 1 and is read before it is incremented, so with 4 items
                    // progress runs 25, 50, 75, 100; the log line after the callback prints the
                    // index after its increment.
                    float index = 1;
                    double total = 0;
                    foreach (var obj in supportDictionary)
                    {
                        // Each list built by GetSystemCleanups2 holds one name, so total equals
                        // the number of items.
                        total += obj.Value.Count;
                    }

                    foreach (var obj in supportDictionary)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                        }

                        if (CleanObject.Cancel)
                        {
                            return ret;
                        }

                        // The key is looked up without ContainsKey, so every name
                        // GetSystemCleanups2 can return needs a scan entry. A missing entry throws
                        // KeyNotFoundException, which ends the loop and makes the method return
                        // false; the ?. only covers a null delegate.
                        var size = _scanActions2[obj.Key]?.Invoke();
                        if (progressCallback != null)
                        {
                            double progress = (index++ / total) * 100;
                            // The size may be the zero SizeObject if the cancel flag was set
                            // between the check above and the scan.
                            progressCallback.Invoke(obj.Key, (int)progress, size);
                            OMENEventSource.Log.Info($"SCANNNN progress {progress.ToString()} sent: {index.ToString()}/{total.ToString()}");
                        }
                    }
                    ret = true;
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("System cleanup exception : " + e.Message);
                }
            }

            return ret;
        }

        /// <summary>
        /// Scans every available item and returns one SYSTEM_CLEAN_UP report for each name in an
        /// item's list, all sharing that item's scanned size. It does not test the cancel flag
        /// itself: while the flag is set, each Scan helper returns a zero size, so reports still
        /// come back, with zero sizes. An exception stops the loop, and the reports gathered so far
        /// are returned.
        /// </summary>
        public static List<Report> AutoScanAll()
        {
            OMENEventSource.Log.Info("AUTOOO SCANNNN ALL System Cleanup at " + System.DateTime.Now.ToString("MM/dd/yyyy HH:mm"));

            List<Report> reportList = new List<Report>();
            var supportDictionary = GetSystemCleanups2();
            if (supportDictionary != null)
            {
                try
                {
                    foreach (var obj in supportDictionary)
                    {
                        // Unlike Scan2, a name with no scan entry is skipped here instead of
                        // ending the loop.
                        if (_scanActions2.ContainsKey(obj.Key))
                        {
                            var size = _scanActions2[obj.Key]?.Invoke();
                            obj.Value.ForEach(x =>
                            {
                                reportList.Add(new Report() { Category = SystemCleanerCategory.SYSTEM_CLEAN_UP, Item = x, Size = size });
                            });
                        }
                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("SystemCleanupAPI.AutoScanAll() exception = " + e.Message);
                }
            }

            return reportList;
        }

        /// <summary>
        /// Cleans each entry by its key; the list values are not read. It returns the sum of freed
        /// sizes converted for display. A set cancel flag returns a zero size at once and drops the
        /// sum gathered so far. An exception ends the loop, and the sum so far is returned.
        /// </summary>
        public static SizeObject Clean2(Dictionary<string, List<string>> cleanupColleciton, Action<string, int, SizeObject> progressCallback = null)
        {
            long totalSize = 0;
            if (cleanupColleciton != null)
            {
                try
                {
                    float index = 1;
                    // total counts all entries, but index only advances for items that cleaned.
                    // With 4 entries where the second yields an empty list, progress runs 25, 50,
                    // 75 and never reaches 100.
                    int? total = cleanupColleciton?.Count;

                    foreach (var obj in cleanupColleciton)
                    {
                        if (CleanObject.Cancel)
                        {
                            return new SizeObject(0, 0);
                        }

                        if (_cleanupActions2.ContainsKey(obj.Key))
                        {
                            var size = _cleanupActions2[obj.Key]?.Invoke();
                            // A cancelled, skipped or failed Cleanup gives an empty list; that
                            // item is passed over and the remaining items are still cleaned.
                            if (size != null && size.Count == 2)
                            {
                                totalSize += size[0];
                                if (progressCallback != null)
                                {
                                    // A float divided by an int? gives a float?, which is read
                                    // through Value; total has a value here because the collection
                                    // was checked for null above.
                                    float? progress = (index++ / total) * 100;
                                    // The callback receives the size still left for that item, not
                                    // the size freed; only the freed sizes add up into the return
                                    // value.
                                    progressCallback.Invoke(obj.Key, (int)progress.Value, size[1].ConvertSizePresent());
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("SystemCleanupAPI.Clean() exception = " + e.Message);
                }
            }
            return totalSize.ConvertSizePresent();
        }

        /// <summary>
        /// Unlike Clean2, this looks up actions by the names inside each entry's list, not by the
        /// key; for input from GetSystemCleanups2 the two are the same. It returns one report per
        /// item that cleaned, holding the freed size and the remaining size. It has no cancel check
        /// of its own and relies on the Cleanup helpers returning empty lists. An exception stops
        /// further items but keeps the reports already made.
        /// </summary>
        public static List<Report> AutoClean(Dictionary<string, List<string>> cleanupColleciton)
        {
            OMENEventSource.Log.Info("AUTOOO CLEANNNN System Cleanup at " + System.DateTime.Now.ToString("MM/dd/yyyy HH:mm"));

            List<Report> reportList = new List<Report>();
            if (cleanupColleciton != null)
            {
                try
                {
                    foreach (var obj in cleanupColleciton)
                    {
                        obj.Value.ForEach(x =>
                        {
                            if (_cleanupActions2.ContainsKey(x))
                            {
                                var size = _cleanupActions2[x]?.Invoke();
                                // A Cleanup overload that returned early because of the cancel
                                // flag, a null object or a failure gives an empty list, not null;
                                // that item gets no report and the loop goes on.
                                if (size != null && size.Count == 2)
                                    reportList.Add(new Report() { Category = SystemCleanerCategory.SYSTEM_CLEAN_UP, Item = x, SizeDiff = size[0], Size = size[1].ConvertSizePresent() });
                            }
                        });
                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("SystemCleanupAPI.Clean() exception = " + e.Message);
                }
            }
            return reportList;
        }
    }
}
