/*
 * Boots and shuts down the Prism desktop application. The constructor records the version, the
 * HTTP user agent and launch timing in Application.Properties. OnStartup then runs a fixed
 * sequence: it cleans stale folders, reads protocol arguments, takes a shortcut for
 * background-only launches, and runs a named-mutex single-instance check that forwards arguments
 * to an already running copy. After that it sets up logging, parses arguments into Properties
 * flags, restores cached platform data, shows the splash screen, loads config, analytics, the
 * browser and feature toggles, and finally calls base.OnStartup, which drives container
 * registration, the module catalog and shell creation. Properties serves as the shared bag between
 * argument parsing, platform-data restore and save, and the splash screen. OnExit saves platform
 * data, disposes shared sources and kills the process.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Threading;
using Windows.ApplicationModel.Background;
using Windows.Storage;
using DesktopNotifications;
using DryIoc;
using IXVEVO.Omen.CommonData;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.ConsentManager;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PipeUtility.Customization;
using IXVEVO.Omen.Core.Common.ProcessHelper;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.VirtualDesktop;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Browser.Utilities;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Controls.Factories.Widgets;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module;
using IXVEVO.Omen.OmenCommandCenter.Internal;
using IXVEVO.Omen.OmenCommandCenter.Notification;
using IXVEVO.Omen.OmenCommandCenter.Properties;
using IXVEVO.Omen.OmenCommandCenter.Views;
using IXVEVO.Omen.SharedSettings.Registration;
using IXVEVO.UnifiedLogin.Utilities;
using Microsoft.AppCenter.Crashes;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Formatters;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NotificationCommonLib;
using Prism.DryIoc;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using static IXVEVO.Omen.Core.Analytics.Analytics;
using static IXVEVO.Omen.Core.Utilities.OCCCommonStore;

namespace IXVEVO.Omen.OmenCommandCenter
{
    /// <summary>
    ///     Represents an Omen Command Center Application.
    /// </summary>
    public sealed partial class App : PrismApplication
    {
        #region Constructor

        /// <summary>
        /// Creates the Omen Command Center Application..
        /// </summary>
        public App()
        {
            // ResourceAssembly can be null. In that case _versionString stays null, and
            // SetUserAgent then returns without setting any user agent.
            if (ResourceAssembly != null)
            {
                var version = ResourceAssembly.GetName().Version;
                _versionString = version.ToString();
            }

            SetUserAgent(_versionString);

            // Set the startup launch time in the application properties
            // to enable its consumption in the splash screen.
            Properties[Core.Common.Structs.LaunchOCCArgs.StartupLaunchDateTimeUtc] = DateTime.UtcNow;
            // The stopwatch starts in the constructor, before OnStartup runs. Anything reading it
            // therefore measures from application construction, not from the splash screen.
            Properties[Core.Common.Structs.LaunchOCCArgs.StartupStopwatch] = Stopwatch.StartNew();

            // RunContinuationsAsynchronously stops code awaiting this signal from running inline
            // on the thread that completes it. Work that waits for main content rendering cannot
            // then block whoever signals it.
            Properties[Core.Utilities.Constants.MAIN_CONTENT_RENDERED_SIGNAL] = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        #endregion Constructor

        #region Accessors

        /// <summary>
        /// This folder name is used twice. It is the log directory under LocalApplicationData, and
        /// it is one of the folders that OnStartup may delete when the package cache lacks it.
        /// </summary>
        private const string APP_FILE_FOLDER = "HPOMEN";

        private const string APP_LOG_FILE_NAME = "HPOMEN.log";

        /// <summary>
        /// Matched case-insensitively as a substring of the first launch argument only. Any first
        /// argument containing this text takes the background-only path.
        /// </summary>
        private const string LAUNCH_BACKGROUND_ONLY = "omenbackgroundapplaunch";

        /// <summary>
        /// Computed once per process and shared by RestorePlatformDataFromStore and
        /// SavePlatformDataToStore, so both always touch the same file.
        /// </summary>
        private static readonly string _platformDataFilePath = System.IO.Path.Combine(CommonConsts.SystemSaveDir, "PlatformDataStore.json");

        // Constant for the log file path
        private const string LOG_PATH = "LocalCache//Local//HPOMEN";

        private const string PLATFORM_DATA_STORE_FILE_NAME = "PlatformDataStore.json";

        /// <summary>
        /// Static, so the pending-notification check published on content rendering happens only
        /// once per process, however many times the rendered event fires.
        /// </summary>
        private static bool _notificationCheckPostMainWindow;

        private readonly string _versionString;

        /// <summary>
        /// Filled from the crash query in TryLogAppCrashAsync and only written to the log.
        /// </summary>
        private bool _didAppCrash;

        /// <summary>
        /// Gates the save on exit. Platform data is written back only after a restore was
        /// attempted, so an exit that happens before the restore step does not overwrite the store
        /// with empty values.
        /// </summary>
        private bool _platformDataRestoreAttempted;

        private NetworkingReport _networkingReport;

        private HPBrowserSettings _settings;

        /// <summary>
        /// Held in a field so the named mutex stays referenced for the whole process lifetime.
        /// OnExit disposes it.
        /// </summary>
        private Mutex _singleInstanceMutex;

        /// <summary>
        /// The same instance feeds CacheValuesAsync, the IConfigAccess registration and the
        /// foreground feature toggle, and OnExit disposes it. A replacement must be made before any
        /// of those run.
        /// </summary>
        private ForegroundConfigSource ConfigSource { get; } = new ForegroundConfigSource();

        private IEventAggregator EventAggregator { get; set; }

        private ForegroundEmbargoCheck EmbargoCheck { get; } = new ForegroundEmbargoCheck();
        /// <summary>
        /// Used by the local LaunchAccount function in OnStartup to flag account or friends
        /// launches requested by protocol arguments.
        /// </summary>
        private IOCCCommonStore OccCommonStore { get; } = new OCCCommonStore();

        private ForegroundPolicyAccess PolicyAccess { get; } = new ForegroundPolicyAccess();

        private ISystemInfoUtil SystemInfoUtil { get; } = new SystemInfoUtil();

        private IThemeSelector ThemeSelector { get; } = new ThemeSelector();

        /// <summary>
        /// Registers the background task.
        /// </summary>
        /// <param name="triggerName">name of the trigger.</param>
        /// <param name="trigger">trigger.</param>
        public static void RegisterBackgroundTask(string triggerName, IBackgroundTrigger trigger)
        {
            // Registration is skipped when any existing task already has this name. The entry
            // point is fixed to the notification-analytics task whatever triggerName is. Failures
            // are logged and never thrown to the caller.
            try
            {
                foreach (var iter in BackgroundTaskRegistration.AllTasks)
                {
                    // This comparison is exact and case-sensitive, unlike the instance
                    // RegisterBackgroundTask overload, which matches names with
                    // InvariantCultureIgnoreCase.
                    if (iter.Value.Name == triggerName)
                        // the background task has been already registered
                    {
                        return;
                    }
                }

                var taskBuilder = new BackgroundTaskBuilder { Name = triggerName };
                taskBuilder.SetTrigger(trigger);
                taskBuilder.TaskEntryPoint = "OmenCommandCenterApp_BackgroundTasks.SubmitNotificationAnalyticsTask";
                taskBuilder.Register();
            }
            catch (System.Exception ex)
            {
                "OmenCommandCenterApp::App".LogException(ex,
                    message:"Failed to register background task.");
            }
        }

        /// <summary>
        ///     Checks the background process privileges.
        /// </summary>
        internal bool CheckBackgroundProcessPrivileges(IProcessHelper processHelper, bool showErrorDialog = true)
        {
            // Returns true only when the background executable runs with a conflicting identity.
            // With showErrorDialog the user sees the administrator error and the application shuts
            // down, yet true is still returned. Any exception is logged and treated as no
            // conflict, giving false.
            try
            {
                var backgroundAppHasConflict = processHelper.HasConflictWithProcess(Core.Utilities.Constants.BACKGROUND_APP_EXE_NAME, new WindowsIdentityProcess());
                if (backgroundAppHasConflict)
                {
                    this.LogError($"OGH process and background process elevation mismatch.");
                    if (showErrorDialog)
                    {
                        SplashScreenV2.ShowSplashErrorDialog<AdministratorError>(() => new AdministratorError());
                        Shutdown();
                    }

                    return true;
                }
            }
            catch (Exception exc)
            {
                this.LogException(exc);
            }

            return false;
        }

        /// <summary>
        ///     Configures the module catalog.
        /// </summary>
        /// <param name="moduleCatalog">The module catalog.</param>
        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            // Modules are added in a fixed order: defaults, entire-region modules, device modules,
            // feature-region modules, then the menu. Resolving IFeatureToggle works because Prism
            // calls RegisterTypes before ConfigureModuleCatalog and FeatureToggle.Instance was
            // created in OnStartup before base.OnStartup.
            base.ConfigureModuleCatalog(moduleCatalog);

            var featureToggle = Container.Resolve<IFeatureToggle>();

            moduleCatalog.AddDefaultModules();
            moduleCatalog.AddEntireRegionModules(featureToggle);
            moduleCatalog.AddDeviceFeatureModules();
            moduleCatalog.AddFeatureRegionModules(featureToggle);

            // Show home page menu options from the main menu
            moduleCatalog.AddModule<MenuModule>();
        }

        protected override IContainerExtension CreateContainerExtension()
        {
            // Auto concrete type resolution lets unregistered concrete classes resolve.
            // IfAlreadyRegistered.Keep makes the first registration of a service win, so the types
            // registered in RegisterRequiredTypes before calling base are not replaced by Prism's
            // defaults. Disposable transients are tracked and disposed with the container.
            return PrismContainerExtension.Create(
                new Container(Rules.Default.WithAutoConcreteTypeResolution()
                    .WithDefaultIfAlreadyRegistered(IfAlreadyRegistered.Keep).WithTrackingDisposableTransients()
                    , null));
        }

        protected override Window CreateShell()
        {
            // The resolved IShell implementation must derive from Window. Otherwise the cast
            // throws InvalidCastException and no shell is created.
            return (Window)Container.GetContainer().Resolve<IShell>();
        }

        protected override void InitializeModules()
        {
            base.InitializeModules();

            // The splash screen is closed only after every module has been initialized, so the
            // user does not see a half-populated shell.
            CloseSplashScreenEvent.Instance.Publish();
        }

        protected override void OnActivated(EventArgs eventArgs)
        {
            this.LogInfo($"OCC Application is activated.");
            // The flag is set through a queued dispatcher call, whereas OnDeactivated clears it
            // synchronously on the current thread.
            Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService.ProfileManager.Instance.IsOccActived = true;
            }));
            base.OnActivated(eventArgs);
        }

        protected override void OnDeactivated(EventArgs eventArgs)
        {
            this.LogInfo($"OCC Application is deactivated.");
            IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService.ProfileManager.Instance.IsOccActived = false;
            base.OnDeactivated(eventArgs);
        }

        /// <summary>
        ///     Called when [exit]. Dispose when the application closes.
        /// </summary>
        /// <param name="exitEventArgs">The <see cref="ExitEventArgs" /> instance containing the event data.</param>
        protected override void OnExit(ExitEventArgs exitEventArgs)
        {
            // Cleared on a new store instance as the first exit step, before platform data is
            // saved and logging stops.
            new OCCCommonStore().IsLaunchByGeForceNowNotification = false;
            // Runs before base.OnExit and before logging stops, so a save failure can still be
            // logged through LogException.
            SavePlatformDataToStore();
            this.LogInfo("OMEN is shutting down.");
            base.OnExit(exitEventArgs);

            // Waits at most 1000 ms for analytics to close, then continues with disposal whether
            // or not the close finished.
            Analytics.Close().Wait(1000);
            ConfigSource?.Dispose();
            PolicyAccess?.Dispose();
            EmbargoCheck?.Dispose();
            // Releasing the mutex lets a later launch become the first instance again.
            _singleInstanceMutex?.Dispose();
            UnregisterEventHandlers();
            OMENLogListener.StopTracing();

            // Killing the current process ends any remaining background work, such as the endless
            // single-instance wait loop. No code after this line runs.
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        ///     Called when [startup] initialize the application.
        /// </summary>
        /// <param name="startupEventArgs">The <see cref="StartupEventArgs" /> instance containing the event data.</param>
        protected override async void OnStartup(StartupEventArgs startupEventArgs)
        {
            // The same aggregator instance is registered in RegisterRequiredTypes, so the
            // application and resolved components publish on one event bus.
            EventAggregator = Mediator.EventAggregator;

            // localPath points at the package's LocalCache\Local folder under the user profile.
            // appSettingsPath is the ordinary LocalApplicationData folder.
            string localPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "AppData\\Local\\Packages\\AD2F1837.OMENCommandCenter_v10z8vjag6ke6\\LocalCache\\Local");
            string appSettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Remove the HPOMEN and HPOmenServices folders from the local application data when the package cache lacks them
            string[] pathsToDelete = new string[] { APP_FILE_FOLDER, "HPOmenServices" };
            try
            {
                foreach (var folder in pathsToDelete)
                {
                    // A folder is removed recursively from LocalApplicationData only when the
                    // package cache lacks it and the local copy exists. Any IO failure is
                    // swallowed by the empty catch so startup continues.
                    if (!Directory.Exists(Path.Combine(localPath, folder)) && Directory.Exists(Path.Combine(appSettingsPath, folder)))
                    {
                        Directory.Delete(Path.Combine(appSettingsPath, folder), true);
                    }
                }
            }
            catch { }

            // Extract the last launch method from the protocol launch arguments if it exists
            var lastLaunchMethod = string.Empty;
            foreach (var arg in startupEventArgs.Args)
            {
                if (!arg.StartsWith("omencommandcenter://")) continue;

                try
                {
                    if (string.IsNullOrWhiteSpace(arg)) continue;
                    var uri = new Uri(arg);
                    var queryString = HttpUtility.ParseQueryString(uri.Query);
                    lastLaunchMethod = queryString.Get("lm") ?? string.Empty;
                    break;
                }
                catch (UriFormatException uriFormatException)
                {
                    this.LogException(uriFormatException, $"Launch Argument \"{arg}\" was invalid URI.");
                }
            }

            if (!string.IsNullOrWhiteSpace(lastLaunchMethod))
            {
                // The TryParse result is ignored. When the text does not match a member,
                // launchMethodValue holds default(AutoLaunchEnum), and that default is what gets
                // stored.
                Enum.TryParse<AutoLaunchEnum>(lastLaunchMethod, out var launchMethodValue);
                IXVEVO.Omen.Core.Common.AutoLaunchConfig.AutoLaunchValue = launchMethodValue;
            }

            // Only launch the background process when requested
            if (startupEventArgs.Args.Length > 0 && startupEventArgs.Args[0].Contains(LAUNCH_BACKGROUND_ONLY, StringComparison.OrdinalIgnoreCase))
            {
                // The background-only launch copies the agent id, starts the background monitor
                // and shuts down. It returns before notification registration, the single-instance
                // check, logging and any UI, so no window is ever shown.
                Analytics.CopyOverAgentCidIfNeeded();
                LaunchBackgroundProcess();
                Shutdown();
                return;
            }

            // IMPORTANT! This need to be called early in OCC app launch
            DesktopNotificationManagerCompat.RegisterAumidAndComServer<OmenActivator>(Utility.OmenAumid);
            // Notification registration runs before the single-instance check, so it also happens
            // in a second process that only forwards its arguments and exits.
            DesktopNotificationManagerCompat.RegisterActivator<OmenActivator>();
            var testReleaseVersion = 0;
            // TestReleaseVersion keeps 0 when the registry value is absent. Any stored value other
            // than ReleaseVersion.Test maps to Production.
            OmenCommandCenterRegistry.TryGetValueFromRoot<int>("TestReleaseVersion", ref testReleaseVersion);
            FeatureToggle.TestReleaseVersion =
                (Core.Utilities.ReleaseVersion)testReleaseVersion == Core.Utilities.ReleaseVersion.Test
                ? Core.Utilities.ReleaseVersion.Test
                : Core.Utilities.ReleaseVersion.Production;
            // The pipe factory receives custom JSON serializer settings keyed by one pipe name. It
            // is configured before the forwarding pipe client below and before any other pipe is
            // opened.
            CustomizedPipeFactory.Create(new ReadOnlyDictionary<string, JsonSerializerSettings>(
                new Dictionary<string, JsonSerializerSettings>() { { "IXVEVO.Omen.Background.RewardsBg", RewardsCommonLib.PipeUtility.PipeUtility.Setting } }));

            // Check if OCC is already running, if so re-activate that running instance
            // Once the OCC is up and running see what the protocol launch argument is
            if (IsAnotherInstanceRunning())
            {
                // A second instance forwards its arguments to the running one as a
                // ProtocolPostEvent over the activation pipe. With no arguments, only the start
                // event set in IsAnotherInstanceRunning asks the first instance to come forward.
                if (startupEventArgs.Args.Length > 0)
                {
                    var pipeClient =
                        new SecurePipeClient("IXVEVO.Omen.Protocol.ActivationArguments");
                    var message = new ProtocolPostEvent
                    {
                        Args = startupEventArgs.Args
                    };
                    await pipeClient.SendMsgAsync(message);
                }

                // After forwarding, the desktop switch command is sent and this process shuts down
                // without creating its own UI.
                VirtualDesktopSwitcher.SendSwitchDesktopCommand();
                Shutdown();
                return;
            }

            // Logging starts only after the single-instance decision, so processes that forward
            // and exit never open the log file. Event handlers and argument parsing come after it,
            // so they run with logging active.
            await RunInitializeLogging();
            // Unhandled-exception handlers are attached once tracing is running. OnExit detaches
            // them again.
            WrapInLog(RegisterEventHandlers, nameof(RegisterEventHandlers));

            // Process Startup args
            ProcessArguments(startupEventArgs.Args, out var isExit);
            if (isExit)
            {
                Shutdown();
                return;
            }

            // Restoring here sets _platformDataRestoreAttempted, which allows OnExit to write the
            // data back. Localization resources are loaded before the splash screen appears.
            WrapInLog(RestorePlatformDataFromStore, nameof(RestorePlatformDataFromStore));
            WrapInLog(LocalizationUtility.LoadLocalizedResourceDictionary, nameof(LocalizationUtility.LoadLocalizedResourceDictionary));

            // The theme selector is handed to the splash screen before it is shown. The same
            // instance is later registered in the container as IThemeSelector.
            SplashScreenV2.ThemeSelector = ThemeSelector;
            SplashScreenV2.ShowSplashScreen();

            _networkingReport = NetworkingReport.Instance;
            // Exceptions from starting the background monitor are caught and logged inside
            // TryLaunchBackgroundProcess, so a failed launch does not stop startup.
            WrapInLog(TryLaunchBackgroundProcess, nameof(TryLaunchBackgroundProcess));
            // Config, country code and embargo status are fetched concurrently and awaited before
            // InitializeAnalytics, which reads the country code next.
            await WrapInLogAsync(CacheValuesAsync, false, nameof(CacheValuesAsync));

            WrapInLog(InitializeAnalytics, nameof(InitializeAnalytics));

            // SetUpCEFBrowser only assigns a Lazy. The browser engine is actually initialized on
            // the first read of WebBrowserHelper.IsInitialized.Value.
            WrapInLog(SetUpCEFBrowser, nameof(SetUpCEFBrowser));
            // Update WebView2 runtime if needed
            WrapInLogAsync(new WebView2Installer(SystemInfoUtil).InstallWebView2RuntimeIfNeededTask, false, "InstallWebView2RuntimeIfNeededTask");
            // Both driver-detection tasks start at once. The combined task from Task.WhenAll is
            // not awaited, so startup continues while they run, as it does for the WebView2
            // installer task.
            var driverInfoListTask = WrapInLogAsync(BaseDriverDetection.InitializeDriverInfoListAsync, false, nameof(BaseDriverDetection.InitializeDriverInfoListAsync));
            var driverInfoMappingsTask = WrapInLogAsync(BaseDriverDetection.InitializeDriverInfoMappingsAsync, false, nameof(BaseDriverDetection.InitializeDriverInfoMappingsAsync));
            Task.WhenAll(driverInfoListTask, driverInfoMappingsTask);
            WrapInLog(OmenHwndSourceHook.Instance.Init, nameof(OmenHwndSourceHook));
            WrapInLogAsync(Utility.ProtectProcess, false, "DarkArts");

            // The device family is read once here and passed to InitializeFeatureToggle, which
            // derives the related family flags from it.
            var isOmen = DeviceModel.IsOmen;

            WrapInLog(ResetSettings, nameof(ResetSettings));
            // The feature toggle must exist before base.OnStartup, because RegisterTypes registers
            // FeatureToggle.Instance and ConfigureModuleCatalog resolves it. TryLogAppCrashAsync
            // and LaunchAccount also read it.
            InitializeFeatureToggle(isOmen);

            WrapInLog(SetCultureInfo, nameof(SetCultureInfo));

            // The handler is attached before base.OnStartup creates the shell, so the first
            // content-rendered event of the main window is not missed.
            MainWindowContentRenderedEventHandler.EventHandler += OnMainWindowContentRendered;

            // Prism now creates the container, runs RegisterRequiredTypes, RegisterTypes and
            // ConfigureModuleCatalog, creates the shell and initializes modules.
            base.OnStartup(startupEventArgs);

            // Not awaited. The crash check runs until its first await and then returns here. Its
            // exceptions are caught and logged inside the method.
            TryLogAppCrashAsync();

            // Check for Single Sign On
            if (startupEventArgs.Args.Length > 0)
            {
                // Only the first argument, lowercased, is checked for account or friends
                // activation. Both the "://" and the ":" forms are accepted.
                var arg = startupEventArgs.Args[0].ToLower();

                // Account management wins. When it is requested and enabled, the function returns
                // before the friends check. When the account feature is disabled, the friends
                // check still runs.
                void LaunchAccount()
                {
                    if (arg.Contains("omencommandcenter://account") || arg.Contains("omencommandcenter:account"))
                    {
                        if (FeatureToggle.Instance.ShouldEnableAccountManagement())
                        {
                            this.LogInfo("Protocol activation: Launch Account Management");
                            OccCommonStore.LaunchAccount = true;
                            return;
                        }
                    }

                    if (arg.Contains("omencommandcenter://friends") || arg.Contains("omencommandcenter:friends"))
                    {
                        if (FeatureToggle.Instance.ShouldEnableFriendsWidget())
                        {
                            this.LogInfo("Protocol activation: Launch Friends");
                            OccCommonStore.LaunchFriends = true;
                        }
                    }
                }

                WrapInLog(LaunchAccount, nameof(LaunchAccount));

                // Device widget AOT
                if (arg.Contains("OmenServices-UIAutomation", StringComparison.OrdinalIgnoreCase))
                {
                    // The lowercased argument is matched case-insensitively against the automation
                    // marker. A match flags the run as test automation for the rest of the
                    // process.
                    AppSettingsHelper.IsRunningFromTestAutomation = true;
                }
            }
        }

        /// <summary>
        /// Registers the types.
        /// </summary>
        /// <param name="containerRegistry">The container registry.</param>
        protected override void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            // These run before base.RegisterRequiredTypes. With the IfAlreadyRegistered.Keep rule,
            // the shared aggregator and OmenRegionManager take precedence over Prism's default
            // registrations.
            containerRegistry.RegisterInstance<IEventAggregator>(Mediator.EventAggregator);
            containerRegistry.RegisterSingleton<IRegionManager, OmenRegionManager>();
            base.RegisterRequiredTypes(containerRegistry);
        }

        /// <summary>
        /// Registers the types.
        /// </summary>
        /// <param name="containerRegistry">The container registry.</param>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The underlying DryIoc container exposes RegisterDelegate, RegisterMany and Reuse,
            // which the Prism registry abstraction lacks.
            var container = containerRegistry.GetContainer();

            container.RegisterInstance<IPolicyAccess>(PolicyAccess);
            container.RegisterInstance<IConfigAccess>(ConfigAccess.Create(ConfigSource));
            // The delegate is registered with the default transient reuse, so
            // Analytics.GetAnalyticsLibraryHelper is called on each resolution.
            container.RegisterDelegate<IAnalyticsLibraryHelper>(_ => Analytics.GetAnalyticsLibraryHelper());

            container.RegisterInstance<ISystemInfoUtil>(SystemInfoUtil);
            // This requires InitializeFeatureToggle to have run first, which OnStartup guarantees
            // by calling it before base.OnStartup.
            container.RegisterInstance<IFeatureToggle>(FeatureToggle.Instance);

            container.Register<Features.Services.Install.Updater.Module.Utilities.IUpdaterService, Features.Services.Install.Updater.Module.Utilities.UpdaterService>(Reuse.Singleton);
            container.RegisterInstance<ISettingsRegistry>(SharedSettings.SharedSettings.GetRegistry());

            container.RegisterInstance<IThemeSelector>(ThemeSelector);

            // RegisterMany registers the factory under the service types it implements, and all of
            // them share one singleton instance.
            container.RegisterMany<WidgetFactory>(Reuse.Singleton);

            container.Register<IPaginationControl, PaginationControlViewModel>();
            container.ConfigureOmenContainer();
        }

        #endregion Methods

        /// <summary>
        /// Invokes the action synchronously on the calling thread. Exceptions propagate unchanged
        /// to the caller.
        /// </summary>
        private static void WrapInLog(Action action, string message, [CallerMemberName] string memberName = "")
        {
            action.Invoke();
        }

        /// <summary>
        /// Starts the function and awaits it with the given ConfigureAwait. Callers that do not
        /// await the returned task leave any exception stored inside that task.
        /// </summary>
        private static async Task WrapInLogAsync(Func<Task> func, bool configureAwait, string message, [CallerMemberName] string memberName = "")
        {
            await func.Invoke().ConfigureAwait(configureAwait);
        }

        /// <summary>
        /// The three fetches start concurrently. The returned task completes when all finish and
        /// faults if any of them faults. The results themselves are not read here.
        /// </summary>
        private Task CacheValuesAsync()
        {
            Task<JObject> configGetter = ConfigSource.GetConfigAsync();
            Task<string> countryCodeGetter = PolicyAccess.GetCountryCodeAsync();
            Task<bool> isEmbargoGetter = EmbargoCheck.GetIsEmbargoAsync();
            return Task.WhenAll(configGetter, countryCodeGetter, isEmbargoGetter);
        }

        /// <summary>
        /// Copy crash report attachments to a "logCopy" directory within
        /// our local logs directory.
        /// </summary>
        /// <param name="logPath">The destination path of crash reports.</param>
        private string[] CopyCrashAttachments(string logPath)
        {
            // The copy folder is created under logPath when missing. Matching files are sorted
            // newest first and copied with overwrite.
            string logCopyPath = System.IO.Path.Combine(logPath, "logCopy");

            // If destination directory does not exist, create it
            if (!Directory.Exists(logCopyPath))
            {
                Directory.CreateDirectory(logCopyPath);
            }

            // Copies all crash logs/dmp and etl files to location
            var directoryInfo = new DirectoryInfo(logPath);
            FileInfo[] files = directoryInfo
                .GetFiles("HPOMEN*")
                .OrderByDescending(fileInfo => fileInfo.CreationTime)
                .ToArray();

            string[] attachments = new string[files.Length];

            // The loop walks backwards, so copying happens oldest to newest, while attachments
            // keeps the newest-first order. For files A (newest), B and C, the copies are made as
            // C, B, A, and the array is [A', B', C']. With no matching files the array is empty.
            for (int i = files.Length - 1; i >= 0; i--) // Copy in order oldest -> newest
            {
                var file = files[i];
                var filePath = System.IO.Path.Combine(logCopyPath, file.Name);
                file.CopyTo(filePath, true);
                attachments[i] = filePath;
            }

            return attachments;
        }

        private void InitializeAnalytics()
        {
            this.LogInfo("Creating Opt-In");
            // Analytics receives the policy country-code and embargo lookups as delegates rather
            // than values.
            Analytics.Create(false, PolicyAccess.GetCountryCodeAsync, EmbargoCheck.GetIsEmbargoAsync);

            // Exceptions reported through the processor are tracked without flushing.
            GAExecptionProcessor.GAExceptionEventHandler += (sender, exceptionMessage) => Analytics.TrackException(exceptionMessage, false);
            Analytics.SetOptInSeen(ConsentDataStore.HasSeenAPrivacy);
            Analytics.SetOmenLoadingCompleted(true);
            // The UI thread blocks until the country code arrives. Running the lookup through
            // Task.Run starts it without the UI synchronization context, so its continuations do
            // not need the blocked thread.
            var countryCode = Task.Run(() => PolicyAccess.GetCountryCodeAsync()).ConfigureAwait(true).GetAwaiter().GetResult();
            OMENEventSource.Log.Info($"Creating Unified Login Store and setting Policy country code: {countryCode}");
            CommonStore storeForUnifiedLoginLibrary = new CommonStore();
            storeForUnifiedLoginLibrary.IsProd = true;
            storeForUnifiedLoginLibrary.IsOCC = true;
            storeForUnifiedLoginLibrary.Descriptor = ConstantsUnifiedLogin.AppDescriptor.OCCD;
            storeForUnifiedLoginLibrary.AnalyticsTrackEvent = AnaLibTrackEvent; // points to a static method in the One and Only Analytics class
            // The login store receives the country code in lowercase. The same value appears in
            // the log line above.
            storeForUnifiedLoginLibrary.CountryCode = countryCode.ToLower();
            this.LogInfo("Unified Login Store created");
        }

        private void InitializeFeatureToggle(bool isOmen)
        {
            this.LogInfo("Creating FeatureToggle");
            // isPavilion can only be true when isOmen is false, so the two flags are never both
            // true.
            var isPavilion = !isOmen && DeviceModel.IsPavilionGaming;
            SystemInfoUtil.IsOmen = isOmen;
            SystemInfoUtil.IsPavilion = isPavilion;
            SystemInfoUtil.IsHp = DeviceModel.IsHP;
            SystemInfoUtil.DeviceType = DeviceModel.DeviceType.ToString();
            // The device flags are set on SystemInfoUtil before the toggle is created, and the
            // toggle receives that same instance.
            FeatureToggle.CreateForegroundFeatureToggle(GetAnalyticsLibraryHelper(), ConfigSource, PolicyAccess,
                SystemInfoUtil);
            this.LogInfo($"IsPavilionGaming is {isPavilion}");
        }

        private Task InitializeLoggingAsync(string logDirectoryPath)
        {
            // Tracing starts on a pool thread. The returned task completes once the listener is
            // running and the first log line with the version has been written.
            Task initialize = Task.Run(() =>
            {
                OMENLogListener.StartTracing(OMENEventSource.Log, logDirectoryPath, string.Empty, APP_LOG_FILE_NAME, new JsonEventTextFormatter());
                this.LogInfo($"Omen Log Started - App Version: {_versionString}");
            });
            return initialize;
        }

        private bool IsAnotherInstanceRunning()
        {
            // Check if OCC is already running, if it is we re-activate that running instance.
            // Attempting to create a Mutex as the way to check if CC is running.
            _singleInstanceMutex = new Mutex(true, "OMENCC", out var newInstance);
            GC.KeepAlive(_singleInstanceMutex);
            // This auto-reset named event lets a later launch wake the first instance. Each Set
            // releases a single WaitOne.
            var secondInstanceStartEvent = new EventWaitHandle(false, EventResetMode.AutoReset, "OMENCC_START");
            if (newInstance)
            {
                // First instance. Start non-completing background task to catch further requests to launch
                _ = Task.Run(async () =>
                {
                    // WaitOne without a timeout returns only true when signalled, so the loop
                    // never ends on its own. It holds a pool thread until the process is killed in
                    // OnExit.
                    while (secondInstanceStartEvent.WaitOne())
                    {
                        if (Dispatcher != null)
                        {
                            // got event from 2nd OCC that asked for main window - show ours!
                            await Dispatcher.InvokeAsync(() =>
                            {
                                var window = Current.MainWindow;
                                // When no main window exists yet, for example while the splash
                                // screen is still up, the request is dropped.
                                if (window == null) return;
                                window.BringToForeground();
                            });
                        }
                    }
                }).ConfigureAwait(false);
            }
            else
            {
                // not 1st instance, send mark that we launched, and ask for the display of the main window
                secondInstanceStartEvent.Set();
            }

            // true means another instance owns the mutex and this process should forward its
            // arguments and exit.
            return !newInstance;
        }

        /// <summary>
        /// Launches the background process.
        /// </summary>
        private void LaunchBackgroundProcess()
        {
            // The settings and the launch happen only when the background monitor is not already
            // running. Both wait-time values are set to 60, and the gaming flag is true for either
            // device family.
            if (!OmenSessionHelper.IsOmenBgMonitorRunning)
            {
                OmenCommandCenterRegistry.TrySetValueToSettings("EarlyBGWaitTime", 60);
                OmenCommandCenterRegistry.TrySetValueToSettings("DefaultBGWaitTime", 60);

                bool isGaming = DeviceModel.IsOmen || DeviceModel.IsPavilionGaming;
                OmenCommandCenterRegistry.TrySetValueToSettings("IsGamingDevice", isGaming);

                string baseDir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string command = $@"{baseDir}\OmenBGMonitor.exe";
                bool isFromOmenCC = false; // app launch
                // isFromOmenCC.ToString() gives "False", so the monitor executable next to this
                // assembly is started with "fromapp False". A missing executable makes
                // Process.Start throw to the caller.
                string arguments = "fromapp " + isFromOmenCC.ToString();
                Process.Start(command, arguments);
            }

        }

        // log all unhandled exceptions coming from app domain
        private void OnCurrentAppDomainUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            // Records the current stack, the exception object and whether the runtime is
            // terminating. It only logs and cannot stop termination.
            var eventText = new StringBuilder("Environment StackTrace: ")
                .AppendLine(Environment.StackTrace)
                .Append("CurrentDomain UnhandledException: ")
                .AppendLine(unhandledExceptionEventArgs.ExceptionObject.ToString())
                .Append("CurrentDomain IsTerminating: ")
                .AppendLine(unhandledExceptionEventArgs.IsTerminating.ToString());

            this.LogError(eventText.ToString());
        }

        // Log all dispatcher unhandled exceptions not catch thrown by the application.
        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs dispatcherUnhandledExceptionEventArgs)
        {
            var eventText = new StringBuilder();

            // A null argument or a missing exception skips crash reporting and leaves Handled
            // unset, and only the stack is logged.
            if (dispatcherUnhandledExceptionEventArgs?.Exception != null)
            {
                eventText.Append("Exception: ").AppendLine(dispatcherUnhandledExceptionEventArgs.Exception.ToString());

                if (dispatcherUnhandledExceptionEventArgs.Exception.InnerException != null)
                {
                    eventText
                        .Append("Inner Exception: ")
                        .AppendLine(dispatcherUnhandledExceptionEventArgs.Exception.InnerException.ToString());
                }

                VSAppCenterLogger.Instance.SendCrashError(dispatcherUnhandledExceptionEventArgs.Exception);
                // Marking the exception handled keeps the dispatcher running instead of ending the
                // application, after the crash error has been sent.
                dispatcherUnhandledExceptionEventArgs.Handled = true; // so that the crash report sent
            }

            eventText.Append("Environment StackTrace: ").AppendLine(Environment.StackTrace);
            this.LogError(eventText.ToString());
        }

        /// <summary>
        /// Runs on every content-rendered event. Toast activation, notification analytics
        /// submission and background-task registration repeat each time, while the notification
        /// check runs once.
        /// </summary>
        private async void OnMainWindowContentRendered(object sender, EventArgs eventArgs)
        {
            // notification check needs to run only once either here or earlier (if MainWindow gets display only later)
            if (!_notificationCheckPostMainWindow)
            {
                // Check if there's a pending notification
                NotificationCheckAsyncEvent.Instance.Publish();
                _notificationCheckPostMainWindow = true;
            }

            if (NotificationStore.MainWindowActivatedFromToast)
            {
                this.LogInfo("Activating promoted page");
                var activation = new OmenActivator();
                // When the window was opened from a toast, the activator brings up the page
                // promoted by that toast.
                activation.ActivateMainWindow();
            }

            // Post the analytics for any notification responses stored in the data store.
            NotificationAnalytics.SubmitNotificationAnalytics();

            // Dispatcher.Invoke with an async lambda returns the lambda's Task. That Task is
            // awaited, so this handler finishes only after all three registrations complete.
            await Application.Current.Dispatcher.Invoke(async () =>
            {
                this.LogInfo("Registering background tasks");
                // Registers the session-connected, user-present and user-away tasks concurrently.
                // isUpdating is false, so tasks that already exist are kept.
                await Task.WhenAll(RegisterBackgroundTask(false),
                RegisterBackgroundTask(false, "present"),
                RegisterBackgroundTask(false, "away")).ConfigureAwait(false);
                this.LogInfo("Background tasks registered");
            }).ConfigureAwait(false);
        }

        private void ProcessArguments(IReadOnlyList<string> arguments, out bool isExit)
        {
            // The flag file is one-shot. It is deleted and the UI exits, and in that case no
            // Properties flags are written.
            if (File.Exists("C:\\system.sav\\flags\\OMCC_NO_UI.flg"))
            {
                this.LogInfo("Exit UI due to existing OMCC_NO_UI.flg");
                File.Delete("C:\\system.sav\\flags\\OMCC_NO_UI.flg");
                isExit = true;
                return;
            }

            isExit = false;
            var isAutoOCApp = false;
            var isAutoUVApp = false;
            var isAutoOCCrashedApp = false;
            var isLaunchOnDrax2ndDisplayApp = false;
            var isLaunchProfilemanagerPage = false;
            var isLaunchNewProfilePopup = false;
            var isLaunchRewardsPage = false;
            var isLaunchMyGamePage = false;
            var isLaunchPrivacyPage = false;
            var isLaunchDevicePage = false;
            var isLaunchImageGallery = false;
            var isLaunchImagePreview = false;
            var isLaunchSystemCleanerScan = false;
            var isLaunchSystemCleanerClean = false;
            var isLaunchSharedSettings = false;
            var isIsLaunchOMENPerformanceControlDirectCall = false;
            var isLaunchNotificationsPage = false;

            // Each argument is matched exactly and case-sensitively. Unknown arguments are
            // ignored. A "Toast_DoNothing" substring sets isExit but parsing continues, so the
            // flags are still stored.
            if (arguments != null && arguments.Count > 0)
            {
                StringBuilder argsConstructor = new StringBuilder();
                for (var index = 0; index < arguments.Count; index++)
                {
                    var arg = arguments[index];
                    // Arguments are joined with ", ", so ["a", "b"] becomes "a, b" for the log
                    // line and for joinedArgs.
                    argsConstructor.Append(arg + (index < (arguments.Count - 1) ? ", " : string.Empty));
                    if (arg.Contains("Toast_DoNothing"))
                    {
                        isExit = true;
                    }
                    switch (arg)
                    {
                        case "omencommandcenter:AutoUV":
                            isAutoUVApp = true;
                            break;

                        case "omencommandcenter:AutoOC":
                            isAutoOCApp = true;
                            break;

                        case "omencommandcenter:AutoOCCrashed":
                            // The crashed variant also sets the plain AutoOC flag, so consumers of
                            // AutoOC see both launches.
                            isAutoOCApp = true;
                            isAutoOCCrashedApp = true;
                            break;

                        case "omencommandcenter:LaunchOnDrax2ndDisplay":
                            isLaunchOnDrax2ndDisplayApp = true;
                            break;

                        case "omencommandcenter:profilemanager":
                        case "omencommandcenter://profilemanager/":
                            isLaunchProfilemanagerPage = true;
                            break;

                        case "omencommandcenter:newprofile":
                        case "omencommandcenter://newprofile/":
                            isLaunchNewProfilePopup = true;
                            break;

                        case "omencommandcenter:rewards":
                        case "omencommandcenter://rewards/":
                            isLaunchRewardsPage = true;
                            break;

                        case "omencommandcenter:mygame":
                            isLaunchMyGamePage = true;
                            break;

                        case "omencommandcenter:privacy":
                            isLaunchPrivacyPage = true;
                            break;

                        case "omencommandcenter:device":
                            isLaunchDevicePage = true;
                            break;

                        case "omencommandcenter:imagegallery":
                            isLaunchImageGallery = true;
                            break;

                        case "omencommandcenter:imagepreview":
                            isLaunchImagePreview = true;
                            break;

                        case "omencommandcenter:systemcleanerscan":
                            isLaunchSystemCleanerScan = true;
                            break;

                        case "omencommandcenter:systemcleanerclean":
                            isLaunchSystemCleanerClean = true;
                            break;

                        case "omencommandcenter://sharedsettings/directcall":
                            isLaunchSharedSettings = true;
                            break;

                        case "omencommandcenter:performancecontrol":
                            isIsLaunchOMENPerformanceControlDirectCall = true;
                            break;

                        case "omencommandcenter://notifications/":
                            isLaunchNotificationsPage = true;
                            break;
                    }
                }

                if (isLaunchDevicePage)
                {
                    // The joined argument text is stored only when the device page was requested.
                    Properties["joinedArgs"] = argsConstructor.ToString();
                }

                this.LogInfo($"Arguments: {argsConstructor}");
            }

            // All seventeen keys are written on every call that passes the flag-file check. Each
            // key uses the argument text itself and is false when the argument was absent.
            Properties["omencommandcenter:AutoOC"] = isAutoOCApp;
            Properties["omencommandcenter:AutoUV"] = isAutoUVApp;
            Properties["omencommandcenter:AutoOCCrashed"] = isAutoOCCrashedApp;
            Properties["omencommandcenter:LaunchOnDrax2ndDisplay"] = isLaunchOnDrax2ndDisplayApp;
            Properties["omencommandcenter:profilemanager"] = isLaunchProfilemanagerPage;
            Properties["omencommandcenter:newprofile"] = isLaunchNewProfilePopup;
            Properties["omencommandcenter:rewards"] = isLaunchRewardsPage;
            Properties["omencommandcenter:mygame"] = isLaunchMyGamePage;
            Properties["omencommandcenter:privacy"] = isLaunchPrivacyPage;
            Properties["omencommandcenter:device"] = isLaunchDevicePage;
            Properties["omencommandcenter:imagegallery"] = isLaunchImageGallery;
            Properties["omencommandcenter:imagepreview"] = isLaunchImagePreview;
            Properties["omencommandcenter:systemcleanerscan"] = isLaunchSystemCleanerScan;
            Properties["omencommandcenter:systemcleanerclean"] = isLaunchSystemCleanerClean;
            Properties["omencommandcenter://sharedsettings/directcall"] = isLaunchSharedSettings;
            Properties["omencommandcenter:performancecontrol"] = isIsLaunchOMENPerformanceControlDirectCall;
            Properties["omencommandcenter://notifications/"] = isLaunchNotificationsPage;
        }

        /// <summary>
        ///     Processes the cef exception.
        /// </summary>
        /// <param name="cefException">The cef exception.</param>
        /// <param name="installPath">The install path.</param>
        /// <param name="browserExePath">The browser executable path.</param>
        private void ProcessCefExecption(System.Exception cefException, string installPath, string browserExePath)
        {
            // CEF Initialization didn't work, check if all the dependencies are Installed
            var message = $"ChromiumLoadFailed - {cefException.Message}";
            // The load failure is logged and tracked before the dependency check, so it is
            // recorded even when the check itself throws.
            this.LogError(message);
            Analytics.TrackException(message, shouldFlush: false);
            try
            {
                // A failure of the dependency check is reported under its own message in the catch
                // below.
                var missingDependencies = WebBrowserHelper.CheckDependencies(false, false, installPath, null, browserExePath, installPath);
                // An empty result still produces the text "Missing Dll " with nothing after it.
                var dependenciesCheckMessage = "Missing Dll " + string.Join(", ", missingDependencies.ToArray());
                this.LogError(dependenciesCheckMessage);
                var executingPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                Analytics.TrackException($"{message} -ExecutablingDir {executingPath} " +
                                         $"-FileExist {File.Exists(browserExePath)} - " +
                                         $"MissingDependencies - {dependenciesCheckMessage} ", shouldFlush: false);
            }
            catch (System.Exception dependenciesCheckException)
            {
                message = $"ChromiumLoadFailed - DependenciesCheckFailed - {dependenciesCheckException.Message}";
                Analytics.TrackException(message, shouldFlush: false);
                this.LogError(message);
            }
        }

        /// <summary>
        /// Restart background task upon system sleep or resume and other cases.
        /// </summary>
        /// <param name="isUpdating">indicate whether is updating.</param>
        /// <param name="userPresence">user present or away.</param>
        private async Task RegisterBackgroundTask(bool isUpdating, string userPresence = "")
        {
            try
            {
                // When updating, background access is removed and requested again. Every task with
                // a matching name is then unregistered and registered anew.
                if (isUpdating)
                {
                    BackgroundExecutionManager.RemoveAccess();
                }

                var accessStatus = await BackgroundExecutionManager.RequestAccessAsync();
                // On a denied or unspecified status no task is registered, and the method logs the
                // status and returns.
                if (accessStatus == BackgroundAccessStatus.DeniedByUser ||
                    accessStatus == BackgroundAccessStatus.DeniedBySystemPolicy ||
                    accessStatus == BackgroundAccessStatus.Unspecified)
                //If either of these are the case no background task should be run.
                {
                    this.LogInfo("RequestAccessAsync BackgroundAccessStatus " + accessStatus +
                                      " returning");
                    return;
                }

                var isRegistered = false;
                var taskName = "LaunchBackgroundProcessTask";
                var entryPoint = "OmenCommandCenterApp_BackgroundTasks.LaunchBackgroundProcessTask";
                // The defaults apply to the session-connected task. Any userPresence other than
                // "present" or "away", including the empty default, keeps them.
                var trigger = SystemTriggerType.SessionConnected;
                if (userPresence == "present")
                {
                    this.LogInfo("Set trigger: " + userPresence);
                    taskName = "LaunchBackgroundTaskForUserPresence";
                    entryPoint = "OmenCommandCenterApp_BackgroundTasks.LaunchBackgroundTaskForUserPresence";
                    trigger = SystemTriggerType.UserPresent;
                }
                else if (userPresence == "away")
                {
                    this.LogInfo("Set trigger: " + userPresence);
                    taskName = "LaunchBackgroundTaskForUserAway";
                    entryPoint = "OmenCommandCenterApp_BackgroundTasks.LaunchBackgroundTaskForUserAway";
                    trigger = SystemTriggerType.UserAway;
                }

                foreach (var item in BackgroundTaskRegistration.AllTasks)
                {
                    // Names are compared case-insensitively. Without updating, any match marks the
                    // task as registered and it is left untouched.
                    if (!item.Value.Name.Equals(taskName, StringComparison.InvariantCultureIgnoreCase)) continue;
                    if (isUpdating)
                    {
                        item.Value.Unregister(false);
                    }
                    else
                    {
                        isRegistered = true;
                    }
                }

                if (isRegistered)
                {
                    this.LogInfo("Already registered. register status: " + isRegistered);
                    return;
                }

                var builder = new BackgroundTaskBuilder
                {
                    Name = taskName,
                    TaskEntryPoint = entryPoint
                };

                // Passing false makes the trigger fire on every occurrence instead of once.
                builder.SetTrigger(new SystemTrigger(trigger, false));
                builder.Register();
            }
            catch (System.Exception ex)
            {
                this.LogException(ex);
            }
        }

        /// <summary>
        /// Registers the event handlers.
        /// </summary>
        private void RegisterEventHandlers()
        {
            // Paired with UnregisterEventHandlers in OnExit, so both handlers are attached exactly
            // once per run.
            DispatcherUnhandledException += OnDispatcherUnhandledException;

            // Returns the current appDomain (where the application code runs)
            AppDomain.CurrentDomain.UnhandledException += OnCurrentAppDomainUnhandledException;
        }

        /// <summary>
        /// Reset SettingsStore when there is IsInDebug = true
        /// </summary>
        private void ResetSettings()
        {
            // Nothing changes unless the persisted debug flag is set. When set, it is cleared and
            // saved, so the reset applies to this launch only.
            if (!GetValue(() => Settings.Default.IsInDebugMode))
            {
                return;
            }

            SetValue(() =>
            {
                Settings.Default.IsInDebugMode = false;
                Settings.Default.Save();
            });
        }

        /// <summary>
        /// Here we restore some important platform values which are only retreived on DLL access
        /// in other processes and thus cannot be accessed in Foreground OCC
        /// </summary>
        private void RestorePlatformDataFromStore()
        {
            // The flag is set before the try, so a missing file or a failed read still enables the
            // save on exit.
            _platformDataRestoreAttempted = true;
            try
            {
                if (File.Exists(_platformDataFilePath))
                {
                    // Six values are copied into Properties under PlatformDataConsts keys.
                    // SavePlatformDataToStore reads back exactly these keys.
                    var platformData = Utility.ReadFromBinaryFile<PlatformData>(_platformDataFilePath);

                    Properties[PlatformDataConsts.CpuManufacturer] = platformData.CpuManufacturer;
                    Properties[PlatformDataConsts.BiosWmiCmd_IsLightingSupported] = platformData.BiosWmiCmd_IsLightingSupported;
                    Properties[PlatformDataConsts.SSID] = platformData.SSID;
                    Properties[PlatformDataConsts.Manufacturer] = platformData.Manufacturer;
                    Properties[PlatformDataConsts.OEMStringArray] = platformData.OEMStringArray;
                    Properties[PlatformDataConsts.NumberOfLogicalProcessors] = platformData.NumberOfLogicalProcessors;
                }
            }
            catch (System.Exception ex)
            {
                this.LogException(ex);
            }
        }

        private async Task RunInitializeLogging()
        {
            // Logs go to the HPOMEN folder under LocalApplicationData, in the file named by
            // APP_LOG_FILE_NAME.
            await InitializeLoggingAsync(
                System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), APP_FILE_FOLDER));
            // Messages from the shared utilities logger are forwarded into this app's log.
            // Subscription happens after tracing has started.
            CoreUtilitiesLogger.LogInfoHandler += (_, message) => this.LogInfo(message);
            CoreUtilitiesLogger.LogErrorHandler += (_, message) => this.LogError(message);
        }

        private void RunSetInternetExplorerRegistryKeys()
        {
            // The registry changes run on a pool thread without being awaited, so the browser
            // fallback never blocks the caller.
            _ = Task.Run(() =>
            {
                SetInternetExplorerRegistryKeys();
            }).ConfigureAwait(false);
        }

        /// <summary>Saves the platform data to the store.</summary>
        private void SavePlatformDataToStore()
        {
            // When no restore was attempted, the existing store file is left unchanged.
            if (!_platformDataRestoreAttempted)
            {
                return;
            }

            try
            {
                // When restore found no file, the keys are absent, the indexer yields null and the
                // casts store nulls. A value of a different type throws InvalidCastException,
                // which is logged, and nothing is written.
                var platformData = new PlatformData
                {
                    CpuManufacturer = (string)Properties[PlatformDataConsts.CpuManufacturer],
                    BiosWmiCmd_IsLightingSupported = (byte?)Properties[PlatformDataConsts.BiosWmiCmd_IsLightingSupported],
                    SSID = (string)Properties[PlatformDataConsts.SSID],
                    Manufacturer = (string)Properties[PlatformDataConsts.Manufacturer],
                    OEMStringArray = (string)Properties[PlatformDataConsts.OEMStringArray],
                    NumberOfLogicalProcessors = (string)Properties[PlatformDataConsts.NumberOfLogicalProcessors]
                };

                Utility.WriteToBinaryFile(_platformDataFilePath, platformData);
            }
            catch (System.Exception ex)
            {
                this.LogException(ex);
            }
        }

        private void SetCultureInfo()
        {
        }

        /// <summary>
        ///     Sets the internet explorer registry keys.
        /// </summary>
        private void SetInternetExplorerRegistryKeys()
        {
            // The app domain's friendly name identifies this executable to both IE registry
            // helpers.
            var appName = AppDomain.CurrentDomain.FriendlyName;
            RegistryHelper.SetIERegistryForDPI(appName);
            RegistryHelper.SetIERegistryForIE11(appName);
        }

        /// <summary>
        ///     Setups the CEF browser.
        /// </summary>
        private void SetUpCEFBrowser()
        {
            // Lazy defaults to ExecutionAndPublication, so the factory runs once even with
            // concurrent readers. Its true or false result is cached, so a failed initialization
            // is not retried.
            WebBrowserHelper.IsInitialized = new Lazy<bool>(() =>
            {
                string installLocation = string.Empty;
                string exePath = string.Empty;
                try
                {
                    installLocation = Core.Utilities.SystemInfoUtil.GetInstallLocation();
                    var browserSubprocessName = "CefSharp.BrowserSubprocess.exe";
                    var remoteDebuggingPort = 0;
                    exePath = System.IO.Path.Combine(installLocation, browserSubprocessName);
                    _settings = new HPBrowserSettings(
                        LanguageUtil.GetSupportedLanguageCodeForWELVAVEL(),
                        exePath,
                        System.IO.Path.Combine(OCCCommonStore.LocalAppDataPath, "CefCache"),
                        remoteDebuggingPort);

                    this.LogInfo($"CEFBrowser SubprocessPath {_settings.BrowserSubprocessPath}");

                    // A false return from Initialize is logged and reported as not initialized,
                    // without the exception path or the IE registry fallback.
                    if (!_settings.Initialize())
                    {
                        this.LogError($"CEF Initialization failed");
                        return false;
                    }

                    return true;
                }
                catch (System.Exception ex)
                {
                    // On an exception the failure and its missing dependencies are reported first.
                    // The IE registry keys are then set as a fallback.
                    ProcessCefExecption(ex, installLocation, exePath);
                    RunSetInternetExplorerRegistryKeys();
                    return false;
                }
            });
        }
        private void TryLaunchBackgroundProcess()
        {
            try
            {
                // Wrapping here keeps monitor launch failures out of OnStartup. The
                // background-only path calls LaunchBackgroundProcess without this wrapper.
                LaunchBackgroundProcess();
            }
            catch (System.Exception ex)
            {
                this.LogException(ex);
            }
        }

        // Logs app crashes since CC GA is not available here yet
        private async Task TryLogAppCrashAsync()
        {
            // Crash attachments are prepared only when the toggle enables the crash logger. Any
            // exception in the block is logged and ignored.
            if (FeatureToggle.Instance.ShouldEnableAppCenterLogging())
            {
                try
                {
                    VSAppCenterLogger.Initialize();
                    var didCrashInPreviousLaunch = await Crashes.HasCrashedInLastSessionAsync().ConfigureAwait(false);
                    _didAppCrash = didCrashInPreviousLaunch;

                    this.LogInfo($"Inside crash attachment condition, didAppCrash: {_didAppCrash} ");

                    // Log files are looked up in the parent of the package LocalFolder, under
                    // LocalCache/Local/HPOMEN. Without package identity, ApplicationData.Current
                    // throws, which the catch logs.
                    var parent = Directory.GetParent(ApplicationData.Current.LocalFolder.Path).FullName;
                    var logPath = System.IO.Path.Combine(parent, LOG_PATH);
                    var logAttachments = CopyCrashAttachments(logPath);

                    // With no log files, no attachment callback is set.
                    if (logAttachments.Length == 0) return;

                    var attachments = new ErrorAttachmentLog[logAttachments.Length];
                    // Attachments keep the newest-first order from CopyCrashAttachments. Each file
                    // is read fully into memory.
                    for (var index = logAttachments.Length - 1; index >= 0; index--)
                    {
                        var logAttachment = logAttachments[index];
                        attachments[index] = ErrorAttachmentLog.AttachmentWithBinary(File.ReadAllBytes(logAttachment), System.IO.Path.GetFileName(logAttachment), "app/crashdump");
                    }

                    // The callback ignores its report argument and returns the same attachment
                    // array for every crash report.
                    Crashes.GetErrorAttachments = _ => attachments;
                }
                catch (System.Exception ex)
                {
                    this.LogException(ex, message: "Exception while attach application crash logs");
                }
            }
        }

        /// <summary>
        /// Unregisters the event handlers.
        /// </summary>
        private void UnregisterEventHandlers()
        {
            // Mirrors RegisterEventHandlers. It runs during OnExit after analytics and config
            // sources are disposed.
            DispatcherUnhandledException -= OnDispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException -= OnCurrentAppDomainUnhandledException;
        }

        // Sets the user agent used for HTTP requests and feedback
        internal static void SetUserAgent(string version)
        {
            // A null or empty version leaves both user agents unchanged.
            if (string.IsNullOrEmpty(version))
                return;

            OmenCommandCenterRegistry.TryGetValueFromSettings<string>("UserAgent", out var userAgent, "OGH-UL-" + version);
            HttpRequestHelper.UserAgent = userAgent;
            OmenFeedback.OmenFeedbackModule.USER_AGENT = userAgent;
        }
    }
}
