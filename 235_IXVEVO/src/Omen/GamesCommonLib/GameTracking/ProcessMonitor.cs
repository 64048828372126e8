/*
 * Tracks which monitored apps run and for how long. Foreground switches and background launches
 * reported through AppMonitor are resolved to a tracking id, and each process key gets a
 * ProcessMonitorEventProcessor stopwatch that times it. GetTrackingId tries, in order, the ignore
 * list, the special host monitors, registered names, the UWP package id and file metadata.
 * StartMonitoring scans running processes before it subscribes, so background names must be
 * registered before it to be caught by that scan. StopMonitoring reports final durations and
 * clears the run's state. The background maps are guarded by backgroundProcessLock, and results
 * leave through ProcessForegroundStateChanged and the throttled BackgroundProcessStateUpdated.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.GamesCommonLib.GameList;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Diagnostics;

namespace IXVEVO.Omen.GamesCommonLib.GameTracking
{
    public class ProcessMonitor
    {
        /// <summary>
        /// Minimum gap between two broadcasts made by the parameterless
        /// RaiseBackgroundProcessStateUpdated; a call within 3 seconds of the last broadcast does
        /// nothing.
        /// </summary>
        static readonly TimeSpan backgroundUpdateThrottleTimeSpan = System.TimeSpan.FromSeconds(3);

        /// <summary>
        /// Maps a lowercased executable, friendly or package name to the apps it can stand for.
        /// AddProcessToMonitior stores a null set here, and most lookups test only the key, so a
        /// null entry still counts as a match.
        /// </summary>
        internal readonly ConcurrentDictionary<string, HashSet<App>> _processToMonitor = new ConcurrentDictionary<string, HashSet<App>>();

        /// <summary>
        /// Used as a set of lowercased background process names whose values stay null.
        /// TryAddBackgroundApp also requires the resolved tracking id, lowercased, to be a key
        /// here.
        /// </summary>
        internal readonly IDictionary<string, App> backgroundProcessesToMonitor = new ConcurrentDictionary<string, App>();

        /// <summary>
        /// Maps a process id to the background key it was counted under; for special hosts that key
        /// carries a "_trackingId" suffix. An id is added before its tracking id is resolved and
        /// removed again if it turns out not to be a target.
        /// </summary>
        internal readonly IDictionary<int, string> monitoredBackgroundProcesses = new ConcurrentDictionary<int, string>();

        /// <summary>
        /// Lowercased host process names whose tracking id comes from an ISpecialAppMonitor instead
        /// of name matching. Their keys get the tracking id appended, so several apps under one
        /// host executable are timed separately.
        /// </summary>
        readonly ConcurrentDictionary<string, ISpecialAppMonitor> _specialProcess;

        /// <summary>
        /// Cache of timers keyed by process key. SetUpProcessEventHandler fills it, and foreground
        /// and background tracking share it.
        /// </summary>
        readonly IDictionary<string, ProcessMonitorEventProcessor> _eventProcessors=new ConcurrentDictionary<string, ProcessMonitorEventProcessor>();

        /// <summary>
        /// Maps a foreground key to the timer measuring that process's current foreground session.
        /// </summary>
        readonly IDictionary<string, ProcessMonitorEventProcessor> _foregroundDuration = new ConcurrentDictionary<string, ProcessMonitorEventProcessor>();

        readonly string _extensionToRemove = ".exe";

        // ignore folders like taskbar,desktop,etc
        readonly ConcurrentDictionary<string, byte> _ignoreProcesses = new ConcurrentDictionary<string, byte>();

        /// <summary>
        /// Maps a full executable path to its resolved tracking id, so repeated focus changes skip
        /// resolution. Special hosts are never cached, because one host path serves many apps.
        /// </summary>
        readonly ConcurrentDictionary<string, string> _processPathToId = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Key of the process that had focus at the previous ForegroundProcessChanged call; it may
        /// name an untracked process that has no timer.
        /// </summary>
        string _lastForegroundProcess;

        /// <summary>
        /// Maps a background key to the timer of a running background target. An entry lives until
        /// the last process id sharing that timer exits.
        /// </summary>
        readonly ConcurrentDictionary<string, ProcessMonitorEventProcessor> backgroundDuration = new ConcurrentDictionary<string, ProcessMonitorEventProcessor>();

        /// <summary>
        /// Process ids currently sharing each background timer. OnProcessExited stops and reports a
        /// timer only when its set becomes empty.
        /// </summary>
        readonly IDictionary<ProcessMonitorEventProcessor, ConcurrentDictionary<int, byte>> monitoredBackgroundWindows = new ConcurrentDictionary<ProcessMonitorEventProcessor, ConcurrentDictionary<int, byte>>();

        readonly object backgroundProcessLock = new object();
        /// <summary>
        /// Local time of the last throttled broadcast. It is null until the first one, so the first
        /// call always broadcasts.
        /// </summary>
        private DateTime? lastBackgroundProcessUpdate;

        public ProcessMonitor()
        {
            InitIgnoreProcesses();

            // javaw is resolved from its command line, taking a space-delimited run of word
            // characters and dots that follows "javaw.exe". wwahost is resolved through
            // WWAHostAppMonitor.
            _specialProcess = new ConcurrentDictionary<string, ISpecialAppMonitor>
                    {
                        ["javaw"] = new AppMonitorUsingCmdAgs(@"(?<=(javaw\.exe.*))\s(\w|\.)*\s"),
                        ["wwahost"] = new WWAHostAppMonitor()
                    };
        }

        /// <summary>
        /// Finalization runs StopMonitoring, which also raises final background events and clears
        /// the tracking state.
        /// </summary>
        ~ProcessMonitor()
        {
            StopMonitoring();
        }

        public event EventHandler<ProcessMonitorEventArgs> BackgroundProcessStateUpdated;

        public event EventHandler<ForegroundProcessChangedEventArgs> ProcessForegroundStateChanged;

        public void AddAppToMonitor(App app)
        {
            // Each executable name is lowercased, has a trailing .exe stripped by
            // Path.GetFileNameWithoutExtension (which also drops any directory part), and is then
            // trimmed before registration.
            foreach (var id in app.GetExecutableNames())
            {
                string file = id.ToLower();

                if (file.EndsWith(_extensionToRemove))
                {
                    file = Path.GetFileNameWithoutExtension(file);
                }

                AddToProcessMonitorDictonary(file.Trim(), app);
            }
            //it is possible ti have more than one app with same name
            var friendlyName = app.FriendlyName.ToLower();
            // The friendly name is registered three ways so differently written names still match.
            // For example, "Half-Life 2" gives "half-life 2", "half-life2" and "halflife 2", since
            // \p{P} removes the hyphen.
            AddToProcessMonitorDictonary(friendlyName, app);
            AddToProcessMonitorDictonary(friendlyName.Replace(" ",""), app);
            AddToProcessMonitorDictonary(Regex.Replace(friendlyName,@"\p{P}",""), app);
        }

        private void AddToProcessMonitorDictonary(string name, App app)
        {
            // An existing non-null set grows, and the HashSet ignores the same app added twice. A
            // missing key, or a null placeholder from AddProcessToMonitior, is replaced by a new
            // one-element set.
            if (_processToMonitor.TryGetValue(name, out HashSet<App> appList) && appList != null)
            {
                appList.Add(app);
                return;
            }

            _processToMonitor[name] = new HashSet<App> { app };
        }

        public void AddBackgroundProcessToMonitor(string processName)
        {
            // The name is lowercased here and lookups lowercase the running process name, so
            // registration is case-insensitive.
            processName = processName.ToLower();

            if (!this.backgroundProcessesToMonitor.ContainsKey(processName))
            {
                this.backgroundProcessesToMonitor[processName] = null;
            }
        }

        public void AddProcessToMonitior(string processname)
        {
            var key = processname.ToLower();
            // A null value makes the name matchable by key; an existing set of apps is left
            // untouched.
            if (!_processToMonitor.ContainsKey(key))
            {
                _processToMonitor[key] = null;
            }
        }

        public void CheckForegroundWindow()
        {
            AppMonitor.GetForegroundProcess();
        }

        public void ClearAppsToMonitor()
        {
            _processToMonitor.Clear();
        }

        /// <summary>
        /// Running processes are scanned before subscribing so targets already open at start are
        /// timed. Later launches arrive through OnAppLaunched, whose process-id check skips any
        /// process the scan already counted.
        /// </summary>
        public async Task StartMonitoring()
        {
            //Start tracking background processes
            this.TryStartTrackingBackgroundProcesses();

            AppMonitor.SubscribeBackgroundAppLaunched(this.OnAppLaunched);
            AppMonitor.Subscribe(this.ForegroundProcessChanged);
            await AppMonitor.StartMonitor();
        }

        /// <summary>
        /// Background timers are stopped and reported under the lock, so an exit handler can't
        /// remove them midway; ToArray takes a snapshot of the values. Afterwards the apps
        /// registered with AddAppToMonitor are gone and must be added again before the next start.
        /// Background names, the path cache and the timer cache are kept.
        /// </summary>
        public void StopMonitoring()
        {
            AppMonitor.UnsubscribeBackgroundAppLaunched(this.OnAppLaunched);
            AppMonitor.Unsubscribe(this.ForegroundProcessChanged);
            AppMonitor.StopMonitor();
            lock (this.backgroundProcessLock)
            {
                foreach (var item in backgroundDuration.Values.ToArray())
                {
                    item.StopTimer();
                    this.RaiseBackgroundProcessStateUpdated(item.GetEventArgs());
                }
            }
            this._processToMonitor.Clear();
            this.backgroundDuration.Clear();
            this.monitoredBackgroundProcesses.Clear();
            this._foregroundDuration.Clear();
            this._lastForegroundProcess = string.Empty;
        }

        // check special keyword for steam games to track
        internal virtual string CheckIfItsSteamProcess(string processsPath)
        {
            OMENEventSource.Log.Info("checking for steam game");
            // The lazy group captures the first folder after steamapps\common\. For example,
            // "D:\Lib\steamapps\common\Portal 2\portal2.exe" yields "Portal 2", which the caller
            // lowercases and looks up.
            var steamFullPath = new Regex(@"steamapps\\common\\(.+?)\\", RegexOptions.IgnoreCase);
            var match = steamFullPath.Match(processsPath);

            if (!match.Success || match.Groups.Count < 2)
                return string.Empty;

            var stName = match.Groups[1].Value;
            OMENEventSource.Log.Info("possible name " + stName);
            return stName;
        }

        // Get process meta data product name and description if resolve to any application tracking id return
        internal virtual string CheckProductNameAndDescription(string fullFilePath)
        {
            return this.PerformFileInfoChecks(new OmenFileInfo(fullFilePath));
        }

        /// <summary>
        /// Resolution order for a process: ignored names return empty, and special hosts return
        /// whatever their monitor gives, with no further fallback. Registered background names and
        /// then monitored names return the lowercased process name itself. Next comes the UWP
        /// package id when a handle is given, and finally product name, description and Steam
        /// folder from the file path. A package-id result keeps its original case, so callers
        /// lowercase it before using it as a key.
        /// </summary>
        internal string GetTrackingId(string processName, IntPtr handle, int pid, string fullFilePath)
        {
            processName = processName.ToLower();

            if (_ignoreProcesses.ContainsKey(processName))
            {
                return String.Empty;
            }

            // process name with special handle
            if (_specialProcess.TryGetValue(processName, out var specialMonitor))
            {
                //UwpMonitor proceesed in WWAHOST case
                LogInfo($"Calling special process handling for {processName}");
                var trackingID = specialMonitor.GetTrackingID(pid, _processToMonitor);
                return trackingID;
            }


            if (this.backgroundProcessesToMonitor.ContainsKey(processName))
            {
                return processName;
            }

            LogInfo("checking for processName in tracker");
            // if process name directly match return
            if (_processToMonitor.ContainsKey(processName))
            {
                LogInfo("tracking process by processname " + processName);
                return processName;
            }

            // IntPtr.Zero means there is no usable handle, as in the retry from the Process
            // overload, so the package-id step is skipped.
            if (handle != IntPtr.Zero)
            {
                var packageId = this.TryTrackByPackageId(handle, pid);
                if (!string.IsNullOrEmpty(packageId))
                {
                    return packageId;
                }
            }

            // check for process meta data product name and description
            return this.TryMatchingWithFilePath(fullFilePath, pid);
        }

        /// <summary>
        /// The method is virtual, so a derived type can replace the package lookup.
        /// </summary>
        internal virtual string GetUwpPackageId(IntPtr hProcess)
        {
            return IXVEVO.Omen.Core.Common.Utilities.UwpPackageUtilities.GetUwpPackageId(hProcess);
        }

        internal void LogInfo(string msg)
        {
            OMENEventSource.Log.Info(msg);
        }

        /// <summary>
        /// Pause and Resume act only on the current foreground timer. Resume continues the same
        /// stopwatch and keeps its StartTime, unlike RestartTimer.
        /// </summary>
        internal void Pause()
        {
            // The last foreground key may have no timer, e.g. an untracked process.
            if (!string.IsNullOrEmpty(this._lastForegroundProcess) && this._foregroundDuration.TryGetValue(this._lastForegroundProcess, out var processor))
            {
                this.LogInfo("Pausing timer for " + this._lastForegroundProcess);
                processor.PauseTimer();
            }
        }

        /// <summary>
        /// The product name is tried before the file description; both are lowercased, and a hit
        /// returns the lowercased text as the tracking id. For example, product "Foo Game" matches
        /// a friendly name registered as "foo game". Only FileNotFoundException is caught here;
        /// other exceptions reach the caller.
        /// </summary>
        internal virtual string PerformFileInfoChecks(IOmenFileInfo omenFileInfo)
        {
            try
            {
                string productName = omenFileInfo.ProductName?.ToLower();
                string des = omenFileInfo.FileDescription?.ToLower();

                if (productName != null && _processToMonitor.ContainsKey(productName))
                {
                    LogInfo("product match " + omenFileInfo.FilePath);
                    return productName;
                }

                if (des != null && _processToMonitor.ContainsKey(des))
                {
                    LogInfo("desc match " + omenFileInfo.FilePath);
                    return des;
                }
            }
            catch (FileNotFoundException e)
            {
                OMENEventSource.Log.Error("ProfileBg [ProfileService]: Can not get version info: " + e.Message);
            }

            LogInfo("no match " + omenFileInfo.FilePath);
            return string.Empty;
        }

        internal void Resume()
        {
            if (!string.IsNullOrEmpty(this._lastForegroundProcess) && this._foregroundDuration.TryGetValue(this._lastForegroundProcess, out var processor))
            {
                this.LogInfo("Resuming timer for " + this._lastForegroundProcess);
                processor.Resume();
            }
        }

        // tries to match the process to any match in process to monitor
        internal virtual string TryMatchingWithFilePath(string fullFilePath, int pid)
        {
            if (!string.IsNullOrEmpty(fullFilePath))
            {
                // File metadata takes precedence over the Steam folder. The folder name is
                // lowercased before lookup because all keys are lowercase.
                string trackingId = this.CheckProductNameAndDescription(fullFilePath);

                if (!string.IsNullOrEmpty(trackingId))
                {
                    return trackingId;
                }

                // steam case
                trackingId = this.CheckIfItsSteamProcess(fullFilePath).ToLower();

                if (this._processToMonitor.ContainsKey(trackingId))
                {
                    return trackingId;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Any exception while reading the package id, such as for a process without one, is logged
        /// and treated as no match. The id is returned in its original case even though the lookup
        /// used its lowercased form.
        /// </summary>
        internal virtual string TryTrackByPackageId(IntPtr handle, int pid)
        {
            // uwp case
            try
            {
                var id = this.GetUwpPackageId(handle);
                LogInfo("packageId " + id);
                if (this._processToMonitor.ContainsKey(id.ToLower()))
                {
                    LogInfo("tracking process by packageId " + id);
                    return id;
                }
            }
            catch(Exception e)
            {
                LogInfo("Failed to get uwp packageid  " + e.Message);
            }
            return string.Empty;
        }

        #region background process handling
        /// <summary>
        /// Handles a focus change. It resolves the new process to a tracking id, stops the
        /// previously focused key's timer and reports it as Last, restarts the new key's timer and
        /// reports it as New, then requests a throttled background broadcast. An untracked window
        /// still ends the previous session; its payload's New then holds only the path.
        /// </summary>
        public void ForegroundProcessChanged(string path, int pid)
        {
            string currentProcess = string.Empty;
            string trackingId = string.Empty;
            Process p = null;
            // The payload starts with just the path, so listeners receive something even when the
            // process can't be resolved.
            var eventPayload = new ForegroundProcessChangedEventArgs() { New = new ProcessMonitorEventArgs() { FullpathFile = path } };
            try
            {
                p = Process.GetProcessById(pid);
                currentProcess = p.ProcessName;

                // Ignored processes return before any timer changes and raise no events, so the
                // previous foreground timer keeps running.
                if (_ignoreProcesses.ContainsKey(currentProcess))
                {
                    OMENEventSource.Log.Info("Ignore Foreground Process " + path + " and Id - " + trackingId);
                    return;
                }

                if (_processPathToId.ContainsKey(path)) 
                {
                    trackingId = _processPathToId[path];
                }
                else
                {
                    trackingId = GetTrackingId(p, path);
                    if (!string.IsNullOrEmpty(trackingId))
                    {
                        // A special host gets the tracking id appended to its key, so "javaw" with
                        // id "xyz" becomes "javaw_xyz", and it is not cached by path. Other
                        // processes cache their id under the path. Only resolved ids are cached,
                        // so untracked paths are resolved again on each focus.
                        if (_specialProcess.ContainsKey(currentProcess.ToLower()))
                        currentProcess = currentProcess + "_" +  trackingId;
                        else
                        _processPathToId[path] = trackingId;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as the process having already exited, makes the window count
                // as untracked, with an empty key and id.
                OMENEventSource.Log.Error("Foreground Process " + path + " and Id - " + trackingId + " exception: " + e.Message);
                p = null;
                currentProcess = trackingId = string.Empty;
            }

            // On the first event there is no previous key, so the current one is adopted and no
            // Last is reported.
            if (string.IsNullOrEmpty(_lastForegroundProcess))
            {
                _lastForegroundProcess = currentProcess;
            }

            try
            {
                // Example: a game key is focused for 10 minutes, then a browser. The game's timer
                // stops, Last carries about 10 minutes, and the key becomes the browser's name,
                // which has no timer.
                if (_lastForegroundProcess != currentProcess)
                {
                    if (_foregroundDuration.TryGetValue(_lastForegroundProcess, out var lastForegroundProcess))
                    {
                        LogInfo("Stopping timer for " + _lastForegroundProcess);
                        lastForegroundProcess.StopTimer();

                        eventPayload.Last = lastForegroundProcess.GetEventArgs();
                    }

                    _lastForegroundProcess = currentProcess;
                }

                if (!string.IsNullOrEmpty(trackingId) && p != null)
                {
                    // currentProcess is non-empty whenever p is set, so the lookup uses the
                    // possibly suffixed key.
                    if(!_eventProcessors.TryGetValue(string.IsNullOrEmpty(currentProcess) ? p.ProcessName : currentProcess, out var processor))
                    {
                        processor = SetUpProcessEventHandler(p, trackingId.ToLower(),path,currentProcess);
                    }

                    if (!_foregroundDuration.ContainsKey(currentProcess))
                    {
                        LogInfo("Added new item to foregroundDuration " + currentProcess);
                        _foregroundDuration[currentProcess] = processor;
                    }

                    // RestartTimer does nothing while the timer runs, so repeated events for the
                    // same focused key don't reset it. When focus returns from elsewhere, the
                    // timer starts from zero with a new StartTime, so each session is reported
                    // separately.
                    processor.RestartTimer();
                    eventPayload.New = this._foregroundDuration[currentProcess].GetEventArgs();
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("ForegroundProcessChanged Exception: " + e.Message);
            }

            var handlers = ProcessForegroundStateChanged;
            if (handlers != null)
            {
                // Each subscriber runs on a thread-pool thread, so a slow one can't delay focus
                // handling. All subscribers share the same payload object and may run after this
                // method returns.
                foreach (EventHandler<ForegroundProcessChangedEventArgs> handler in handlers.GetInvocationList())
                {
                    if (handler != null)
                    {
                        System.Threading.ThreadPool.QueueUserWorkItem(_ => handler(this, eventPayload));
                    }
                }
            }

            this.RaiseBackgroundProcessStateUpdated();
        }

        /// <summary>
        /// Reading process.Handle can throw, for example for a protected process.
        /// AccessViolationException and NotSupportedException put the name on the ignore list, so
        /// the retry returns empty at once and later focus events skip that name. Other errors are
        /// logged, and the retry then matches by name and path without the package-id step.
        /// </summary>
        string GetTrackingId(Process process, string filePath)
        {
            string processName = process.ProcessName;
            try
            {
                return GetTrackingId(processName, process.Handle, process.Id, filePath);
            }
            catch (Exception e)
            {
                if (e is AccessViolationException || e is NotSupportedException)
                {
                    _ignoreProcesses[processName] = 0;
                }
                else
                {
                    OMENEventSource.Log.Error("Exception while trying to get info from process " + processName + "." + Environment.NewLine + "Exception: " + e.Message);
                }
                return GetTrackingId(processName, IntPtr.Zero, process.Id, filePath);
            }
        }

        void InitIgnoreProcesses()
        {
            this._ignoreProcesses["searchui"] = 0;
        }

        /// <summary>
        /// Filters launch notifications down to registered background names and special host names
        /// before the costlier TryAddBackgroundApp. A process that exits before GetProcessById
        /// makes that call throw, which is only logged.
        /// </summary>
        private void OnAppLaunched(AppLaunchedEventArgs appLaunchedEventArgs)
        {
            try
            {
                lock (this.backgroundProcessLock)
                {
                    if (this.monitoredBackgroundProcesses.ContainsKey(appLaunchedEventArgs.ProcessId))
                    {
                        return;
                    }
                }

                var p = System.Diagnostics.Process.GetProcessById(appLaunchedEventArgs.ProcessId);
                var name = p.ProcessName.ToLowerInvariant();

                if (!backgroundProcessesToMonitor.ContainsKey(name) && !this._specialProcess.ContainsKey(name))
                {
                    // We are not interested
                    return;
                }

                if (_ignoreProcesses.ContainsKey(name))
                {
                    OMENEventSource.Log.Error(string.Format("[ProcessMonitor] - Ignore AppLaunch - ProcessId: {0} ProcessName: {1}", appLaunchedEventArgs.ProcessId, name));
                    return;
                }
                
                TryAddBackgroundApp(p);
            }
            catch (Exception exception)
            {
                OMENEventSource.Log.Error(string.Format("[{0}] - {1} - Exception: {2}", "ProcessMonitor", "OnAppLaunched",exception));
            }
        }

        /// <summary>
        /// Releases one process id under the lock. Example: ids 100 and 200 are counted under the
        /// same key and share one timer. When 100 exits, the set still holds 200 and nothing is
        /// reported. When 200 exits, the set is empty, so the timer stops, its entries are removed
        /// and a final event carries the elapsed time.
        /// </summary>
        private void OnProcessExited(int processId)
        {
            try
            {
                lock (this.backgroundProcessLock)
                {
                    string processName;
                    if (!this.monitoredBackgroundProcesses.TryGetValue(processId, out processName))
                    {
                        return;
                    }

                    OMENEventSource.Log.Info("[ProcessMonitor]: OnProcessExited - Process: " + processName);
                    this.monitoredBackgroundProcesses.Remove(processId);

                    ProcessMonitorEventProcessor processMonitorEventProcessor;
                    if (!this.backgroundDuration.TryGetValue(
                        processName,
                        out processMonitorEventProcessor))
                    {
                        return;
                    }
    
                    ConcurrentDictionary<int, byte> applicationPids = null;
                    if (this.monitoredBackgroundWindows.TryGetValue(
                        processMonitorEventProcessor,
                        out applicationPids))
                    {
                        byte value;
                        applicationPids.TryRemove(processId, out value);
                    }

                    // If no id set was found, applicationPids stays null and the timer is left as
                    // it is.
                    if (applicationPids != null && applicationPids.Count == 0)
                    {
                        processMonitorEventProcessor.StopTimer();

                        ProcessMonitorEventProcessor trackerSummary;
                        backgroundDuration.TryRemove(processName, out trackerSummary);
                        this.monitoredBackgroundWindows.Remove(processMonitorEventProcessor);
                        this.RaiseBackgroundProcessStateUpdated(processMonitorEventProcessor.GetEventArgs());
                    }
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error(string.Format("[{0}] - {1} - Exception: {2}", "ProcessMonitor", "OnProcessExited", e));
            }
        }

        /// <summary>
        /// Broadcasts run on a thread-pool task under the lock, at most once every 3 seconds. Each
        /// timer is stopped, reported and restarted, and RestartTimer resets the stopwatch. Each
        /// event therefore carries the time since the previous broadcast or launch, not a running
        /// total: broadcasts at 0 s and 5 s give events of about 5 s each. Handlers run while the
        /// lock is held.
        /// </summary>
        private void RaiseBackgroundProcessStateUpdated()
        {
            Task.Run(() =>
                {
                    lock (this.backgroundProcessLock)
                    {
                        // throttle state updates
                        if (lastBackgroundProcessUpdate.HasValue &&
                            (DateTime.Now - lastBackgroundProcessUpdate) < backgroundUpdateThrottleTimeSpan)
                        {
                            return;
                        }

                        lastBackgroundProcessUpdate = System.DateTime.Now;
                        // Just Stop and Raise the event, (track while looping to ensure no TimeItems were started in between)
                        foreach (var item in backgroundDuration.Values.ToArray())
                        {
                            item.StopTimer();
                            this.RaiseBackgroundProcessStateUpdated(item.GetEventArgs());
                            item.RestartTimer();
                        }
                    }
                });
        }

        /// <summary>
        /// Invokes subscribers synchronously on the calling thread. Callers on locked paths still
        /// hold backgroundProcessLock during the call.
        /// </summary>
        private void RaiseBackgroundProcessStateUpdated(ProcessMonitorEventArgs processMonitorEventArgs)
        {
            this.BackgroundProcessStateUpdated?.Invoke(this, processMonitorEventArgs);
        }

        /// <summary>
        /// Returns the cached timer for the key or builds a new one, under the lock so two callers
        /// can't add the same key. A cached timer that has no app gets one filled in from the
        /// current registrations. PackagePath is read only for the two named host processes. Any
        /// exception, including one from reading p.Handle, is logged and yields null.
        /// </summary>
        private ProcessMonitorEventProcessor SetUpProcessEventHandler(Process p, string trackingId, string fullPath, string processNameKey = "")
        {
            try
            {
                lock (this.backgroundProcessLock)
                {
                    if(string.IsNullOrEmpty(processNameKey))
                    {
                        processNameKey = p.ProcessName;
                    }  

                    // if exe file is monitored
                    if (_eventProcessors.TryGetValue(processNameKey, out var processEventProcessor))
                    {
                        if (processEventProcessor.AppBeingTrack == null && _processToMonitor.TryGetValue(processEventProcessor.TrackingID, out var appList))
                        {
                            LogInfo("appList " + appList.Count);
                            processEventProcessor.AppBeingTrack = GetAppFromList(appList, fullPath);
                        }
                        return processEventProcessor;
                    }


                    // appList2 stays null when the id isn't registered. GetAppFromList then
                    // returns null, leaving AppBeingTrack empty.
                    _processToMonitor.TryGetValue(trackingId, out var appList2);

                    processEventProcessor = new ProcessMonitorEventProcessor
                    {
                        TrackingID = trackingId,
                        PackagePath = (p.ProcessName.Equals("WWAHost", StringComparison.OrdinalIgnoreCase) ||
                                       p.ProcessName.Equals("IXVEVO.Omen.OasisApp",
                                                            StringComparison.OrdinalIgnoreCase))
                                          ? IXVEVO.Omen.Core.Common.Utilities.UwpPackageUtilities.GetUwpPackagePath(p.Handle)
                                          : string.Empty,
                        AppBeingTrack = GetAppFromList(appList2, fullPath),
                        ProcessName = p.ProcessName,
                        FullpathFile = fullPath
                    };

                    _eventProcessors.Add(processNameKey, processEventProcessor);
                    return processEventProcessor;
                }
            }
            catch(Exception e)
            {
                OMENEventSource.Log.Error("[ProcessMonitor] - SetUpProcessEventHandler Exception: " + e.Message.ToString());
            }
            return null;
        }

        /// <summary>
        /// Decides which registered app a process is. A one-element set returns its app without
        /// checking the path. Otherwise the lowercased path must start with an app's install path
        /// or working directory, compared case-insensitively. For example, apps installed at
        /// C:\Games\A and D:\A with path D:\A\bin\a.exe pick the second. The first hit in HashSet
        /// order wins, a null set or no hit gives null, and an empty path with several apps throws
        /// ArgumentException.
        /// </summary>
        internal App GetAppFromList(HashSet<App> appList,string processPath)
        {
            if (appList != null)
            {
                if (appList.Count == 1)
                {
                    return appList.First<App>();
                }
                else
                {
                    if(string.IsNullOrEmpty(processPath))
                    {
                        throw new ArgumentException("GetAppFromList processPath cannot be null or empty");
                    }

                    // match on exe file first than working directory
                    foreach (App app in appList)
                    {
                        string processFolderPath = processPath.ToLower();
                        if ((!string.IsNullOrEmpty(app.AppInstallPath) && processFolderPath.StartsWith(app.AppInstallPath.ToLower()))
                            || (!string.IsNullOrEmpty(app.WorkingDir) && processFolderPath.StartsWith(app.WorkingDir.ToLower())))
                        {
                            return app;
                        }
                    }
                }
            }
            return null;
        }

        void StartTrackingBackgroundProcesses()
        {
            // Enumerates a snapshot of all running processes, and each matching name goes through
            // TryAddBackgroundApp, so it gets the same checks as a later launch.
            foreach (var p in System.Diagnostics.Process.GetProcesses())
            {
                var name = p.ProcessName.ToLowerInvariant();

                if (this.backgroundProcessesToMonitor.ContainsKey(name) || this._specialProcess.ContainsKey(name))
                {
                    TryAddBackgroundApp(p);
                }
            }
        }
        #region TryAdd?
        // Trys to add a process with a trackingID from a BackgroundApp creator (ex WWAHostMonitor)
        private void TryAddBackgroundApp(Process process)
        {
            // hosted apps can have an appPath of Null (ex WWAHost while loading) or WWAHost.exe while running
            try
            {
                // A null path makes the overload return before marking the process id, so a later
                // call for the same process can try again.
                string appPath = AppMonitor.GetAppPath(process.Id);
                TryAddBackgroundApp(process, appPath);
            }
            catch(Exception e)
            {
                OMENEventSource.Log.Error($"[{nameof(ProcessMonitor)}] - {nameof(TryAddBackgroundApp)} Exception: {e}");
            }
        }

        /// <summary>
        /// Counts a background process under a key. It marks the process id, resolves a tracking id
        /// and keeps the process only if that id is a registered background name. It then attaches
        /// the id to a shared timer and starts a task that waits for the process to exit.
        /// </summary>
        private void TryAddBackgroundApp(Process process, string appPath)
        {
            try
            {
                if (this.monitoredBackgroundProcesses.ContainsKey(process.Id))
                {
                    return;
                }

                // Check proc threads actively using thread spinning idle. Ensure process is fully loaded or loading.
                if (process.Threads[0].ThreadState == ThreadState.Wait &&
                    process.Threads[0].WaitReason == ThreadWaitReason.Suspended)
                {
                    return;
                }

                var threadAlreadyStarted = false;

                lock (this.backgroundProcessLock)
                {
                    // lock again because we could've open more windows in this time
                    if (this.monitoredBackgroundProcesses.ContainsKey(process.Id))
                    {
                        return;
                    }



                    var processName = process.ProcessName.ToLowerInvariant();

                    if (appPath == null)
                    {
                        return;
                    }

                    this.monitoredBackgroundProcesses.Add(process.Id, processName);

                    string trackingId;
                    ProcessMonitorEventProcessor eventProcessor;

                    // A path already in the cache skips resolution and keeps the plain process
                    // name as key, since only non-special paths are ever cached.
                    if (!_processPathToId.TryGetValue(appPath, out trackingId))
                    {
                        try
                        {
                            trackingId = this.GetTrackingId(processName, process.Handle, process.Id, appPath);
                        }
                        catch(Exception)
                        {
                            trackingId = string.Empty;
                        }

                        // This second package-id attempt covers special hosts, whose monitor
                        // result is returned without that step, and the case where GetTrackingId
                        // threw.
                        if (string.IsNullOrEmpty(trackingId))
                        {
                            try
                            {
                                trackingId = this.GetUwpPackageId(process.Handle);
                            }
                            catch(Exception e)
                            {
                                OMENEventSource.Log.Error($"[{nameof(ProcessMonitor)}] - {nameof(GetUwpPackageId)} Exception: {e}");
                            }
                        }

                        if(!string.IsNullOrEmpty(trackingId)
                            && this._specialProcess.ContainsKey(processName))
                        {
                            processName = processName + "_" + trackingId;
                        }
                    }

                    // if could not find a tracking id then this is not a game
                    if (string.IsNullOrEmpty(trackingId) || !backgroundProcessesToMonitor.ContainsKey(trackingId.ToLower()))
                    {
                        this.monitoredBackgroundProcesses.Remove(process.Id); // not a target to monitor
                        return;
                    }

                    this.monitoredBackgroundProcesses[process.Id] = processName; //update processname if changed

                    threadAlreadyStarted = true;

                    // A timer obtained here is started if it isn't already running. GetOrAdd below
                    // keeps the first timer stored for the key.
                    if (!this._eventProcessors.TryGetValue(appPath, out eventProcessor))
                    {
                        eventProcessor = this.SetUpProcessEventHandler(process, trackingId.ToLower(), appPath, processName);
                        eventProcessor.RestartTimer();
                    }

                    OMENEventSource.Log.Info("Adding new background item: " + processName);
                    this.backgroundDuration.GetOrAdd(processName, eventProcessor);

                    // Keep track of pids for this background process.
                    // Child processes will share the same instance of the backing background process tracker
                    ConcurrentDictionary<int, byte> applications;
                    if (!this.monitoredBackgroundWindows.TryGetValue(eventProcessor, out applications))
                    {
                        applications = new ConcurrentDictionary<int, byte>();
                        this.monitoredBackgroundWindows.Add(eventProcessor, applications);
                    }
                    if (!applications.ContainsKey(process.Id))
                    {
                        applications.TryAdd(process.Id, 1);
                    }
                }

                // Do not hold up the lock for a long period of time, wait for processes in seperate task
                if (threadAlreadyStarted)
                {
                    // The waiter blocks a thread-pool thread until the process exits and then
                    // calls OnProcessExited. It starts only for a counted process and runs after
                    // the lock is released.
                    Task.Run(() =>
                    {
                        try
                        {
                            var p = Process.GetProcessById(process.Id);
                            p.WaitForExit();
                            this.OnProcessExited(process.Id);
                        }
                        catch (Exception e)
                        {
                            OMENEventSource.Log.Error($"[{nameof(ProcessMonitor)}] - {nameof(TryAddBackgroundApp)} Exception: {e}");
                        }
                    }).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"[{nameof(ProcessMonitor)}] - {nameof(TryAddBackgroundApp)} Exception: {e}");
            }
        }

        private void TryStartTrackingBackgroundProcesses()
        {
            // Failures of the initial scan are logged, so StartMonitoring still subscribes and
            // starts the monitor.
            try
            {
                this.StartTrackingBackgroundProcesses();
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"[ProcessMonitor] - TryStartTrackingBackgroundProcesses: {e}");
            }
        }
        #endregion
        #endregion
    }
}
