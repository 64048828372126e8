/*
 * Tracks game processes as the host reports them and boosts them by sending App objects over a
 * named pipe to a system-optimizer background process. It also publishes launch and close events
 * as those processes start and exit. HandleNotificationAndBoostProcess is the entry point: it
 * resolves the app from the repository, decides whether to boost, prunes dead entries, sends
 * analytics and then registers the processes. Three static dictionaries keyed by Process are
 * shared by every instance: boosted processes, running processes, and processes whose Exited event
 * could not be enabled, which are watched by polling instead. Exited handlers remove entries,
 * publish a game-closed event and ask the optimizer to stop boosting once no boosted process
 * remains.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.Background.SystemOptimizerBg;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Features.Services.Games.Background.Enums;
using IXVEVO.Omen.Features.Services.Games.Background.Models;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.Models;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using Newtonsoft.Json;
using Prism.Events;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.SystemOptimizer;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
    /// <summary>
    /// Instance state (CurrentApp, IsGame) is overwritten by each notification under _lock, so it
    /// always describes the most recent call only.
    /// </summary>
    public class BoostHelper
    {
        /// <summary>
        /// Milliseconds; used both as the exit-code polling interval and as the wait between checks
        /// for the optimizer's pipe server.
        /// </summary>
        private const int DELAY_TIME = 1000;
        /// <summary>
        /// Caps the wait for a freshly launched optimizer at ten delays of DELAY_TIME, roughly ten
        /// seconds.
        /// </summary>
        private const int RETRY_COUNT = 10;
        /// <summary>
        /// Static, so entries and their Exited handlers outlive any one BoostHelper. Keys are
        /// Process objects compared by reference, which is why the duplicate check when adding
        /// compares Id instead.
        /// </summary>
        internal static IDictionary<Process, App> BoostedProcessDictionary { get; } = new ConcurrentDictionary<Process, App>();
        internal static IDictionary<Process, App> RunningProcessDictionary { get; } = new ConcurrentDictionary<Process, App>();
        /// <summary>
        /// A plain Dictionary, unlike the two above. Entries are added from EnableRaisingEvents and
        /// are checked and removed from HandleNotificationAndBoostProcess.
        /// </summary>
        internal static IDictionary<Process, App> ProcessUnableToTriggerExitedEventsDictionary { get; } = new Dictionary<Process, App>();

        /// <summary>
        /// Serializes HandleNotificationAndBoostProcess, whose later steps read the CurrentApp and
        /// IsGame values its earlier steps write.
        /// </summary>
        private readonly object _lock;
        /// <summary>
        /// Guards the check-and-set of IsAlreadyBoostingGFN so two concurrent GFN detections send
        /// only one boost.
        /// </summary>
        private readonly object _gfnBoostLock;
        /// <summary>
        /// Matched case-insensitively against the incoming process name; a new list is built on
        /// every read.
        /// </summary>
        private IReadOnlyList<string> ExcludedProcessNames => new List<string>
        {
            "start_protected_game",
            "settings",
            "systemsettings"
        };

        /// <summary>
        /// Leaves the services and both lock objects unset.
        /// </summary>
        internal BoostHelper()
        {
        }

        public BoostHelper(IBoostService boostService, IEventAggregator eventAggregator, IFeatureToggle featureToggle, IPrivacyConfiguration privacyConfiguration)
        {
            BoostService = boostService;
            EventAggregator = eventAggregator;
            FeatureToggle = featureToggle;
            PrivacyConfiguration = privacyConfiguration;
            _lock = new object();
            _gfnBoostLock = new object();
        }

        public App CurrentApp { get; internal set; }

        public bool IsGame { get; internal set; }

        private IEventAggregator EventAggregator { get; }

        private IFeatureToggle FeatureToggle { get; }

        private IPrivacyConfiguration PrivacyConfiguration { get; }

        private IBoostService BoostService { get; }

        /// <summary>
        /// Set by BoostGFNGame and cleared by UnboostGFNGame; while set, further GFN boosts are
        /// skipped.
        /// </summary>
        private bool IsAlreadyBoostingGFN { get; set; }

        /// <summary>
        /// Registers the found processes first, under the Boosted type, so
        /// HandleBoostedProcessClosed runs when they exit. It then sends the whole App as JSON; the
        /// send is queued on a task and the method returns at once.
        /// </summary>
        public static void BoostGame(App app, string processName)
        {
            AddProcessAndAppToDictionary(app, processName, BoostedProcessDictionary, ProcessType.Boosted);

            var jsonApp = JsonConvert.SerializeObject(app);
            OMENEventSource.Log.Info("BoostHelper::BoostGame - sending " + jsonApp);

            SendPipeToOptimizer(ServiceOperator.BoostGame, jsonApp);
        }

        /// <summary>
        /// Passes the list object itself as the message parameter, unlike BoostGame, which sends a
        /// JSON string.
        /// </summary>
        public static void SyncGameWhiteList(List<string> apps)
        {
            SendPipeToOptimizer(ServiceOperator.SystemOptimizeSyncGameList, apps);
        }

        /// <summary>
        /// Boosts only when boost-all is on and no GFN boost is active. No process is registered
        /// here, so no Exited handler will stop the boost; that is left to UnboostGFNGame.
        /// </summary>
        public void BoostGFNGame(App app)
        {
            lock (_gfnBoostLock)
            {
                // Read inside the lock so the flag and IsAlreadyBoostingGFN are judged together.
                var boostAllFlag = GetIsBoostAllEnabled();
                if (boostAllFlag && !IsAlreadyBoostingGFN)
                {
                    IsAlreadyBoostingGFN = true;
                    GamesAnalytics.SendGameBoostedOutsideOGHEvent(app.GetMetaDataIdAndLauncherTag());
                    ("Boosting GFN Browser: " + app.ExecutablePath).LogInfo();

                    var jsonApp = JsonConvert.SerializeObject(app);
                    SendPipeToOptimizer(ServiceOperator.BoostGame, jsonApp);
                }
                else
                {
                    $"GFN Browser detected: BoostAllFlag: {boostAllFlag}, IsAlreadyBoostingGFN: {IsAlreadyBoostingGFN}".LogInfo();
                }
            }
        }

        /// <summary>
        /// Runs the full sequence for one detected process; every exception is logged and
        /// swallowed, and the lock is released on every path.
        /// </summary>
        public void HandleNotificationAndBoostProcess(App app, string processName, IGamesRepository gamesRepository)
        {
            this.LogInfo($"Starting notification and boost process for {app.FriendlyName} with processName: {processName}");

            lock (_lock)
            {
                try
                {
                    if (ExcludedProcessNames.Contains(processName, StringComparer.OrdinalIgnoreCase))
                    {
                        this.LogInfo($"{processName} is an excluded process. Returning.");
                        return;
                    }

                    // Prefers the repository copy so stored flags such as IsGameBoosted are
                    // current, falling back to the passed app when the ID is unknown.
                    CurrentApp = gamesRepository.GetAppByID(app.ID) ?? app;
                    // IsGame is true only when the ID appears in the repository's game list.
                    IsGame = gamesRepository.GetAllGames(true).Any(x => x.ID == CurrentApp.ID);

                    // Processes that cannot raise Exited are checked for exit on each
                    // notification, so their close handlers run here if their watcher task could
                    // not run them.
                    if (ProcessUnableToTriggerExitedEventsDictionary.Count > 0)
                    {
                        CheckProcessStateOfProcessUnableToTriggerExitedEventsDictionary();
                    }

                    // A GFN client executable passes this check even when it is not in the game
                    // list.
                    if (!IsGame && !CurrentApp.ExecutablePath.Contains(GamesBgConstants.GFNClientExecutable, StringComparison.OrdinalIgnoreCase))
                    {
                        this.LogInfo($"{CurrentApp.FriendlyName} is not a game. Returning.");
                        return;
                    }

                    // Example: IsGameBoosted is false, boost-all is on, and no boosted entry
                    // equals CurrentApp, so boosting starts. A second notification for the same
                    // app finds it in BoostedProcessDictionary and skips.
                    if (ShouldStartBoosting())
                    {
                        this.LogInfo($"Starting boosting for {CurrentApp.FriendlyName}...");
                        BoostGame(CurrentApp, processName);
                    }

                    // Pruning comes before analytics so that a stale entry left by an exited
                    // instance of the same app cannot suppress the launch event.
                    RemoveProcessesNotRunning();

                    // Must run before the add below: the event is sent only when no running entry
                    // shares CurrentApp's FriendlyName, and after the add one always would.
                    HandleGameAnalytics(out string eventId);

                    // Registers the passed app, not CurrentApp, under the Normal type, hooking
                    // HandleProcessClosed.
                    AddProcessAndAppToDictionary(app, processName, RunningProcessDictionary);

                    // Only game-type apps publish a launch. The repository is read again so the
                    // stored copy is published, with an eventId that is empty when analytics were
                    // skipped.
                    if (app.AppType == App.APPTYPE_GAME)
                    {
                        var finalApp = gamesRepository.GetAppByID(app.ID);
                        GameLaunchedEvent.Instance.Publish(new GameLaunchedEventParameters(finalApp ?? app, eventId, processName));
                    }
                }
                catch (Exception e)
                {
                    this.LogException(e);
                }
            }
        }

        /// <summary>
        /// Collects dead processes first and removes them afterwards.
        /// </summary>
        private void RemoveProcessesNotRunning()
        {
            this.LogTrace();

            var processesToRemove = new List<Process>();
            foreach (var process in RunningProcessDictionary.Keys)
            {
                try
                {
                    // Any exception here, including one from a process id that no longer exists,
                    // counts as "not running".
                    CheckProcessActive(process.Id);
                }
                catch (Exception e)
                {
                    this.LogException(e, "Process no longer running. Removing process from RunningProcessDictionary.");
                    processesToRemove.Add(process);
                }
            }

            foreach (var processToRemove in processesToRemove)
            {
                // Remove returns false if another thread, such as HandleProcessClosed, already
                // removed the key; this is only logged.
                if (!RunningProcessDictionary.Remove(processToRemove))
                {
                    this.LogError($"Issue removing process {processToRemove.Id} from {nameof(RunningProcessDictionary)}.");
                }
            }
        }

        /// <summary>
        /// Returns normally when the process is running or cannot be queried, and throws when it is
        /// gone. GetProcessById's exception for an unknown id is not caught here and reaches the
        /// caller.
        /// </summary>
        private void CheckProcessActive(int pid)
        {
            try
            {
                var process = Process.GetProcessById(pid);
                // HasExited can throw Win32Exception for a process this one may not query; the
                // catch below treats that as still active.
                if (process == null || process.HasExited)
                {
                    throw new InvalidOperationException("Process not running");
                }

                // Reading ProcessName throws InvalidOperationException if the process exited
                // meanwhile, and that exception is rethrown.
                var processName = process.ProcessName;
            }
            catch (InvalidOperationException)
            {
                throw;
            }
            catch (Win32Exception)
            {
                this.LogInfo("Process still active");
            }
        }

        /// <summary>
        /// Scans the non-event processes and runs their close handlers by hand for any that have
        /// exited.
        /// </summary>
        private void CheckProcessStateOfProcessUnableToTriggerExitedEventsDictionary()
        {
            var processesToRemove = new List<Process>();
            foreach (var processAndAppCombo in ProcessUnableToTriggerExitedEventsDictionary)
            {
                this.LogInfo($"Checking process state of process: {processAndAppCombo.Key.ToString()} with app: {processAndAppCombo.Value.FriendlyName}.");

                // For a gone process, the boosted handler runs first, which may send
                // StopBoostProcess, and then the normal handler publishes GameClosedEvent. Passing
                // the Process as sender satisfies both handlers' "sender is Process" test.
                if (!CheckProcessIsRunning(processAndAppCombo.Key.Id))
                {
                    if (processAndAppCombo.Value.IsGameBoosted)
                    {
                        HandleBoostedProcessClosed(processAndAppCombo.Key, null);
                    }
                    HandleProcessClosed(processAndAppCombo.Key, null);
                    processesToRemove.Add(processAndAppCombo.Key);
                }
            }

            // Removal is deferred because a Dictionary cannot be changed while it is being
            // enumerated.
            foreach (var processToRemove in processesToRemove)
            {
                if (ProcessUnableToTriggerExitedEventsDictionary.Remove(processToRemove))
                {
                    this.LogInfo($"Successfully removed {processToRemove.ToString()} from {nameof(ProcessUnableToTriggerExitedEventsDictionary)}.");
                }
            }
        }

        /// <summary>
        /// Turns CheckProcessActive's throw-or-return into a bool: false on any exception, true
        /// otherwise.
        /// </summary>
        internal bool CheckProcessIsRunning(int pid)
        {
            try
            {
                CheckProcessActive(pid);
            }
            catch (Exception e)
            {
                this.LogException(e, $"Process {pid} no longer running.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears the flag without taking _gfnBoostLock and sends UnBoostGame whether or not a GFN
        /// boost was active.
        /// </summary>
        public void UnboostGFNGame(App app)
        {
            IsAlreadyBoostingGFN = false;
            ("Stopping boosting of GFN Browser: " + app.ExecutablePath).LogInfo();
            SendPipeToOptimizer(ServiceOperator.UnBoostGame, JsonConvert.SerializeObject(app));
        }

        /// <summary>
        /// Adds every matching process whose pid is not yet a key and hooks its Exited event to the
        /// close handler for the given processType. Keys already present are skipped, so a second
        /// call for the same game attaches no duplicate handler. Any exception is logged and
        /// swallowed.
        /// </summary>
        internal static void AddProcessAndAppToDictionary(App app, string processName, IDictionary<Process, App> dictionary, ProcessType processType = ProcessType.Normal)
        {
            try
            {
                OMENEventSource.Log.Info("BoostHelper::AddProcessAndAppToDictionary");

                // GetProcesses also writes the resolved name into app.GameProcessName.
                string gameProcessName = string.Empty;
                Process[] processes = GetProcesses(app, processName, out gameProcessName);

                // An empty name is only logged; the loop still runs over whatever processes were
                // found.
                if (string.IsNullOrEmpty(gameProcessName))
                {
                    OMENEventSource.Log.Error($"No game process name found for {processName}.");
                }

                foreach (Process process in processes)
                {
                    // Each lookup yields new Process objects, so the check compares Id; a process
                    // already present under any Process object is skipped.
                    if (!dictionary.Keys.Any(p => p.Id == process.Id))
                    {
                        // Called before Add. If enabling events fails, the process also goes into
                        // the non-event dictionary with a watcher task, yet it is still added here
                        // and its handler still hooked.
                        EnableRaisingEvents(process, app);

                        dictionary.Add(process, app);
                        if (processType == ProcessType.Boosted)
                        {
                            process.Exited += HandleBoostedProcessClosed;
                        }
                        else
                        {
                            process.Exited += HandleProcessClosed;
                        }
                    }
                }

                // Diagnostic dump of both dictionaries, whichever dictionary was passed in.
                OMENEventSource.Log.Info($"CurrentApp: {app.FriendlyName}. IsGameBoosted: {app.IsGameBoosted}.");

                OMENEventSource.Log.Info($"Contents of {nameof(RunningProcessDictionary)}:");
                foreach (var processAppCombo in RunningProcessDictionary)
                {
                    OMENEventSource.Log.Info($"Key - ProcessName: {processAppCombo.Key.ProcessName ?? "<null>"}, Id: {processAppCombo.Key.Id}. Value - App FriendlyName: {processAppCombo.Value.FriendlyName ?? "<null>"}.");
                }

                OMENEventSource.Log.Info($"Contents of {nameof(BoostedProcessDictionary)}:");
                foreach (var processAppCombo in BoostedProcessDictionary) 
                { 
                    OMENEventSource.Log.Info($"Key - ProcessName: {processAppCombo.Key.ProcessName ?? "<null>"}, Id: {processAppCombo.Key.Id}. Value - App FriendlyName: {processAppCombo.Value.FriendlyName ?? "<null>"}.");
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.LogException(e);
            }
        }

        /// <summary>
        /// Turns on Exited notification. If that throws Win32Exception, a background task is
        /// started that raises Exited itself once the process ends.
        /// </summary>
        private static void EnableRaisingEvents(Process process, App app)
        {
            try
            {
                process.EnableRaisingEvents = true;
            }
            catch (Win32Exception e)
            {
                ProcessUnableToTriggerExitedEventsDictionary.Add(process, app);
                OMENEventSource.Log.Info("EnableRaisingEvents: Adding " + app.FriendlyName + " to the ProcessUnableToTriggerExitedEventsDictionary. Exception: " + e.Message + ". ");

                Task.Run(() =>
                {
                    OMENEventSource.Log.Info($"EnableRaisingEvents failed then run task to monitor process {app.FriendlyName} event.");
                    int pid = 0;
                    IntPtr hProcess;
                    uint exitCode = 0;
                    try
                    {
                        pid = process.Id;
                        // Requests limited-query access only. A zero handle ends the task, leaving
                        // the process to the checks in HandleNotificationAndBoostProcess.
                        hProcess = IXVEVO.Omen.Core.Common.ProcessHelper.ProcessHelper.OpenProcess(
                            IXVEVO.Omen.Core.Common.ProcessHelper.ProcessHelper.ProcessAccess.QUERY_LIMITED_INFORMATION,
                            false,
                            pid);
                        if (hProcess == IntPtr.Zero)
                        {
                            OMENEventSource.Log.Info("EnableRaisingEvents OpenProcess failed since hProcess is zero.");
                            return;
                        }

                        // A do-while loop, so it sleeps DELAY_TIME before the first query. It
                        // keeps polling every second while the exit code reads 259.
                        do
                        {
                            Thread.Sleep(DELAY_TIME);
                            IXVEVO.Omen.Core.Common.ProcessHelper.ProcessHelper.GetExitCodeProcess(hProcess, ref exitCode);
                        } while (exitCode == 259u);

                        OMENEventSource.Log.Info($"EnableRaisingEvents task found {app.FriendlyName} (pid: {pid}) process exited.");

                        //Invoke Exited event handler from dummy side. So Boostwhite can listen and then process the game stop boosting measures.
                        var exitedEvent = typeof(Process).GetMethod("OnExited", BindingFlags.Instance | BindingFlags.NonPublic);
                        // Invoking Process's non-public OnExited raises the Exited event, so the
                        // handlers hooked in AddProcessAndAppToDictionary run as if the system had
                        // signalled. If the method is not found, the null-conditional skips the
                        // call.
                        exitedEvent?.Invoke(process, null);
                    }
                    catch (Exception ex)
                    {
                        // Any failure, such as reading Id from the Process, is only logged and the
                        // watcher ends.
                        OMENEventSource.Log.Info($"Process WaitForExit failed because exception: {ex.Message}.");
                    }
                });
            }
        }

        /// <summary>
        /// Returns true only when the launch event was sent; eventId carries that event's id, or an
        /// empty string otherwise.
        /// </summary>
        internal bool HandleGameAnalytics(out string eventId)
        {
            eventId = string.Empty;
            // Matches on FriendlyName rather than App equality, so any running instance with the
            // same name suppresses the event; privacy setup must also be complete.
            if (!RunningProcessDictionary.Any(x => x.Value.FriendlyName == CurrentApp.FriendlyName) && PrivacyConfiguration.IsComplete)
            {
                eventId = GamesAnalytics.SendGameLaunchedOutsideOGHEvent(CurrentApp.GetMetaDataId());
                this.LogInfo("Game launched outside OGH analytics event sent.");

                // The boosted event follows the launch event only when the app flag or boost-all
                // is set.
                if (IsCurrentAppBoosted())
                {
                    GamesAnalytics.SendGameBoostedOutsideOGHEvent(CurrentApp.GetMetaDataIdAndLauncherTag());
                    this.LogInfo("Game boosted outside OGH analytics event sent.");
                }

                return true;
            }
            else
            {
                this.LogInfo($"Analytics NOT sent. CurrentApp: " + CurrentApp.FriendlyName + ".");
                this.LogInfo($"RunningProcessDictionary.Values.Contains(CurrentApp) - " + RunningProcessDictionary.Values.Contains(CurrentApp) + ". PrivacyConfiguration.IsComplete - " + PrivacyConfiguration.IsComplete + ".");
            }

            return false;
        }

        /// <summary>
        /// Boost only if the app is marked boosted (or boost-all is on) and no boosted entry equals
        /// CurrentApp under App's equality.
        /// </summary>
        internal bool ShouldStartBoosting()
        {
            return IsCurrentAppBoosted() && !BoostedProcessDictionary.Values.Contains(CurrentApp);
        }

        /// <summary>
        /// Looks up processes by FriendlyName first, then by the process name with any directory
        /// stripped, and reports which name was used.
        /// </summary>
        private static Process[] GetProcesses(App app, string processName, out string accurateGameProcessName)
        {
            string friendlyName = app.FriendlyName;
            // GetProcessesByName matches the bare process name with no path.
            Process[] processes = Process.GetProcessesByName(friendlyName);

            // To solve OMEN Hub is not attached to games after modifying app's friendly name fot the modern game issue
            if (processes.Length == 0)
            {
                friendlyName = GetSimpleProcessNameFromFullProcessName(processName);
                processes = Process.GetProcessesByName(GetSimpleProcessNameFromFullProcessName(friendlyName));
            }

            OMENEventSource.Log.Info("BoostHelper app name: " + friendlyName + ", original friendly name:" + app.FriendlyName + ", process name: " + processName);

            // Writes to the caller's App, so the chosen name persists on that object.
            app.GameProcessName = friendlyName;
            accurateGameProcessName = friendlyName;

            return processes;
        }

        /// <summary>
        /// Example: "C:\G\x.exe" has length 10 and its last backslash is at 4, so length = 6 and
        /// Substring(5, 5) gives "x.exe". With no backslash, LastIndexOf is -1 and the whole string
        /// is returned.
        /// </summary>
        private static string GetSimpleProcessNameFromFullProcessName(string processName)
        {
            int length = processName.Length - processName.LastIndexOf('\\');
            return processName.Substring(processName.LastIndexOf('\\') + 1, length - 1);
        }

        /// <summary>
        /// Stops boosting only when the last boosted process leaves. Example: with two boosted
        /// processes, the first exit leaves Count at 1 and sends nothing; the second brings it to 0
        /// and sends StopBoostProcess.
        /// </summary>
        private static void HandleBoostedProcessClosed(object sender, EventArgs e)
        {
            if (sender is Process exitedProcess)
            {
                BoostedProcessDictionary.Remove(exitedProcess);
                exitedProcess.Exited -= HandleBoostedProcessClosed;
            }

            // Checked even when sender is not a Process.
            if (BoostedProcessDictionary.Count == 0)
            {
                SendPipeToOptimizer(ServiceOperator.StopBoostProcess, null);
            }
        }

        /// <summary>
        /// Fire-and-forget: returns before anything is sent. If the optimizer's desktop pipe is
        /// missing, it launches the optimizer and waits for it, then sends the message on the
        /// separate BG pipe.
        /// </summary>
        private static void SendPipeToOptimizer(ServiceOperator index, object param)
        {
            Task.Run(async () =>
            {
                // Pipe names carry the current session id, so each user session talks to its own
                // optimizer.
                var client = new PipeClientV3("IXVEVO.Omen.SystemOptimizer.DesktopApp" + System.Diagnostics.Process.GetCurrentProcess().SessionId);
                if (client.IsServerExist() == false)
                {
                    SystemOptimizerLaunchHelper.Launch();

                    // Trace: each round checks the server, then delays. When i reaches 10 with the
                    // server still absent, it gives up, after ten delays and eleven checks.
                    for (int i = 0; client.IsServerExist() == false; i++)
                    {
                        if (i >= RETRY_COUNT)
                        {
                            OMENEventSource.Log.Info("SendPipeToOptimizer: System Optimizer launch failed.");
                            return;
                        }
                        await Task.Delay(DELAY_TIME);
                    }
                }

                // The operation travels as its integer value, with the parameter attached
                // unchanged.
                var msg = new PerseusRevMsg() { FuncType = (int)index, SendParameter = param };
                var bgClient = new PipeClientV3($"IXVEVO.Omen.SystemOptimizer.BG{System.Diagnostics.Process.GetCurrentProcess().SessionId}");
                if (bgClient.IsServerExist())
                {
                    await bgClient?.SendMsgAsync(msg);
                }
                else
                {
                    OMENEventSource.Log.Error("BoostHelper::SendPipeToOptimizer - System Optimizer Bg does not exist.");
                }
            });
        }

        /// <summary>
        /// Publishes GameClosedEvent with the stored App, then removes the entry and unhooks itself
        /// so the handler cannot fire twice for this Process.
        /// </summary>
        private static void HandleProcessClosed(object sender, EventArgs e)
        {
            try
            {
                if (sender is Process exitedProcess)
                {
                    if (RunningProcessDictionary.ContainsKey(exitedProcess))
                    {
                        OMENEventSource.Log.Info($"Game closed: {RunningProcessDictionary[exitedProcess].FriendlyName} (pid: {exitedProcess.Id})");
                        GameClosedEvent.Instance.Publish(RunningProcessDictionary[exitedProcess]);
                    }

                    // Runs even when the key is absent; exceptions are logged, not rethrown.
                    RunningProcessDictionary.Remove(exitedProcess);
                    exitedProcess.Exited -= HandleProcessClosed;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.LogException(ex);
            }
        }

        /// <summary>
        /// Virtual, so a derived class can supply the boost-all state; the default asks
        /// BoostService.
        /// </summary>
        public virtual bool GetIsBoostAllEnabled()
        {
            return BoostService.GetOrCreateBoostAllRegistryKeyValue();
        }

        /// <summary>
        /// Treats an app as boosted when its own flag is set or boost-all is on.
        /// </summary>
        private bool IsCurrentAppBoosted()
        {
            return CurrentApp.IsGameBoosted || GetIsBoostAllEnabled();
        }

        /// <summary>
        /// Builds the settings snapshot from optimizer strings: each named item is flagged by a
        /// case-sensitive substring test on its source string.
        /// </summary>
        public virtual BoosterSettingsData GetBoosterSettingsData()
        {
            string advancedSrvDisabled = IXVEVO.Omen.Background.SystemOptimizerBg.Entry.AdvancedSrvDisabled;
            string basicSrvDisabled = IXVEVO.Omen.Background.SystemOptimizerBg.Entry.BasicSrvDisabled;
            string essentialItems = IXVEVO.Omen.Background.SystemOptimizerBg.Entry.EssentialItems;
            string closedBackgroundProcessList = IXVEVO.Omen.Background.SystemOptimizerBg.Entry.ClosedBackgroundProcessList;
            // The closed-process list is '|'-separated, with one BgProcessesClosed per segment; a
            // null source gives an empty list on the next line.
            var closedBackgroundProcesses = closedBackgroundProcessList?.Split('|').Select(x => new BgProcessesClosed(x)).ToList();
            closedBackgroundProcesses = closedBackgroundProcesses ?? new List<BgProcessesClosed>();
            bool isBoostAllEnabled = GetIsBoostAllEnabled();
            // Every flag is the text "True" or "False". When boost-all is off, all flags are
            // "False". When it is on and a source string is null, the null-conditional chain
            // yields null for that flag. Example: essentialItems "Clipboard|DVR" gives Clipboard
            // "True" and Memory "False".
            return new BoosterSettingsData(
                isBoostAllEnabled.ToString(),
                new EssentialItemsData(
                    isBoostAllEnabled ? essentialItems?.Contains("Clipboard")                  .ToString() : false.ToString(),
                    isBoostAllEnabled ? essentialItems?.Contains("DVR")                        .ToString() : false.ToString(),
                    isBoostAllEnabled ? essentialItems?.Contains("AutomaticUpdate")            .ToString() : false.ToString(),
                    isBoostAllEnabled ? essentialItems?.Contains("FilePrintSharing")           .ToString() : false.ToString(),
                    isBoostAllEnabled ? essentialItems?.Contains("WindowsHotkey")              .ToString() : false.ToString(),
                    isBoostAllEnabled ? essentialItems?.Contains("Memory")                     .ToString() : false.ToString(),
                    isBoostAllEnabled ? essentialItems?.Contains("CoreAffinity")               .ToString() : false.ToString(),
                    isBoostAllEnabled ? essentialItems?.Contains("Processor")                  .ToString() : false.ToString()
                ),
                closedBackgroundProcesses,
                new BasicSrvDisabled(
                    isBoostAllEnabled ? basicSrvDisabled?.Contains("defragsvc")                .ToString() : false.ToString(),
                    isBoostAllEnabled ? basicSrvDisabled?.Contains("DiagTrack")                .ToString() : false.ToString(),
                    isBoostAllEnabled ? basicSrvDisabled?.Contains("DoSvc")                    .ToString() : false.ToString(),
                    isBoostAllEnabled ? basicSrvDisabled?.Contains("DPS")                      .ToString() : false.ToString(),
                    isBoostAllEnabled ? basicSrvDisabled?.Contains("PcaSvc")                   .ToString() : false.ToString(),
                    isBoostAllEnabled ? basicSrvDisabled?.Contains("ShellHWDetection")         .ToString() : false.ToString(),
                    isBoostAllEnabled ? basicSrvDisabled?.Contains("Spooler")                  .ToString() : false.ToString(),
                    isBoostAllEnabled ? basicSrvDisabled?.Contains("SstpSvc")                  .ToString() : false.ToString(),
                    isBoostAllEnabled ? basicSrvDisabled?.Contains("StorSvc")                  .ToString() : false.ToString(),
                    isBoostAllEnabled ? basicSrvDisabled?.Contains("SysMain")                  .ToString() : false.ToString(),
                    isBoostAllEnabled ? basicSrvDisabled?.Contains("TrkWks")                   .ToString() : false.ToString(),
                    isBoostAllEnabled ? basicSrvDisabled?.Contains("UsoSvc")                   .ToString() : false.ToString(),
                    isBoostAllEnabled ? basicSrvDisabled?.Contains("VaultSvc")                 .ToString() : false.ToString(),
                    isBoostAllEnabled ? basicSrvDisabled?.Contains("wuauserv")                 .ToString() : false.ToString()
                ),
                new AdvancedSrvDisabled(
                    isBoostAllEnabled ? advancedSrvDisabled?.Contains("AppReadiness")            .ToString() : false.ToString(),
                    isBoostAllEnabled ? advancedSrvDisabled?.Contains("BTAGService")             .ToString() : false.ToString(),
                    isBoostAllEnabled ? advancedSrvDisabled?.Contains("BthAvctpSvc")             .ToString() : false.ToString(),
                    isBoostAllEnabled ? advancedSrvDisabled?.Contains("DeviceAssociationService").ToString() : false.ToString(),
                    isBoostAllEnabled ? advancedSrvDisabled?.Contains("DeviceInstall")           .ToString() : false.ToString(),
                    isBoostAllEnabled ? advancedSrvDisabled?.Contains("dmwappushservice")        .ToString() : false.ToString(),
                    isBoostAllEnabled ? advancedSrvDisabled?.Contains("DsmSvc")                  .ToString() : false.ToString(),
                    isBoostAllEnabled ? advancedSrvDisabled?.Contains("DusmSvc")                 .ToString() : false.ToString(),
                    isBoostAllEnabled ? advancedSrvDisabled?.Contains("LanmanWorkstation")       .ToString() : false.ToString(),
                    isBoostAllEnabled ? advancedSrvDisabled?.Contains("LicenseManager")          .ToString() : false.ToString(),
                    isBoostAllEnabled ? advancedSrvDisabled?.Contains("Themes")                  .ToString() : false.ToString(),
                    isBoostAllEnabled ? advancedSrvDisabled?.Contains("wlidsvc")                 .ToString() : false.ToString()
                )
            );
        }
    }
}
