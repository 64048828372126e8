/*
 * Bootstraps the background WPF process on Prism with DryIoc: the constructor starts file logging,
 * creates the analytics service and builds a container with core singletons. Prism then takes that
 * container through CreateContainerExtension. OnStartup registers notifications and crash
 * handlers, then enforces a single instance through a named mutex. The first instance starts
 * driver, data-store and tray work on background tasks, sets up privacy, and calls base.OnStartup;
 * that call runs RegisterTypes (feature toggle, launch analytics) and CreateShell. OnExit stops
 * MQTT, the cloud helper, tracing and the audience timer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using DesktopNotifications;
using DryIoc;
using IXVEVO.Omen.Application.Background.App.Internal;
using IXVEVO.Omen.Application.Background.App.Notification;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Components;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Analytics;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Common.PipeUtility.Customization;
using IXVEVO.Omen.Core.Common.Updater;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Mqtt.Background;
using IXVEVO.Omen.Core.UI.Common.NetworkImage;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module;
using IXVEVO.Omen.Features.Services.SystemTray.Background;
using Ixvevo.Bridge.Client.SDKs.LauncherSDK.Structs;
using IXVEVO.Shared.Threading;
using IXVEVO.UnifiedLogin.Utilities.Logger;
using Newtonsoft.Json;
using Prism.DryIoc;
using Prism.DryIoc.Ioc;
using Prism.Events;
using Prism.Ioc;
using Windows.Storage;

namespace IXVEVO.Omen.Application.Background.App
{
    /// <summary>
    /// Application class for Omen Background
    /// </summary>
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Created in OnStartup with initial ownership and kept in a static field, so the name
        /// stays claimed for as long as this process runs.
        /// </summary>
        private static Mutex _mutex = null;
        /// <summary>
        /// Set by the Mutex constructor's out parameter; false means another process already holds
        /// the name.
        /// </summary>
        private bool _createdNew = true;
        private OmenSystemTray _omenSystemTray;
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Built once in the constructor and returned from CreateContainerExtension, so
        /// registrations made before and after Prism initialises land in the same container.
        /// </summary>
        private readonly IContainerExtension _containerExtension;
        /// <summary>
        /// Shared by LaunchAnalytics, SendNetworkConnectionGA and OnExit, which start, query and
        /// stop its timer.
        /// </summary>
        private readonly AudienceCountAnalytics _audienceCountAnalytics = new AudienceCountAnalytics();

        private IOCCCommonStore OccCommonStore { get; }

        private IAnalyticsService AnalyticsService { get; }

        private BackgroundPolicyAccess PolicyAccess { get; }

        private IRegistryService RegistryService { get; }

        /// <summary>
        /// Runs before any Prism lifecycle method, so everything here is in place when
        /// RegisterTypes and OnStartup run, including in a second instance that later shuts down.
        /// </summary>
        public App()
        {
            string version = string.Empty;
            ISystemLockHelper lockHelper = new SystemLockHelper();
            var fileSystem = new System.IO.Abstractions.FileSystem();
            // Logging starts first so every later step can log; it records the assembly version,
            // while analytics and the user agent use the package version.
            InitializeOmenLog(ResourceAssembly.GetName().Version.ToString());
            version = PackageVersion.GetCurrentVersion();

            RegistryService = new WindowsRegistryService();

            // Enable Background analytics
            AnalyticsService = new Analytics(version, new CompositeAnalyticsServiceFactory(new List<IAnalyticsTrackingServiceFactory>()
            {
                new GA4AnalyticsLibraryFactory(RegistryService, lockHelper, fileSystem)
            }));
            // Publishes the same instance through a static locator for code that does not use the
            // container.
            AnalyticsLocator.SetAnalyticsService(AnalyticsService);

            // Auto concrete type resolution lets unregistered concrete classes resolve; the Keep
            // default makes a repeated non-keyed registration leave the first one in place;
            // disposable transients are tracked for disposal; any constructor whose arguments
            // resolve, non-public included, may be used.
            this._containerExtension = new DryIocContainerExtension(new DryIoc.Container(Rules.Default
                .WithAutoConcreteTypeResolution()
                .WithDefaultIfAlreadyRegistered(IfAlreadyRegistered.Keep)
                .WithTrackingDisposableTransients()
                .With(FactoryMethod.ConstructorWithResolvableArgumentsIncludingNonPublic)));
            this._containerExtension.RegisterInstance(AnalyticsService);
            this._containerExtension.RegisterSingleton<IEventAggregator, OmenEventAggregator>();
            this._containerExtension.RegisterSingleton<IOCCCommonStore, OCCCommonStore>();
            this._containerExtension.RegisterSingleton<IPolicyAccess, BackgroundPolicyAccess>();
            this._containerExtension.RegisterInstance(RegistryService);
            this._containerExtension.RegisterSingleton<ISystemInfoUtil, SystemInfoUtil>();
            // Resolved here rather than later because RegisterTypes needs the store for
            // BackgroundConfigSource before the container is handed to Prism.
            this.OccCommonStore = this._containerExtension.Resolve<IOCCCommonStore>();
            // The cast only succeeds while IPolicyAccess stays registered as
            // BackgroundPolicyAccess; otherwise the constructor throws InvalidCastException.
            this.PolicyAccess = (BackgroundPolicyAccess)this._containerExtension.Resolve<IPolicyAccess>();
        }

        /// <summary>
        /// Hands Prism the prebuilt container instead of letting it create a new one.
        /// </summary>
        protected override IContainerExtension CreateContainerExtension()
        {
            return this._containerExtension;
        }

        /// <summary>
        /// Called from inside base.OnStartup, so it only runs in the instance that won the mutex.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.Register<IFileSystem, System.IO.Abstractions.FileSystem>();
            containerRegistry.Register<IRegistryMigrationRunner, RegistryMigrationRunner>();

            // Register Background Boost services
            containerRegistry.Register<Features.Services.Games.Module.Models.IMyGameFactory, Features.Services.Games.Module.Models.MyGameFactory>();
            containerRegistry.Register<IBoostService, BoostService>();
            containerRegistry.Register<IOmenAIToggleHelper, OmenAIToggleHelper>();
            
            // Register BoostNotificationViewModel for BoostNotificationWindow
            containerRegistry.Register<ViewModels.BoostNotificationViewModel>();
            
            // Register IImageCacheService
            string imageCacheDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HPOmenServices", "ImageCache");
            // Registered directly on DryIoc so the string constructor parameter receives the cache
            // folder, LocalApplicationData\HPOmenServices\ImageCache, as a single shared instance.
            containerRegistry.GetContainer().Register<IImageCacheService, ImageCacheService>(
                Reuse.Singleton, 
                made: Parameters.Of.Type<string>(_ => imageCacheDirectory));

            // The singleton registered in the constructor; InitializeFeatureToggle fills in its
            // device flags before the toggle reads them.
            var systemInfoUtil = this.Container.Resolve<ISystemInfoUtil>();
            var configSource = new BackgroundConfigSource(this.OccCommonStore);
            InitializeFeatureToggle(configSource, this.PolicyAccess, systemInfoUtil);
            // FeatureToggle.Instance is registered only after CreateBackgroundFeatureToggle has
            // run, so the order of these calls matters.
            containerRegistry.RegisterInstance<IFeatureToggle>(FeatureToggle.Instance);
            containerRegistry.RegisterInstance<IConfigSource>(configSource);

            // Send GA Launch event
            LaunchAnalytics();
        }

        protected override Window CreateShell()
        {
            // The shell receives the container so its view models can resolve services from it.
            return new OmenBackgroundApp(this.Container);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            //--- Set instances
            this._containerExtension.RegisterInstance<IEventAggregator>(Mediator.EventAggregator);

            //Set xaml resource language to the one selected by user
            //Need to laod the resource dictionary to avoid exception in common controls window (eg hyperlink control)
            WrapInLog(LocalizationUtility.LoadLocalizedResourceDictionary, "LoadLocalizedResourceDictionary");
            // The AUMID and COM activator are registered before any toast can be raised so that
            // notification clicks reach OmenNotificationActivatorBg.
            DesktopNotificationManagerCompat.RegisterAumidAndComServer<OmenNotificationActivatorBg>(Utility.OmenAumid);
            DesktopNotificationManagerCompat.RegisterActivator<OmenNotificationActivatorBg>();

            // Both handlers are attached before the mutex check and remain in place in a second
            // instance until it shuts down.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            DispatcherUnhandledException += App_DispatcherUnhandledException;

            int iTestFlag;
            OmenCommandCenterSettingsProvider.TryGetValueFromRoot("TestReleaseVersion", out iTestFlag);
            FeatureToggle.TestReleaseVersion = default(ReleaseVersion);

            VSAppCenterLogger.Initialize();
            // Created with an empty map of serializer settings.
            CustomizedPipeFactory.Create(new ReadOnlyDictionary<string, JsonSerializerSettings>(new Dictionary<string, JsonSerializerSettings>()));

            // The name has no Global\ prefix, so Windows scopes it to the current session and one
            // instance is allowed per session.
            _mutex = new Mutex(true, "OmenCommandCenterBackground", out this._createdNew);

            //Check if OMEN CC already start
            if (this._createdNew == false)
            {
                //Omen WIN CC already running. program ends
                Current.Properties["ShuttingDown"] = true;
                // Returning here skips base.OnStartup, so RegisterTypes, the shell and launch
                // analytics never run in the duplicate, although the constructor's logging and
                // analytics setup already did.
                Current.Shutdown();
                return;
            }

            // Install Driver
            Task.Run(() => HpReadHWDataHelper.InstallDriver());

            // Build system tray menu
            InitializeOmenSystemTray();

            // Both are started without awaiting; each catches its own exceptions and only logs
            // them.
            Task.Run(async () => await UninstDriverAsync());
            Task.Run(() => ResetPlatformDataStore());

            // Set UserAgent
            SetUserAgent(PackageVersion.GetCurrentVersion());

            //setup Privacy
            this._containerExtension.UsePrivacy(this.AnalyticsService, this._containerExtension.Resolve<IEventAggregator>(), this.PolicyAccess);
            RestartRequiredHelper.CheckUpdatedFlag();
            // Prism initialisation happens here: container hand-off, RegisterTypes and
            // CreateShell.
            base.OnStartup(e);
            // Runs after base.OnStartup, so LaunchAnalytics has already processed the startup
            // audience count when this check runs.
            SendNetworkConnectionGA();
            // The returned task is discarded, so a failed migration is never observed here.
            _ = this.Container.Resolve<IRegistryMigrationRunner>().RunAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Copies the DeviceModel flags into the shared ISystemInfoUtil singleton first, because
        /// CreateBackgroundFeatureToggle receives that object.
        /// </summary>
        private void InitializeFeatureToggle(IConfigSource configSource, IPolicyAccess policyAccess, ISystemInfoUtil systemInfoUtil)
        {
            var isOmen = DeviceModel.IsOmen;
            systemInfoUtil.IsOmen = isOmen;
            systemInfoUtil.IsPavilion = DeviceModel.IsPavilionGaming;
            systemInfoUtil.IsHp = DeviceModel.IsHP;
            systemInfoUtil.ThisSystemId = DeviceModel.ThisSystemID;
            systemInfoUtil.DeviceType = DeviceModel.DeviceType.ToString();
            FeatureToggle.CreateBackgroundFeatureToggle(configSource, policyAccess, systemInfoUtil);
        }

        private void SetUserAgent(string version)
        {
            // A null or empty version leaves HttpRequestHelper.UserAgent unchanged.
            if (string.IsNullOrEmpty(version))
            {
                return;
            }

            // A version string v produces the agent "OGH-UL-" followed by v.
            HttpRequestHelper.UserAgent = "OGH-UL-" + version;
        }

        private void LaunchAnalytics()
        {
            // Enable Analytics
            this.AnalyticsService.Create(true, this.PolicyAccess.GetCountryCodeAsync, this.PolicyAccess.GetIsEmbargoAsync, false, 10000, 14);
            // Adds one handler for each call; LaunchAnalytics runs once, from RegisterTypes.
            GAExecptionProcessor.GAExceptionEventHandler += (object ev, string s) =>
            {
                this.AnalyticsService.TrackException(s, false);
            };
            var privacyConfig = this.Container.Resolve<IPrivacyConfiguration>();
            this.AnalyticsService.AnalyticsOptIn(privacyConfig.IsAnalyticsEnabled); // this method is used to set oob value informed to the analystics service
            this.AnalyticsService.AnonymousAnalyticsOptIn(true);

            // Start runs on the thread pool without being awaited, so startup does not wait for it
            // and its exceptions go unobserved.
            _ = Task.Run(() => this.AnalyticsService.Start(0, 0, privacyConfig.IsAnalyticsEnabled, true));
            // The startup audience event is sent at most once per 24-hour window, as the else
            // branch logs; the timer for the next count starts in both cases.
            if (this._audienceCountAnalytics.ShouldAudienceCountBeSent())
            {
                this._audienceCountAnalytics.SubmitStartUpAudienceCountAnalyticsGA();
            }
            else
            {
                OMENEventSource.Log.Info("Audience count was reported in last 24 hours, so ignore");
            }
            this._audienceCountAnalytics.StartTimerForNextAudienceCount();
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Setting Handled keeps the process alive after an exception on the UI thread.
            // Environment.StackTrace here is the handler's own stack, so the exception itself is
            // reported separately through SendCrashError and LogError.
            if (e != null)
            {
                e.Handled = true;
                VSAppCenterLogger.Instance.SendEvent("BG_App_DispatcherUnhandledException", Environment.StackTrace);
                VSAppCenterLogger.Instance.SendCrashError(e.Exception);
                this.LogInfo("App_DispatcherUnhandledException:  " + Environment.StackTrace);
                this.LogError(string.Format("App_DispatcherUnhandledException exception: {0}", e.Exception));
            }
        }

        /// <summary>
        /// Delete Driver
        /// </summary>
        /// <returns>Task used for async handling</returns>
        public static async Task UninstDriverAsync()
        {
            // Every failure, including path and launcher errors, ends in the catch and is only
            // logged, so the fire-and-forget caller never faults.
            try
            {
                OMENEventSource.Log.Info("UninstDrv=" + Assembly.GetExecutingAssembly().Location);
                //UninstDrv.exe will be the same folder as CC background
                var installDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // Cuts the directory at the last "\OmenCommandCenterApp" and appends that folder
                // name plus the tool; "C:\Apps\OmenCommandCenterApp\Bg" becomes
                // "C:\Apps\OmenCommandCenterApp\UninstDrv.exe". If the segment is absent,
                // LastIndexOf returns -1 and Substring throws, which the catch logs.
                var uninstTool = installDir.Substring(0, installDir.LastIndexOf("\\OmenCommandCenterApp")) + "\\OmenCommandCenterApp\\UninstDrv.exe";

                OMENEventSource.Log.Info("UninstDrv=" + uninstTool);

                //Check if driver is installed on the system
                ServiceController ctl = ServiceController.GetDevices()?.FirstOrDefault(s => s.ServiceName == "HpPortIo");
                LauncherResult<LauncherCreateProcessResult> res = default(LauncherResult<LauncherCreateProcessResult>);

                //We continue execution even if uninstall driver can not be launched due to some reason
                if (ctl != null)
                {
                    OMENEventSource.Log.Info("UninstallDriver: Find HpPortIo service");
                    //start this with system priviledge & horizonClosedSesion flag to TRUE
                    res = await Ixvevo.Bridge.Client.SDKs.LauncherSDK.LauncherHelper.CreateProcess(uninstTool, true, false);
                }

                OMENEventSource.Log.Info(string.Format("Rpc Client result = {0:X}h", res.RpcClientResult.Status));
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info("UninstDriver() exception  " + ex.Message);
            }
        }

        /// <summary>
        /// Reset Platform data store from UP2.0
        /// </summary>
        /// <returns>Flag to indicate data store is reset or not</returns>
        public static bool ResetPlatformDataStore()
        {
            // Returns false only when an exception is caught; skipping the delete because the UI
            // is running still returns true and writes the same log line.
            bool isReset = false;

            try
            {
                string platformDataStoreFolder = "C:\\SYSTEM.SAV";
                string platformDataStoreFile = "PlatformDataStore.json";
                string platformDataStore = Path.Combine(platformDataStoreFolder, platformDataStoreFile);

                // The store file is left in place while the UI session is running.
                if (!OmenSessionHelper.IsOmenUiRunning)
                {
                    if (File.Exists(platformDataStore))
                    {
                        File.Delete(platformDataStore);
                    }
                }

                OMENEventSource.Log.Info("Reset Platform data store under " + platformDataStore);
                isReset = true;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info(string.Format("ResetPlatformDataStore() exception  {0}", ex));
            }

            return isReset;
        }

        /// <summary>
        /// Current Domain Unhandled Exception
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Argument</param>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Only records the failure; when IsTerminating is true the process still ends after
            // this handler returns.
            VSAppCenterLogger.Instance.SendEvent("BG_Environment_UnhandledException", Environment.StackTrace);
            VSAppCenterLogger.Instance.SendEvent("BG_CurrentDomain_UnhandledException", e.ExceptionObject.ToString());
            VSAppCenterLogger.Instance.SendEvent("BG_CurrentDomain_Terminating", e.IsTerminating.ToString());
            this.LogInfo("Environment_UnhandledException:  " + Environment.StackTrace);
            this.LogError(string.Format("CurrentDomain_Unhandled exception: {0}", e.ExceptionObject));
            this.LogError(string.Format("CurrentDomain_Terminating: {0}", e.IsTerminating));
        }

        /// <summary>
        /// Raises the System.Windows.Application.Exit event.
        /// </summary>
        /// <param name="e">An System.Windows.ExitEventArgs that contains the event data.</param>
        protected override void OnExit(ExitEventArgs e)
        {
            // Shutdown order: external processes and the cloud helper go first, then the exit
            // lines are written, and only then is tracing stopped so those lines reach the log
            // files.
            MqttManager.KillProcess();
            OneCloudHelperManager.Dispose();
            this.LogInfo("HPOMENBG log Exit", nameof(OnExit));
            Pl1ClipEventSource.Log.Info("log Exit");
            FanSpeedEventSource.Log.Info("log Exit");

            // Dispose Logger 
            UnifiedLogConfig.Instance.StopTracing();
            OMENLogConfig.Instance.StopTracing();
            Pl1ClipLogConfig.Instance.StopTracing();
            FanSpeedLogConfig.Instance.StopTracing();
            // Stops the audience timer started in LaunchAnalytics.
            this._audienceCountAnalytics.StopTimer();

            base.OnExit(e);
        }

        /// <summary>
        /// Initializes event listener and trace for OMEN Log
        /// </summary>
        /// <param name="version">OMEN application version info</param>
        private void InitializeOmenLog(string version)
        {
            // Any exception is swallowed so logging problems never stop the constructor; a failure
            // partway leaves the later traces or forwarding handlers unset.
            try
            {
                string localAppDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                OMENLogConfig.Instance.StartTracing(OMENTrace.Log, localAppDataFolderPath, "HPOMEN", "HPOMENBG_.log", 30d, false, false);
                Pl1ClipLogConfig.Instance.StartTracing(Pl1ClipTrace.Log, localAppDataFolderPath, "HPOMEN", "Pl1Clip_.log", 30d, false, false);
                FanSpeedLogConfig.Instance.StartTracing(FanSpeedTrace.Log, localAppDataFolderPath, "HPOMEN", "FanSpeed_.log", 30d, false, false);

                this.LogInfo("HPOMENBG log Start, APP version: " + version, nameof(InitializeOmenLog));
                Pl1ClipEventSource.Log.Info("log Start");
                FanSpeedEventSource.Log.Info("log Start");
                // Routes messages from CoreUtilitiesLogger into this process's log.
                CoreUtilitiesLogger.LogInfoHandler += (object e, string s) =>
                {
                    this.LogInfo(s, nameof(InitializeOmenLog));
                };
                CoreUtilitiesLogger.LogErrorHandler += (object e, string s) =>
                {
                    this.LogError(s, nameof(InitializeOmenLog));
                };

                PowerConsumptionLogHelper.InitializePowerConsumptionLog();
            }
            catch (Exception)
            {
                // suppress exception
            }
        }

        /// <summary>
        /// Initializes the Omen system tray.
        /// </summary>
        private void InitializeOmenSystemTray()
        {
            this._omenSystemTray = new OmenSystemTray(null);
            // Removing each handler before adding it keeps a single subscription even if this
            // method runs more than once.
            WELVAVELLoginManagerBg.UserLoggedIn -= UserLoggedInToWELVAVEL;
            WELVAVELLoginManagerBg.UserLoggedIn += UserLoggedInToWELVAVEL;
            WELVAVELLoginManagerBg.UserLoggedOut -= UserLoggedOutToWELVAVEL;
            WELVAVELLoginManagerBg.UserLoggedOut += UserLoggedOutToWELVAVEL;

            // The menu is built on the thread pool so OnStartup does not wait for it.
            _ = Task.Run(async () =>
            {
                await this._omenSystemTray.BuildSysTrayMenu();
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Event raised when WELVAVEL login is successful.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Argument</param>
        private void UserLoggedInToWELVAVEL(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event raised when WELVAVEL logout is successful.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Argument</param>
        private void UserLoggedOutToWELVAVEL(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Wraps in log.
        /// </summary>
        /// <param name="action">The action to wrap in a log entry.</param>
        /// <param name="message">The message to check.</param>
        /// <param name="memberName">the name of the calling member, if not set explicitly it will be set to the calling method name</param>
        private static void WrapInLog(Action action, string message, [CallerMemberName] string memberName = "")
        {
            // Runs the action synchronously; any exception it throws propagates to the caller.
            action.Invoke();
        }

        /// <summary>
        /// Both sides are reduced to calendar dates, so the time of day is ignored. If now falls on
        /// the local day three days after lastScanGamePlayedDateTime's day, TotalDays is 3 and the
        /// result is 3; a later lastScanGamePlayedDateTime gives a negative count.
        /// </summary>
        internal int GetDaysFromLastReportedHeartbeatException(long now, DateTime lastScanGamePlayedDateTime)
        {
            int daysCount = 0;
            // now is Unix seconds and is converted to local time before taking the date;
            // lastScanGamePlayedDateTime is used as given, without conversion.
            var time = DateTimeOffset.FromUnixTimeSeconds(now);
            DateTime dateTimeOffset = time.LocalDateTime;
            dateTimeOffset = dateTimeOffset.Date;
            double hours = dateTimeOffset.Subtract(lastScanGamePlayedDateTime.Date).TotalDays;
            try
            {
                daysCount = Convert.ToInt32(Math.Floor(hours));
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error(string.Format("Exception in GetDaysFromLastReportedHeartbeatException with message:{0}", ex));
            }

            OMENEventSource.Log.Info(string.Format("days count before last exception reporting. dayscount: {0} ", daysCount));
            return daysCount;
        }


        /// <summary>
        /// Runs on the thread pool and does nothing unless ShouldAudienceCountBeSent allows it.
        /// </summary>
        private void SendNetworkConnectionGA()
        {
            Task.Run(() =>
            {
                if (this._audienceCountAnalytics.ShouldAudienceCountBeSent())
                {
                    try
                    {
                        List<string> adapters = new List<string>();
                        //Get all network adapters
                        NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                        //Filter it by the one we need and check their status: Up means connected and Down means disconnected
                        networkInterfaces?.ToList().ForEach(x =>
                        {
                            // Only adapters named exactly "Ethernet" or "Wi-Fi" are reported. Any
                            // status other than Up counts as Disconnected, so Ethernet down and
                            // Wi-Fi up yield "Network adapters_Ethernet_Disconnected" and "Network
                            // adapters_Wi-Fi_Connected".
                            if (x.Name == "Ethernet" || x.Name == "Wi-Fi")
                            {
                                string status = x.OperationalStatus == OperationalStatus.Up ? "Connected" : "Disconnected";
                                adapters.Add($"Network adapters_{x.Name}_{status}");
                            }
                        });
                        // One id is shared by every adapter entry, and each is set as custom
                        // dimension index 0 under that id.
                        string trackId = Guid.NewGuid().ToString();
                        adapters?.ToList()?.ForEach(x =>
                        {
                            this.AnalyticsService?.SetCustomDimension(trackId, 0, x, true);
                        });
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error(string.Format("Exception in SendNetworkConnectionGA with message:{0}", ex));
                    }
                }
            });
        }
    }
}
