/*
 * Decides, for an app that has just started, whether to show a boost prompt, ask the system
 * optimizer to boost it, and send launch analytics at most once per UTC day.
 * HandleNotificationAndBoostProcess drives the flow under a lock and sets CurrentApp and IsGame,
 * which the Should* and analytics checks then read. Boosting records the game's processes in a
 * static dictionary shared by all instances, so a game is not boosted again until those processes
 * exit. The game list and the boost request then go to the optimizer over a named pipe on a
 * background task.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.ConsentManager;
using IXVEVO.Omen.GamesCommonLib;
using IXVEVO.Omen.GamesCommonLib.Events;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.GamesCommonLib.GameList.Interfaces;
using IXVEVO.Omen.GamesCommonLib.Models;
using IXVEVO.Omen.GamesCommonLib.Repository;
using IXVEVO.Omen.SystemOptimizer;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json;
using Prism.Events;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.GamesCommonLib.Pipe;

namespace IXVEVO.Omen.Background.GameAwarenessBg
{
    public class BoostHelper
    {
        private readonly IFeatureToggle _featureToggle;
        private readonly IEventAggregator _eventAggregator;
        private readonly IOmenCommandCenterRegistry _omenCommandCenterRegistry;
        private readonly IConsentDataStore _store;
        private readonly IGameLauncher _gameLauncher;
        /// <summary>
        /// Serializes HandleNotificationAndBoostProcess so that concurrent launches cannot
        /// interleave their writes to CurrentApp and IsGame.
        /// </summary>
        private readonly object _lock;

        public bool IsGame { get; internal set; }

        /// <summary>
        /// Set by HandleNotificationAndBoostProcess; ShouldStartBoosting,
        /// ShouldDisplayBoostNotification and the analytics methods read it, so they assume that
        /// method has already run.
        /// </summary>
        public App CurrentApp { get; internal set; }

        /// <summary>
        /// Default wiring: a new registry, the shared Mediator aggregator, the FeatureToggle
        /// singleton, and new consent store and launcher instances.
        /// </summary>
        public BoostHelper() : this(
            new OmenCommandCenterRegistry(),
            Mediator.EventAggregator,
            FeatureToggle.Instance,
            new ConsentDataStore(),
            new GameLauncher())
        {
        }

        /// <summary>
        /// Per-instance map from each app to the UTC date analytics were last sent for it;
        /// CanSendAnalyticsForApp both reads and updates it.
        /// </summary>
        internal IDictionary<App, DateTime> AnalyticsSentDictionary { get; private set; } = new ConcurrentDictionary<App, DateTime>();

        /// <summary>
        /// Every dependency is required, and a null argument throws ArgumentNullException.
        /// </summary>
        internal BoostHelper(
            IOmenCommandCenterRegistry omenCommandCenterRegistry,
            IEventAggregator eventAggregator,
            IFeatureToggle featureToggle,
            IConsentDataStore consentDataStore,
            IGameLauncher gameLauncher)
        {
            _omenCommandCenterRegistry = omenCommandCenterRegistry ?? throw new ArgumentNullException(nameof(omenCommandCenterRegistry));
            _eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
            _featureToggle = featureToggle ?? throw new ArgumentNullException(nameof(featureToggle));
            _store = consentDataStore ?? throw new ArgumentNullException(nameof(consentDataStore));
            _gameLauncher = gameLauncher ?? throw new ArgumentNullException(nameof(gameLauncher));
            _lock = new object();
        }

        public void HandleNotificationAndBoostProcess(App app, string processName, IGamesRepository gamesRepository)
        {
            this.LogInfo("Starting notification and boost process...");
            lock (_lock)
            {
                // Prefers the repository's stored copy, so flags such as IsGameBoosted come from
                // stored data; it falls back to the passed app when the ID is not found.
                CurrentApp = gamesRepository.GetAppByID(app.ID) ?? app;

                IsGame = gamesRepository.GetAllGames().Contains(CurrentApp);

                // Non-games leave here, so no notification, boost or analytics happen for them.
                if (!IsGame)
                {
                    this.LogInfo($"{CurrentApp.FriendlyName} is not a game. Returning.");
                    return;
                }

                // The prompt takes precedence: when it is shown, boosting is skipped for this
                // launch.
                if (ShouldDisplayBoostNotification())
                {
                    this.LogInfo("Publishing background boost notification event...");
                    _eventAggregator.GetEvent<BackgroundBoostNotificationEvent>().Publish(
                        new BackgroundBoostNotificationEventParameters(CurrentApp, processName));
                }
                else if (ShouldStartBoosting())
                {
                    this.LogInfo($"Starting boosting for {CurrentApp.FriendlyName}...");
                    // The whitelist is sent before the boost request, but each one goes out on its
                    // own pipe task.
                    SyncGameWhiteList(Utility.GetWhiteList(gamesRepository.GetAllGames()));
                    BoostGame(CurrentApp, processName);
                }

                // Runs for every game whichever branch was taken; CanSendAnalyticsForApp limits it
                // to once per app per UTC day.
                HandleGameAnalytics();
            }
        }

        /// <summary>
        /// Static, so it is shared by every BoostHelper: each tracked process maps to the app
        /// boosted for it, and ShouldStartBoosting skips any app that is still present here.
        /// </summary>
        internal static IDictionary<Process, App> BoostedProcessDictionary { get; private set; } = new ConcurrentDictionary<Process, App>();

        internal static void TrackAppClose(App app, string processName)
        {
            try
            {
                // Looks up processes by the app's friendly name first, then falls back to the file
                // name taken from processName.
                var processes = Process.GetProcessesByName(app.FriendlyName);
                if (processes.Length == 0)
                {
                    processes = Process.GetProcessesByName(GetSimpleProcessNameFromFullProcessName(processName));
                }

                foreach (var process in processes)
                {
                    BoostedProcessDictionary.Add(process, app);

                    // EnableRaisingEvents must be set for Exited to fire; when the process ends,
                    // HandleProcessClosed removes its entry.
                    process.EnableRaisingEvents = true;
                    process.Exited += HandleProcessClosed;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so BoostGame still goes on to send the boost
                // request.
                OMENEventSource.Log.Error("TrackAppClose: Exception: " + ex.Message);
            }
        }

        private static string GetSimpleProcessNameFromFullProcessName(string processName)
        {
            // Takes the text after the last backslash. For "C:\G\a.exe" (length 10, last backslash
            // at 4), length is 6 and Substring(5, 5) gives "a.exe"; with no backslash, LastIndexOf
            // is -1 and the whole string is returned.
            int length = processName.Length - processName.LastIndexOf('\\');
            return processName.Substring(processName.LastIndexOf('\\') + 1, length - 1);
        }

        private static void HandleProcessClosed(object sender, EventArgs e)
        {
            // The Exited handler is detached only when this removal leaves the dictionary empty.
            if (sender is Process process && BoostedProcessDictionary.Remove(process) && BoostedProcessDictionary.Count == 0)
            {
                process.Exited -= HandleProcessClosed;
            }
        }

        internal bool ShouldStartBoosting()
        {
            // True when the app is boosted on its own or BoostAll is on, and none of its processes
            // is still tracked from an earlier boost.
            return IsCurrentAppBoosted() && !BoostedProcessDictionary.Values.Contains(CurrentApp);
        }

        private bool IsCurrentAppBoosted()
        {
            // BoostAll counts as off when the setting is missing.
            _omenCommandCenterRegistry.TryGetValueFromSettings(BOOST_ALL, out bool isBoostAllEnabled, false);
            return CurrentApp.IsGameBoosted || isBoostAllEnabled;
        }

        internal bool ShouldDisplayBoostNotification()
        {
            bool isBoostAllEnabled = false;

            // With the feature toggle off, no prompt is ever shown.
            if (_featureToggle.ShouldEnableBoostNotification())
            {
                _omenCommandCenterRegistry.TryGetValueFromSettings(BOOST_ALL, out isBoostAllEnabled, false);
                // Prompts only when the foreground app is not running, the privacy notice has been
                // seen, and the game is not already boosted on its own or through BoostAll.
                return
                !IsForegroundProcessRunning()
                && IsGame
                && _store.PrivacySeen
                && !CurrentApp.IsGameBoosted
                && !isBoostAllEnabled;
            }

            this.LogInfo("Determined we should NOT display boost notification.");
            this.LogInfo($"IsForegroundProcessRunning - {IsForegroundProcessRunning()}. IsGame - {IsGame}. _store.PrivacySeen - {_store.PrivacySeen}. CurrentApp.IsGameBoosted - {CurrentApp.IsGameBoosted}. isBoostAllEnabled - {isBoostAllEnabled}.");

            return false;
        }

        private bool IsForegroundProcessRunning()
        {
            // Counts as running only when exactly one process has that name.
            return Process.GetProcessesByName(Constants.FOREGROUND_APP_EXE_NAME).Length == 1;
        }

        internal bool HandleGameAnalytics()
        {
            // CanSendAnalyticsForApp is checked first and stores today's date as soon as it
            // returns true, before the foreground and privacy checks run.
            if (CanSendAnalyticsForApp(DateTime.UtcNow.Date)
                && !IsForegroundProcessRunning()
                && _store.PrivacySeen)
            {
                GamesAnalytics.SendGameLaunchedOutsideOGHEvent(CurrentApp.FriendlyName);
                // The boosted event is sent in addition to the launched event and uses the same
                // per-app-or-BoostAll rule as boosting.
                if (IsCurrentAppBoosted())
                {
                    GamesAnalytics.SendGameBoostedOutsideOGHEvent(CurrentApp.FriendlyName);
                }

                this.LogInfo("Analytics sent.");

                return true;
            }

            this.LogInfo("Analytics NOT sent.");
            this.LogInfo($"CanSendAnalyticsForApp - {CanSendAnalyticsForApp(DateTime.UtcNow.Date)}. IsForegroundProcessRunning - {IsForegroundProcessRunning()}. _store.PrivacySeen - {_store.PrivacySeen}.");

            return false;
        }

        internal bool CanSendAnalyticsForApp(DateTime currentDateTime)
        {
            // For an app with no entry, dateTime stays DateTime.MinValue, whose date never equals
            // today, so the first call for that app returns true.
            AnalyticsSentDictionary.TryGetValue(CurrentApp, out DateTime dateTime);

            // Callers pass DateTime.UtcNow.Date; a second call on the same UTC day finds the
            // matching date and returns false without changing the entry.
            if (dateTime.Date != currentDateTime)
            {
                AnalyticsSentDictionary[CurrentApp] = currentDateTime;
                return true;
            }

            return false;
        }

        private const string BOOST_ALL = "BoostAll";
        /// <summary>
        /// Together with DELAY_TIME, bounds SendPipeToOptimizer's wait for the optimizer pipe to
        /// ten one-second delays.
        /// </summary>
        private const int RETRY_COUNT = 10;
        private const int DELAY_TIME = 1000;
        public static void BoostGame(App app, string processName)
        {
            // Records the game's processes first, so ShouldStartBoosting skips this app until they
            // exit.
            TrackAppClose(app, processName);

            // Boost using InstallPath first as it ExecutablePath may not be updated
            var param = new string[]
            {
                app.AppInstallPath ?? app.ExecutablePath,
                app.ProcessNameToTrack
            };

            OMENEventSource.Log.Info($"BoostHelper BoostGame sending :: AppInstallPath: {app.AppInstallPath ?? "<null>"}. ExecutablePath: {app.ExecutablePath ?? "<null>"}. FriendlyName {app.ProcessNameToTrack ?? "<null>"}");

            // The parameter is a JSON array of two strings: the path and the process name to
            // track.
            SendPipeToOptimizer(ServiceOperator.BoostGame, JsonConvert.SerializeObject(param));
        }

        public static void SyncGameWhiteList(List<string> apps)
        {
            SendPipeToOptimizer(ServiceOperator.SyncGameList, apps);
        }

        private static void SendPipeToOptimizer(ServiceOperator index, object param)
        {
            // Runs on a thread-pool task, so callers return at once and never see the outcome of
            // the send.
            Task.Run(async () =>
            {
                // The pipe name ends with the current session ID.
                var pipeClient = new PipeClientV3("IXVEVO.Omen.SystemOptimizer.DesktopApp" + Process.GetCurrentProcess().SessionId);
                // Waits only when the server is absent and the helper launch reports success; in
                // every other case it goes straight to sending.
                if (pipeClient?.IsServerExist() != true && AppInstallUtility.LaunchSystemOptimizerHelper())
                {
                    // Launch system optimizer and retry
                    int retryCount = 0;
                    while (pipeClient?.IsServerExist() != true)
                    {
                        // Checks with retryCount 0 through 9 pass, each followed by a one-second
                        // delay; after about ten seconds, the eleventh check gives up without
                        // sending.
                        if (retryCount++ >= RETRY_COUNT)
                        {
                            OMENEventSource.Log.Info("BoostGame: System Optimizer launch failed.");
                            return;
                        }
                        await Task.Delay(DELAY_TIME);
                    }
                }

                var msg = new PerseusRevMsg()
                {
                    FuncType = (int)index,
                    SendParameter = param
                };


                await pipeClient?.SendMsgAsync(msg);
            });
        }
    }
}
