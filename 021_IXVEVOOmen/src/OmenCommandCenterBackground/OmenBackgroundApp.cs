/*
 * Runs a hidden background WPF window that loads plug-in assemblies, passes system events on to
 * them, and answers feature-toggle requests from a foreground process over named pipes. The
 * constructor sets things up in order: event subscriptions, the config source and feature toggle,
 * the outgoing pipe client, a pipe server whose ReceiveMsg dispatches requests, plug-in loading
 * through LoadDlls, window-message hooks, and a WMI listener thread. Session, log-off, power and
 * WMI events all go to ExecuteFunction, which calls the matching method on each plug-in in
 * _assemblyTable. Config, country code and embargo replies are fetched in the background and sent
 * back through SendToForeground, which lets only one send use the shared pipe client at a time.
 * OnClosed disposes the plug-ins and tears down the hooks, listener and pipe server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using BackgroundPolicy;
using Ixvevo.Bridge.Client;
using IXVEVO.Omen.BackgroundBasic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.WMI;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Mqtt.Background.DirectCallingEvents;
using IXVEVO.Omen.Core.Mqtt.Background.Enums;
using IXVEVO.Omen.Core.Mqtt.Background.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json.Linq;
using Prism.DryIoc;
using Prism.Events;
using Prism.Ioc;

namespace IXVEVO.Omen.OmenCommandCenterBackground
{
    /// <summary>
    /// OmenBackgroundApp init variables, including HwndSource, dll path list, dll instance list, thread is used for IXVEVO WMI listener, and
    /// security pipe client/server
    /// And Load all dll through LoadDlls()
    /// If the background app is shutting down, nothing to do.
    /// If NOT, initialize the feature toggle, start monitoring all event callbacks and show the window.
    /// </summary>
    /// <seealso cref="System.Windows.Window" />
    /// <seealso cref="System.Windows.Markup.IComponentConnector" />
    public sealed partial class OmenBackgroundApp : Window
    {
        /// <summary>
        /// The event aggregator
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Maps each namespace key to its plug-in entry object. Only plug-ins whose Initial()
        /// returned true are added, so every event dispatch and the disposal in OnClosed cover just
        /// those.
        /// </summary>
        private readonly Dictionary<string, IBackgroundProject> _assemblyTable = new Dictionary<string, IBackgroundProject>();
        /// <summary>
        /// Namespace key to assembly path, from FeatureConfig.GetDllPath. LoadDlls appends ".Entry"
        /// to the key to find the type to create. It stays null when the constructor returns early
        /// during shutdown.
        /// </summary>
        private readonly Dictionary<string, string> _assemblyPathTable;
        private readonly HPWmiEventListener _listener;
        private readonly Thread _workerThread;
        private readonly NetworkingReport _networkingReport;
        private readonly SecurePipeServer _featureTogglePipeServer;
        private SecurePipeClient _featureTogglePipeClient;
        /// <summary>
        /// One flag per request type, so a second request of the same type is dropped while a send
        /// is in flight. Each flag is set under _alreadySendingLock and cleared in the sending
        /// task's finally block.
        /// </summary>
        private bool _alreadySendingConfig = false;
        private bool _alreadySendingCountryCode = false;
        private bool _alreadySendingEmbargo = false;
        private readonly object _alreadySendingLock = new object();
        private readonly BackgroundConfigSource _configSource;
        private readonly BackgroundPolicyAccess _policyAccess;
        /// <summary>
        /// Seconds that Topmost stays on after the window is shown by any caller other than the
        /// taskbar view.
        /// </summary>
        private const int TOPMOST_INTERVAL = 10;
        /// <summary>
        /// Count of 1, so only one SendToForeground at a time reads and uses
        /// _featureTogglePipeClient, which ResetClientPipe can replace.
        /// </summary>
        private readonly SemaphoreSlim _featureTogglePipeClientLock = new SemaphoreSlim(1);
        /// <summary>
        /// Set in the constructor and again when the window loads. HandleAutoLaunch reads it.
        /// </summary>
        private bool _isAppPreinstalled = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="OmenBackgroundApp"/> class.
        /// </summary>
        public OmenBackgroundApp()
        {
        }

        /// <inheritdoc />
        /// <summary>
        /// Initializes a new instance of the <see cref="OmenBackgroundApp" /> class.
        /// </summary>
        internal OmenBackgroundApp(IContainerProvider containerProvider)
        {
            // The subscriptions come before the shutdown check, so even a window that skips the
            // rest of setup still reacts to visibility and topmost events. The publish asks
            // OnBgVisibilityChanged to hide the window from the start.
            _eventAggregator = Mediator.EventAggregator;
            _eventAggregator.GetEvent<ChangeBgVisibilityEvent>().Subscribe(OnBgVisibilityChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<ChangeBgVisibilityEvent>().Publish(new ChangeBgVisibilityEventArgs(false, BgVisibilityChangedControls.All));
            _eventAggregator.GetEvent<TopMostEvent>().Subscribe(OnTopMostEvent, ThreadOption.UIThread);

            InitializeComponent();
            // During shutdown the constructor stops here, and most readonly fields stay null. This
            // is why OnClosed uses null-conditional calls.
            if (Application.Current.Properties.Contains("ShuttingDown"))
            {
                return;
            }

            _networkingReport = NetworkingReport.Instance;
           
            // Cast to the concrete type because the field must be disposed in OnClosed. The cast
            // throws if the container resolves a different IPolicyAccess implementation.
            _policyAccess = (BackgroundPolicyAccess)containerProvider.Resolve<IPolicyAccess>();

            var systemInfoUtil = containerProvider.Resolve<ISystemInfoUtil>();
            var store = new OCCCommonStore();
            _configSource = new BackgroundConfigSource(store);
            // The feature toggle is created before the pipes are set up and before any plug-in is
            // loaded.
            InitializeFeatureToggle(_configSource, _policyAccess, systemInfoUtil);
            // The client is created before the server starts, so a request that arrives right away
            // can still be answered.
            ResetClientPipe();
            // Started without waiting for it. The fetched values are discarded, so the call
            // matters only for what it does inside the config and policy sources.
            _ = Task.Run(() => CacheValues().ConfigureAwait(false));

            // Requests arrive on the pipe named with the "Bg" suffix and go to ReceiveMsg. Replies
            // go out through the client on the "Fg" pipe.
            _featureTogglePipeServer = new SecurePipeServer("IXVEVO.Omen.Background.FeatureToggleBg", ReceiveMsg);
            _featureTogglePipeServer.StartServer();          

            VSAppCenterLogger.Initialize();            
            _assemblyPathTable = FeatureConfig.GetDllPath();

            // Must run after _assemblyPathTable is filled and before the hooks and listener start,
            // so that incoming events find the plug-in table already populated.
            LoadDlls();
            var hwndSourceHook = OmenHwndSourceHook.Instance;
            hwndSourceHook.RegisterTimeChangeEvent(TimeChangeEventHandler);
            hwndSourceHook.RegisterUserSessionChangeEvent(UserChangeEventHandler);
            hwndSourceHook.RegisterUserLogOffEvent(UserLogOffEventHandler);
            hwndSourceHook.RegisterPowerEvent(PowerEventHandler);
            // Init is called only after all four handlers are registered.
            hwndSourceHook.Init();
            hwndSourceHook.InitMouseHook();

            _listener = new HPWmiEventListener
            {
                Callback = ReceiveEvent
            };

            // The listener's StartAsync loop runs on its own thread. The thread is kept in
            // _workerThread so that OnClosed can end it.
            _workerThread = new Thread(_listener.StartAsync);
            _workerThread.Start();

            Utility.ProtectProcess();
            Show();
            // Decides whether HandleAutoLaunch does anything.
            _isAppPreinstalled = new SystemInfoUtil().IsAppPreinstalled();
            HandleAutoLaunch();
        }

        private void InitializeFeatureToggle(IConfigSource configSource, IPolicyAccess policyAccess, ISystemInfoUtil systemInfoUtil)
        {
            // Copies the device-model flags into systemInfoUtil before the feature toggle is built
            // from it.
            bool IsOmen = DeviceModel.IsOmen;
            systemInfoUtil.IsOmen = IsOmen;
            systemInfoUtil.IsPavilion = DeviceModel.IsPavilionGaming;
            systemInfoUtil.IsHp = DeviceModel.IsHP;
            systemInfoUtil.DeviceType = DeviceModel.DeviceType.ToString();
            FeatureToggle.CreateBackgroundFeatureToggle(configSource, policyAccess, systemInfoUtil);
        }

        /// <summary>
        /// Method to handle the background app start with system.
        /// </summary>
        private void HandleAutoLaunch()
        {
            // Auto launch is attempted only for a preinstalled app. Otherwise the method does
            // nothing.
            if (_isAppPreinstalled)
            {
                AutoLauncher autoLauncher = new AutoLauncher();
                autoLauncher.AutoLaunchIfRequired();
            }
        }

        private void OnTopMostEvent()
        {
            // Runs when TopMostEvent fires, for example from Timer_Tick after TOPMOST_INTERVAL. It
            // clears the Topmost that OnBgVisibilityChanged set.
            Topmost = false;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Makes the timer one-shot: it is stopped and unhooked, so it fires a single time per
            // show.
            if (sender is DispatcherTimer timer)
            {
                timer.Stop();
                timer.Tick -= Timer_Tick;
            }

            _eventAggregator.GetEvent<TopMostEvent>().Publish();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Every close request is cancelled, so closing the window never takes it down.
            base.OnClosing(e);
            // Cancel the event to prevent the Window from closing
            e.Cancel = true;
        }


        private void OnBgVisibilityChanged(ChangeBgVisibilityEventArgs changeBgVisibilityEventArgs)
        {
            bool shouldBeVisible = changeBgVisibilityEventArgs.IsVisible;
            BgVisibilityChangedControls callingWindow = changeBgVisibilityEventArgs.Control;

            // Visibility is set through the dispatcher. ShowInTaskbar then follows it, which keeps
            // the hidden window out of the taskbar and task view.
            Application.Current.Dispatcher.Invoke(() => Visibility = shouldBeVisible ? Visibility.Visible : Visibility.Hidden);
            ShowInTaskbar = Visibility == Visibility.Visible;

            if (shouldBeVisible)
            {
                // A TaskbarView caller leaves Topmost on until some later TopMostEvent. Any other
                // caller also starts a timer. With TOPMOST_INTERVAL = 10, Timer_Tick fires after
                // 10 seconds, publishes TopMostEvent, and OnTopMostEvent sets Topmost back to
                // false.
                switch (callingWindow)
                {
                    case BgVisibilityChangedControls.TaskbarView:
                        Topmost = true;
                        break;
                    default:
                        Topmost = true;
                        DispatcherTimer timer = new DispatcherTimer()
                        {
                            Interval = TimeSpan.FromSeconds(TOPMOST_INTERVAL)
                        };
                        timer.Tick += Timer_Tick;
                        timer.Start();
                        break;
                }
            }
        }

        /// <summary>
        /// Cache config, CountryCode, Emabrgo
        /// </summary>
        private async Task CacheValues()
        {
            // The three fetches start together and run at the same time. If any of them fails, the
            // WhenAll task faults and the caller's await sees that exception.
            Task<JObject> configTask = _configSource.GetConfigAsync();
            Task<string> countryCodeTask = _policyAccess.GetCountryCodeAsync();
            Task<bool> embargoTask = _policyAccess.GetIsEmbargoAsync();
            await Task.WhenAll(new Task[] { configTask, countryCodeTask, embargoTask }).ConfigureAwait(false);
        }

        public void ReceiveMsg(object msg)
        {
            MqttBgRevMsg mqttBgRevMsg = (MqttBgRevMsg)msg;
            
            // The client pipe is replaced before the switch, so the three replies that follow a
            // PipeNameReset go out through the new client.
            if (mqttBgRevMsg.FuncType == "PipeNameReset")
            {
                ResetClientPipe();
            }

            try
            {
                // A FuncType not listed here is ignored. The handlers only start background tasks,
                // so this catch sees only errors raised while starting them, not errors from
                // fetching or sending.
                switch (mqttBgRevMsg.FuncType)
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
                }
            }
            catch (Exception ex)
            {
                this.LogError("Error while process message from Pipe. FuncType " + mqttBgRevMsg.FuncType + " and Ex: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds a new client for the "Fg" pipe. SendToForeground reads this field while holding
        /// _featureTogglePipeClientLock.
        /// </summary>
        private void ResetClientPipe()
        {
            _featureTogglePipeClient = new SecurePipeClient("IXVEVO.Omen.Background.FeatureToggleFg");
        }

        private void HandleConfigEventAsync()
        {
            // The check-and-set happens under the lock, so at most one config send runs at a time.
            // A request that arrives during a send is dropped, not queued.
            lock(_alreadySendingLock)
            {
                if (_alreadySendingConfig)
                {
                    return;
                }

                _alreadySendingConfig = true;
            }

            _ = Task.Run(async () =>
            {
                try
                {
                    JObject configJObject = await _configSource.GetConfigAsync().ConfigureAwait(false);
                    // A null config is sent as an empty string.
                    string config = configJObject == null ? string.Empty : configJObject.ToString();
                    this.LogInfo("Sending GetConfigEvent");
                    await SendToForeground(new MqttBgRevMsg { FuncType = "GetConfigEvent", SendParameter = config }, 200).ConfigureAwait(false);
                }
                finally
                {
                    // Cleared in finally, so a failed fetch or send does not block later config
                    // requests.
                    _alreadySendingConfig = false;
                }
            }).ConfigureAwait(false);
        }

        private void HandleCountryCodeEventAsync()
        {
            lock(_alreadySendingLock)
            {
                if (_alreadySendingCountryCode)
                {
                    return;
                }

                // Same guard pattern as the config send. The country code string is forwarded
                // unchanged.
                _alreadySendingCountryCode = true;
            }

            _ = Task.Run(async () =>
            {
                try
                {
                    string countryCode = await _policyAccess.GetCountryCodeAsync().ConfigureAwait(false);
                    this.LogInfo("Sending GetCountryCodeEvent");
                    await SendToForeground(new MqttBgRevMsg { FuncType = "GetCountryCodeEvent", SendParameter = countryCode}, 200).ConfigureAwait(false);
                }
                finally
                {
                    _alreadySendingCountryCode = false;
                }
            }).ConfigureAwait(false);
        }

        private void HandleEmbaroCheckEventAsync()
        {
            lock (_alreadySendingLock)
            {
                if (_alreadySendingEmbargo)
                {
                    return;
                }
                // Same guard pattern, using the embargo flag.
                _alreadySendingEmbargo = true;            
            }

            _ = Task.Run(async () =>
            {
                try
                {
                    bool isEmbargo = await _policyAccess.GetIsEmbargoAsync().ConfigureAwait(false);
                    this.LogInfo("Sending GetEmbargoCheckEvent");
                    // The interpolated bool is sent as the text "True" or "False".
                    await SendToForeground(new MqttBgRevMsg { FuncType = "GetEmbargoCheckEvent", SendParameter = $"{isEmbargo}"} , 200).ConfigureAwait(false);
                }
                finally
                {
                    _alreadySendingEmbargo = false;
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Waits for the semaphore and sends only if a client exists and its server is reachable.
        /// Otherwise the message is dropped without notice. Exceptions are logged and not rethrown,
        /// so callers never see a failed send.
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
                    // Released in finally, so a send that throws does not block later senders.
                    _featureTogglePipeClientLock.Release();
                }
            }
            catch (Exception ex)
            {
                this.LogError("Exception Sending message back on _featureTogglePipeClient " + ex.Message);
            }
        }

        private void OnOmenBackgroundAppLoaded(object sender, RoutedEventArgs e)
        {
            // Re-checks the preinstalled state when the window loads and logs the result.
            _isAppPreinstalled = new SystemInfoUtil().IsAppPreinstalled();
            this.LogInfo($"{"_isAppPreinstalled"} = {_isAppPreinstalled}");
            var area = SystemParameters.WorkArea;
            // Puts the window in the bottom-right corner of the work area. For example, a
            // work-area right edge of 1920 and a width of 300 give Left = 1620.
            Left = area.Right - Width;
            Top = area.Bottom - Height;

            // Prevent OmenBackground from showing in TaskView.
            ShowInTaskbar = Visibility == Visibility.Visible;
        }

        private void LoadDlls()
        {
            var sw = Stopwatch.StartNew();
            // For each entry, the assembly is loaded from the path and the type key + ".Entry" is
            // created. A missing type makes CreateInstance throw, and the error is caught and
            // logged. An object that is not IBackgroundProject is skipped, and an entry whose
            // Initial() returns false is not added.
            foreach (KeyValuePair<string, string> kvp in _assemblyPathTable)
            {
                try
                {
                    var assembly = Assembly.LoadFrom(kvp.Value);
                    var tYPE = assembly.GetType(kvp.Key + ".Entry");
                    var o = Activator.CreateInstance(tYPE) as IBackgroundProject;
                    if (o == null)
                    {
                        continue;
                    }

                    var b = o.Initial();
                    if (b)
                    {
                        // Keys come from a dictionary, so Add cannot meet a duplicate here.
                        _assemblyTable.Add(kvp.Key, o);
                    }
                }
                catch (Exception ex)
                {
                    this.LogError("HPOMENBG " + "LoadDlls" + " [" + ex.Message + "]");
                }

                // When an entry is skipped by continue, these lines do not run, so the next logged
                // time also includes the skipped entry.
                sw.Stop();
                this.LogInfo($"Loaded and Initialized {kvp.Value} in {sw.Elapsed.ToString()}");
                sw.Restart();
            }
        }

        /// <summary>
        /// Refreshes the cached values when the system time changes.
        /// </summary>
        private void TimeChangeEventHandler(TimeChangeEventObject obj) => 
            _ = Task.Run(async () =>
            {
                // A system time change re-runs CacheValues in the background.
                this.LogInfo("TimeChangeEventHandler called");
                await CacheValues().ConfigureAwait(false);
            });

        private void ExecuteFunction(params object[] arg)
        {
            // arg[0] is always the EventEnum. PowerEvent also reads arg[1], and WmiEvent reads
            // arg[1] and arg[2]. Each plug-in call has its own try, so one plug-in throwing does
            // not stop the others from being called.
            var eType = (EventEnum)arg[0];
            var strings = _assemblyTable.Values;
            foreach (var s in strings)
            {
                try
                {
                    switch (eType)
                    {
                        case EventEnum.SessionLock:
                            s.UserLock();
                            break;
                        case EventEnum.SessionUnlock:
                            s.UserUnlock();
                            break;
                        case EventEnum.Login:
                            s.UserLogon();
                            break;
                        case EventEnum.Logout:
                            s.UserLogout();
                            break;
                        case EventEnum.RemoteLogOn:
                            s.RemoteLogon();
                            break;
                        case EventEnum.RemoteLogOff:
                            s.RemoteLogout();
                            break;
                        case EventEnum.PowerEvent:
                            s.PowerEvent(arg[1]);
                            break;
                        case EventEnum.WmiEvent:
                            s.WmiEvent(arg[1], arg[2]);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    this.LogError($"{s} - {"HPOMENBG"} {"ExecuteFunction"} [{ex.Message}]");
                }
            }
        }

        private void UserChangeEventHandler(UserSessionChangeEventObject obj)
        {
            var payload = obj.Payload;
            // Maps session-change codes to plug-in events. Console connect counts as a login and
            // console disconnect as a logout. Any other code is ignored.
            switch ((uint)payload.Flags)
            {
                case 0x7:   //WTS_SESSION_LOCK          0x7
                    ExecuteFunction(EventEnum.SessionLock);
                    break;

                case 0x8:   //WTS_SESSION_UNLOCK        0x8
                    ExecuteFunction(EventEnum.SessionUnlock);
                    break;

                case 0x5:   //WTS_SESSION_LOGON         0x5
                    ExecuteFunction(EventEnum.Login);
                    break;

                case 0x1:   //WTS_CONSOLE_CONNECT       0x1
                    ExecuteFunction(EventEnum.Login);
                    break;

                case 0x2:   //WTS_CONSOLE_DISCONNECT    0x2
                    ExecuteFunction(EventEnum.Logout);
                    break;

                case 0x3:   //WTS_REMOTE_CONNECT        0x3
                    ExecuteFunction(EventEnum.RemoteLogOn);
                    break;

                case 0x4:   //WTS_REMOTE_DISCONNECT     0x4
                    ExecuteFunction(EventEnum.RemoteLogOff);
                    break;
            }
        }

        private void UserLogOffEventHandler(UserLogOffEventObject obj)
        {
            var payload = obj.Payload;
            // All three end-session flag values map to Logout. Any other value, including a
            // combination of these flags, matches no case and is ignored.
            switch ((uint)payload.Flags)
            {
                // Restart: ENDSESSION_LOGOFF & ENDSESSION_CLOSEAPP, Signout: ENDSESSION_LOGOFF
                case 0x00000001:
                    ExecuteFunction(EventEnum.Logout);
                    break;

                // Shut down: ENDSESSION_LOGOFF
                case 0x40000000:
                    ExecuteFunction(EventEnum.Logout);
                    break;

                // Shut down: Close all apps
                case 0x80000000:
                    ExecuteFunction(EventEnum.Logout);
                    break;
            }
        }
        /// <summary>
        /// The whole PowerEventObject is passed to each plug-in as arg[1].
        /// </summary>
        private void PowerEventHandler(PowerEventObject obj) => ExecuteFunction(EventEnum.PowerEvent, obj);

        protected override void OnClosed(EventArgs e)
        {
            // Plug-ins are disposed first, then the hooks, listener thread, pipe server and
            // sources. Any exception is swallowed, and the remaining steps after it are skipped.
            try
            {
                if (_assemblyTable != null)
                {
                    foreach (var assembly in _assemblyTable.Values)
                    {
                        assembly.Dispose();
                    }

                    _assemblyTable.Clear();
                }

                _assemblyPathTable?.Clear();
                OmenHwndSourceHook.Instance?.DeInit();
                _workerThread?.Abort();
                _listener?.Stop();
                _featureTogglePipeServer?.Dispose();
                _configSource?.Dispose();
                _policyAccess?.Dispose();
                // Resets the shared StoreUpdateHelper.GetStarted flag as the last teardown step.
                StoreUpdateHelper.GetStarted = false;
            }
            catch
            {
            }
        }
        [ExcludeFromCodeCoverage]
        private void ReceiveEvent(string receivedEventString)
        {
            // Expects JSON with integer EventId and EventData fields, which are passed to each
            // plug-in through WmiEvent. Malformed JSON makes JObject.Parse throw, and this method
            // does not catch it.
            if (string.IsNullOrEmpty(receivedEventString))
            {
                return;
            }

            var receivedEvent = JObject.Parse(receivedEventString);
            this.LogInfo($"OMEN Key ID: {receivedEvent["EventId"].ToObject<int>()}, Data: {receivedEvent["EventData"].ToObject<int>()}");
            ExecuteFunction(EventEnum.WmiEvent, receivedEvent["EventId"].ToObject<int>(), receivedEvent["EventData"].ToObject<int>());
        }

    }
}
