/*
 * Starts the desktop foreground application on Prism with a DryIoc container, and first decides
 * whether it should run at all. OnStartup handles the background-launch and AI_COMMAND_ arguments,
 * enforces a single instance with a named mutex, forwards a later start's arguments over a secure
 * pipe, and refuses secure-mode, retail-demo and ARM machines with a splash dialog. Past those
 * gates it runs a fixed sequence: logging, platform data restore, analytics, browser, feature
 * toggle and login setup, and then hands over to Prism's base startup, which builds modules and
 * the shell. Launch arguments become flags in Application.Properties, and page requests open once
 * ShowFeatureRegionEvent reports the shell ready. Every exit runs through Shutdown(bool).
 */
using DryIoc;

using CommonServiceLocator;

using DesktopNotifications;

using IXVEVO.Omen.Application.Foreground.App.Events;
using IXVEVO.Omen.Application.Foreground.App.Internal;
using IXVEVO.Omen.Application.Foreground.App.Notification;
using IXVEVO.Omen.Application.Foreground.App.ViewModels;
using IXVEVO.Omen.Application.Foreground.App.Views;
using IXVEVO.Omen.CommonData;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Components;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PipeUtility.Customization;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Common.ProcessHelper;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.VirtualDesktop;
using IXVEVO.Omen.Core.Common.WindowsLighting;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Model.Device.Models;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.Core.UI.Browser.Utilities;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.NetworkImage;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Controls.Factories.Widgets;
using IXVEVO.Omen.Core.UI.Controls.Models.Widgets;
using IXVEVO.Omen.Core.Utilities;
using Constants = IXVEVO.Omen.Core.Utilities.Constants;
using WebBrowserHelper = IXVEVO.Omen.Core.UI.Browser.Utilities.WebBrowserHelper;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Core.Utilities.Threading.Tasks;
using IXVEVO.Omen.Features.Services.AppRating.Module;
using IXVEVO.Omen.Features.Services.Deals.Module.Events;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Services;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Models;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Views;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module;
using IXVEVO.Omen.Features.Services.Homepage.Title.Module;
using IXVEVO.Omen.Features.Services.Install.Updater.Module.Utilities;
using IXVEVO.Omen.Features.Services.Launch.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Login.Management.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common;
using IXVEVO.Omen.Features.Services.Notifications.Module;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module;
using IXVEVO.Omen.Features.Services.Performance.Module;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.Onboarding;
using IXVEVO.Omen.OmenBroadcastModule;
using IXVEVO.Omen.SharedSettings.Utilities;
using IXVEVO.Omen.SharedSettings.Utilities.Logger;
using IXVEVO.Omen.StoreUpdater;
using IXVEVO.Omen.SystemOptimizerModule;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using IXVEVO.Shared.Threading;
using IXVEVO.UnifiedLogin.Storage;
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.UnifiedLogin.Utilities.Logger;
using IXVEVO.UnifiedLogin.ViewModels;
using IXVEVO.UnifiedLogin.Views;
using Newtonsoft.Json;
using OmenFeedback;
using OmenFeedback.Enums;
using OmenFeedback.Services;
using OmenFeedback.ViewModels;
using OmenFeedback.Views;
using Prism.DryIoc;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using Windows.ApplicationModel.Background;
using AutoLaunchEnum = IXVEVO.Omen.Core.Common.Enums.AutoLaunchEnum;
using ServiceStatus = IXVEVO.Omen.Core.Common.Enums.ServiceStatus;
using ServerStack = IXVEVO.Omen.Core.Utilities.ServerStack;
using AppSettingsHelper = IXVEVO.UnifiedLogin.Utilities.AppSettingsHelper;
using AppProperties = IXVEVO.Omen.Application.Foreground.App.Properties;
using VSAppCenterLogger = IXVEVO.Omen.Core.Common.VSAppCenterLogger;
using HttpRequestHelper = IXVEVO.Omen.Core.Utilities.HttpRequestHelper;
using LocalizationUtility = IXVEVO.Omen.Core.UI.Common.Utilities.LocalizationUtility;
using IXVEVO.Omen.Features.Services.Games.Module;
using IXVEVO.Omen.Features.Services.Notifications.Module.ViewModels;
using IXVEVO.Omen.TuringLightingModule;
using IXVEVO.Omen.LCDDisplayModule;
using IXVEVO.Omen.AMDCurveOptimizerModule;
using IXVEVO.Omen.Core.Model.DataRepository;
using IXVEVO.Omen.Features.Services.Performance.Module.Views;
using IXVEVO.Omen.Features.Services.Performance.Module.Models;
using IXVEVO.Omen.Features.Services.Performance.Module.ViewModels;

namespace IXVEVO.Omen.Application.Foreground.App
{
    public sealed partial class App : PrismApplication
    {
        // ReSharper Disable InconsistentNaming
        private const string APP_FILE_FOLDER = "HPOMEN";
        /// <summary>
        /// Log file name passed to StartTracing together with the APP_FILE_FOLDER folder under
        /// LocalApplicationData.
        /// </summary>
        private const string APP_LOG_FILE_NAME = "HPOMEN_.log";

        private const string LOG_PATH = @"LocalCache//Local//HPOMEN";

        private const string PLATFORM_DATA_STORE_FILE_NAME = "PlatformDataStore.json";
        /// <summary>
        /// Full path of the binary platform data file. RestorePlatformDataFromStore reads it and
        /// SavePlatformDataToStore writes it back.
        /// </summary>
        private static readonly string _platformDataFilePath = Path.Combine(CommonConsts.SystemSaveDir, PLATFORM_DATA_STORE_FILE_NAME);
        /// <summary>
        /// Static, so NotificationCheckAsyncEvent is published at most once per process even if the
        /// main window raises ContentRendered more than once.
        /// </summary>
        private static bool _notificationCheckPostMainWindow;

        /// <summary>
        /// Package version read once in the constructor. It feeds the user agents, the log start
        /// line and the "version" parameter of the feedback dialog, and is also passed into the
        /// analytics service.
        /// </summary>
        private readonly string _versionString;
        private NetworkingReport _networkingReport;
        private HPBrowserSettings _settings;
        /// <summary>
        /// Kept in a field so the named mutex stays owned for the whole process. Shutdown(bool)
        /// disposes it.
        /// </summary>
        private Mutex _singleInstanceMutex;

        /// <summary>
        /// These initializers only supply values for the moment before the constructor body runs.
        /// The constructor replaces both with the instances resolved from the container.
        /// </summary>
        private IOCCCommonStore OccCommonStore { get; } = new OCCCommonStore();
        private IPolicyAccess PolicyAccess { get; } = new ForegroundPolicyAccess();
        private readonly IContainerExtension _containerExtension;
        /// <summary>
        /// Milliseconds between the start of OnStartup and the one check made by
        /// BackgroundCrashTimerElapsed.
        /// </summary>
        private static int BACKGROUND_CRASH_CHECK_INTERVAL => 20000; //20 seconds
        /// <summary>
        /// Started at the top of OnStartup and stopped once base.OnStartup returns, or early on ARM
        /// machines. If it fires first, startup is treated as stalled.
        /// </summary>
        private System.Timers.Timer _backgroundCrashTimer;
        /// <summary>
        /// Receives the arguments that later starts send before they exit. It runs for the lifetime
        /// of this instance.
        /// </summary>
        private SecurePipeServer _protocolActivationServer;
        /// <summary>
        /// Stays false until the shell raises ShowFeatureRegionEvent. Until then, protocol
        /// activations only queue their page requests in Properties.
        /// </summary>
        private bool _isShellReadyForPages;
        /// <summary>
        /// Set only by RestorePlatformDataFromStore. The early exits in OnStartup (second instance,
        /// secure mode, retail mode, ARM, exit arguments) happen before the restore, so they never
        /// write the platform data file.
        /// </summary>
        private bool _platformDataRestoreAttempted;

        #region Key String for Destop App GA

        private const string GA4_SESSION_SUB_KEY = "SessionKey";

        #endregion

        /// <summary>
        /// Runs before Prism's startup. It builds analytics and the container extension itself, so
        /// that CreateContainerExtension hands Prism this same instance. Analytics and registry are
        /// registered before RegisterStartupTypes so startup types can depend on them. The Resolve
        /// calls must come after RegisterStartupTypes.
        /// </summary>
        public App()
        {
            var systemLockHelper = new SystemLockHelper();
            // The culture step goes through WrapInLog so its START and END lines bracket it in the
            // log.
            WrapInLog(SetCultureInfo, nameof(SetCultureInfo));

            IFileSystem fileSystem = new FileSystem();

            _versionString = PackageVersion.GetCurrentVersion();
            // Sets the HTTP and feedback user agents before any request can be made.
            SetUserAgent(_versionString);


            // Startup time and a running stopwatch are stored in Properties so later code can
            // measure time since launch.
            Properties[LaunchOCCArgs.StartupLaunchDateTimeUtc] = DateTime.UtcNow;
            Properties[LaunchOCCArgs.StartupStopwatch] = Stopwatch.StartNew();
            // RunContinuationsAsynchronously makes whoever completes this signal not run the
            // awaiting continuations inline on its own thread.
            Properties[Constants.MAIN_CONTENT_RENDERED_SIGNAL] = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            RegistryService = new WindowsRegistryService();

            // Analytics is composed from a list of tracking factories. Only the GA4 factory is
            // added here, and it is given the registry service, the lock helper and the file
            // system.
            var compositeAnalyticsServiceFactory =
                                    new CompositeAnalyticsServiceFactory(
                                                                         new List<IAnalyticsTrackingServiceFactory>
                                                                         {
                                                                             new GA4AnalyticsLibraryFactory(RegistryService, systemLockHelper, fileSystem)
                                                                         });

            AnalyticsService = new Analytics(_versionString, compositeAnalyticsServiceFactory);
            // Makes the analytics service reachable through the static locator for code that is
            // not built by the container.
            AnalyticsLocator.SetAnalyticsService(AnalyticsService);

            // Rules: unregistered concrete types resolve automatically. With
            // IfAlreadyRegistered.Keep the first registration of a service wins and later ones are
            // ignored. Disposable transients are tracked so the container disposes them.
            // Non-public constructors whose arguments resolve may be used.
            _containerExtension = PrismContainerExtension.Create(Rules.Default.WithAutoConcreteTypeResolution()
                                                                          .WithDefaultIfAlreadyRegistered(IfAlreadyRegistered.Keep)
                                                                          .WithTrackingDisposableTransients()
                                                                          .With(FactoryMethod.ConstructorWithResolvableArgumentsIncludingNonPublic));

            _containerExtension.RegisterInstance(AnalyticsService);
            _containerExtension.RegisterInstance(RegistryService);

            ContainerRegistry.RegisterStartupTypes(_containerExtension);

            // These resolves replace the property initializer values, so every later use shares
            // the container's instances.
            ConfigSource = _containerExtension.Resolve<IConfigSource>();
            EmbargoCheck = _containerExtension.Resolve<IEmbargoCheck>();
            OccCommonStore = _containerExtension.Resolve<IOCCCommonStore>();
            PolicyAccess = _containerExtension.Resolve<IPolicyAccess>();
            SystemInfoUtil = _containerExtension.Resolve<ISystemInfoUtil>();
            ThemeSelector = _containerExtension.Resolve<IThemeSelector>();
        }

