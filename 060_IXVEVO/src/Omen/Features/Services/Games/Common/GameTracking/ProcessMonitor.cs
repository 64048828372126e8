// this class uses AppMonitor class, this ProcessMonitor class will subscribe to or
// register to event handler defined in AppMonitor class, the event are triggered
// When foreground application changed, When background application changed
//
// event/callback function name :  (e.g. for foreground application changed)
//
//  AppMonitor.Subscribe(new ForegroundAppChanged(ForegroundProcessChanged));
//  AppMonitor.SubscribeBackgroundAppLaunched(new AppLaunchedEventHandler(OnAppLaunched));
//
//  the callback function (in this case ForegroundProcessChanged), will be triggered
//  if the foreground process changed. of allows for ability to track the time of the application
//  that user spend
//
// /////////////////////////////////////////////////////////////////////////////////////////////////
//  for the app tracking mechanism to work, it requires to an AppList
//  contains all the application that will be tracked. also requires
//  to call UpdateAppToMonitor if the necessary app already installed
//
//  ProcessMonitor.UpdateAppToMonitor(app);
//  ProcessMonitor.AddAppToMonitor(app);
//
// /////////////////////////////////////////////////////////////////////////////////////////////////
//  At the end of the application, it will allows to clear and stop
//  ProcessMonitor.ClearAppsToMonitor();
//  ProcessMonitor.StopMonitoring();
//
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Logger;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;
using System.Threading.Tasks;


namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking
{
    /// <summary>
    /// Maps running Windows processes to registered apps and times how long each app stays in the
    /// foreground, and how long background-tracked apps keep running. AddAppToMonitor and
    /// UpdateAppToMonitor register each app in _processToMonitor under several lowercase name keys.
    /// StartMonitoring first scans the processes already running, then subscribes to the AppMonitor
    /// foreground-change and app-launch callbacks. Each process gets a tracking id from a chain of
    /// checks: ignore list, special monitors, process name, UWP package id, file product name or
    /// description, then folder patterns. That id is bound to a ProcessMonitorEventProcessor whose
    /// timer is stopped, restarted, paused or resumed. Foreground switches raise
    /// ProcessForegroundStateChanged with the previous and new app, while background apps are
    /// watched until their processes exit and are reported through BackgroundProcessStateUpdated,
    /// all background bookkeeping being guarded by _backgroundProcessLock.
    /// </summary>
    public class ProcessMonitor
    {
        /// <summary>
        /// Fills the ignore list, including extra names from configuration, and the special
        /// monitors. _specialProcess uses the default case-sensitive comparer, so its keys are
        /// lowercase and every lookup passes a lowercased process name.
        /// </summary>
        public ProcessMonitor()
        {
            InitIgnoreProcesses();
            // Compared with the executable names exactly as GetExecutableNames returns them, using
            // the default case-sensitive HashSet comparer, before any lowercasing or removal of
            // the .exe suffix.
            _skipPlatformProcess = new HashSet<string> { "ACE-Helper" };

            // Each special monitor is asked for a tracking id with the pid and the whole
            // _processToMonitor map, so it can resolve one host process name to many apps. This is
            // why processes found here get a key suffixed with their tracking id instead of a
            // shared cache entry.
            _specialProcess = new ConcurrentDictionary<string, ISpecialAppMonitor>
            {
                ["javaw"] = new AppMonitorUsingCmdAgs("(?<=(javaw\\.exe.*))\\s(\\w|\\.)*\\s"),
                ["wwahost"] = new WWAHostAppMonitor(),
                ["hyxd"] = new SpecialGameMonitor("knives out"),
                ["filament-win64-shipping"] = new SpecialGameMonitor("filament")
            };
        }

        /// <summary>
        /// Ensures the AppMonitor subscriptions are removed when the instance is collected.
        /// StopMonitoring also raises final background events and clears the tracking state.
        /// </summary>
        ~ProcessMonitor()
        {
            StopMonitoring();
        }

        /// <summary>
        /// Raised at the end of every ForegroundProcessChanged call, even for untracked processes.
        /// Each subscriber runs on its own thread-pool work item, so subscribers run in no set
        /// order and the raising method does not wait for them.
        /// </summary>
        public event EventHandler<ForegroundProcessChangedEventArgs> ProcessForegroundStateChanged;
        /// <summary>
        /// Raised synchronously on the calling thread, often while _backgroundProcessLock is held:
        /// in the throttled sweep, when the last process of a background app exits, and in
        /// StopMonitoring.
        /// </summary>
        public event EventHandler<ProcessMonitorEventArgs> BackgroundProcessStateUpdated;

        /// <summary>
        /// GetAppFromList looks for this folder name in the process path ignoring case, but looks
        /// for it in LaunchString with the case-sensitive string.Contains.
        /// </summary>
        private const string RIOT_GAMES_FOLDER_NAME = "Riot Games";

        // For special app monitoring, these would be apps excluded from monitoring
        private readonly HashSet<string> _skipPlatformProcess;

        // For special app monitoring, these are apps that would require custom app monitoring implementation
        private readonly ConcurrentDictionary<string, ISpecialAppMonitor> _specialProcess;

        /// <summary>
        /// Main registry: a lowercase name key (exe name without .exe, friendly name, friendly name
        /// without spaces, friendly name without punctuation) maps to every app that claims it. A
        /// key may map to a null set when it was added by AddProcessToMonitior. Lookups ignore
        /// case.
        /// </summary>
        internal readonly ConcurrentDictionary<string, HashSet<App>> _processToMonitor =
            new ConcurrentDictionary<string, HashSet<App>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Only the keys are used; every value written here is null. A tracking id in this set
        /// marks an app that is timed while its process runs, whether or not it has focus.
        /// </summary>
        internal readonly IDictionary<string, App> _backgroundProcessesToMonitor =
            new ConcurrentDictionary<string, App>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Maps a pid to the key its background timer is stored under, which may be suffixed with
        /// "_" and a tracking id. An entry here claims the pid, so the startup scan and launch
        /// events never add the same process twice.
        /// </summary>
        internal readonly IDictionary<int, string> _monitoredBackgroundProcesses = new ConcurrentDictionary<int, string>();

        /// <summary>
        /// One processor per process key, reused across focus switches so an app's timer keeps its
        /// state. SetUpProcessEventHandler replaces an entry when the executable path for that key
        /// changes.
        /// </summary>
        private readonly IDictionary<string, ProcessMonitorEventProcessor> _eventProcessors =
            new ConcurrentDictionary<string, ProcessMonitorEventProcessor>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Processors whose timers measure foreground time, keyed by process key.
        /// _lastForegroundProcess selects the entry that is currently running.
        /// </summary>
        private readonly IDictionary<string, ProcessMonitorEventProcessor> _foregroundDuration =
            new ConcurrentDictionary<string, ProcessMonitorEventProcessor>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Stripped from executable names so that registered keys match Process.ProcessName, which
        /// has no extension.
        /// </summary>
        private readonly string _extensionToRemove = ".exe";

        /// <summary>
        /// Used as a concurrent set, the byte value carries nothing. The comparer ignores case, so
        /// the mixed-case names in InitIgnoreProcesses still match lowercased process names.
        /// </summary>
        private readonly ConcurrentDictionary<string, byte> _ignoreProcesses =
            new ConcurrentDictionary<string, byte>(
                StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Caches full executable path to tracking id so the lookup chain runs once per path.
        /// ForegroundProcessChanged never writes special-process results here; TryAddBackgroundApp
        /// reads it but never writes it.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> _processPathToId = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Background apps whose processes are running, keyed by process key. The periodic sweep
        /// and StopMonitoring report every entry here.
        /// </summary>
        private readonly ConcurrentDictionary<string, ProcessMonitorEventProcessor> _backgroundDuration =
            new ConcurrentDictionary<string, ProcessMonitorEventProcessor>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// For each background processor, the pids still alive for it. When a process exits and
        /// this set becomes empty, the app's background session ends and its final state is
        /// reported.
        /// </summary>
        private readonly IDictionary<ProcessMonitorEventProcessor, ConcurrentDictionary<int, byte>> _monitoredBackgroundWindows =
            new ConcurrentDictionary<ProcessMonitorEventProcessor, ConcurrentDictionary<int, byte>>();

        /// <summary>
        /// Serializes the background dictionaries, the sweep throttle and processor creation,
        /// because launch callbacks, exit watchers and foreground callbacks run on different
        /// threads.
        /// </summary>
        private readonly object _backgroundProcessLock = new object();
        /// <summary>
        /// Key of the app whose foreground timer is running. It starts null and is set to empty by
        /// StopMonitoring; either value makes the next foreground event treat its process as the
        /// first one.
        /// </summary>
        private string _lastForegroundProcess;
        /// <summary>
        /// Null until the first sweep, so the first call to the parameterless
        /// RaiseBackgroundProcessStateUpdated always runs.
        /// </summary>
        private DateTime? _lastBackgroundProcessUpdate = null;
        /// <summary>
        /// Minimum gap between background sweeps, 3 seconds.
        /// </summary>
        private static readonly TimeSpan _backgroundUpdateThrottleTimeSpan = new TimeSpan(0, 0, 3);

        /// <summary>
        /// Adds the app to every key it derives, keeping any other apps already on those keys.
        /// Example: executable "Game.EXE" and friendly name "My Game: Deluxe" give the keys "game",
        /// "my game: deluxe", "mygame:deluxe" and "my game deluxe". Duplicate keys collapse in the
        /// HashSet.
        /// </summary>
        public void AddAppToMonitor(App app, bool addToBackgroundMonitor = false)
        {
            var appFriendlyName = app.FriendlyName.ToLower();
            var namesToTry = app.GetExecutableNames()
                    .Where(x => !_skipPlatformProcess.Contains(x))
                    .Select(x =>
                    {
                        var y = x.ToLower();
                        // The lowercase name "game.exe" becomes "game"; names without the suffix
                        // are only trimmed.
                        return (y.EndsWith(_extensionToRemove) ? Path.GetFileNameWithoutExtension(y) : y).Trim();
                    })
                .Concat(new[]{
                    appFriendlyName,
                    appFriendlyName.Replace(" ", ""),
                    System.Text.RegularExpressions.Regex.Replace(appFriendlyName, @"\p{P}","") // remove all punctuation marks
                });
            foreach (var n in namesToTry.ToArray())
            {
                // A missing key, or a null set left by AddProcessToMonitior, gets a fresh set
                // instead of an Add on null.
                if (!_processToMonitor.TryGetValue(n, out var appList) || appList == null)
                {
                    _processToMonitor[n] = new HashSet<App> { app };
                }
                else
                {
                    appList.Add(app);
                }
                // Background registration uses the same keys, so any of them returned as a
                // tracking id qualifies the process for background timing.
                if (addToBackgroundMonitor && !_backgroundProcessesToMonitor.ContainsKey(n))
                {
                    _backgroundProcessesToMonitor[n] = null;
                }
            }
        }

        /// <summary>
        /// Registers a bare lowercase name with a null app set and leaves existing keys alone.
        /// GetTrackingId then returns that name, but GetAppFromList gets null, so processors
        /// created for it have no AppBeingTrack.
        /// </summary>
        public void AddProcessToMonitior(string processname)
        {
            var name = processname.ToLower();
            OMENEventSource.Log.Info("AddProcessToMonitior " + name);
            if (!_processToMonitor.ContainsKey(name))
            {
                _processToMonitor[name] = null;
            }
        }

        /// <summary>
        /// Derives the same keys as AddAppToMonitor but overwrites each one with a set holding only
        /// this app, which drops any other app that shared the key. It never touches
        /// _backgroundProcessesToMonitor.
        /// </summary>
        public void UpdateAppToMonitor(App app)
        {
            this.LogInfo($"Updating app {app.FriendlyName} into process monitor.");
            var exeList = app.GetExecutableNames();
            foreach (var x in exeList)
            {
                // it is skip executable like : ACE-Helper.exe xxxx.exe, see _skipPlatformProcess
                if (_skipPlatformProcess.Contains(x))
                {
                    continue;
                }

                var name = x.ToLower();
                if (name.EndsWith(_extensionToRemove))
                {
                    name = Path.GetFileNameWithoutExtension(name);
                }
                UpdateProcessMonitorDictionary(name.Trim(), app);
            }

            var appFriendlyName = app.FriendlyName.ToLower();
            UpdateProcessMonitorDictionary(appFriendlyName, app);
            UpdateProcessMonitorDictionary(appFriendlyName.Replace(" ", ""), app);
            UpdateProcessMonitorDictionary(System.Text.RegularExpressions.Regex.Replace(appFriendlyName, @"\p{P}", ""), app); // remove all punctuation marks
            this.LogInfo($"{app.FriendlyName} updated into process monitor successfully.");
        }

        /// <summary>
        /// Overwrites rather than merges; this is the only difference from how AddAppToMonitor
        /// stores keys.
        /// </summary>
        private void UpdateProcessMonitorDictionary(string name, App app)
        {
            _processToMonitor[name] = new HashSet<App> { app };
        }

        /// <summary>
        /// Delegates to AppMonitor.GetForegroundProcess and uses no result from it.
        /// </summary>
        public void CheckForegroundWindow()
        {
            AppMonitor.GetForegroundProcess();
        }

        /// <summary>
        /// Removes only the registrations. Processors, running timers and the path cache stay, and
        /// cached paths still resolve to their old tracking ids.
        /// </summary>
        public void ClearAppsToMonitor()
        {
            _processToMonitor.Clear();
        }

        /// <summary>
        /// Already-running background apps are claimed before the launch subscription starts, and
        /// the per-pid check keeps a launch event for the same process from adding it a second
        /// time. AppMonitor is started only after both handlers are subscribed.
        /// </summary>
        public async Task StartMonitoring()
        {
            TryStartTrackingBackgroundProcesses();

            AppMonitor.SubscribeBackgroundAppLaunched(OnAppLaunched);
            AppMonitor.Subscribe(ForegroundProcessChanged);
            await AppMonitor.StartMonitor();
        }

        /// <summary>
        /// The final background update is reported before the timers are cleared.
        /// </summary>
        public void StopMonitoring()
        {
            // Unsubscribes first, so no callback can start a timer while the state is being torn
            // down. Under the lock, each background timer is stopped and its last snapshot is
            // reported before the dictionaries are cleared.
            AppMonitor.UnsubscribeBackgroundAppLaunched(OnAppLaunched);
            AppMonitor.Unsubscribe(ForegroundProcessChanged);
            AppMonitor.StopMonitor();
            lock (_backgroundProcessLock)
            {
                foreach (var handler in _backgroundDuration.Values.ToArray())
                {
                    handler.StopTimer();
                    RaiseBackgroundProcessStateUpdated(handler.GetEventArgs());
                }
            }
            // _eventProcessors, _monitoredBackgroundWindows and _processPathToId are not cleared
            // here. The empty _lastForegroundProcess makes the next foreground event start without
            // a previous app.
            _processToMonitor.Clear();
            _backgroundDuration.Clear();
            _monitoredBackgroundProcesses.Clear();
            _foregroundDuration.Clear();
            _lastForegroundProcess = string.Empty;
        }

        /// <summary>
        /// Returns the first folder under steamapps\common, ignoring case. Example:
        /// "C:\Lib\steamapps\common\Some Game\bin\run.exe" gives "Some Game", because the lazy
        /// group stops at the first backslash. The name keeps its case and the caller lowercases
        /// it. A path without that segment gives an empty string.
        /// </summary>
        internal virtual string CheckIfItsSteamProcess(string processsPath)
        {
            OMENEventSource.Log.Info("checking for steam game");

            var steamappsRegex = new Regex("steamapps\\\\common\\\\(.+?)\\\\", RegexOptions.IgnoreCase);

            var match = steamappsRegex.Match(processsPath);

            if (!match.Success || match.Groups.Count < 2)
            {
                return string.Empty;
            }

            var possibleName = match.Groups[1].Value;

            this.LogInfo("possible name " + possibleName);

            return possibleName;
        }

        /// <summary>
        /// The "WeGameApps" test is case-sensitive. On a match the last path segment is returned,
        /// which is the file name with its extension: "D:\WeGameApps\X\x.exe" gives "x.exe".
        /// </summary>
        internal virtual string CheckIfItsWeGameProcess(string processPath)
        {
            OMENEventSource.Log.Info("checking for wegame game");
            if (processPath.Contains("WeGameApps"))
            {
                string[] arr = processPath.Split('\\');
                var possibleName = arr[arr.Length - 1];
                OMENEventSource.Log.Info("wegame processsPath " + processPath);
                OMENEventSource.Log.Info("wegame possible name " + possibleName);
                return possibleName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads the file's version resources through OmenFileInfo and matches them against the
        /// registry.
        /// </summary>
        internal virtual string CheckProductNameAndDescription(string fullFilePath)
        {
            var file = new OmenFileInfo(fullFilePath);

            return PerformFileInfoChecks(file);
        }

        /// <summary>
        /// Resolves a process to a registry key, or to an empty string when it is untracked. The
        /// order matters: the ignore list wins over everything, and special monitors take
        /// precedence over name matching. The name, package and file-path checks only run when the
        /// earlier steps fail. Name matches return the lowercased process name.
        /// </summary>
        internal string GetTrackingId(string processName, IntPtr handle, int pid, string fullFilePath)
        {
            processName = processName.ToLowerInvariant();

            // ignore browser process, windows store process and league login process
            if (_ignoreProcesses.ContainsKey(processName))
            {
                return string.Empty;
            }

            // special handling for custom apps
            if (_specialProcess.TryGetValue(processName.ToLower(), out var monitor))
            {
                this.LogInfo($"Calling special process handling for {processName}");
                return monitor.GetTrackingID(pid, _processToMonitor);
            }

            // background apps are tracked by their process name
            if (_backgroundProcessesToMonitor.ContainsKey(processName))
            {
                return processName;
            }

            this.LogInfo("checking for processName in tracker");

            // If process monitored is name of the app
            if (_processToMonitor.ContainsKey(processName))
            {
                this.LogInfo("tracking process by processName " + processName);
                return processName;
            }

            // A zero handle means the handle could not be opened, so the UWP package lookup is
            // skipped and only file-path matching is tried.
            if (handle != IntPtr.Zero)
            {
                string tempResult = TryTrackByPackageId(handle, pid);
                if (!string.IsNullOrEmpty(tempResult))
                {
                    return tempResult;
                }
            }
            return TryMatchingWithFilePath(fullFilePath, pid);
        }

        /// <summary>
        /// Virtual so that a derived class can replace the UWP package lookup.
        /// </summary>
        internal virtual string GetUwpPackageId(IntPtr hProcess)
        {
            return UwpPackageUtilities.GetUwpPackageId(hProcess);
        }

        /// <summary>
        /// Pauses only the current foreground timer and raises no event; Resume is its counterpart.
        /// </summary>
        internal void Pause()
        {
            if (!string.IsNullOrEmpty(_lastForegroundProcess) && _foregroundDuration.TryGetValue(_lastForegroundProcess, out var processor))
            {
                this.LogInfo($"Pausing timer for {_lastForegroundProcess}");
                processor.PauseTimer();
            }
        }

        /// <summary>
        /// Checks the lowercased ProductName first, then FileDescription, and returns the first one
        /// that is a registry key. Example: product name "My Game" matches the key "my game". Only
        /// FileNotFoundException is caught here; any other exception reaches the caller.
        /// </summary>
        internal virtual string PerformFileInfoChecks(IOmenFileInfo omenFileInfo)
        {
            try
            {
                var productName = omenFileInfo.ProductName?.ToLower();
                var fileDesc = omenFileInfo.FileDescription?.ToLower();
                if (productName != null && _processToMonitor.ContainsKey(productName))
                {
                    this.LogInfo("product match " + omenFileInfo.FilePath);
                    return productName;
                }
                if (fileDesc != null && _processToMonitor.ContainsKey(fileDesc))
                {
                    this.LogInfo("desc match " + omenFileInfo.FilePath);
                    return fileDesc;
                }
            }
            catch (FileNotFoundException ex)
            {
                this.LogException(ex);
            }

            this.LogInfo("no match " + omenFileInfo.FilePath);

            return string.Empty;
        }

        internal void Resume()
        {
            if (!string.IsNullOrEmpty(_lastForegroundProcess) && _foregroundDuration.TryGetValue(_lastForegroundProcess, out var processor))
            {
                this.LogInfo($"Resuming timer for {_lastForegroundProcess}");
                processor.Resume();
            }
        }

        /// <summary>
        /// Tries file metadata, then the steamapps folder name, then the WeGameApps file name, each
        /// lowercased and checked against the registry. An empty path yields an empty string.
        /// </summary>
        internal virtual string TryMatchingWithFilePath(string fullFilePath, int pid)
        {
            if (!string.IsNullOrEmpty(fullFilePath))
            {
                string result = CheckProductNameAndDescription(fullFilePath);
                if (!string.IsNullOrEmpty(result))
                {
                    return result;
                }

                result = CheckIfItsSteamProcess(fullFilePath).ToLower();
                if (_processToMonitor.ContainsKey(result))
                {
                    return result;
                }

                result = CheckIfItsWeGameProcess(fullFilePath).ToLower();
                if (_processToMonitor.ContainsKey(result))
                {
                    return result;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The package id is matched lowercased but returned in its original case; callers
        /// lowercase it before using it as a key. Any lookup failure is logged and gives an empty
        /// string.
        /// </summary>
        internal virtual string TryTrackByPackageId(IntPtr handle, int pid)
        {
            try
            {
                var packageId = GetUwpPackageId(handle);

                this.LogInfo("packageId " + packageId);
                if (_processToMonitor.ContainsKey(packageId.ToLower()))
                {
                    this.LogInfo("tracking process by packageId " + packageId);
                    return packageId;
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// This method needs to be public because it is the subscriber
        /// to the appMonitor.Subscribe method
        /// </summary>
        /// <param type="string" name="path">The path.</param>
        /// <param type="int" name="pid">The pid.</param>
        public void ForegroundProcessChanged(string path, int pid)
        {
            this.LogInfo("ForegroundProcessChanged " + pid);
            string trackingId = string.Empty;
            string processNameKey = string.Empty;
            Process p = null;

            // The payload carries the path from the start, so subscribers receive the new path
            // even when the process cannot be tracked.
            var eventPayload = new ForegroundProcessChangedEventArgs
            {
                New = new ProcessMonitorEventArgs
                {
                    FullpathFile = path
                }
            };

            try
            {
                // Throws when the pid has already exited. The catch below then clears p, so no
                // timer is touched but the event is still raised.
                p = Process.GetProcessById(pid);

                processNameKey = p.ProcessName.ToLowerInvariant();

                // Ignored and companion processes return before the previous app's timer is
                // stopped, so focus moving to them keeps the earlier app counting and raises no
                // event.
                if (_ignoreProcesses.ContainsKey(processNameKey))
                {
                    this.LogInfo("Ignore Foreground Process " + path + " and Id - " + trackingId);
                    return;
                }

                if (ShouldIgnoreGameSpecificCompanionProcess(processNameKey, path))
                {
                    return;
                }

                // A cache hit skips the lookup chain, including the parent fallback.
                if (_processPathToId.ContainsKey(path))
                {
                    trackingId = _processPathToId[path];
                }
                else
                {
                    trackingId = GetTrackingId(p, path);
                    if (string.IsNullOrEmpty(trackingId))
                    {
                        // When the process itself is unknown, its parent is tried with the child's
                        // path, so file-path matching still uses the child's executable.
                        Process parentProcess = GetParentProcess(pid);
                        if (parentProcess != null)
                        {
                            trackingId = GetTrackingId(parentProcess, path);
                        }
                    }

                    if (!string.IsNullOrEmpty(trackingId))
                    {
                        // A special host such as "javaw" running the app "mygame" gets the key
                        // "javaw_mygame", so different apps in the same host get separate timers
                        // and are not cached under one path.
                        if (_specialProcess.ContainsKey(processNameKey.ToLower()))
                        {
                            // for special apps such as quicktime, should not cache it based on process name
                            processNameKey = processNameKey + "_" + trackingId;
                        }
                        else
                        {
                            // a different approach to cache the result so that the process lookup does not have to be redone on every execution
                            _processPathToId[path] = trackingId;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure resets the process and keys so the rest of the method treats the
                // event as untracked.
                this.LogException(e);
                p = null;
                processNameKey = trackingId = string.Empty;
            }

            // The first event only seeds the previous key, so it produces no Last payload.
            if (string.IsNullOrEmpty(_lastForegroundProcess))
            {
                this.LogInfo("Last Process " + _lastForegroundProcess);
                _lastForegroundProcess = processNameKey;
            }

            try
            {
                // On a real switch, the outgoing app's timer is stopped and its snapshot becomes
                // the Last payload. An untracked process still becomes the previous key, so the
                // next switch finds no timer for it.
                if (_lastForegroundProcess != processNameKey && p != null)
                {
                    if (_foregroundDuration.TryGetValue(_lastForegroundProcess, out var val))
                    {
                        this.LogInfo("Stopping timer for " + _lastForegroundProcess);
                        val.StopTimer();
                        eventPayload.Last = val.GetEventArgs();
                    }

                    _lastForegroundProcess = processNameKey;
                }

                if (!string.IsNullOrEmpty(trackingId) && p != null)
                {
                    // The empty-key case can only happen when processNameKey was cleared, and then
                    // the raw process name is used instead.
                    if (!_eventProcessors.TryGetValue(string.IsNullOrEmpty(processNameKey) ? p.ProcessName : processNameKey, out var processEvents))
                    {
                        processEvents = SetUpProcessEventHandler(p, trackingId.ToLower(), path, processNameKey);
                    }


                    /*
                     * For Fortnite, from mirage, under gloss folder there is a 64-byte process that has the same name as the game exe
                     * As a result, the package path for this one became FortniteClient.exe and the process that we were tracking wasn't gettting events
                     * This resolves the issue as Fortnite changes the processId we use to track if the actual game is launched
                     */
                    if (!processEvents.FullpathFile.Equals(AppMonitor.GetAppPath(p.Id)))
                    {
                        processEvents = SetUpProcessEventHandler(p, trackingId.ToLower(), path, processNameKey);
                    }

                    // The foreground entry is added once per key and replaced only when the
                    // executable path for that key has changed.
                    if (!_foregroundDuration.ContainsKey(processNameKey))
                    {
                        this.LogInfo("Added new item to foregroundDuration " + processNameKey);
                        _foregroundDuration[processNameKey] = processEvents;
                    }
                    else if (!_foregroundDuration[processNameKey].FullpathFile.Equals(AppMonitor.GetAppPath(p.Id)) &&
                               _foregroundDuration[processNameKey].ProcessName.Equals(processNameKey))
                    {
                        this.LogInfo("Updated item in foregroundDuration " + processNameKey);
                        _foregroundDuration[processNameKey] = processEvents;
                    }

                    // The pid is refreshed because a reused processor may have been created for an
                    // earlier instance of the same executable.
                    processEvents.ProcessId = pid;
                    this.LogInfo("Restarting timer for " + processNameKey);
                    processEvents.RestartTimer();

                    // The New payload is read from the stored foreground entry, which is the
                    // processor whose timer was just restarted when the key is new or its path
                    // changed.
                    eventPayload.New = _foregroundDuration[processNameKey].GetEventArgs();
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }

            // A local copy keeps the check and the loop on the same delegate list if subscribers
            // change meanwhile.
            var eventHandler = ProcessForegroundStateChanged;
            if (eventHandler != null)
            {

                foreach (var handler in eventHandler.GetInvocationList())
                {
                    if (handler != null)
                    {
                        System.Threading.ThreadPool.QueueUserWorkItem(_ =>
                        {
                            handler.DynamicInvoke(this, eventPayload);
                        });
                    }
                }
            }

            // Each focus change also requests a background sweep, which the 3 second throttle may
            // skip.
            RaiseBackgroundProcessStateUpdated();
        }

        /// <summary>
        /// Asks WMI's Win32_Process for the parent pid and uses only the first row.
        /// ArgumentException from GetProcessById, raised when the parent has already exited,
        /// returns null, as does an empty result.
        /// </summary>
        private Process GetParentProcess(int processId)
        {
            using (var searcher = new ManagementObjectSearcher($"SELECT ParentProcessId FROM Win32_Process WHERE ProcessId = {processId}"))
            {
                foreach (var @object in searcher.Get())
                {
                    try
                    {
                        return Process.GetProcessById(Convert.ToInt32(@object["ParentProcessId"]));
                    }
                    catch (ArgumentException)
                    {
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Process.Handle throws when the process cannot be opened with enough access. The retry
        /// passes IntPtr.Zero, which skips the package check and relies on the name and file-path
        /// checks.
        /// </summary>
        private string GetTrackingId(Process process, string filePath)
        {
            string processName = process.ProcessName;

            try
            {
                return GetTrackingId(processName, process.Handle, process.Id, filePath);
            }
            catch (Exception ex)
            {
                this.LogException(ex);
                // if access to nt process path is disallowed, try any possible way to match the process name
                // e.g. steam games
                return GetTrackingId(processName, IntPtr.Zero, process.Id, filePath);
            }
        }

        /// <summary>
        /// Called from the constructor before any monitoring starts. Names from configuration are
        /// added only when they are not already present, and the comparer ignores case when
        /// checking that.
        /// </summary>
        private void InitIgnoreProcesses()
        {
            _ignoreProcesses["searchui"] = 0;
            _ignoreProcesses["openwith"] = 0;
            _ignoreProcesses["crossproxy"] = 0;
            _ignoreProcesses["Pallas"] = 0;
            _ignoreProcesses["LeagueClient"] = 0;
            _ignoreProcesses["LeagueClientUx"] = 0;
            _ignoreProcesses["LeagueClientUxRender"] = 0;
            _ignoreProcesses["LeagueCrashHandler64"] = 0;
            _ignoreProcesses["Launcher"] = 0;
            _ignoreProcesses["hyphelper"] = 0;
            _ignoreProcesses["hyp"] = 0;
            _ignoreProcesses["start_protected_game"] = 0;
            _ignoreProcesses["wegame"] = 0;
            _ignoreProcesses["CrashMsg"] = 0;
            _ignoreProcesses["CrashReportClient"] = 0;
            _ignoreProcesses["英雄联盟卸载"] = 0;
            _ignoreProcesses["RainbowSix_BE"] = 0;
            _ignoreProcesses["SocialClubHelper"] = 0;
            _ignoreProcesses["LariLauncher"] = 0;
            _ignoreProcesses["DeadByDaylight"] = 0;
            _ignoreProcesses["GamingServicesUI"] = 0;
            _ignoreProcesses["ACE-Helper"] = 0;
            _ignoreProcesses["browser"] = 0;
            _ignoreProcesses["Riot Client"] = 0;
            _ignoreProcesses["RiotClientServices"] = 0;
            _ignoreProcesses["UninstallHelper-Win64-Shipping"] = 0;
            _ignoreProcesses["FortniteLauncher"] = 0;
            _ignoreProcesses["BEService_x64"] = 0;
            _ignoreProcesses["gta5_be"] = 0;
            _ignoreProcesses["EasyAntiCheat_EOS_setup"] = 0;
            _ignoreProcesses["EasyAntiCheat_Launcher"] = 0;
            _ignoreProcesses["apexlauncher"] = 0;

            if (ConfigAccess.RetrieveConfigValue(Constants.OMENCC_IGNORE_MONITOR_PROCESSES, out HashSet<string> bannedProcesses))
            {
                foreach (var p in bannedProcesses)
                {
                    if (!_ignoreProcesses.ContainsKey(p))
                    {
                        _ignoreProcesses[p] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Filters the single companion case coded here: a ui32 process whose path contains the
        /// \wallpaper_engine\ folder.
        /// </summary>
        private bool ShouldIgnoreGameSpecificCompanionProcess(string pName, string path)
        {
            // wallpaper engine for tarko
            if (pName.Equals("ui32", StringComparison.OrdinalIgnoreCase) && path.Contains("\\wallpaper_engine\\"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Launch callback for background tracking. An already-claimed pid is dropped quickly under
        /// the lock, and only processes whose name is in the background set or the special monitors
        /// go on. The ignore list still overrides both before TryAddBackgroundApp makes the final
        /// decision.
        /// </summary>
        private void OnAppLaunched(AppLaunchedEventArgs appLaunchedEventArgs)
        {
            try
            {
                lock (_backgroundProcessLock)
                {
                    if (_monitoredBackgroundProcesses.ContainsKey(appLaunchedEventArgs.ProcessId))
                    {
                        return;
                    }
                }

                var process = Process.GetProcessById(appLaunchedEventArgs.ProcessId);
                var processName = process.ProcessName.ToLowerInvariant();
                if (!_backgroundProcessesToMonitor.ContainsKey(processName) &&
                    !_specialProcess.ContainsKey(processName))
                {
                    return;
                }

                if (_ignoreProcesses.ContainsKey(processName))
                {
                    this.LogError($"Ignore AppLaunch - ProcessId: {appLaunchedEventArgs.ProcessId} ProcessName: {processName}");
                    return;
                }

                TryAddBackgroundApp(process);
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
        }

        /// <summary>
        /// Runs on the exit-watcher task. The pid is released and removed from its processor's pid
        /// set. Only when no pid is left for that processor is its timer stopped, its entries
        /// removed and its final snapshot reported. A pid that was never claimed returns quietly.
        /// </summary>
        private void OnProcessExited(int processId)
        {
            try
            {
                lock (_backgroundProcessLock)
                {
                    this.LogInfo("processid: " + processId);
                    if (!_monitoredBackgroundProcesses.TryGetValue(processId, out var processName))
                    {
                        this.LogInfo("Issue with Try get");
                        return;
                    }
                    this.LogInfo("Process name: " + processName);

                    _monitoredBackgroundProcesses.Remove(processId);

                    if (!_backgroundDuration.TryGetValue(processName, out var p))
                    {
                        return;
                    }

                    ConcurrentDictionary<int, byte> processes = null;
                    if (_monitoredBackgroundWindows.TryGetValue(p, out processes))
                    {
                        processes.TryRemove(processId, out _);
                    }

                    // When the processor has no pid set, processes stays null and the background
                    // entry is left running.
                    if (processes != null && processes.Count == 0)
                    {
                        p.StopTimer();
                        _backgroundDuration.TryRemove(processName, out _);
                        _monitoredBackgroundWindows.Remove(p);
                        RaiseBackgroundProcessStateUpdated(p.GetEventArgs());
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
        }

        /// <summary>
        /// Periodic sweep run on the thread pool. Under the lock it runs at most once per 3
        /// seconds: after a sweep at time T, a call at T+2s returns at once and one at T+3s runs.
        /// Each background timer is stopped, its snapshot reported and the timer restarted, so
        /// subscribers get progress while the app keeps running.
        /// </summary>
        private void RaiseBackgroundProcessStateUpdated()
        {
            Task.Run(() =>
            {
                lock (_backgroundProcessLock)
                {
                    if (_lastBackgroundProcessUpdate != null)
                    {
                        TimeSpan? difference = DateTime.Now - _lastBackgroundProcessUpdate;
                        if (difference < _backgroundUpdateThrottleTimeSpan)
                        {
                            return;
                        }
                    }

                    _lastBackgroundProcessUpdate = DateTime.Now;

                    foreach (var handler in _backgroundDuration.Values.ToArray())
                    {
                        handler.StopTimer();
                        RaiseBackgroundProcessStateUpdated(handler.GetEventArgs());
                        handler.RestartTimer();
                    }
                }
            });
        }

        /// <summary>
        /// Synchronous raise; the copy into a local guards against the handler list changing
        /// between the null check and the call.
        /// </summary>
        private void RaiseBackgroundProcessStateUpdated(ProcessMonitorEventArgs processMonitorEventArgs)
        {
            var eventHandler = BackgroundProcessStateUpdated;
            eventHandler?.Invoke(this, processMonitorEventArgs);
        }

        /// <summary>
        /// Returns the processor for processNameKey, reusing the stored one when its path still
        /// equals the current executable path of p. Otherwise it builds a new processor and
        /// replaces the old entry. PackagePath is filled only for the two hosted process names
        /// checked here. Any exception is logged and null is returned.
        /// </summary>
        private ProcessMonitorEventProcessor SetUpProcessEventHandler(Process p, string trackingId, string fullPath, string processNameKey = "")
        {
            try
            {
                lock (_backgroundProcessLock)
                {
                    // Set processNameKey
                    if (string.IsNullOrEmpty(processNameKey))
                    {
                        processNameKey = p.ProcessName;
                    }

                    // Update existing handler
                    if (_eventProcessors.TryGetValue(processNameKey, out var handler))
                    {
                        // Fills in the app when it was registered after the processor was created.
                        if (handler?.AppBeingTrack == null)
                        {
                            if (_processToMonitor.TryGetValue(handler.TrackingID, out var appList))
                            {
                                this.LogInfo("appList " + appList.Count);
                                handler.AppBeingTrack = GetAppFromList(appList, fullPath);
                            }
                        }

                        // This checks if process has been restarted and points to a new exe path
                        // e.g. OMEN Logic from dev build vs installed build would need to track the latest path of the installed build
                        if (handler.FullpathFile.Equals(AppMonitor.GetAppPath(p.Id)))
                        {
                            return handler;
                        }
                    }

                    // A missing key or a null set leaves list null, and GetAppFromList then
                    // returns null.
                    _processToMonitor.TryGetValue(trackingId, out var list);

                    handler = new ProcessMonitorEventProcessor
                    {
                        TrackingID = trackingId,
                        PackagePath = p.ProcessName.Equals("WWAHost", StringComparison.OrdinalIgnoreCase) || p.ProcessName.Equals("IXVEVO.Omen.OasisApp", StringComparison.OrdinalIgnoreCase)
                            ? UwpPackageUtilities.GetUwpPackagePath(p.Handle)
                            : string.Empty,
                        AppBeingTrack = GetAppFromList(list, fullPath),
                        ProcessName = p.ProcessName,
                        FullpathFile = fullPath,
                        ProcessId = p.Id
                    };

                    if (_eventProcessors.ContainsKey(processNameKey))
                    {
                        _eventProcessors.Remove(processNameKey);
                    }
                    _eventProcessors.Add(processNameKey, handler);
                    return handler;
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }

            return null;
        }

        /// <summary>
        /// A null set gives null, and a single app is returned whatever the path. With several apps
        /// a path is required, otherwise ArgumentException is thrown, which
        /// SetUpProcessEventHandler turns into a null result. The first app that matches wins, and
        /// HashSet order decides which one that is.
        /// </summary>
        internal App GetAppFromList(HashSet<App> appList, string processPath)
        {
            // Loop through every application in list of Apps from process monitor dictionary
            if (appList != null)
            {
                if (appList.Count == 1)
                {
                    return appList.First();
                }

                if (string.IsNullOrEmpty(processPath))
                {
                    throw new ArgumentException("GetAppFromList processPath cannot be null or empty");
                }

                foreach (App app in appList)
                {
                    var lowerProcessPath = processPath.ToLower();
                    // This is specific logic for Riot Games when there are multiple entries for processName
                    if (lowerProcessPath.IndexOf(RIOT_GAMES_FOLDER_NAME, StringComparison.OrdinalIgnoreCase) > 0)
                    {
                        if (string.IsNullOrEmpty(app.LaunchString) ||
                            !app.LaunchString.Contains(RIOT_GAMES_FOLDER_NAME))
                        {
                            continue;
                        }

                        return app;
                    }

                    /*
                     * The ProcessMonitorEvent cycle is based on the executable path of the app.
                     * Therefore, apps mapped to duplicate executable information should be avoided.
                     *
                     * 1. If the exe path of the process triggering the monitor event matches the install path,
                     *    the CMS app matching that event is returned.
                     * 2. If the exe path of the process triggering the monitor event matches the work directory,
                     *    the CMS app matching that event is returned.
                     * 3. If the exe path of the process triggering the monitor event matches the directory of the app icon,
                     *    the CMS app matching that event is returned.
                     */
                    if ((!string.IsNullOrEmpty(app.AppInstallPath) && lowerProcessPath.StartsWith(app.AppInstallPath.Replace("/", "\\").ToLower())) ||
                        (!string.IsNullOrEmpty(app.WorkingDir) && lowerProcessPath.StartsWith(app.WorkingDir.Replace("/", "\\").ToLower())) ||
                        (!string.IsNullOrEmpty(app.FullIconPath) && lowerProcessPath.Replace("\\\\", "\\").StartsWith(app.FullIconPath.Replace("/", "\\").ToLower())))
                    {
                        return app;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Startup scan using the same name filter as OnAppLaunched. The ignore list is applied
        /// later by GetTrackingId, which returns empty for ignored names.
        /// </summary>
        private void StartTrackingBackgroundProcesses()
        {
            foreach (Process p in Process.GetProcesses())
            {
                var name = p.ProcessName.ToLowerInvariant();
                if (!(_backgroundProcessesToMonitor.ContainsKey(name) || _specialProcess.ContainsKey(name)))
                {
                    continue;
                }

                TryAddBackgroundApp(p);
            }
        }

        /// <summary>
        /// Resolves the executable path through AppMonitor and applies the companion filter before
        /// the main add step.
        /// </summary>
        private void TryAddBackgroundApp(Process process)
        {
            try
            {
                var appPath = AppMonitor.GetAppPath(process.Id);
                if (ShouldIgnoreGameSpecificCompanionProcess(process.ProcessName, appPath))
                {
                    return;
                }

                TryAddBackgroundApp(process, appPath);
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
        }

        /// <summary>
        /// Claims a background process in stages. An unlocked pid check and a suspended-thread
        /// check come first, then the pid is checked again under the lock. The tracking id comes
        /// from the path cache, the lookup chain or the UWP package id. The claim is kept only if
        /// the lowercased id is in the background set, and the exit watcher starts after the lock
        /// is released.
        /// </summary>
        private void TryAddBackgroundApp(Process process, string appPath)
        {
            try
            {
                if (_monitoredBackgroundProcesses.ContainsKey(process.Id))
                {
                    return;
                }

                // A process whose first thread is suspended is skipped without claiming its pid,
                // so a later launch event or scan can add it once it runs.
                if (process.Threads[0].ThreadState == ThreadState.Wait &&
                    process.Threads[0].WaitReason == ThreadWaitReason.Suspended)
                {
                    return;
                }

                bool shouldWait = false;

                lock (_backgroundProcessLock)
                {
                    if (_monitoredBackgroundProcesses.ContainsKey(process.Id))
                    {
                        return;
                    }

                    var processName = process.ProcessName.ToLowerInvariant();

                    // A null path returns before the pid is claimed, leaving it open for a retry.
                    if (appPath == null)
                    {
                        return;
                    }

                    // The pid is claimed before the slow lookups, and this claim is removed again
                    // below if the app turns out not to be tracked.
                    _monitoredBackgroundProcesses.Add(process.Id, processName);

                    if (!_processPathToId.TryGetValue(appPath, out string trackingId))
                    {
                        try
                        {
                            trackingId = GetTrackingId(processName, process.Handle, process.Id, appPath);
                        }
                        catch (Exception) // attempt to avoid crash for invalid process handle -- e.g., chromecast process terminated but was still in background apps monitor
                        {
                            trackingId = string.Empty;
                        }

                        if (string.IsNullOrEmpty(trackingId))
                        {
                            try
                            {
                                // sample games that fail in this call -- Marvel Rivals, Fortnite, Skyrim (win store)
                                // some of these processes might have terminated so the out handle might not be available causing the call to GetPackageFullName to fail
                                trackingId = GetUwpPackageId(process.Handle);
                            }
                            catch (Exception ex)
                            {
                                this.LogException(ex);
                            }
                        }

                        /*
                         * For special apps such as quicktime, should not cache it based on process name
                         */
                        if (!string.IsNullOrEmpty(trackingId) && _specialProcess.ContainsKey(processName))
                        {
                            processName = processName + "_" + trackingId;
                        }
                    }

                    // A special process only qualifies when the id its monitor returns is itself
                    // in the background set.
                    if (string.IsNullOrEmpty(trackingId) || !_backgroundProcessesToMonitor.ContainsKey(trackingId.ToLower()))
                    {
                        _monitoredBackgroundProcesses.Remove(process.Id);
                        return;
                    }

                    // Stores the final key, which may carry the "_" and tracking id suffix for
                    // special processes.
                    _monitoredBackgroundProcesses[process.Id] = processName;
                    shouldWait = true;

                    // The processor is looked up by path here. A new one starts timing at once
                    // because the app is already running.
                    if (!_eventProcessors.TryGetValue(appPath, out var p))
                    {
                        p = SetUpProcessEventHandler(process, trackingId.ToLower(), appPath, processName);
                        p.RestartTimer();
                    }

                    this.LogInfo("Adding new background item: " + processName);
                    // GetOrAdd keeps any processor already stored under this key. The pid set
                    // below is tied to p.
                    _backgroundDuration.GetOrAdd(processName, p);

                    if (!_monitoredBackgroundWindows.TryGetValue(p, out var processes))
                    {
                        processes = new ConcurrentDictionary<int, byte>();
                        _monitoredBackgroundWindows.Add(p, processes);
                    }

                    if (!processes.ContainsKey(process.Id))
                    {
                        processes.TryAdd(process.Id, 1);
                    }
                }

                if (shouldWait)
                {
                    // Blocks a pool thread until the process ends, then runs the exit bookkeeping.
                    // The task is not awaited, and any failure, such as the process having exited
                    // already, is only logged.
                    Task.Run(() =>
                    {
                        try
                        {
                            Process.GetProcessById(process.Id).WaitForExit();
                            OnProcessExited(process.Id);
                        }
                        catch (Exception ex)
                        {
                            this.LogException(ex);
                        }
                    }).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
        }

        /// <summary>
        /// Errors from enumerating processes are logged, so StartMonitoring still goes on to
        /// subscribe and start AppMonitor.
        /// </summary>
        private void TryStartTrackingBackgroundProcesses()
        {
            try
            {
                StartTrackingBackgroundProcesses();
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
        }
    }
}
