/*
 * Scans, applies and restores registry tweaks for four categories: desktop menu, disk cache, file
 * system and Windows services. Each category is handled by one shared TweaksObject instance.
 * Callers pass a map from category name to item names. DoTweaks, AutoTweaks and RestoreTweaks
 * store that map in the static _collectionCache before invoking the per-category delegates, and
 * those delegates read their item list back from the cache. The cache must therefore be set before
 * any boost or restore delegate runs. Scanning ignores the cache and checks every entry each
 * object knows about. Results come back as item-to-bool maps, which are turned into progress
 * callbacks or Report objects, and timing summaries go to the event log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
using SystemCleanerLib.CleanupOptimizer;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace SystemCleanerLib.TweaksOptimizer
{
    public class SystemTweaksAPI
    {
        /// <summary>
        /// These instances are built when the class is first used, and the TweaksObject constructor
        /// snapshots each one's registry entries once at that moment; later boosts and restores
        /// work from that snapshot.
        /// </summary>
        private static DesktopMenu _desktopMenu = new DesktopMenu();
        private static DiskCache _diskCache = new DiskCache();
        private static FileSystem _fileSystem = new FileSystem();
        private static WindowsServices _service = new WindowsServices();
        /// <summary>
        /// Each lambda looks up _collectionCache only when invoked, not here, so a category with no
        /// cache entry throws KeyNotFoundException at call time.
        /// </summary>
        private static Dictionary<string, Func<Dictionary<string, bool>>> _tweaksActions = new Dictionary<string, Func<Dictionary<string, bool>>>()
        {
            {"DesktopMenu",() => _desktopMenu.Boost(_collectionCache["DesktopMenu"])},
            {"DiskCache",() => _diskCache.Boost(_collectionCache["DiskCache"])},
            {"FileSystem",() => _fileSystem.Boost(_collectionCache["FileSystem"])},
            {"WindowsServices",() => _service.Boost(_collectionCache["WindowsServices"])},
        };
        private static Dictionary<string, Func<Dictionary<string, bool>>> _restoreActions = new Dictionary<string, Func<Dictionary<string, bool>>>()
        {
            {"DesktopMenu",() => _desktopMenu.Restore(_collectionCache["DesktopMenu"])},
            {"DiskCache",() => _diskCache.Restore(_collectionCache["DiskCache"])},
            {"FileSystem",() => _fileSystem.Restore(_collectionCache["FileSystem"])},
            {"WindowsServices",() => _service.Restore(_collectionCache["WindowsServices"])},
        };
        /// <summary>
        /// Enum-keyed scan delegates used by Scan(CancellationToken); the enumeration order of this
        /// dictionary sets the order in which categories are reported.
        /// </summary>
        private static Dictionary<SystemTweaks, Func<Dictionary<string, bool>>> _scanActions = new Dictionary<SystemTweaks, Func<Dictionary<string, bool>>>()
        {
            {SystemTweaks.DesktopMenu,() =>  Scan(_desktopMenu)},
            {SystemTweaks.DiskCache,() => Scan(_diskCache)},
            {SystemTweaks.FileSystem,() => Scan(_fileSystem)},
            {SystemTweaks.WindowsServices,() =>  Scan(_service)},
        };
        /// <summary>
        /// String-keyed twin of _scanActions, looked up by AutoScanAll with the category names
        /// produced by GetSystemTweaks.
        /// </summary>
        private static Dictionary<string, Func<Dictionary<string, bool>>> _scanActions2 = new Dictionary<string, Func<Dictionary<string, bool>>>()
        {
            {"DesktopMenu",() => Scan(_desktopMenu)},
            {"DiskCache",() => Scan(_diskCache)},
            {"FileSystem",() => Scan(_fileSystem)},
            {"WindowsServices",() => Scan(_service)},
        };

        /// <summary>
        /// Holds the caller's dictionary itself (assignment, not a copy), replaced whole by each
        /// boost or restore entry point; starts empty, so a boost or restore delegate invoked
        /// before any of them would throw.
        /// </summary>
        private static Dictionary<string, List<string>> _collectionCache = new Dictionary<string, List<string>>();

        /// <summary>
        /// Builds item-to-bool results for one object: an item is true when every one of its
        /// registry entries already holds the booster value.
        /// </summary>
        private static Dictionary<string, bool> Scan(TweaksObject obj)
        {
            var resultList = new Dictionary<string, bool>();
            // The work runs on a thread-pool task, but Wait blocks the caller until it finishes,
            // so the method is still synchronous and any exception inside surfaces from Wait
            // wrapped in an AggregateException.
            Task.Run(() =>
            {
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();


                StringBuilder sb = new StringBuilder();
                // A null object or a null settings result fails the type pattern below, so the
                // method returns an empty dictionary and logs nothing.
                var objectCurrentSettings = obj?.GetCurrentSettings();

                if (objectCurrentSettings is Dictionary<string, List<TweaksRegistry>> currentRegistry)
                {
                    sb.AppendLine("SCANNNN " + obj.DisplayName + ": ");
                    foreach (var item in currentRegistry)
                    {
                        var boostCount = 0;
                        item.Value.ForEach(x =>
                        {
                            // This return leaves only the current lambda call, so once Cancel is
                            // set every remaining entry is skipped, boostCount falls short and the
                            // item reports false.
                            if (TweaksObject.Cancel)
                            {
                                return;
                            }
                            // Values are compared as strings, so an int 0 and a registry-read 0
                            // both give "0" and match; if both values are null, both sides are
                            // null and the entry also counts as boosted.
                            var boost = x.BoosterValue?.ToString() == x.CurrentValue?.ToString();
                            boostCount += boost ? 1 : 0;
                            sb.AppendLine($"| {item.Key} : boost={boost}");
                        });

                        // An item with an empty entry list gives 0 == 0 and counts as boosted.
                        var result = boostCount == item.Value.Count;

                        resultList.Add(item.Key, result);
                    }
                    stopWatch.Stop();
                    sb.AppendLine(string.Format("scan finish tooks {0}ms", stopWatch.ElapsedMilliseconds));
                    OMENEventSource.Log.Info(sb.ToString());
                }
            }).Wait();
            return resultList;
        }

        /// <summary>
        /// Maps each SystemTweaks name to the item names it supports. The three fixed categories
        /// list every name of their enum; the services category lists only those installed on this
        /// machine.
        /// </summary>
        public static Dictionary<string, List<string>> GetSystemTweaks()
        {
            Dictionary<string, List<string>> supportList = new Dictionary<string, List<string>>();

            Enum.GetNames(typeof(SystemTweaks)).ToList().ForEach(x =>
            {
                // An enum name not matched by any case is left out of the result entirely.
                switch (x)
                {
                    case nameof(SystemTweaks.DesktopMenu):
                        supportList.Add(nameof(SystemTweaks.DesktopMenu), Enum.GetNames(typeof(DesktopMenuType)).ToList());
                        break;
                    case nameof(SystemTweaks.DiskCache):
                        supportList.Add(nameof(SystemTweaks.DiskCache), Enum.GetNames(typeof(DiskCacheType)).ToList());
                        break;
                    case nameof(SystemTweaks.FileSystem):
                        supportList.Add(nameof(SystemTweaks.FileSystem), Enum.GetNames(typeof(FileSystemType)).ToList());
                        break;
                    case nameof(SystemTweaks.WindowsServices):
                        // Exact, case-sensitive equality between an enum name and a ServiceName
                        // decides whether that service is offered.
                        var systemServices = System.ServiceProcess.ServiceController.GetServices().ToList();
                        var optimizerServicesSelected = Enum.GetNames(typeof(WindowsServiceType)).ToList().FindAll(
                            y => systemServices.Find(
                                z => z.ServiceName == y) != null);
                        supportList.Add(nameof(SystemTweaks.WindowsServices), optimizerServicesSelected);
                        break;
                }
            });

            return supportList;
        }
        /// <summary>
        /// Scans every category and reports each item through progressCallback. Returns true on
        /// completion, or false on any exception, including cancellation.
        /// </summary>
        public static bool Scan(CancellationToken cancellationToken, Action<string, int, bool> progressCallback = null)
        {
            bool exeResult = false;
            try
            {
                float currentIndex = 1;
                int totalCount = 0;
                StringBuilder sb = new StringBuilder();

                // The total comes from GetSystemTweaks, which queries installed services again,
                // while the scans report every entry each object holds.
                foreach (var collection in GetSystemTweaks())
                {
                    totalCount += collection.Value.Count;
                }
                sb.AppendLine("SCANNNN ALL Tweaks " + totalCount);
                foreach (var scanAction in _scanActions)
                {
                    System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
                    stopWatch.Start();
                    var resultDictionary = scanAction.Value?.Invoke();
                    if (progressCallback != null && resultDictionary != null)
                    {
                        foreach (var item in resultDictionary)
                        {
                            // Cancellation is only checked while reporting items, so without a
                            // callback the token is never observed. The throw below lands in this
                            // method's own catch, which turns it into a false return.
                            if (cancellationToken.IsCancellationRequested)
                            {
                                cancellationToken.ThrowIfCancellationRequested();
                            }
                            // Float division, since currentIndex is float. With totalCount 20, the
                            // fifth reported item gives 5 / 20 * 100 = 25. The post-increment then
                            // moves the index on to 6.
                            var progressPercentage = currentIndex++ / totalCount * 100;
                            progressCallback(item.Key, (int)progressPercentage, item.Value);
                        }
                    }
                    stopWatch.Stop();
                    // By this point currentIndex is one past the number of items reported so far.
                    sb.AppendLine($"| {currentIndex}/{totalCount} {scanAction.Key} {stopWatch.ElapsedMilliseconds}");
                }
                OMENEventSource.Log.Info(sb.ToString());
                exeResult = true;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SystemTweaks  Scan  exception = " + ex.Message);
            }
            return exeResult;
        }

        /// <summary>
        /// Scans all categories without progress or cancellation and returns one SYSTEM_TWEAKS
        /// report per item.
        /// </summary>
        public static List<Report> AutoScanAll()
        {
            OMENEventSource.Log.Info("AUTOOO SCANNNN ALL Tweaks at " + DateTime.Now.ToString("MM/dd/yyyy HH:mm"));

            List<Report> reports = new List<Report>();
            var collections = GetSystemTweaks();
            if (collections != null)
            {
                try
                {
                    // An exception ends the loop over remaining categories, but the reports
                    // already added are still returned.
                    foreach (var collection in collections)
                    {
                        // The indexer assumes every category name from GetSystemTweaks has a
                        // delegate; a name without one throws and is caught below.
                        foreach (var result in _scanActions2[collection.Key].Invoke())
                        {
                            var report = new SystemCleanerLib.CleanupOptimizer.Report()
                            {
                                Category = SystemCleanerCategory.SYSTEM_TWEAKS,
                                Item = result.Key,
                                State = result.Value,
                            };
                            reports.Add(report);
                        }
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("SystemTweaks  AutoScan  exception = " + ex.Message);
                }
            }
            return reports;
        }

        /// <summary>
        /// Applies booster values for the given categories and returns one report per item. A null
        /// map gives an empty list.
        /// </summary>
        public static List<Report> AutoTweaks(Dictionary<string, List<string>> tweaksCollection)
        {
            OMENEventSource.Log.Info("AUTOOO CLEANNNN Tweaks at " + DateTime.Now.ToString("MM/dd/yyyy HH:mm"));

            List<Report> reports = new List<Report>();

            if (tweaksCollection != null)
            {
                // Must precede the delegate calls, which read their item lists from this cache.
                _collectionCache = tweaksCollection;
                try
                {
                    foreach (var item in tweaksCollection)
                    {
                        // Category names with no boost delegate are skipped silently here, unlike
                        // in DoTweaks.
                        if (_tweaksActions.ContainsKey(item.Key))
                        {
                            foreach (var result in _tweaksActions[item.Key].Invoke())
                            {
                                var report = new SystemCleanerLib.CleanupOptimizer.Report()
                                {
                                    Category = SystemCleanerCategory.SYSTEM_TWEAKS,
                                    Item = result.Key,
                                    State = result.Value,
                                };
                                reports.Add(report);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("SystemTweaks AutoTweaks exception = " + ex.Message);
                }
            }
            return reports;
        }

        /// <summary>
        /// Applies booster values with optional per-item progress. Returns true only if every
        /// category ran without an exception, and false for a null map, a cancellation or a
        /// failure.
        /// </summary>
        public static bool DoTweaks(Dictionary<string, List<string>> tweaksCollection, Action<string, int, bool> progressCallback = null)
        {
            OMENEventSource.Log.Info("DOOO CLEANNNN Tweaks");
            bool exeResult = false;

            if (tweaksCollection != null)
            {
                _collectionCache = tweaksCollection;
                try
                {
                    float currentIndex = 1;
                    long totalCount = 0;
                    StringBuilder sb = new StringBuilder();
                    foreach (var collection in tweaksCollection)
                    {
                        totalCount += collection.Value.Count;
                    }
                    sb.AppendLine("DOOO CLEANNNN Tweaks " + totalCount);
                    foreach (var item in tweaksCollection)
                    {
                        // Cancel is checked between categories; returning here skips the summary
                        // log.
                        if (TweaksObject.Cancel)
                        {
                            return false;
                        }
                        System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
                        stopWatch.Start();
                        // An unknown category name throws KeyNotFoundException, which the catch
                        // below turns into a false result.
                        var resultDictionary = _tweaksActions[item.Key].Invoke();
                        stopWatch.Stop();
                        sb.AppendLine($"| {currentIndex}/{totalCount} {item.Key} {stopWatch.ElapsedMilliseconds}");
                        if (progressCallback != null)
                        {
                            foreach (var result in resultDictionary)
                            {
                                // Same progress arithmetic as in Scan, but the total is the number
                                // of requested items, so a map with 2 and 3 items gives 20, 40,
                                // 60, 80 and 100.
                                var progressPercentage = currentIndex++ / totalCount * 100;
                                progressCallback(result.Key, (int)progressPercentage, result.Value);
                            }
                        }
                    }
                    OMENEventSource.Log.Info(sb.ToString());
                    exeResult = true;
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("SystemTweaks  DoTweaks  exception = " + ex.Message);
                }
            }
            return exeResult;
        }

        /// <summary>
        /// Writes default values back for the given categories, with the same progress and result
        /// rules as DoTweaks. Cancel is not checked here, so a restore always runs through every
        /// category.
        /// </summary>
        public static bool RestoreTweaks(Dictionary<string, List<string>> restoreCollection, Action<string, int, bool> progressCallback = null)
        {
            bool exeResult = false;
            if (restoreCollection != null)
            {
                _collectionCache = restoreCollection;
                try
                {
                    float currentIndex = 1;
                    long totalCount = 0;
                    StringBuilder sb = new StringBuilder();
                    foreach (var collection in restoreCollection)
                    {
                        totalCount += collection.Value.Count;
                    }
                    sb.AppendLine("RESTORE Tweaks " + totalCount);
                    foreach (var item in restoreCollection)
                    {
                        System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
                        stopWatch.Start();
                        // ToString on the string key returns the same text; an unknown name throws
                        // and makes the method return false.
                        var resultDictionary = _restoreActions[item.Key.ToString()].Invoke();
                        stopWatch.Stop();
                        sb.AppendLine($"| {currentIndex}/{totalCount} {item.Key} {stopWatch.ElapsedMilliseconds}");
                        if (progressCallback != null)
                        {
                            foreach (var result in resultDictionary)
                            {
                                var progressPercentage = currentIndex++ / totalCount * 100;
                                progressCallback(result.Key, (int)progressPercentage, result.Value);
                            }
                        }
                    }
                    OMENEventSource.Log.Info(sb.ToString());
                    exeResult = true;
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("SystemTweaks  RestoreTweaks  exception = " + ex.Message);
                }
            }
            return exeResult;
        }
    }
}