        private IAnalyticsService AnalyticsService { get; }
        private IRegistryService RegistryService { get; }

        private IConfigSource ConfigSource { get; }
        private IEmbargoCheck EmbargoCheck { get; }

        private IEventAggregator EventAggregator { get; set; }
        private ISystemInfoUtil SystemInfoUtil { get; }
        private IThemeSelector ThemeSelector { get; }

        /// <summary>
        /// Registers a background task under the given name with the fixed notification-analytics
        /// entry point, but returns without change if a task with exactly that name
        /// (case-sensitive) is already registered. Errors are logged, not thrown.
        /// </summary>
        public static void RegisterBackgroundTask(string triggerName, IBackgroundTrigger trigger)
        {
            try
            {
                foreach (var backgroundTask in BackgroundTaskRegistration.AllTasks)
                {
                    if (backgroundTask.Value.Name == triggerName)
                    {
                        return;
                    }
                }
                var taskBuilder = new BackgroundTaskBuilder { Name = triggerName };
                taskBuilder.SetTrigger(trigger);
                taskBuilder.TaskEntryPoint = "OmenCommandCenterApp_BackgroundTasks.SubmitNotificationAnalyticsTask";
                taskBuilder.Register();
            }
            catch (Exception ex)
            {
                "OmenCommandCenterApp::App".LogException(ex, "Failed to register background task.");
            }
        }

