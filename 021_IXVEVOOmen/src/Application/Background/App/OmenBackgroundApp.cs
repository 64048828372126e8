/*
 * Hosts background plugin assemblies in a WPF window and relays system events to them. It loads
 * each DLL from a name-to-path table, creates its "<name>.Entry" object as an IBackgroundProject
 * and keeps it if Initial() returns true. Session, log-off, power and WMI events all go through
 * ExecuteFunction to every loaded plugin. Requests from the foreground process arrive on a server
 * pipe; each kind is answered once at a time by fetching config, country code or embargo state and
 * sending the result back on a separate client pipe. Visibility events show or hide the window and
 * keep it topmost for a few seconds.
 */
using Ixvevo.Bridge.Client.SDKs.LauncherSDK;
using IXVEVO.Omen.Application.Background.App.ActivityTracker;
using IXVEVO.Omen.Core.Mqtt.Background.DirectCallingEvents;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.WindowsLighting;
using IXVEVO.Omen.Core.Common.WMI;
using IXVEVO.Omen.Core.Mqtt.Background.Enums;
using IXVEVO.Omen.Core.Mqtt.Background.Models;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using Newtonsoft.Json.Linq;
using Prism.Events;
using Prism.Ioc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace IXVEVO.Omen.Application.Background.App
{
    /// <summary>
    ///     Interaction logic for OmenBackgroundApp.xaml
    /// </summary>
    public sealed partial class OmenBackgroundApp
    {
        /// <summary>
        /// Taken from Mediator.EventAggregator. It carries the visibility, topmost and boost-timer
        /// events that this window both publishes and handles.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Maps a plugin name (the namespace prefix of its Entry type) to its DLL path. PreLoadDlls
        /// removes an entry once that plugin has loaded, so the LoadDlls loop does not load it a
        /// second time.
        /// </summary>
        private readonly Dictionary<string, string> _assemblyPathTable;

        /// <summary>
        /// Plugins that loaded and returned true from Initial(), keyed by the same name as the path
        /// table. ExecuteFunction walks it for every event, and OnClosed disposes and clears it.
        /// </summary>
        private readonly Dictionary<string, IBackgroundProject> _assemblyTable = new Dictionary<string, IBackgroundProject>();
        /// <summary>
        /// WMI listener whose callback is ReceiveEvent, which turns each event string into a
        /// WMI_EVENT for the plugins.
        /// </summary>
        private readonly HPWmiEventListener _listener;
        private readonly NetworkingReport _networkingReport;
        /// <summary>
        /// Receives MqttBgRevMsg requests from the foreground on the "FeatureToggleBg" pipe and
        /// hands each one to ReceiveMsg.
        /// </summary>
        private readonly SecurePipeServerV2 _featureTogglePipeServer;
        /// <summary>
        /// Reply pipe to the foreground. ResetClientPipe replaces it and SendToForeground uses it.
        /// </summary>
        private SecurePipeClient _featureTogglePipeClient;
        /// <summary>
        /// Held by SendToForeground across the server check and the send, so only one reply is
        /// written to the client pipe at a time.
        /// </summary>
        private readonly SemaphoreSlim _featureTogglePipeClientLock = new SemaphoreSlim(1);
        /// <summary>
        /// Guards the check-and-set of the three _alreadySending flags, so two callers cannot both
        /// see false and start duplicate sends.
        /// </summary>
        private readonly object _alreadySendingLock = new object();
        private readonly BackgroundConfigSource _configSource;
        private readonly BackgroundPolicyAccess _policyAccess;
        /// <summary>
        /// One flag per request kind. Each is set while a fetch-and-send of that kind runs, and a
        /// repeat request arriving meanwhile is dropped, not queued.
        /// </summary>
        private bool _alreadySendingConfig;
        private bool _alreadySendingCountryCode;
        private bool _alreadySendingEmbargo;
        private readonly OmenUserActivity _omenUserActivity = new OmenUserActivity();
        /// <summary>
        /// Most recent LaunchCenter timer. It clears Topmost and publishes
        /// BoostNotificationTimerElapsedEvent after 5 seconds.
        /// </summary>
        private DispatcherTimer _boostNotificationTimer;

        private bool _isAppPreinstalled;

        /// <summary>
        /// Seconds the window stays topmost after it is shown for any source other than
        /// LaunchCenter.
        /// </summary>
        private const int TOPMOST_INTERVAL = 5;

        /// <summary>
        /// Does no setup. InitializeComponent is not called, and the aggregator, pipes, listener
        /// and config sources stay null; only the field initializers run.
        /// </summary>
        public OmenBackgroundApp()
        {
        }

        /// <summary>
        /// Sets up in order: event subscriptions, XAML, config sources and pipes, the plugin load,
        /// the window hooks and the WMI listener, then Show and auto-launch. The early return on
        /// shutdown leaves the later readonly fields null, which is why OnClosed uses null checks.
        /// </summary>
        internal OmenBackgroundApp(IContainerProvider containerProvider)
        {
            _eventAggregator = Mediator.EventAggregator;
            _eventAggregator.GetEvent<ChangeBgVisibilityEvent>().Subscribe(OnBgVisibilityChanged, ThreadOption.UIThread);
            // Publishing false here runs OnBgVisibilityChanged, which sets the window Hidden and
            // out of the taskbar before Show is called below.
            _eventAggregator.GetEvent<ChangeBgVisibilityEvent>().Publish(
                new ChangeBgVisibilityEventArgs(false, BgVisibilityChangedControls.None));

            _eventAggregator.GetEvent<TopMostEvent>().Subscribe(OnTopMostEvent, ThreadOption.UIThread);

            InitializeComponent();
            if (System.Windows.Application.Current.Properties.Contains("ShuttingDown"))
            {
                // If shutting down, just return.
                // Return needs to be before any log/event/pipe activity.
                return;
            }

            _networkingReport = NetworkingReport.Instance;

            _policyAccess = (BackgroundPolicyAccess)containerProvider.Resolve<IPolicyAccess>();
            var store = new OCCCommonStore();
            _configSource = (BackgroundConfigSource)containerProvider.Resolve<IConfigSource>();
            // Creates the reply client before the server starts, so a reply pipe already exists
            // when the first request reaches ReceiveMsg.
            ResetClientPipe();

            // Runs on the thread pool and is not awaited, so the constructor goes on while config,
            // country code and embargo state are fetched.
            Task.Run(() => CacheValues().ConfigureAwait(false));
            _featureTogglePipeServer = new SecurePipeServerV2("IXVEVO.Omen.Background.FeatureToggleBg", ReceiveMsg, true, 3);
            _featureTogglePipeServer.StartServer();

            if (FeatureToggle.Instance.ShouldEnableAwsAnalyticTracker())
            {
                // .Result blocks the constructor until the country code task finishes, and the
                // code is then passed to the activity tracker.
                _omenUserActivity.Subscribe(_policyAccess.GetCountryCodeAsync().Result);
            }

            WindowsLightingHelper.Initialize();
            VSAppCenterLogger.Initialize();

            _assemblyPathTable = FeatureConfig.GetDllPath();
            // LoadDlls is async and not awaited. The constructor continues as soon as LoadDlls
            // reaches its first incomplete await, so plugins may finish loading after the
            // constructor returns.
            LoadDlls();

            OmenHwndSourceHook hook = OmenHwndSourceHook.Instance;
            hook.RegisterTimeChangeEvent(TimeChangeEventHandler);
            hook.RegisterUserSessionChangeEvent(UserChangeEventHandler);
            hook.RegisterUserLogOffEvent(UserLogOffEventHandler);
            hook.RegisterPowerEvent(PowerEventHandler);
            // All four handlers are registered before Init is called on the shared hook instance.
            hook.Init();

            // The mouse hook is installed only when the Diablo accessory is attached at startup.
            if (IXVEVO.Omen.Core.Model.Device.Models.DeviceModel.Instance.IsAccessoryAttached(IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType.Diablo))
                hook.InitMouseHook();

            _listener = new HPWmiEventListener { Callback = ReceiveEvent };
            _listener.StartAsync();
            // The returned task is discarded, and the constructor does not wait for it.
            _ = Utility.ProtectProcess();
            Show();
            // Read after Show. OnOmenBackgroundAppLoaded reads it again when Loaded fires.
            _isAppPreinstalled = new SystemInfoUtil().IsAppPreinstalled();

            HandleAutoLaunch();
        }

        /// <summary>
        /// Starts AutoLauncher only when the app is preinstalled; otherwise it does nothing.
        /// </summary>
        private void HandleAutoLaunch()
        {
            if (_isAppPreinstalled == true)
            {
                AutoLauncher launcher = new AutoLauncher();
                launcher.AutoLaunchIfRequired();
            }
        }

        /// <summary>
        /// Handler for TopMostEvent, which Timer_Tick publishes once TOPMOST_INTERVAL has passed
        /// after a non-LaunchCenter show.
        /// </summary>
        private void OnTopMostEvent()
        {
            this.Topmost = false;
        }

        /// <summary>
        /// Stops the timer and removes itself from Tick, so each timer fires once and can then be
        /// collected. It publishes TopMostEvent even when the sender is not a DispatcherTimer.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (sender is DispatcherTimer timer)
            {
                timer.Stop();
                timer.Tick -= Timer_Tick;
            }

            _eventAggregator.GetEvent<TopMostEvent>().Publish();
        }

        /// <summary>
        /// Sets Cancel after the base handler, so a close request never closes the window. The
        /// activity tracker is unsubscribed on every such request when the AWS tracker toggle is
        /// on.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (FeatureToggle.Instance.ShouldEnableAwsAnalyticTracker())
            {
                _omenUserActivity.Unsubscribe();
            }

            base.OnClosing(e);
            e.Cancel = true;
        }

        /// <summary>
        /// Applies a ChangeBgVisibilityEventArgs: it sets visibility and the taskbar entry, and on
        /// show makes the window topmost for a while. LaunchCenter uses a fixed 5-second boost
        /// timer; every other source uses TOPMOST_INTERVAL.
        /// </summary>
        private void OnBgVisibilityChanged(ChangeBgVisibilityEventArgs changeBgVisibilityEventArgs)
        {
            var shouldBeVisible = changeBgVisibilityEventArgs.IsVisible;
            var from = changeBgVisibilityEventArgs.Control;
            // Invoke blocks until the UI thread has set Visibility, so the ShowInTaskbar line
            // below reads the new value.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                return Visibility = shouldBeVisible ? Visibility.Visible : Visibility.Hidden;
            });

            ShowInTaskbar = Visibility == Visibility.Visible;

            if (shouldBeVisible)
            {
                //if m is coming from Launch Center, timer = 5sec
                if ((from == BgVisibilityChangedControls.LaunchCenter))
                {
                    // For LaunchCenter the timer clears Topmost directly and publishes
                    // BoostNotificationTimerElapsedEvent, not TopMostEvent.
                    this.Topmost = true;
                    // Overriding the default behavior of DispatcherTimer to show it only for 5 seconds
                    _boostNotificationTimer = new DispatcherTimer
                    {
                        Interval = TimeSpan.FromSeconds(5)
                    };
                    // Each LaunchCenter show assigns a new timer to the field, and this handler
                    // stops whatever timer the field holds when it fires.
                    _boostNotificationTimer.Tick  += (sender, e) =>
                    {
                        _boostNotificationTimer.Stop();
                        Topmost = false;
                        _eventAggregator.GetEvent<Application.Background.App.Events.BoostNotificationTimerElapsedEvent>().Publish();
                    };

                    _boostNotificationTimer.Start();
                }
                //otherwise keep Background process in foreground to avoid clipping issue with notificatoins
                else
                {
                    this.Topmost = true;
                    // A new timer is made on each show; its first tick stops it and publishes
                    // TopMostEvent, whose handler clears Topmost after TOPMOST_INTERVAL seconds.
                    var topMostTimer = new DispatcherTimer
                    {
                        Interval = TimeSpan.FromSeconds(TOPMOST_INTERVAL)
                    };
                    topMostTimer.Tick += Timer_Tick;
                    topMostTimer.Start();
                }
            }
        }

        /// <summary>
        /// Starts the config, country code and embargo requests together and completes when all
        /// three finish. The results are not kept here. If any request throws, WhenAll rethrows to
        /// the caller.
        /// </summary>
        private async Task CacheValues()
        {
            Task<JObject> configTask = _configSource.GetConfigAsync();
            Task<string> countryCodeTask = _policyAccess.GetCountryCodeAsync();
            Task<bool> embargoCheckTask = _policyAccess.GetIsEmbargoAsync();

            await Task.WhenAll(configTask, countryCodeTask, embargoCheckTask).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs the handler for one pipe request. The cast and the PipeNameReset check sit outside
        /// the try, so a message that is not an MqttBgRevMsg throws to the pipe server, not to the
        /// catch below.
        /// </summary>
        public void ReceiveMsg(object msg)
        {
            MqttBgRevMsg message = (MqttBgRevMsg)msg;

            // The reply client is rebuilt before the switch, so the three replies sent for
            // PipeNameReset go out on the new pipe.
            if (message.FuncType == "PipeNameReset")
            {
                ResetClientPipe();
            }

            try
            {
                // Each handler only checks its flag and queues work on the thread pool. Exceptions
                // thrown inside that work are logged by the handler, not by this catch.
                switch (message.FuncType)
                {
                    case "PipeNameReset":
                        HandleConfigEventAsync();
                        HandleCountryCodeEventAsync();
                        HandleEmbaroCheckEventAsync();
                        break;
                    case "GetConfigEvent":
                        HandleConfigEventAsync();
                        break;
                    case "GetCountryCodeEvent":
                        HandleCountryCodeEventAsync();
                        break;
                    case "GetEmbargoCheckEvent":
                        HandleEmbaroCheckEventAsync();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                this.LogError($"Error while process message from Pipe. FuncType {message.FuncType} and Ex: {e.Message}");
            }
        }

        /// <summary>
        /// Requests arrive on "FeatureToggleBg" and replies leave on "FeatureToggleFg". This swaps
        /// in a new client object without taking the send lock.
        /// </summary>
        private void ResetClientPipe()
        {
            _featureTogglePipeClient = new SecurePipeClient("IXVEVO.Omen.Background.FeatureToggleFg", true, null);
        }

        /// <summary>
        /// Fetches the config and sends it back as GetConfigEvent. If a second GetConfigEvent
        /// arrives while the first is still running, it returns at the flag check, so the
        /// foreground gets one reply.
        /// </summary>
        private void HandleConfigEventAsync()
        {
            lock (_alreadySendingLock)
            {
                if (_alreadySendingConfig == true)
                {
                    return;
                }

                _alreadySendingConfig = true;
            }

            Task.Run(async () =>
            {
                try
                {
                    JObject response = null;

                    response = await _configSource.GetConfigAsync().ConfigureAwait(false);

                    // A null config is sent as an empty string, not as "null".
                    var configString = response == null ? String.Empty : response.ToString();
                    this.LogInfo("Sending GetConfigEvent");
                    await SendToForeground(new MqttBgRevMsg { FuncType = "GetConfigEvent", SendParameter = configString }).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    this.LogError($"Error while sending GetConfigEvent: {e.Message}");
                }
                finally
                {
                    // The flag is cleared whether the fetch and send succeed or throw.
                    _alreadySendingConfig = false;
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends GetCountryCodeEvent with the parameter "country-state". For example, country "US"
        /// and state "WA" give "US-WA". A null state gives "US-", because string concatenation
        /// treats null as empty.
        /// </summary>
        private void HandleCountryCodeEventAsync()
        {
            lock (_alreadySendingLock)
            {
                if (_alreadySendingCountryCode == true)
                {
                    return;
                }

                _alreadySendingCountryCode = true;
            }

            Task.Run(async () =>
            {
                try
                {
                    // The two codes are awaited one after the other, so the state code request
                    // starts only after the country code returns.
                    var countryCode = await _policyAccess.GetCountryCodeAsync().ConfigureAwait(false);
                    var stateCode = await _policyAccess.GetStateCodeAsync().ConfigureAwait(false);

                    this.LogInfo("Sending GetCountryCodeEvent");
                    await SendToForeground(new MqttBgRevMsg { FuncType = "GetCountryCodeEvent", SendParameter = countryCode + "-" + stateCode }).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    this.LogError($"Error while sending GetCountryCodeEvent: {e.Message}");
                }
                finally
                {
                    // Cleared in finally, so a failed fetch or send does not block later country
                    // code requests.
                    _alreadySendingCountryCode = false;
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends the embargo state as GetEmbargoCheckEvent. string.Format turns the bool into
        /// "True" or "False".
        /// </summary>
        private void HandleEmbaroCheckEventAsync()
        {
            lock (_alreadySendingLock)
            {
                if (_alreadySendingEmbargo == true)
                {
                    return;
                }

                _alreadySendingEmbargo = true;
            }

            Task.Run(async () =>
            {
                try
                {
                    var isEmbargoed = await _policyAccess.GetIsEmbargoAsync().ConfigureAwait(false);

                    this.LogInfo("Sending GetEmbargoCheckEvent");
                    await SendToForeground(new MqttBgRevMsg { FuncType = "GetEmbargoCheckEvent", SendParameter = string.Format("{0}", isEmbargoed) }).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    this.LogError($"Error while sending GetEmbargoCheckEvent: {e.Message}");
                }
                finally
                {
                    // Cleared in finally, so an exception does not leave embargo requests blocked
                    // for good.
                    _alreadySendingEmbargo = false;
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends one message to the foreground while holding the semaphore. If the client is null
        /// or IsServerExist() returns false, the message is dropped without logging. The timeout is
        /// passed straight to SendMsgAsync. Any exception is logged and not rethrown, so the
        /// handlers' finally blocks still run.
        /// </summary>
        private async Task SendToForeground(object msg, int timeout = 200)
        {
            try
            {
                await _featureTogglePipeClientLock.WaitAsync().ConfigureAwait(false);
                try
                {
                    if (_featureTogglePipeClient?.IsServerExist() ?? false)
                    {
                        await _featureTogglePipeClient.SendMsgAsync(msg, timeout).ConfigureAwait(false);
                    }
                }
                finally
                {
                    _featureTogglePipeClientLock.Release();
                }
            }
            catch (Exception e)
            {
                this.LogError($"Exception Sending message back on _featureTogglePipeClient {e.Message}");
            }
        }

        private void OnOmenBackgroundAppLoaded(object sender, RoutedEventArgs e)
        {
            // The constructor also reads this before HandleAutoLaunch, since Loaded runs later.
            _isAppPreinstalled = new SystemInfoUtil().IsAppPreinstalled();
            this.LogInfo($"{nameof(_isAppPreinstalled)} = {_isAppPreinstalled}");

            // Puts the window in the bottom-right corner of the work area. For example, a work
            // area right edge of 1920 and a Width of 400 give Left = 1520; Top is set the same way
            // from Bottom and Height.
            var workingRectangle = SystemParameters.WorkArea;
            this.Left = workingRectangle.Right - this.Width;
            this.Top = workingRectangle.Bottom - this.Height;
            this.ShowInTaskbar = this.Visibility == Visibility.Visible ? true : false;
        }

        /// <summary>
        /// Loads nothing under embargo. Otherwise it preloads the two named plugins first, then
        /// tries every name left in the path table. It skips an entry whose Entry type is not an
        /// IBackgroundProject or whose name is already loaded. A missing type makes GetType return
        /// null, CreateInstance then throws, and the error is logged for that entry only.
        /// </summary>
        private async Task LoadDlls()
        {
            if (await _policyAccess.GetIsEmbargoAsync())
                return;

            Stopwatch timer = Stopwatch.StartNew();
            PreLoadDlls("IXVEVO.Omen.Background.OverclockingAMDBg");
            PreLoadDlls("IXVEVO.Omen.Background.CalvaVel");
            // PreLoadDlls has already removed successful preloads from the path table, so the
            // table is not changed while this loop enumerates it.
            foreach (KeyValuePair<string, string> path in _assemblyPathTable)
            {
                try
                {
                    // The continue jumps past the stopwatch restart, so the next logged time also
                    // includes the skipped entry.
                    if (!(Activator.CreateInstance(Assembly.LoadFrom(path.Value)
                            .GetType(path.Key + ".Entry")) is IBackgroundProject backgroundProject)
                        || _assemblyTable.ContainsKey(path.Key))
                        continue;

                    // A plugin whose Initial() returns false is left out of the table and never
                    // receives events.
                    if (backgroundProject.Initial())
                        _assemblyTable.Add(path.Key, backgroundProject);
                }
                catch (Exception ex)
                {
                    this.LogError($"HPOMENBG LoadDlls [{ex.Message}]");
                }

                // Runs after a caught exception too, so the "Loaded and Initialized" line is
                // logged for failed entries as well.
                timer.Stop();
                this.LogInfo($"Loaded and Initialized {path.Value} in {timer.Elapsed.ToString()}");
                timer.Restart();
            }
        }

        /// <summary>
        /// Loads one named plugin ahead of the others. Only when its Entry instance is created and
        /// Initial() returns true is it moved from the path table to the plugin table. On failure
        /// it stays in the path table, so the LoadDlls loop tries it again.
        /// </summary>
        private void PreLoadDlls(string preLoadAssemblyName)
        {
            bool isSuccess = false;
            if (_assemblyPathTable.ContainsKey(preLoadAssemblyName))
            {
                try
                {
                    if (Activator.CreateInstance(Assembly.LoadFrom(_assemblyPathTable[preLoadAssemblyName])
                        .GetType(preLoadAssemblyName + ".Entry")) is IBackgroundProject backgroundProject
                        && backgroundProject.Initial())
                    {
                        _assemblyTable.Add(preLoadAssemblyName, backgroundProject);
                        _assemblyPathTable.Remove(preLoadAssemblyName);
                        isSuccess = true;
                    }
                }
                catch (Exception ex)
                {
                    this.LogException(ex, ex.Message);
                }
            }

            // Logs the name and the result even when the name was not in the path table (false).
            this.LogInfo($"[{preLoadAssemblyName}] [{isSuccess}]");
        }

        /// <summary>
        /// Returns true on every path, including when an exception is caught. It only runs the
        /// installer on an HP device that has Fusion and does not already have the driver
        /// installed.
        /// </summary>
        private bool InstallDriver()
        {
            try
            {
                if (IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities.CommonUtility.IsDriverInstalled())
                {
                    return true;
                }

                if (IXVEVO.Omen.Core.Model.Device.Models.DeviceModel.IsHP)
                {
                    if (IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc.Utilities.IsFusionInstalled())
                    {
                        var appInstallUtilities = IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper.OmenInstallMonitorAppInstallUtilities.Create();
                        // The helper files are copied to a temp Win32 location only when the
                        // helper is not already in Program Files.
                        if (!appInstallUtilities.IsHelperInProgramFiles())
                            appInstallUtilities.CopyFilesFromUWPToTempWin32();

                        OMENEventSource.Log.Info("InstallDriver() try to install driver (IXVEVO)");

                        // For example, a path of "C:\\P\\OmenCommandCenterBackground\\bin" is cut
                        // to "C:\\P", and the installer path becomes
                        // "C:\\P\\OmenCommandCenterApp\\HPReadHWData\\InstallHPReadHWData.exe".
                        var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        // The host runs from the package's OmenCommandCenterBackground folder; when
                        // that name is not in the path, index is -1, the prefix becomes empty and the
                        // installer path starts at "\OmenCommandCenterApp".
                        var index = path.LastIndexOf("\\OmenCommandCenterBackground");
                        path = path.Substring(0, index >= 0 ? index : 0);
                        string wholePath = path + "\\OmenCommandCenterApp\\HPReadHWData\\InstallHPReadHWData.exe";
                        OMENEventSource.Log.Info("InstallHPReadHWData=" + wholePath);
                        // .Result blocks this method until the launcher returns a result, which is
                        // then logged with its status, PID and exit code.
                        var res = Task.Run(async () => await LauncherHelper.CreateProcess(wholePath, true, false)).Result;
                        OMENEventSource.Log.Info($"InstallDriver() RpcClientResult = {res.RpcClientResult.Status}, LaunchedPid = {res.Result.LaunchedPid} , ProcessExitEode = {res.Result.ProcessExitEode}");
                    }
                    else
                    {
                        OMENEventSource.Log.Info("InstallDriver() without Fusion");
                    }
                }
                else
                {
                    OMENEventSource.Log.Info("InstallDriver() try to install driver (non-IXVEVO)");
                }
            }
            catch (Exception e)
            {
                //Do not throw any exception to app!
                OMENEventSource.Log.Info("InstallDriver() Exception =" + e.Message);
            }
            return true;
        }

        /// <summary>
        /// After a system time change, re-runs CacheValues on the thread pool without waiting for
        /// it.
        /// </summary>
        private void TimeChangeEventHandler(TimeChangeEventObject obj)
        {
            Task.Run(async () =>
            {
                this.LogInfo("TimeChangeEventHandler called");
                await CacheValues().ConfigureAwait(false);
            });
        }

        /// <summary>
        /// Sends one event to every loaded plugin. arg[0] must be an EventEnum; POWER also needs
        /// arg[1], and WMI_EVENT needs arg[1] and arg[2]. Each plugin call has its own try, so one
        /// plugin that throws is logged and the rest are still called.
        /// </summary>
        private void ExecuteFunction(params object[] arg)
        {
            foreach (string key in _assemblyTable.Keys)
            {
                try
                {
                    if (_assemblyTable.TryGetValue(key, out IBackgroundProject gb))
                    {
                        switch ((EventEnum)arg[0])
                        {
                            case EventEnum.USER_LOCK:
                                gb.UserLock();
                                break;
                            case EventEnum.USER_UNLOCK:
                                gb.UserUnlock();
                                break;
                            case EventEnum.USER_LOGON:
                                gb.UserLogon();
                                break;
                            case EventEnum.USER_LOGOUT:
                                gb.UserLogout();
                                break;
                            case EventEnum.REMOTE_LOGON:
                                gb.RemoteLogon();
                                break;
                            case EventEnum.REMOTE_LOGOUT:
                                gb.RemoteLogout();
                                break;
                            case EventEnum.POWER:
                                gb.PowerEvent(arg[1]);
                                break;
                            case EventEnum.WMI_EVENT:
                                gb.WmiEvent(arg[1], arg[2]);
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.LogError($"HPOMENBG ExecuteFunction [{ex.Message}]");
                }
            }
        }
        
        private void UserChangeEventHandler(UserSessionChangeEventObject obj)
        {
            // The flags enum is cast to int and then to uint to match the cases.
            switch ((uint)(int)obj.Payload.Flags)
            {
                // Mapping: 7 is lock, 8 is unlock, 5 and 1 are logon, 2 is logout, 3 is remote
                // logon, and 4 and 6 are remote logout. Any other value is ignored.
                case (uint)0x0007:
                    ExecuteFunction(EventEnum.USER_LOCK);
                    break;
                case (uint)0x0008:
                    ExecuteFunction(EventEnum.USER_UNLOCK);
                    break;
                case (uint)0x0005:
                    ExecuteFunction(EventEnum.USER_LOGON);
                    break;
                case (uint)0x0001:
                    ExecuteFunction(EventEnum.USER_LOGON);
                    break;
                case (uint)0x0002:
                    ExecuteFunction(EventEnum.USER_LOGOUT);
                    break;
                case (uint)0x0003:
                    ExecuteFunction(EventEnum.REMOTE_LOGON);
                    break;
                case (uint)0x0006:
                case (uint)0x0004:
                    ExecuteFunction(EventEnum.REMOTE_LOGOUT);
                    break;
                default:
                    break;
            }
        }

        private void UserLogOffEventHandler(UserLogOffEventObject obj)
        {
            // Only three exact values count as a logout: 1, bit 30 alone, and bit 31 alone. A
            // value with both high bits set, 0xC0000000, matches no case and is ignored.
            switch ((uint)(int)obj.Payload.Flags)
            {
                case 1:
                    ExecuteFunction(EventEnum.USER_LOGOUT);
                    break;
                case 0b01000000000000000000000000000000:
                    ExecuteFunction(EventEnum.USER_LOGOUT);
                    break;
                case 0b10000000000000000000000000000000:
                    ExecuteFunction(EventEnum.USER_LOGOUT);
                    break;
                default:
                    break;
            }
        }

        private void PowerEventHandler(PowerEventObject obj)
        {
            // The whole PowerEventObject is passed as arg[1], so each plugin's PowerEvent receives
            // it unchanged.
            ExecuteFunction(EventEnum.POWER, obj);
        }

        /// <summary>
        /// Disposes every plugin, then tears down the hook, the listener, the pipe server and the
        /// two sources, and resets StoreUpdateHelper.GetStarted. The empty catch swallows any
        /// failure, and the steps after the one that threw are not run.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            try
            {
                if (_assemblyTable != null)
                {
                    // reference sharing if dispose() is not -= event handler
                    foreach (IBackgroundProject gb in _assemblyTable.Values)
                    {
                        gb.Dispose();
                    }
                    _assemblyTable.Clear();
                }
                _assemblyPathTable?.Clear();
                OmenHwndSourceHook.Instance?.DeInit();
                _listener?.Stop();
                _featureTogglePipeServer?.Dispose();
                _configSource?.Dispose();
                _policyAccess?.Dispose();
                StoreUpdateHelper.GetStarted = false;
            }
            catch { }
        }

        /// <summary>
        /// Expects JSON with integer "EventId" and "EventData", and passes them to the plugins as
        /// arg[1] and arg[2]. For example, {"EventId":29,"EventData":8} becomes WMI_EVENT with 29
        /// and 8. Parse or conversion errors are not caught here.
        /// </summary>
        private void ReceiveEvent(string receivedEventString)
        {
            if (string.IsNullOrEmpty(receivedEventString))
                return;
            JObject receivedEvent = JObject.Parse(receivedEventString);
            this.LogInfo($"OMEN Key ID: {receivedEvent["EventId"].ToObject<int>()}, Data: {receivedEvent["EventData"].ToObject<int>()}");
            ExecuteFunction(EventEnum.WMI_EVENT, receivedEvent["EventId"].ToObject<int>(), receivedEvent["EventData"].ToObject<int>());
        }
    }
}