        /// <summary>
        /// Returns true when the process helper reports a conflict with the background executable
        /// for the current Windows identity; the log names it an elevation mismatch. With
        /// showErrorDialog it also shows the administrator error and calls Application.Shutdown. An
        /// exception is logged and yields false.
        /// </summary>
        internal bool CheckBackgroundProcessPrivileges(IProcessHelper processHelper, bool showErrorDialog = true)
        {
            try
            {
                var identityProcess = new WindowsIdentityProcess();
                var hasConflict = processHelper.HasConflictWithProcess(Constants.BACKGROUND_APP_EXE_NAME, identityProcess);

                if (hasConflict)
                {
                    this.LogError("OGH process and background process elevation mismatch.");

                    if (showErrorDialog)
                    {
                        SplashScreenV2.ShowSplashErrorDialog(() => new AdministratorError());
                        Shutdown();
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// Adds modules in a fixed order: defaults, then PerformanceModule only when the AI toggle
        /// is on, then region and device modules, with MenuModule last. IFeatureToggle resolves to
        /// FeatureToggle.Instance, registered in RegisterTypes, so InitializeFeatureToggle must
        /// have created it in OnStartup before base.OnStartup.
        /// </summary>
        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            base.ConfigureModuleCatalog(moduleCatalog);

            var toggle = Container.Resolve<IFeatureToggle>();
            moduleCatalog.AddDefaultModules();

            if (toggle.ShouldEnableOmenAIMvp())
            {
                moduleCatalog.AddModule<PerformanceModule>();
            }

            moduleCatalog.AddEntireRegionModules(toggle);
            moduleCatalog.AddDeviceFeatureModules();
            moduleCatalog.AddFeatureRegionModules(toggle);
            moduleCatalog.AddModule<MenuModule>();
        }

        /// <summary>
        /// Returns the instance built in the constructor, so registrations made there are the ones
        /// Prism uses.
        /// </summary>
        protected override IContainerExtension CreateContainerExtension()
        {
            return _containerExtension;
        }

        protected override Window CreateShell()
        {
            // The shell is whatever IShell resolves to. If that object is not a Window, the cast
            // gives null.
            return _containerExtension.Resolve<IShell>() as Window;
        }

        protected override void InitializeModules()
        {
            base.InitializeModules();

            // Published after every catalog module has been initialized, so the splash closes only
            // once the modules are up.
            OmenPubSubEventBase<CloseSplashScreenEvent>.Instance.Publish();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // Loads the hardware features that are held back until Prism has initialized, on a
            // thread-pool thread.
            LoadDelayHWFeatures();
        }

        protected override void OnActivated(EventArgs eventArgs)
        {
            this.LogInfo("OCC Application is activated.");

            // Activation queues the flag change on the dispatcher, while deactivation sets it
            // immediately.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => ProfileManager.Instance.IsOccActived = true), Array.Empty<object>());

            base.OnActivated(eventArgs);
        }

        protected override void OnDeactivated(EventArgs eventArgs)
        {
            this.LogInfo("OCC Application is deactivated.");

            ProfileManager.Instance.IsOccActived = false;

            base.OnDeactivated(eventArgs);
        }

        /// <summary>
        /// The WPF exit path. Calling Application.Shutdown elsewhere ends up here, so the cleanup
        /// in Shutdown(bool) runs for ordinary exits too.
        /// </summary>
        protected override void OnExit(ExitEventArgs exitEventArgs)
        {
            base.OnExit(exitEventArgs);
            Shutdown(false);
        }

        /// <summary>
        /// Cleanup shared by exit, restart and close events. This private overload is separate from
        /// Application.Shutdown() and Shutdown(int), which end the WPF application and then reach
        /// here via OnExit. It saves platform data, closes analytics, releases the mutex,
        /// unregisters the crash handlers, stops the three traces, then either starts a new process
        /// or publishes the visit events.
        /// </summary>
        private void Shutdown(bool shouldRestart)
        {
            OccCommonStore.IsLaunchByGeForceNowNotification = false;

            // Platform data is saved on every shutdown path after it was restored, including restart.
            SavePlatformDataToStore();

            this.LogInfo("OMEN is shutting down.");

            // ReSharper Disable PossibleNullReferenceException
            AnalyticsService?.Close().Wait(1000);
            _singleInstanceMutex?.Dispose();
            OneCloudHelperManager.Dispose();

            // The handlers are detached before tracing stops, so no exception arriving later tries
            // to log into a stopped trace.
            UnregisterEventHandlers();

            // Stop the active log tracing to flush all traced logs into the current target log file.
            // Unified Login Trace
            UnifiedLogConfig.Instance.StopTracing();

            // Shared settings trace, stopped between the login trace and the main trace.
            SharedLogConfig.Instance.StopTracing();

            // Omen Trace
            OMENLogConfig.Instance.StopTracing();

            // The restart launches the program's own executable (not its .dll) as a new process. The two visit events are
            // published only on a real close.
            if (shouldRestart)
            {
                var newAppProcess = new Process();
                newAppProcess.StartInfo.FileName = Environment.ProcessPath;
                newAppProcess.Start();
            }
            else
            {
                Mediator.EventAggregator.GetEvent<GalleryVisitAllWallpapers>().Publish();
                Mediator.EventAggregator.GetEvent<DealsVisitAllItemEvent>().Publish();
            }

            // Unless an AI command path set _bExitCode, the process is killed here. On the AI
            // paths it is left to end through Application.Shutdown(int), so the code passed there
            // becomes the process exit code.
            if (!_bExitCode)
            {
                Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// True only when OnStartup is ending for an AI command, whether it was handled or refused
        /// with -2.
        /// </summary>
        private static bool _bExitCode = false;

        /// <summary>
        /// Async void startup. Each await returns control to the dispatcher, so base.OnStartup
        /// (container, modules, shell) runs only after every awaited step before it has finished.
        /// Each gate that ends startup calls Application.Shutdown and returns before any later
        /// service is created. The order of steps matters for the feature toggle, the platform data
        /// flag and the activation pipe, as noted at each step.
        /// </summary>
        protected override async void OnStartup(StartupEventArgs startupEventArgs)
        {
            // Start the log tracing
            OMENLogConfig.Instance.StartTracing(
                                                OMENTrace.Log,
                                                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), APP_FILE_FOLDER),
                                                string.Empty,
                                                APP_LOG_FILE_NAME,
                                                30);

            //This is for handling the issue that when crash, the EventHandler can't catch the crash event.
            //So make the timer handle it.   This timer will count to 20 seconds and check if background app is running.   
            _backgroundCrashTimer = new System.Timers.Timer();
            // Added to the timer's default 100 ms interval, so the single check fires about 20.1
            // seconds after start.
            _backgroundCrashTimer.Interval += BACKGROUND_CRASH_CHECK_INTERVAL;
            // Elapsed runs on a thread-pool thread, not the UI thread.
            _backgroundCrashTimer.Elapsed += BackgroundCrashTimerElapsed;
            _backgroundCrashTimer.Start();

            EventAggregator = Mediator.EventAggregator;
            // Both events are handled on the UI thread. The last argument says the subscription
            // does not keep its subscriber alive.
            EventAggregator.Subscribe<RestartApplicationEvent>(() => OnRestartApplicationEvent(), ThreadOption.UIThread, false);
            EventAggregator.Subscribe<CloseApplicationEvent>(() => OnCloseApplicationEvent(), ThreadOption.UIThread, false);

            // This will clean up the local cache folder to avoid filePath Issue when corp save redirected folders to https://1drv path.
            // It doesn't delete any user records by default.
            var basePath = $@"{Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)}\AppData\Local\Packages\AD2F1837.OMENCommandCenter_v10z8vjag6ke6\LocalCache\Local";
            // A legacy folder under LocalApplicationData is deleted only when the matching folder
            // under the package's LocalCache does not exist. Any I/O error is swallowed so startup
            // continues.
            var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            var dirs = new[] { APP_FILE_FOLDER, "HPOmenServices" };

            try
            {
                foreach (var dir in dirs)
                {
                    var packageFolder = Path.Combine(basePath, dir);
                    var legacyFolder = Path.Combine(appDataPath, dir);

                    if (!Directory.Exists(packageFolder)
                        && Directory.Exists(legacyFolder))
                    {
                        Directory.Delete(legacyFolder, true);
                    }
                }
            }
            catch
            {
                // Do nothing.
            }

            var autoLaunchValue = string.Empty;

            foreach (var argument in startupEventArgs.Args)
            {
                this.LogInfo($"argument in startupEventArgs.Args = {argument}");

                if (argument.StartsWith("omencommandcenter://"))
                {
                    try
                    {
                        if (string.IsNullOrWhiteSpace(argument))
                        {
                            continue;
                        }

                        var uri = new Uri(argument);
                        var query = System.Web.HttpUtility.ParseQueryString(uri.Query);

                        autoLaunchValue = query.Get("lm") ?? string.Empty;

                        break;
                    }
                    catch (UriFormatException ex)
                    {
                        // String is not a valid URI. Do nothing and continue to next argument.
                        this.LogException(ex, $@"Launch Argument ""{argument}"" was invalid URI.");
                    }
                }
            }

            // If TryParse fails, result keeps the default enum value, and that value is still
            // assigned.
            if (!string.IsNullOrWhiteSpace(autoLaunchValue))
            {
                Enum.TryParse(autoLaunchValue, out AutoLaunchEnum result);
                AutoLaunchConfig.AutoLaunchValue = result;
            }

            // Handle launch of background app before creating other services and ensuring single instance.
            if (startupEventArgs.Args.Length > 0 && startupEventArgs.Args[0].Contains("omenbackgroundapplaunch", StringComparison.OrdinalIgnoreCase))
            {
                LaunchBackgroundProcess();
                Shutdown();
                return;
            }

            // AI commands end startup in three cases. A running background monitor gives exit code
            // -2. A background process that is not running gets launched, and the exit code is
            // also -2. Otherwise the command runs and its code is returned. An unrecognised
            // command leaves _bExitCode false and startup carries on as a normal launch.
            if ((startupEventArgs.Args.Length > 0) && startupEventArgs.Args[0].Contains("AI_COMMAND_", StringComparison.OrdinalIgnoreCase))
            {
                OMENEventSource.Log.Info("Before ProcessAICommands, contains AI_COMMAND_BASE");
                if (OmenSessionHelper.IsOmenBgMonitorRunning)
                {
                    OMENEventSource.Log.Info("Before ProcessAICommands : IsOmenBgMonitorRunning return -2");
                    _bExitCode = true;
                    Shutdown(-2);
                    return;
                }
                else if (!OmenSessionHelper.IsOmenBackgroundRunning)
                {
                    OMENEventSource.Log.Info("Before ProcessAICommands : IsOmenBackgroundRunning return -2");
                    _bExitCode = true;
                    LaunchBackgroundProcess();
                    Shutdown(-2);
                    return;
                }
                else
                {
                    int exitCode = 0;
                    _bExitCode = ProcessAICommands(startupEventArgs.Args[0], ref exitCode);
                    OMENEventSource.Log.Info($"ProcessAICommands : _bExitCode={_bExitCode}, exitCode={exitCode}");
                    if (_bExitCode)
                    {
                        Shutdown(exitCode);
                        return;
                    }
                }
            }

            // Registers the app's AUMID and COM activator so toast activations reach
            // OmenActivator.
            DesktopNotificationManagerCompat.RegisterAumidAndComServer<OmenActivator>(Utility.OmenAumid);
            DesktopNotificationManagerCompat.RegisterActivator<OmenActivator>();

            // Reads the test release version from the settings root and casts it to ReleaseVersion
            // for FeatureToggle.
            int defaultReleaseVersion = 0;
            OmenCommandCenterSettingsProvider.TryGetValueFromRoot("TestReleaseVersion", out defaultReleaseVersion);
            FeatureToggle.TestReleaseVersion = (ReleaseVersion) defaultReleaseVersion;

            // Initialize pipeline
            CustomizedPipeFactory.Create(new ReadOnlyDictionary<string, JsonSerializerSettings>(new Dictionary<string, JsonSerializerSettings>()));

            // ReSharper Disable once InconsistentNaming
            bool exitUI = true;
            bool launchByOmenPromoProtocol = false;
            if (startupEventArgs.Args.Length > 0 && startupEventArgs.Args[0].Contains("omenpromo://googleonepromo", StringComparison.InvariantCultureIgnoreCase))
            {
                exitUI = false;
                launchByOmenPromoProtocol = true;
            }
            // Ensure single instance
            if (IsAnotherInstanceRunning(exitUI))
            {
                if (launchByOmenPromoProtocol)
                {
                    NavigateToWeb();
                }

                // Naive logic here to route protocol launch events only, which are routed to the currently running instance for the sake of new UWP guidance of single instance app.
                if (startupEventArgs.Args.Length > 0)
                {
                    var pipeClient = new SecurePipeClient("IXVEVO.Omen.Protocol.ActivationArguments");
                    var message = new ProtocolPostEvent()
                    {
                        Args = startupEventArgs.Args
                    };
                    await pipeClient.SendMsgAsync(message);
                }

                VirtualDesktopSwitcher.SendSwitchDesktopCommand();
                Shutdown();
                return;
            }

            // Awaited, so the module loggers are forwarded before any later step logs.
            await RunInitializeLogging(); // Initialize logging on a separate thread.

            // Initialize error handling.
            WrapInLog(RegisterEventHandlers, nameof(RegisterEventHandlers));

            // Check for any launch arguments
            ProcessArguments(startupEventArgs.Args, out bool isExit);
            if (isExit)
            {
                Shutdown();
                return;
            }

            // Check if OCC is running on a Windows Secure Mode or not,
            // Show the error splash screen and exit.
            if (SystemInfoHelper.IsWindowsSecureModeEnabled)
            {
                this.LogInfo("Secure Mode is enabled. Exiting OCC.");

                SplashScreenV2.ThemeSelector = ThemeSelector;
                SplashScreenV2.ShowSplashScreen();
                ShowSModeNotifyDialog();
                Shutdown();
                return;
            }

            // Check if OCC is running on retail mode PC or not,
            // Show the error splash screen and exit.
            if (Utility.GetServiceStatus("RetailDemo") == ServiceStatus.Running)
            {
                this.LogInfo("Retail Mode is enabled. Exiting OCC.");

                SplashScreenV2.ThemeSelector = ThemeSelector;
                SplashScreenV2.ShowSplashScreen();
                ShowRetailModeNotifyDialog();
                Shutdown();
                return;
            }

            // Check if OCC is running on Arm based processor,
            // Show the unsupported error splash screen and exit.
            if (SystemInfoHelper.IsArmProcessor)
            {
                this.LogInfo("ARM based processor. Exiting OCC.");
                // Stopping the timer keeps its error dialog from appearing while the ARM dialog is
                // up.
                _backgroundCrashTimer.Stop();  //Don't try to restart OGH since this is unsupported processor

                SplashScreenV2.ThemeSelector = ThemeSelector;
                SplashScreenV2.ShowSplashScreen();
                ShowARMProcessorNotifyDialog();
                Shutdown();
                return;
            }

            // Recollect these values using platform data from the store
            WrapInLog(RestorePlatformDataFromStore, nameof(RestorePlatformDataFromStore));
            WrapInLog(LocalizationUtility.LoadLocalizedResourceDictionary, nameof(LocalizationUtility.LoadLocalizedResourceDictionary));

            SplashScreenV2.ThemeSelector = ThemeSelector;
            SplashScreenV2.ShowSplashScreen();

            // Fetches the networking report singleton and keeps it in a field.
            _networkingReport = NetworkingReport.Instance;

            // Starts the background monitor. Failures are logged and startup continues.
            WrapInLog(TryLaunchBackgroundProcess, nameof(TryLaunchBackgroundProcess));

            // Awaited before UsePrivacy and InitializeAnalytics, which ask the same services for
            // the country code and embargo state.
            await WrapInLogAsync(CacheValuesAsync, false, nameof(CacheValuesAsync));

            PrivacyExtensions.UsePrivacy(_containerExtension, AnalyticsService, EventAggregator, PolicyAccess);

            WrapInLog(InitializeAnalytics, nameof(InitializeAnalytics));

            WrapInLog(SetUpCEFBrowser, nameof(SetUpCEFBrowser));

            var webview2Installer = new WebView2Installer(SystemInfoUtil);
            // Started but not awaited, so the runtime install check runs alongside the rest of
            // startup.
            WrapInLogAsync(webview2Installer.InstallWebView2RuntimeIfNeededTask, false, nameof(webview2Installer.InstallWebView2RuntimeIfNeededTask));

            // Initialize DriverInfo and mapping Lists
            var initializeDriverInfoListTask = WrapInLogAsync(BaseDriverDetection.InitializeDriverInfoListAsync, false, nameof(BaseDriverDetection.InitializeDriverInfoListAsync));
            var initializeDriverInfoMappingsTask = WrapInLogAsync(BaseDriverDetection.InitializeDriverInfoMappingsAsync, false, nameof(BaseDriverDetection.InitializeDriverInfoMappingsAsync));
            Task.WhenAll(initializeDriverInfoListTask, initializeDriverInfoMappingsTask);

            WrapInLog(OmenHwndSourceHook.Instance.Init, nameof(OmenHwndSourceHook));
            // Lighting setup runs on a thread-pool thread, and startup waits for it to finish.
            await Task.Run(WindowsLightingHelper.Initialize);

            // This method kicks off a separate task and will allow the splash screen to display
            // while an expensive call is made.
            WrapInLogAsync(Utility.ProtectProcess, false, "DarkArts");

            var isOmen = DeviceModel.IsOmen;

            // Clears the debug flag in the application settings if it was set.
            WrapInLog(ResetSettings, nameof(ResetSettings));

            // The feature toggle must exist before InitializeUnifiedLogin reads
            // FeatureToggle.Instance and before base.OnStartup runs RegisterTypes and
            // ConfigureModuleCatalog, which both use it.
            InitializeFeatureToggle(isOmen);
            WrapInLog(InitializeUnifiedLogin, nameof(InitializeUnifiedLogin));

            // Hooks the content-rendered work: the one-time notification check, toast activation,
            // analytics submission and background task registration.
            MainWindowContentRenderedEventHandler.EventHandler += OnMainWindowContentRendered;

            // Page arguments open once the shell and the menu are up; later starts hand theirs over
            // the activation pipe.
            OmenPubSubEventBase<ShowFeatureRegionEvent>.Instance.Subscribe(OnShellReadyForPages, ThreadOption.UIThread);
            // The feedback buttons of the start checks, validation and performance pages open the
            // feedback dialog.
            FeedbackClickEvent.Instance.Subscribe(OnFeedbackClick, ThreadOption.UIThread);
            // Started before base.OnStartup, so activations that arrive while modules load are
            // queued into Properties and opened once the shell is ready.
            _protocolActivationServer = new SecurePipeServer(CommonStr.PROTOCOL_ACTIVATION_ARGUMENTS, OnProtocolActivation);
            _protocolActivationServer.StartServer();

            // Prism's startup: required types, RegisterTypes, module catalog, shell and module
            // initialization.
            base.OnStartup(startupEventArgs);

            // Reaching this point means the shell came up, so the timer's error check is
            // cancelled.
            _backgroundCrashTimer.Stop();

            if (startupEventArgs.Args.Length >= 1)
            {
                string arg = startupEventArgs.Args[0].ToLower();

                // Account is tested first and returns when enabled, so an argument matching both
                // sets only LaunchAccount. Each flag is set only when its feature toggle is on.
                WrapInLog(() =>
                {
                    if (arg.Contains("omencommandcenter://account", StringComparison.OrdinalIgnoreCase)
                        || arg.Contains("omencommandcenter:account", StringComparison.OrdinalIgnoreCase))
                    {
                        if (FeatureToggle.Instance.ShouldEnableAccountManagement())
                        {
                            this.LogInfo("Protocol activation: Launch Account Management");
                            OccCommonStore.LaunchAccount = true;
                            return;
                        }
                    }

                    if (arg.Contains("omencommandcenter://friends", StringComparison.OrdinalIgnoreCase)
                        || arg.Contains("omencommandcenter:friends", StringComparison.OrdinalIgnoreCase))
                    {
                        if (FeatureToggle.Instance.ShouldEnableFriendsWidget())
                        {
                            this.LogInfo("Protocol activation: Launch Friends");
                            OccCommonStore.LaunchFriends = true;
                        }
                    }
                }, nameof(OccCommonStore.LaunchAccount));

                // Marks the session as driven by UI test automation. The match ignores case.
                if (arg.Contains("OmenServices-UIAutomation", StringComparison.OrdinalIgnoreCase))
                {
                    AppSettingsHelper.IsRunningFromTestAutomation = true;
                }
            }
        }

        private void OnRestartApplicationEvent()
        {
            Shutdown(true);
        }

        private void OnCloseApplicationEvent()
        {
            Shutdown(false);
        }

        /// <summary>
        /// Stops the timer first, so the check runs at most once. If neither background executable
        /// is running and secure mode is off, the launch error dialog is shown.
        /// </summary>
        private void BackgroundCrashTimerElapsed(object sender, EventArgs e)
        {
            //If we get the cycle, we know OGH or BgMonitor failed to stop the timer and restart background app.
            _backgroundCrashTimer.Stop();
            if (!IsBackgroundRunning() && !SystemInfoHelper.IsWindowsSecureModeEnabled)
            {
                ShowErrorSplashDialog();
            }
        }

        /// <summary>
        /// Counts a running process under either the background executable name or the monitor
        /// executable name.
        /// </summary>
        private bool IsBackgroundRunning()
        {
            return Process.GetProcessesByName(Constants.BACKGROUND_APP_EXE_NAME).Length > 0 || // The normal case
                   Process.GetProcessesByName(Constants.BACKGROUND_APP_MONITOR_EXE_NAME).Length > 0;  //When TCB based BG Monitor is running
        }

        /// <summary>
        /// The shared Mediator aggregator and the custom region manager are registered before base.
        /// With the container's Keep rule, base's own registrations for these services do not
        /// replace them.
        /// </summary>
        protected override void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance<IEventAggregator>(Mediator.EventAggregator)
                             .RegisterSingleton<IRegionManager, OmenRegionManager>();
            base.RegisterRequiredTypes(containerRegistry);
        }

        /// <summary>
        /// Registrations for services the modules resolve. The image cache and the games repository
        /// are singletons that get their string constructor argument (cache folder, database name)
        /// through Parameters.Of. ConfigureOmenContainer runs last, and under the Keep rule it
        /// cannot override anything registered above.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            var container = containerRegistry.GetContainer();
            var cacheDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HPOmenServices", "ImageCache");

            container.Register<IImageCacheService, ImageCacheService>(Reuse.Singleton, Parameters.Of.Type<string>(_ => cacheDirectory));
            container.Register<IFileSystem, FileSystem>();
            // A delegate, so each resolve asks the analytics service for its current helper.
            container.RegisterDelegate<IAnalyticsLibraryHelper>(_ => AnalyticsService.GetAnalyticsLibraryHelper());
            container.Register<IPlatformInstallerService, SteamInstallerService>();
            container.Register<IMyGameFactory, MyGameFactory>();
            container.RegisterInstance<IFeatureToggle>(FeatureToggle.Instance);
            container.Register<IUpdaterService, UpdaterService>(Reuse.Singleton);
            container.Register<IBoostService, BoostService>();
            container.Register<IBoostedGamesHelper, BoostedGamesHelper>();
            container.Register<IOmenAIToggleHelper, OmenAIToggleHelper>();
            container.Register<IWidgetContainerHost, WidgetContainerHostControlViewModel>(Reuse.Singleton);
            container.RegisterMany<WidgetFactory>(Reuse.Singleton);
            container.Register<IFileDialogService, FileDialogService>();
            container.Register<IGamesRepository, GamesLiteRepository>(Reuse.Singleton, Parameters.Of.Type<string>(_ => GamesLiteRepository.DefaultDatabaseName));
            container.Register<IAnnouncementDialogService, AnnouncementDialogService>();

            // Maps FriendsWidgetListItem views to their view model for Prism's view model locator.
            ViewModelLocationProvider.Register<FriendsWidgetListItem, FriendsWidgetListItemViewModel>();

            ContainerRegistry.ConfigureOmenContainer(container);
        }

        /// <summary>
        /// Logs START and END around the action. If the action throws, the exception propagates and
        /// no END line is written, so the last START without an END marks the failing step.
        /// </summary>
        private void WrapInLog(Action action, string message, [CallerMemberName] string memberName = "")
        {
            this.LogInfo("START " + memberName + " - $" + message);
            action();
            this.LogInfo("END " + memberName + " - $" + message);
        }

        /// <summary>
        /// Async form of WrapInLog. configureAwait chooses whether the END log and the caller's
        /// continuation return to the captured context.
        /// </summary>
        private async Task WrapInLogAsync(Func<Task> func, bool configureAwait, string message, [CallerMemberName] string memberName = "")
        {
            this.LogInfo("START " + memberName + " - $" + message);
            await func().ConfigureAwait(configureAwait);
            this.LogInfo("END " + memberName + " - $" + message);
        }

        /// <summary>
        /// Starts the config, country code and embargo requests together and completes when all
        /// three have finished. A fault in any of them faults the returned task.
        /// </summary>
        private Task CacheValuesAsync()
        {
            var configTask = ConfigSource.GetConfigAsync();
            var countryCodeTask = PolicyAccess.GetCountryCodeAsync();
            var embargoTask = EmbargoCheck.GetIsEmbargoAsync();
            return Task.WhenAll(configTask, countryCodeTask, embargoTask);
        }

        /// <summary>
        /// Creates analytics with the country code and embargo delegates, links GA exception events
        /// to TrackException, then starts it with the work area size and the privacy consent state.
        /// The opt-in-seen flag comes from whether privacy configuration is complete.
        /// </summary>
        private void InitializeAnalytics()
        {
            this.LogInfo("Creating Opt-In");
            AnalyticsService.Create(false, PolicyAccess.GetCountryCodeAsync, EmbargoCheck.GetIsEmbargoAsync, false, 10000, 14);

            GAExecptionProcessor.GAExceptionEventHandler += (_, exceptionMessage) => AnalyticsService.TrackException(exceptionMessage);

            var privacyConfiguration = _containerExtension.Resolve<IPrivacyConfiguration>();
            AnalyticsService.SetOptInSeen(privacyConfiguration.IsComplete);
            AnalyticsService.SetOmenLoadingCompleted(true);
            AnalyticsService.Start(SystemParameters.WorkArea.Width, SystemParameters.WorkArea.Height, privacyConfiguration.IsAnalyticsEnabled, false).Await(false);

            // Gives the shared settings library the same track-event delegate.
            SharedSettings.Utilities.AnalyticsService.AnalyticsTrackEvent = AnalyticsService.AnaLibTrackEvent;
        }

        /// <summary>
        /// Copies device identity into SystemInfoUtil before the foreground feature toggle is
        /// created from it. Pavilion is true only when the device is not Omen; a device reporting
        /// both counts as Omen only.
        /// </summary>
        private void InitializeFeatureToggle(bool isOmen)
        {
            this.LogInfo("Creating FeatureToggle");
            var isPavilion = !isOmen && DeviceModel.IsPavilionGaming;

            SystemInfoUtil.IsOmen = isOmen;
            SystemInfoUtil.IsPavilion = isPavilion;
            SystemInfoUtil.IsHp = DeviceModel.IsHP;
            SystemInfoUtil.ThisSystemId = DeviceModel.ThisSystemID;
            SystemInfoUtil.DeviceType = DeviceModel.DeviceType.ToString();

            FeatureToggle.CreateForegroundFeatureToggle(AnalyticsService.GetAnalyticsLibraryHelper(), ConfigSource, PolicyAccess, SystemInfoUtil);
            this.LogInfo($"IsPavilionGaming is {isPavilion}");
        }

        /// <summary>
        /// Writes the start line with the version from a thread-pool thread.
        /// </summary>
        private Task InitializeLoggingAsync(string logDirectoryPath)
        {
            return Task.Run(() => this.LogInfo("Omen Log Started - App Version: " + _versionString));
        }

        /// <summary>
        /// Builds the unified login store for the production stack, using the app center config
        /// value and analytics consent. It turns off all ten cached login fields, applies the
        /// common settings, then lets LoginRegistration register with the current feature toggle.
        /// It depends on FeatureToggle.Instance, so it must run after InitializeFeatureToggle.
        /// </summary>
        private void InitializeUnifiedLogin()
        {
            var featureToggle = FeatureToggle.Instance;
            var privacyConfiguration = _containerExtension.Resolve<IPrivacyConfiguration>();

            ConfigAccess.RetrieveConfigValue("APP_CENTER_PART_KEY", out string appCenterConfigValue);

            var unifiedLoginStore = new IXVEVO.UnifiedLogin.Utilities.CommonStore
            {
                IsProd = true,
                IsOCC = true,
                Descriptor = ConstantsUnifiedLogin.AppDescriptor.OMEN,
                AnalyticsTrackEvent = AnalyticsService.AnaLibTrackEvent,
                VSAppCenterConfigValue = appCenterConfigValue,
                IsPrivacyConsentGiven = privacyConfiguration.IsAnalyticsEnabled
            };
            this.LogInfo("Unified Login Store created");

            OccCommonStore.UserIdCachingEnabled = "cachingOff";
            OccCommonStore.TokenCachingEnabled = "cachingOff";
            OccCommonStore.FirstNameCachingEnabled = "cachingOff";
            OccCommonStore.LastNameCachingEnabled = "cachingOff";
            OccCommonStore.UserNameCachingEnabled = "cachingOff";
            OccCommonStore.GamerHandleCachingEnabled = "cachingOff";
            OccCommonStore.AvatarIdCachingEnabled = "cachingOff";
            OccCommonStore.AvatarNameCachingEnabled = "cachingOff";
            OccCommonStore.IdentityProviderCachingEnabled = "cachingOff";
            OccCommonStore.RefreshTokenCachingEnabled = "cachingOff";

            InitializeUnifiedLoginCommonSettings();

            _containerExtension.Resolve<LoginRegistration>().RegisterOnLaunch(featureToggle);
        }

        /// <summary>
        /// Collects the feature toggle states and the lowercased country code into one
        /// CommonSettings. The inner try lets a failure in the blocked-category lookup be logged
        /// while the settings are still applied. Any other exception, such as a null country code,
        /// is logged and the settings are not applied.
        /// </summary>
        private void InitializeUnifiedLoginCommonSettings()
        {
            var featureToggle = FeatureToggle.Instance;
            var privacyConfiguration = _containerExtension.Resolve<IPrivacyConfiguration>();

            try
            {
                var countryCode = privacyConfiguration.CountryCode.ToLower();

                var weChatStatus = featureToggle.ShouldEnableWeChatIcon();
                this.LogInfo($"WeCHat status being set : {weChatStatus}.");

                var welvavelWeChatWebStatus = featureToggle.ShouldEnableWELVAVELWechatLoginForWeb();
                this.LogInfo($"welvavelWeChat status being set : {welvavelWeChatWebStatus}.");

                var welvavelWeChatWebView2Status = featureToggle.ShouldEnableWELVAVELWechatLoginForWebView2();
                this.LogInfo($"welvavelWeChatWebview status being set : {welvavelWeChatWebView2Status}.");

                var notificationSettings = featureToggle.ShouldEnableInAppNotification() && featureToggle.ShouldEnableNotificationSettingsInUL();
                this.LogInfo($"Notification settings being set : {notificationSettings}.");

                var oneCloudMigration = featureToggle.ShouldEnableOneCloudMigration();
                this.LogInfo($"oneCloudMigration settings being set : {oneCloudMigration}.");

                try
                {
                    // Blocked categories are joined with commas, for example ["a","b"] becomes
                    // "a,b". A null or empty list gives an empty string.
                    var blockedCategories = new NotificationHelper().GetBlockedNotificationCategories();
                    var blockedNotificationCategories = string.Empty;
                    if (blockedCategories != null && blockedCategories.Count > 0)
                    {
                        blockedNotificationCategories = string.Join(",", blockedCategories);
                    }

                    this.LogInfo($"blockedNotificationCategories : {blockedNotificationCategories}.");
                    AppSettingsHelper.SetBlockedNotificationCategories(blockedNotificationCategories);
                }
                catch (Exception ex)
                {
                    this.LogError($"InitializeUnifiedLogin : Setting blocked notification categories failed with exception : {ex}");
                }

                // The login server stack is always Production here, whatever stack the app itself
                // is using.
                var serverStack = IXVEVO.UnifiedLogin.Utilities.ServerStack.Production;
                var appCenterLogging = featureToggle.ShouldEnableAppCenterLogging();

                AppSettingsHelper.SetCommonSettings(new CommonSettings
                {
                    ServerStack = serverStack,
                    NotificationSettings = notificationSettings,
                    FriendsToggle = false,
                    CountryCode = countryCode,
                    WeChatStatus = weChatStatus,
                    IsOffensiveGamerHandle = false,
                    GameInformationPrivacyToggle = false,
                    VSAppCenterLoggingToggle = appCenterLogging,
                    WELVAVELWeChatWebStatus = welvavelWeChatWebStatus,
                    WELVAVELWeChatWebView2Status = welvavelWeChatWebView2Status,
                    OneCloudMigrationEnableToggle = oneCloudMigration
                });
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
        }

        /// <summary>
        /// Creates and owns the named mutex. isNewInstance says whether this process is the first.
        /// The first instance starts an endless wait on the auto-reset event and, on each signal,
        /// brings its main window to the front on the dispatcher. A later instance sets the event
        /// when asked to, and gets true back.
        /// </summary>
        private bool IsAnotherInstanceRunning(bool needBringToForeground = true)
        {
            _singleInstanceMutex = new Mutex(true, "OMENCC", out bool isNewInstance);
            // Keeps the mutex object reachable so it is not collected and released while the
            // process runs.
            GC.KeepAlive(_singleInstanceMutex);

            var eventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, "OMENCC_START");

            if (isNewInstance)
            {
                Task.Run(async () =>
                {
                    while (eventWaitHandle.WaitOne())
                    {
                        if (Dispatcher != null)
                        {
                            await Dispatcher.InvokeAsync(() =>
                            {
                                var mainWindow = Current.MainWindow;
                                mainWindow?.BringToForeground();
                            });
                        }
                    }
                }).ConfigureAwait(false);
            }
            else if (needBringToForeground)
            {
                eventWaitHandle.Set();
            }

            return !isNewInstance;
        }

        /// <summary>
        /// Runs after the main window renders. It publishes the notification check once, activates
        /// the promoted page when the window came from a toast, submits notification analytics, and
        /// registers the three launch background tasks on the dispatcher.
        /// </summary>
        private async void OnMainWindowContentRendered(object sender, EventArgs eventArgs)
        {
            if (!_notificationCheckPostMainWindow)
            {
                OmenPubSubEventBase<NotificationCheckAsyncEvent>.Instance.Publish();
                _notificationCheckPostMainWindow = true;
            }

            if (NotificationStore.MainWindowActivatedFromToast)
            {
                this.LogInfo("Activating promoted page");
                var activator = new OmenActivator();
                activator.ActivateMainWindow();
            }

            NotificationAnalytics.SubmitNotificationAnalytics();

            await Current.Dispatcher.Invoke(async () =>
            {
                this.LogInfo("Registering background tasks");

                // Registers the session-connected, user-present and user-away tasks at the same
                // time, none of them in update mode.
                await Task.WhenAll(RegisterBackgroundTask(false),
                                   RegisterBackgroundTask(false, "present"),
                                   RegisterBackgroundTask(false, "away")).ConfigureAwait(false);

                this.LogInfo("Background tasks registered");
            }).ConfigureAwait(false);

        }

        /// <summary>
        /// Matches the argument by substring in a fixed order, and the first match wins. The two
        /// get commands return the helper's integer as the exit code. Set commands return 0 or -1,
        /// and BALANCE and UNLEASH map to Default and Extreme. The method returns false only for an
        /// unknown command, which leaves exitCode at 0.
        /// </summary>
        private bool ProcessAICommands(string arg, ref int exitCode)
        {
            IXVEVO.Omen.Core.Common.Extensions.LoggingExtensions.LogInfo(this, "ProcessAICommands : arg = " + arg, nameof(ProcessAICommands));

            exitCode = 0;
            if (arg.Contains("AI_COMMAND_PERFORMANCEMODE_GETALLSUPPORTEDMODES", StringComparison.OrdinalIgnoreCase))
            {
                int result = PerformanceControlHelper.GetSupportedPerformanceModeForAI();
                OMENEventSource.Log.Info($"ProcessAICommands : AI_COMMAND_PERFORMANCEMODE_GETALLSUPPORTEDMODES , return {result}");
                exitCode = result;
            }
            else if (arg.Contains("AI_COMMAND_PERFORMANCEMODE_GETCURRENTMODE", StringComparison.OrdinalIgnoreCase))
            {
                int result = PerformanceControlHelper.GetCurrentPerformanceModeForAI();
                OMENEventSource.Log.Info($"ProcessAICommands : AI_COMMAND_PERFORMANCEMODE_GETCURRENTMODE , return {result}");
                exitCode = result;
            }
            else if (arg.Contains("AI_COMMAND_PERFORMANCEMODE_SETMODE_ECO", StringComparison.OrdinalIgnoreCase))
            {
                OMENEventSource.Log.Info("ProcessAICommands : AI_COMMAND_PERFORMANCEMODE_SETMODE_ECO");
                exitCode = SetAIPerformanceModeAndShutdown(PerformanceMode.Eco);
            }
            else if (arg.Contains("AI_COMMAND_PERFORMANCEMODE_SETMODE_COOL", StringComparison.OrdinalIgnoreCase))
            {
                OMENEventSource.Log.Info("ProcessAICommands : AI_COMMAND_PERFORMANCEMODE_SETMODE_COOL");
                exitCode = SetAIPerformanceModeAndShutdown(PerformanceMode.Cool);
            }
            else if (arg.Contains("AI_COMMAND_PERFORMANCEMODE_SETMODE_QUIET", StringComparison.OrdinalIgnoreCase))
            {
                OMENEventSource.Log.Info("ProcessAICommands : AI_COMMAND_PERFORMANCEMODE_SETMODE_QUIET");
                exitCode = SetAIPerformanceModeAndShutdown(PerformanceMode.Quiet);
            }
            else if (arg.Contains("AI_COMMAND_PERFORMANCEMODE_SETMODE_DEFAULT", StringComparison.OrdinalIgnoreCase)
                     || arg.Contains("AI_COMMAND_PERFORMANCEMODE_SETMODE_BALANCE", StringComparison.OrdinalIgnoreCase))
            {
                OMENEventSource.Log.Info("ProcessAICommands : AI_COMMAND_PERFORMANCEMODE_SETMODE_DEFAULT AI_COMMAND_PERFORMANCEMODE_SETMODE_BALANCE");
                exitCode = SetAIPerformanceModeAndShutdown(PerformanceMode.Default);
            }
            else if (arg.Contains("AI_COMMAND_PERFORMANCEMODE_SETMODE_PERFORMANCE", StringComparison.OrdinalIgnoreCase))
            {
                OMENEventSource.Log.Info("ProcessAICommands : AI_COMMAND_PERFORMANCEMODE_SETMODE_PERFORMANCE");
                exitCode = SetAIPerformanceModeAndShutdown(PerformanceMode.Performance);
            }
            else if (arg.Contains("AI_COMMAND_PERFORMANCEMODE_SETMODE_EXTREME", StringComparison.OrdinalIgnoreCase)
                     || arg.Contains("AI_COMMAND_PERFORMANCEMODE_SETMODE_UNLEASH", StringComparison.OrdinalIgnoreCase))
            {
                OMENEventSource.Log.Info("ProcessAICommands : AI_COMMAND_PERFORMANCEMODE_SETMODE_EXTREME AI_COMMAND_PERFORMANCEMODE_SETMODE_UNLEASH");
                exitCode = SetAIPerformanceModeAndShutdown(PerformanceMode.Extreme);
            }
            else
            {
                OMENEventSource.Log.Info("ProcessAICommands : Unknown AI commnad");
                return false;
            }
            return true;
        }

        private int SetAIPerformanceModeAndShutdown(PerformanceMode mode)
        {
            // Try to set mode and get the result.
            bool rtValue = PerformanceControlHelper.ModeUpdateToPerfControlBG(mode);
            // For example, Quiet failing to apply logs "result = False" and returns -1.
            this.LogInfo($"ProcessAICommands : SetAIPerformanceModeAndShutdown , mode = {mode} , result = {rtValue}");

            // "-1" represents "ERROR" and "0" represents "SUCCESS".
            if (!rtValue)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Writes the two wait times (60) and the gaming-device flag into settings, then starts
        /// OmenBGMonitor.exe from the executing assembly's folder unless a monitor is already
        /// running. The arguments come out as "fromapp False", because bool.ToString gives "False".
        /// </summary>
        private void LaunchBackgroundProcess()
        {
            OmenCommandCenterSettingsProvider.TrySetValueToSettings("EarlyBGWaitTime", 60);
            OmenCommandCenterSettingsProvider.TrySetValueToSettings("DefaultBGWaitTime", 60);
            var isGamingDevice = DeviceModel.IsOmen || DeviceModel.IsPavilionGaming;
            OmenCommandCenterSettingsProvider.TrySetValueToSettings("IsGamingDevice", isGamingDevice);

            if (!OmenSessionHelper.IsOmenBgMonitorRunning)
            {
                var monitorPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + "OmenBGMonitor.exe";
                bool fromToast = false;

                var argStr = "fromapp " + fromToast.ToString();
                Process.Start(monitorPath, argStr);
            }
        }

        /// <summary>
        /// Only logs the stack, the exception and whether the runtime is terminating. It does not
        /// stop the termination.
        /// </summary>
        private void OnCurrentAppDomainUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            var exceptionStringBuilder = new StringBuilder("Environment StackTrace: ")
                                         .AppendLine(Environment.StackTrace)
                                         .Append("CurrentDomain UnhandledException: ")
                                         .AppendLine(unhandledExceptionEventArgs.ExceptionObject.ToString())
                                         .Append("CurrentDomain IsTerminating: ")
                                         .AppendLine(unhandledExceptionEventArgs.IsTerminating.ToString());

            this.LogError(exceptionStringBuilder.ToString());
        }

        /// <summary>
        /// Logs the exception, its inner exception and the stack, sends a crash report and marks
        /// the exception handled so the dispatcher keeps running. If the splash is still showing,
        /// startup is treated as failed and the launch error dialog replaces it.
        /// </summary>
        private void OnDispatcherUnhandledException(object sender,
                                                    DispatcherUnhandledExceptionEventArgs dispatcherUnhandledExceptionEventArgs)
        {
            var exceptionStringBuilder = new StringBuilder();

            if (dispatcherUnhandledExceptionEventArgs?.Exception != null)
            {
                exceptionStringBuilder.Append("Exception: ")
                                      .AppendLine(dispatcherUnhandledExceptionEventArgs.Exception.ToString());

                if (dispatcherUnhandledExceptionEventArgs.Exception.InnerException != null)
                {
                    exceptionStringBuilder.Append("Inner Exception: ")
                                          .AppendLine(dispatcherUnhandledExceptionEventArgs.Exception.InnerException.ToString());
                }

                VSAppCenterLogger.Instance.SendCrashError(dispatcherUnhandledExceptionEventArgs.Exception);
                dispatcherUnhandledExceptionEventArgs.Handled = true;
            }

            exceptionStringBuilder.Append("Environment StackTrace: ")
                                  .AppendLine(Environment.StackTrace);

            this.LogError(exceptionStringBuilder.ToString());

            if (SplashScreenV2.IsSplashScreenVisible)
            {
                ShowErrorSplashDialog();
            }
        }

        /// <summary>
        /// If the no-UI flag file exists, it is deleted and startup exits without writing any
        /// flags. Otherwise each argument is compared exactly, case-sensitively, against the known
        /// commands, while the toast and promo checks use substrings. Every flag is written to
        /// Properties, false when absent. For example, "omencommandcenter:AutoOCCrashed" sets both
        /// AutoOC and AutoOCCrashed to true.
        /// </summary>
        private void ProcessArguments(IReadOnlyList<string> arguments, out bool isExit)
        {
            if (File.Exists(@"C:\system.sav\flags\OMCC_NO_UI.flg"))
            {
                this.LogInfo("Exit UI due to existing OMCC_NO_UI.flg");
                File.Delete(@"C:\system.sav\flags\OMCC_NO_UI.flg");
                isExit = true;
                return;
            }

            isExit = false;

            var autoOC = false;
            var autoUV = false;
            var autoOCIntuneCrashed = false;
            bool launchOnDrax2ndDisplay = false;
            var showProfileManager = false;
            var showSaveProfile = false;
            var showMyGame = false;
            var showPrivacy = false;
            var showDevice = false;
            var showGallery = false;
            var showGalleryPreview = false;
            var showBoost = false;
            var showSystemCleanerScan = false;
            var showSystemCleanerClean = false;
            var showPerformanceControl = false;
            var showNotifications = false;
            var showBroadcastControl = false;

            if (arguments != null && arguments.Count > 0)
            {
                var args = new StringBuilder();
                for (var i = 0; i < arguments.Count; ++i)
                {
                    string arg = arguments[i];
                    args.AppendFormat(arg + (i < arguments.Count - 1 ? ", " : string.Empty));

                    if (arg.Contains("Toast_DoNothing"))
                    {
                        isExit = true;
                    }

                    if (arg.Contains("omenpromo://googleonepromo"))
                    {
                        NavigateToWeb();
                        isExit = true;
                    }

                    switch (arg)
                    {
                        case "omencommandcenter:AutoUV":
                            autoUV = true;
                            break;
                        case "omencommandcenter:AutoOC":
                            autoOC = true;
                            break;
                        case "omencommandcenter:AutoOCCrashed":
                            autoOC = true;
                            autoOCIntuneCrashed = true;
                            break;
                        case "omencommandcenter:LaunchOnDrax2ndDisplay":
                            launchOnDrax2ndDisplay = true;
                            break;
                        case "omencommandcenter:profilemanager":
                        case "omencommandcenter://profilemanager/":
                            showProfileManager = true;
                            break;
                        case "omencommandcenter:newprofile":
                        case "omencommandcenter://newprofile/":
                            showSaveProfile = true;
                            break;
                        case "omencommandcenter:mygame":
                            showMyGame = true;
                            break;
                        case "omencommandcenter:privacy":
                            showPrivacy = true;
                            break;
                        case "omencommandcenter:device":
                            showDevice = true;
                            break;
                        case "omencommandcenter:imagegallery":
                            showGallery = true;
                            break;
                        case "omencommandcenter:imagepreview":
                            showGalleryPreview = true;
                            break;
                        case "omencommandcenter://notifications/":
                            showNotifications = true;
                            break;
                        case "omencommandcenter:gamebooster":
                            showBoost = true;
                            break;
                        case "omencommandcenter:systemcleanerscan":
                            showSystemCleanerScan = true;
                            break;
                        case "omencommandcenter:systemcleanerclean":
                            showSystemCleanerClean = true;
                            break;
                        case "omencommandcenter:performancecontrol":
                            showPerformanceControl = true;
                            break;
                        case "omencommandcenter:omenbroadcastcontrol":
                            showBroadcastControl = true;
                            break;
                    }
                }

                // The joined argument list is stored only when the device page was requested.
                if (showDevice)
                {
                    this.Properties["joinedArgs"] = args.ToString();
                }

                this.LogInfo($"Arguments: {args}");
            }

            this.Properties["omencommandcenter:AutoOC"] = autoOC;
            this.Properties["omencommandcenter:AutoUV"] = autoUV;
            this.Properties["omencommandcenter:AutoOCCrashed"] = autoOCIntuneCrashed;
            this.Properties["omencommandcenter:LaunchOnDrax2ndDisplay"] = launchOnDrax2ndDisplay;
            this.Properties["omencommandcenter:profilemanager"] = showProfileManager;
            this.Properties["omencommandcenter:newprofile"] = showSaveProfile;
            this.Properties["omencommandcenter:mygame"] = showMyGame;
            this.Properties["omencommandcenter:privacy"] = showPrivacy;
            this.Properties["omencommandcenter:device"] = showDevice;
            this.Properties["omencommandcenter:imagegallery"] = showGallery;
            this.Properties["omencommandcenter:imagepreview"] = showGalleryPreview;
            this.Properties["omencommandcenter:gamebooster"] = showBoost;
            this.Properties["omencommandcenter:systemcleanerscan"] = showSystemCleanerScan;
            this.Properties["omencommandcenter:systemcleanerclean"] = showSystemCleanerClean;
            this.Properties["omencommandcenter:performancecontrol"] = showPerformanceControl;
            this.Properties["omencommandcenter://notifications/"] = showNotifications;
            this.Properties["omencommandcenter:omenbroadcastcontrol"] = showBroadcastControl;
        }

        /// <summary>
        /// Loads the on-demand feedback module, which registers the dialog, and shows it.
        /// </summary>
        private void OnFeedbackClick()
        {
            // The feedback module is loaded on demand, because the dialog it shows is registered
            // by that module.
            Container.Resolve<IModuleManager>().LoadModule(nameof(OmenFeedbackModule));
            Container.Resolve<Prism.Services.Dialogs.IDialogService>().ShowDialog(CommonUIConsts.FeedbackControl, new Prism.Services.Dialogs.DialogParameters { { "version", _versionString } }, null);
        }

        /// <summary>
        /// Marks the shell ready, then opens any requests queued so far.
        /// </summary>
        private void OnShellReadyForPages()
        {
            _isShellReadyForPages = true;
            OpenLaunchPages();
        }

        /// <summary>
        /// A later start sends its arguments here before it exits; their pages open as this start's
        /// own do.
        /// </summary>
        private void OnProtocolActivation(object message)
        {
            // Only a ProtocolPostEvent with arguments is handled. The work is posted to the
            // dispatcher, because Properties and page navigation must be touched on the UI thread.
            if (message is ProtocolPostEvent { Args: not null } protocolPostEvent)
            {
                this.LogInfo($"Protocol activation: {string.Join(", ", protocolPostEvent.Args)}");
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    LaunchPageArguments.SetRequests(Properties, protocolPostEvent.Args);
                    if (_isShellReadyForPages)
                    {
                        OpenLaunchPages();
                    }
                }));
            }
        }

        /// <summary>
        /// Opens each queued request. Gallery and preview share a navigation, as do profile manager
        /// and new profile, which differ only in the new-profile flag. Anything else navigates
        /// through the Pages map. Each request has its own try, so one failure is logged and the
        /// rest still open.
        /// </summary>
        private void OpenLaunchPages()
        {
            foreach (var request in LaunchPageArguments.TakeRequests(Properties))
            {
                this.LogInfo($"Opening the page of {request}");
                try
                {
                    switch (request)
                    {
                        case LaunchPageArguments.Privacy:
                            ShowPrivacyEvent.Instance.Publish();
                            break;
                        case LaunchPageArguments.ImageGallery:
                        case LaunchPageArguments.ImagePreview:
                            _ = Features.Services.Gallery.Module.GalleryCommon.NavigateToWallaper(string.Empty);
                            break;
                        case LaunchPageArguments.ProfileManager:
                        case LaunchPageArguments.NewProfile:
                            Features.Services.Profiles.Module.Utilities.ProfileUtilities.ShowProfileManager(string.Empty, request == LaunchPageArguments.NewProfile, true);
                            break;
                        case LaunchPageArguments.Notifications:
                            EventAggregator.GetEvent<Features.Services.Homepage.Prime.Module.Events.ShowNotificationPanelEvent>().Publish();
                            break;
                        default:
                            FeatureInitiatedNavigationEvent.Instance.Publish(LaunchPageArguments.Pages[request]);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    this.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Derives a hash from the device serial number, then a second hash from the first. Both go
        /// as query parameters into the promo page opened through the shell. Failures are logged.
        /// </summary>
        private void NavigateToWeb()
        {
            try
            {
                var partner_code_hash = CryptUtil.GetHash256(DeviceHelper.QuerySerialNumberInfo(), "HASH_SALT_PLACEHOLDER");
                var token_hash = CryptUtil.GetHash256(partner_code_hash, "TOKEN_KEY_PLACEHOLDER");
                Process.Start(new ProcessStartInfo("https://www.promo.example/GoogleOnePromoOffer" + "?m=" + partner_code_hash + "&n=" + token_hash + "&jumpID=mb_ww_mu_ot_ot_cm000000_x_x_10369") { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }

        }

        /// <summary>
        /// Reports the browser load failure, then checks the browser's dependencies in the install
        /// folder. The missing files, the executing folder and whether the subprocess file exists
        /// are reported together. If the dependency check itself throws, that failure is reported
        /// instead.
        /// </summary>
        private void ProcessCefExecption(Exception cefException, string installPath, string browserExePath)
        {
            var exceptionString = "ChromiumLoadFailed - " + cefException.Message;
            this.LogError(exceptionString);

            AnalyticsService.TrackException(exceptionString);

            try
            {
                var fileNames = WebBrowserHelper.CheckDependencies(
                                                                   false,
                                                                   false,
                                                                   installPath,
                                                                   resourcesDirPath: installPath,
                                                                   browserSubProcessPath: browserExePath);
                var missingDependencies = "Missing Dll " + string.Join(", ", fileNames.ToArray());
                this.LogError(missingDependencies);

                var executablingDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                AnalyticsService.TrackException(exceptionString
                                                + " -ExecutablingDir " + executablingDir
                                                + " -FileExist " + File.Exists(browserExePath)
                                                + " - MissingDependencies - " + missingDependencies
                                                + " ");
            }
            catch (Exception ex)
            {
                exceptionString = "ChromiumLoadFailed - DependenciesCheckFailed - " + ex.Message;
                AnalyticsService.TrackException(exceptionString);
                this.LogError(exceptionString);
            }
        }

        /// <summary>
        /// Requests background access and returns on any denial or an unspecified status.
        /// userPresence picks the task: "" for session connected, "present" for user present,
        /// "away" for user away; any other value falls back to session connected. In update mode,
        /// access is removed and matching tasks are unregistered before re-registering. Otherwise
        /// an existing task with that name, ignoring case, stops the registration.
        /// </summary>
        private async Task RegisterBackgroundTask(bool isUpdating, string userPresence = "")
        {
            try
            {
                if (isUpdating)
                {
                    BackgroundExecutionManager.RemoveAccess();
                }

                var backgroundAccessStatus = await BackgroundExecutionManager.RequestAccessAsync();

                if (backgroundAccessStatus == BackgroundAccessStatus.DeniedBySystemPolicy ||
                    backgroundAccessStatus == BackgroundAccessStatus.DeniedByUser ||
                    backgroundAccessStatus == BackgroundAccessStatus.Unspecified)
                {
                    this.LogInfo("RequestAccessAsync BackgroundAccessStatus " + backgroundAccessStatus + " returning");
                    return;
                }

                var registered = false;
                var taskName = "LaunchBackgroundProcessTask";
                var entry = "OmenCommandCenterApp_BackgroundTasks.LaunchBackgroundProcessTask";
                SystemTriggerType trigger = SystemTriggerType.SessionConnected;

                if ("present" == userPresence)
                {
                    this.LogInfo("Set trigger: " + userPresence);
                    taskName = "LaunchBackgroundTaskForUserPresence";
                    entry = "OmenCommandCenterApp_BackgroundTasks.LaunchBackgroundTaskForUserPresence";
                    trigger = SystemTriggerType.UserPresent;
                }
                else if ("away" == userPresence)
                {
                    this.LogInfo("Set trigger: " + userPresence);
                    taskName = "LaunchBackgroundTaskForUserAway";
                    entry = "OmenCommandCenterApp_BackgroundTasks.LaunchBackgroundTaskForUserAway";
                    trigger = SystemTriggerType.UserAway;
                }

                foreach (var task in BackgroundTaskRegistration.AllTasks)
                {
                    if (task.Value.Name.Equals(taskName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (isUpdating)
                        {
                            task.Value.Unregister(false);
                        }
                        else
                        {
                            registered = true;
                        }
                    }
                }

                if (registered)
                {
                    this.LogInfo("Already registered. register status: " + registered);
                    return;
                }

                var taskBuilder = new BackgroundTaskBuilder
                {
                    Name = taskName,
                    TaskEntryPoint = entry
                };

                // The second argument makes the trigger repeat rather than fire once.
                taskBuilder.SetTrigger(new SystemTrigger(trigger, false));
                taskBuilder.Register();
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
        }

        /// <summary>
        /// Attaches the dispatcher and AppDomain exception handlers. UnregisterEventHandlers
        /// removes the same pair during shutdown.
        /// </summary>
        private void RegisterEventHandlers()
        {
            DispatcherUnhandledException += OnDispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += OnCurrentAppDomainUnhandledException;
        }

        private void ResetSettings()
        {
            try
            {
                // Reads and writes the setting through the store's GetValue and SetValue, and
                // saves only when the flag was set.
                bool isInDebugMode = OCCCommonStore.GetValue<bool>(() => AppProperties.Settings.Default.IsInDebugMode);
                if (isInDebugMode)
                {
                    OCCCommonStore.SetValue(() =>
                    {
                        AppProperties.Settings.Default.IsInDebugMode = false;
                        AppProperties.Settings.Default.Save();
                    });
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }

        }

        /// <summary>
        /// Sets the attempted flag before reading, so a later save happens even if this read fails.
        /// When the file is missing, none of the six Properties keys is set.
        /// </summary>
        private void RestorePlatformDataFromStore()
        {
            _platformDataRestoreAttempted = true;
            try
            {
                if (File.Exists(_platformDataFilePath))
                {
                    PlatformData platformData = Utility.ReadFromBinaryFile<PlatformData>(_platformDataFilePath);
                    Properties[PlatformDataConsts.CpuManufacturer] = platformData.CpuManufacturer;
                    Properties[PlatformDataConsts.BiosWmiCmd_IsLightingSupported] = platformData.BiosWmiCmd_IsLightingSupported;
                    Properties[PlatformDataConsts.SSID] = platformData.SSID;
                    Properties[PlatformDataConsts.Manufacturer] = platformData.Manufacturer;
                    Properties[PlatformDataConsts.OEMStringArray] = platformData.OEMStringArray;
                    Properties[PlatformDataConsts.NumberOfLogicalProcessors] = platformData.NumberOfLogicalProcessors;
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
        }

        /// <summary>
        /// Writes the start line, then routes the utilities and onboarding loggers into this
        /// application's log.
        /// </summary>
        private async Task RunInitializeLogging()
        {
            await InitializeLoggingAsync(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), APP_FILE_FOLDER));

            //Add all other logger from other modules
            CoreUtilitiesLogger.LogInfoHandler += (_, message) => this.LogInfo(message);
            CoreUtilitiesLogger.LogErrorHandler += (_, message) => this.LogError(message);

            Onboarding.Logger.LogError += message => this.LogError(message);
        }

        /// <summary>
        /// Runs on a thread-pool thread without awaiting. It is used only when the browser engine
        /// fails to initialize.
        /// </summary>
        private void RunSetInternetExplorerRegistryKeys()
        {
            Task.Run(SetInternetExplorerRegistryKeys).ConfigureAwait(false);
        }

        /// <summary>
        /// Puts the feedback module into feedback-only mode and builds a feedback service for the
        /// current server stack, where Staging maps to "stage" and any other stack to its enum
        /// name. It then shows the launch error dialog over the splash and closes the splash.
        /// </summary>
        private void ShowErrorSplashDialog()
        {
            OmenFeedbackModule.INIT_TYPE = InitType.FeedbackOnly;
            IFeedbackService feedbackService = new FeedbackService(new FileDownloader(), new HttpRequest());
            var stack = OccCommonStore.CurrentStack == ServerStack.Staging ? "stage" : OccCommonStore.CurrentStack.ToString();
            feedbackService.SetStack(stack);
            SplashScreenV2.ShowSplashDialog(() =>
            {
                return new LaunchErrorDialogView(new LaunchErrorDialogViewModel(AnalyticsService, EventAggregator, feedbackService, RegistryService));
            });
            SplashScreenV2.CloseSplashScreen();
        }

        /// <summary>
        /// Shows the secure mode dialog over the splash, then closes the splash.
        /// </summary>
        private void ShowSModeNotifyDialog()
        {
            SplashScreenV2.ShowSplashDialog(() =>
            {
                return new SModeNotifyDialog(new SModeNotifyDialogViewModel());
            });
            SplashScreenV2.CloseSplashScreen();
        }

        /// <summary>
        /// Shows the retail mode dialog over the splash, then closes the splash.
        /// </summary>
        private void ShowRetailModeNotifyDialog()
        {
            SplashScreenV2.ShowSplashDialog(() =>
            {
                return new RetailModeNotifyDialog();
            });
            SplashScreenV2.CloseSplashScreen();
        }

        /// <summary>
        /// Shows the ARM processor dialog over the splash, then closes the splash.
        /// </summary>
        private void ShowARMProcessorNotifyDialog()
        {
            SplashScreenV2.ShowSplashDialog(() =>
            {
                return new ArmProcessorNotifyDialog();
            });
            SplashScreenV2.CloseSplashScreen();
        }

        /// <summary>
        /// Returns early unless a restore was attempted. It reads the six values back from
        /// Properties with casts; a missing key gives null. A value of another type makes the cast
        /// throw, and that failure is logged without writing the file.
        /// </summary>
        private void SavePlatformDataToStore()
        {
            if (!_platformDataRestoreAttempted)
            {
                return;
            }

            try
            {
                var platformData = new PlatformData()
                {
                    CpuManufacturer = (string)this.Properties[PlatformDataConsts.CpuManufacturer],
                    BiosWmiCmd_IsLightingSupported = (byte?)this.Properties[PlatformDataConsts.BiosWmiCmd_IsLightingSupported],
                    SSID = (string)this.Properties[PlatformDataConsts.SSID],
                    Manufacturer = (string)this.Properties[PlatformDataConsts.Manufacturer],
                    OEMStringArray = (string)this.Properties[PlatformDataConsts.OEMStringArray],
                    NumberOfLogicalProcessors = (string)this.Properties[PlatformDataConsts.NumberOfLogicalProcessors]
                };

                Utility.WriteToBinaryFile(_platformDataFilePath, platformData);
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
        }

        private void SetCultureInfo()
        {
        }

        /// <summary>
        /// Sets the browser-emulation registry values for DPI and the IE11 engine for this
        /// executable's name.
        /// </summary>
        private void SetInternetExplorerRegistryKeys()
        {
            var appName = AppDomain.CurrentDomain.FriendlyName;
            RegistryHelper.SetIERegistryForDPI(appName);
            RegistryHelper.SetIERegistryForIE11(appName);
        }

        /// <summary>
        /// The browser engine is not started here. The Lazy runs on the first read of
        /// IsInitialized.Value and caches its true or false result. It uses the subprocess from the
        /// install folder, a CefCache folder and remote debugging port 0. An exception is reported
        /// and falls back to the IE registry keys, while a false Initialize only logs.
        /// </summary>
        private void SetUpCEFBrowser()
        {
            WebBrowserHelper.IsInitialized = new Lazy<bool>(() =>
            {
                string install_path = string.Empty;
                string browserExePath = string.Empty;
                try
                {
                    install_path = Core.Utilities.SystemInfoUtil.GetInstallLocation();
                    const string browserSubprocess = "CefSharp.BrowserSubprocess.exe";
                    const int remoteDebuggingPort = 0;
                    browserExePath = Path.Combine(install_path, browserSubprocess);
                    _settings = new HPBrowserSettings(LanguageUtil.GetSupportedLanguageCodeForWELVAVEL(), browserExePath, Path.Combine(OCCCommonStore.LocalAppDataPath, @"CefCache"), remoteDebuggingPort);
                    this.LogInfo("CEFBrowser SubprocessPath " + _settings.BrowserSubprocessPath);

                    if (!_settings.Initialize())
                    {
                        this.LogError("CEF Initialization failed");
                        return false;
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    ProcessCefExecption(ex, install_path, browserExePath);
                    RunSetInternetExplorerRegistryKeys();
                    return false;
                }
            });
        }

        /// <summary>
        /// Wraps the launch so that a failure to start the monitor is logged and startup continues.
        /// </summary>
        private void TryLaunchBackgroundProcess()
        {
            try
            {
                LaunchBackgroundProcess();
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
        }
        private void UnregisterEventHandlers()
        {
            DispatcherUnhandledException -= OnDispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException -= OnCurrentAppDomainUnhandledException;
        }

        /// <summary>
        /// Prefixes the version for both the HTTP and feedback user agents, so version v becomes
        /// "OGH-UL-v". A null or empty version leaves both unchanged.
        /// </summary>
        internal static void SetUserAgent(string version)
        {
            if (string.IsNullOrEmpty(version))
            {
                return;
            }

            HttpRequestHelper.UserAgent = "OGH-UL-" + version;
            OmenFeedbackModule.USER_AGENT = "OGH-UL-" + version;
        }

        private void LoadDelayHWFeatures()
        {
            // Runs on a thread-pool thread. The work that touches the UI is posted back to the
            // dispatcher inside.
            Task.Run(() => LoadAMDAdvPBOModule());
        }

        /// <summary>
        /// Runs a module outside the catalog: resolves it, runs its RegisterTypes against the live
        /// container, then its OnInitialized. The resolved object must implement IModule.
        /// </summary>
        private void InitializeModuleByType(Type moduleType)
        {
            var omenBroadcasstModule = this.Container.Resolve(moduleType) as IModule;
            omenBroadcasstModule.RegisterTypes(this.Container as IContainerRegistry);
            omenBroadcasstModule.OnInitialized(this.Container);
            this.LogInfo($"Init [{moduleType.Name}] done.");
        }

        /// <summary>
        /// Takes the menu view model from the first active view of MenuRegion and counts the
        /// second-level items of the first gear button that match Home, Performance, Fan or
        /// Overclocking. The new item goes right after them. For example, [Home,
        /// PerformanceControl, FanControl, Lighting] gives index 2 and an insert at 3, before
        /// Lighting. With no match it is appended.
        /// </summary>
        private void SetDeviceFeatureMenuItemToMenuModule(DeviceEnums.DeviceFeature deviceFeature)
        {
            var menuControlView = CommonServiceLocator.ServiceLocator.Current.GetInstance<IRegionManager>().Regions["MenuRegion"].ActiveViews.First() as MenuControl;
            var menuControlViewModel = menuControlView.DataContext as MenuControlViewModel;
            var instance = menuControlViewModel.GetMenuControlModelInstaance();
            var menuControlModel = instance as MenuControlModel;

            try
            {
                var index = -1;
                menuControlViewModel.GearButtonCollection.First()
                   .SecondLevelMenuCollection.ToList()
                   .ForEach(x =>
                   {
                       if (x.MenuData.Contains("HomeControl") ||
                           x.MenuData.Contains("PerformanceControl") ||
                           x.MenuData.Contains("FanControl") ||
                           x.MenuData.Contains("Overclocking"))
                       {
                           index++;
                       }
                   });
                if (index > -1)
                {
                    menuControlViewModel.GearButtonCollection.First().SecondLevelMenuCollection.Insert(index + 1, menuControlModel.FeatureToMenuItemDictionary[deviceFeature]);
                }
                else
                {
                    menuControlViewModel.GearButtonCollection.First().SecondLevelMenuCollection.Add(menuControlModel.FeatureToMenuItemDictionary[deviceFeature]);
                }
                this.LogInfo($"Add [{deviceFeature}] done.");
            }
            catch (Exception ex)
            {
                this.LogError($"SetDeviceFeatureMenuItemToMenuModule() exception: {ex}");
            }
        }


        /// <summary>
        /// Adds the menu item and then initializes the curve optimizer module, only on AMD chipsets
        /// whose device data has the curve optimizer. Both are posted to the UI thread because they
        /// change the menu collection and register views.
        /// </summary>
        private void LoadAMDAdvPBOModule()
        {
            if (DeviceModel.OmenPlatform.ChipsetVendor == Core.Common.Models.ChipsetType.AMD
                && DeviceModel.DeviceJsonHasCurveOptimizer)
            {
                Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    SetDeviceFeatureMenuItemToMenuModule(DeviceEnums.DeviceFeature.Overclocking);
                    InitializeModuleByType(typeof(AMDCurveOptimizerModule.AMDCurveOptimizerModule));
                }));
            }
        }

    }
}
