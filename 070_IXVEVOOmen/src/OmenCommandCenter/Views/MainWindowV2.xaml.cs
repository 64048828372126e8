/*
 * Runs the main shell window. The constructor wires window, system and pub-sub events, and a Win32
 * message hook is added once the native handle exists. From then on the window's scale, position
 * and shell appearance follow the screen it sits on. ScaleWindow, UpdateShellAppearance,
 * RestoreWindowState and SetDefaultSizeAndPosition share WindowScale, _lastDisplay and
 * _isDragging, while the static _winLock serializes appearance changes, DPI handling and moves
 * onto the Drax screen. On a Drax device the window shows as MiniShell on the screen
 * HpseuSettingHelper names and as Shell elsewhere, and ShellAppearanceChangedEvent announces each
 * choice. After content renders, background tasks log launch timing and CPU/RAM load, poll GPU
 * readings every second until closing, and report launch and use time through
 * RewardsEventPipeUtility.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Api;
using IXVEVO.Omen.Core.Common.CommonTypes;
using IXVEVO.Omen.Core.Common.DPI;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.GA;
using IXVEVO.Omen.Core.Common.HpseuSetting;
using IXVEVO.Omen.Core.Common.SendbirdDynamicMessageRepository;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.GPU;
using IXVEVO.Omen.Core.Common.VirtualDesktop;
using IXVEVO.Omen.Core.Common.WinSdk;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Controls.DismissBanner;
using IXVEVO.Omen.Core.UI.Common.Controls.ShellMessageQueue;
using IXVEVO.Omen.Core.UI.Common.Converters;
using IXVEVO.Omen.Core.UI.Common.DesignFeed;
using IXVEVO.Omen.Core.UI.Common.DPI;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Utilities.SystemAdvPerformanceHelper;
using IXVEVO.Omen.Core.UI.Controls.MessageBox;
using IXVEVO.Omen.Core.UI.Controls.Signup;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.AppRating.Module;
using IXVEVO.Omen.Features.Services.Install.Updater.Module;
using IXVEVO.Omen.Features.Services.LoginManagement.Clients;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using IXVEVO.Omen.ImageGalleryModule.Repositories;
using IXVEVO.Omen.NetworkBoosterModule.Views;
using IXVEVO.Omen.NotificationModule.Common;
using IXVEVO.Omen.NotificationModule.Messages;
using IXVEVO.Omen.NotificationModule.Repository;
using IXVEVO.Omen.NotificationModule.ViewModels;
using IXVEVO.Omen.OmenCommandCenter.Constants;
using IXVEVO.Omen.OmenCommandCenter.Internal;
using IXVEVO.Omen.OmenCommandCenter.Services;
using IXVEVO.Omen.OmenCommandCenter.Services.Update;
using IXVEVO.Omen.OmenCommandCenter.ViewModels;
using IXVEVO.Omen.OmenCommandCenter.Views.Home;
using IXVEVO.Omen.OverclockingAMDModule.Constants;
using IXVEVO.Omen.PerseusLightingModule.Constants;
using IXVEVO.Omen.PerseusLightingModule.Utilities;
using IXVEVO.Omen.PerseusLightingModule.Views;
using IXVEVO.Omen.PrivacyModule.Events;
using IXVEVO.Omen.PrivacyModule.UI.Views;
using IXVEVO.Omen.Properties;
using IXVEVO.Omen.RewardsCommonLib;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Event;
using IXVEVO.Omen.SystemOptimizerModule;
using IXVEVO.Omen.TuringLightingModule.Constants;
using IXVEVO.Omen.TyphonLightingModule.Constants;
using IXVEVO.Omen.UIModule.UserControls;
using Microsoft.Win32;
using NotificationCommonLib.Repository;
using Prism.Events;
using Screen = System.Windows.Forms.Screen;

namespace IXVEVO.Omen.OmenCommandCenter.Views
{
    /// <summary>
    /// Interaction logic for MainWindowV2.xaml
    /// </summary>
    public sealed partial class MainWindowV2 : IShell
    {
        #region Constant

        internal const int DEFAULT_WINDOW_WIDTH = 1564;
        internal const int DEFAULT_WINDOW_HEIGHT = 940;
        internal const int MIN_WINDOW_WIDTH = 1280;

        /// <summary>
        /// Size the layout is designed at. ScaleWindow divides the client size in DIPs by these
        /// values. RestoreWindowState and SetDefaultSizeAndPosition use them as the base window
        /// size before DPI and WindowScale are applied.
        /// </summary>
        internal const double DESIGN_WIDTH = 1564;
        internal const double DESIGN_HEIGHT = 940;

        /// <summary>
        /// Clamp range for the scale ScaleWindow computes off the Drax screen. A window smaller
        /// than 60% of the design size still gets 0.6, and one larger than the design size stays at
        /// 1.0, so content is never scaled up.
        /// </summary>
        internal const double MIN_WINDOW_SCALE = 0.6;
        internal const double MAX_WINDOW_SCALE = 1.0;

        #endregion Constant

        #region Fields

        /// <summary>
        /// Static, so every instance shares it. It serializes UpdateShellAppearance, OnDpiChanged
        /// and MoveToDrax. Monitor locks are reentrant, so the nested calls UpdateShellAppearance →
        /// MoveToDrax and OnDpiChanged → UpdateShellAppearance on one thread do not block.
        /// </summary>
        private static readonly object _winLock = new object();

        /// <summary>
        /// Set on WM_ENTERSIZEMOVE and cleared on WM_EXITSIZEMOVE. While true, ScaleWindow keeps
        /// _lastDisplay, and UpdateShellAppearance and OnDpiChanged do nothing.
        /// </summary>
        private bool _isDragging;

        /// <summary>
        /// Type name of the DataContext that marks the custom title bar. The WM_NCHITTEST handler
        /// compares it to turn hits on that control into caption hits.
        /// </summary>
        private const string TITLE_CONTROL_MODEL = "TitleControlV2ViewModel";

        #endregion Fields

        #region Properties

        /// <summary>
        /// Device name of the screen used as the baseline when deciding whether a move changed the
        /// shell appearance. It is taken at drag start, after each non-drag ScaleWindow, and after
        /// an appearance switch.
        /// </summary>
        private string _lastDisplay;

        #endregion Properties

        #region Fields

        /// <summary>
        /// Read once from the XAML DataContext with an as-cast, so it is null if that DataContext
        /// is another type. Every handler that touches it assumes it is set.
        /// </summary>
        private readonly MainWindowV2ViewModel _viewModel;

        /// <summary>
        /// Snapshot of the consent store at construction. HandleConsentEventCallback uses it to run
        /// its first-time logic once, then sets it to true.
        /// </summary>
        private bool _hasSeenPrivacy;
        /// <summary>
        /// Starts true and goes false while a ToggleMiniShellMaskEvent asks for the mask. While
        /// false, UpdateShellAppearance picks Shell even on the Drax screen.
        /// </summary>
        private bool _isCommonModulesCompleted = true;

        /// <summary>
        /// Captured when the window is constructed; PostEndForRewards sends it with the close time
        /// as the usage span.
        /// </summary>
        private readonly DateTime _omenStartTime = DateTime.UtcNow;
        /// <summary>
        /// Upper bound on launch-report attempts in PostStartForRewards.
        /// </summary>
        private readonly int MAX_REPORT_TRIES = 5;

        /// <summary>
        /// Shared settings store used for login state, first-run flag, first-time-user flag and
        /// launch count.
        /// </summary>
        private readonly OCCCommonStore store = new OCCCommonStore();

        /// <summary>
        /// Loop condition of the GPU polling task. It is set false in both Closing and Closed so
        /// the loop ends within about a second.
        /// </summary>
        private bool _isRunning;

        /// <summary>
        /// Marks that DraxScreen has been resolved, so a null result is cached too and not looked
        /// up again.
        /// </summary>
        private bool _draxScreenInitialized;
        private Screen _draxScreen;
        /// <summary>
        /// Re-entry guard for MoveToDrax on the same thread, which the reentrant _winLock alone
        /// would not stop.
        /// </summary>
        private bool _isMoving;

        #endregion

        #region Constructors

        public MainWindowV2()
        {
            // Set before InitializeComponent so the polling task started on ContentRendered sees
            // the window as running.
            _isRunning = true;
            InitializeComponent();
            ShowInTaskbar = true;

            // Must follow InitializeComponent, since the DataContext comes from the XAML.
            _viewModel = DataContext as MainWindowV2ViewModel;

            // Handlers are attached before the window is shown, so SourceInitialized (hook,
            // restore) and ContentRendered (splash, telemetry) run in that order on first display.
            SourceInitialized += MainWindow_SourceInitialized;
            Closing += MainWindow_Closing;
            Closed += MainWindow_Closed;
            ContentRendered += MainWindow_ContentRendered;
            KeyDown += MainWindow_KeyDown;
            Activated += MainWindowV2_Activated;
            Deactivated += MainWindowV2_Deactivated;
            PreviewMouseDown += MainWindowV2_PreviewMouseDown;

            ConsentManager.ConsentDataStore consentDataStore = new ConsentManager.ConsentDataStore();
            // Only the starting value is kept; later consent changes arrive through
            // HandleConsentEventCallback.
            _hasSeenPrivacy = consentDataStore.PrivacySeen;
            // Delivered on the UI thread, because OnShowFeatureRegionEvent sets element visibility
            // directly.
            OmenPubSubEventBase<ShowFeatureRegionEvent>
                .Instance.Subscribe(OnShowFeatureRegionEvent, ThreadOption.UIThread);
            // Raised from the background task in MainWindow_ContentRendered, so this handler runs
            // after launch timing has been logged.
            MainWindowContentRenderedEventHandler.EventHandler += OnMainWindowContentRendered;
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;

            // Chekc to see if we have second drax display to move Omen to. If so
            // we need to shrink and move to 2nd display during coldboot
            // and handle DPI changes as well.
            if (DeviceModel.IsDrax)
            {
                // Logs the Drax connection state at startup; HpseuSettingHelper is queried here
                // with the same argument DraxScreen uses.
                this.LogInfo($"This is DRX, the connection of HPSEU is {HpseuSettingHelper.IsConnectedToHpseu(2000)}");

                // Subscribed only on Drax devices; OnToggleMiniShellMaskEvent removes itself once
                // a move to the Drax screen succeeds.
                OmenPubSubEventBase<ToggleMiniShellMaskEvent, bool>
                    .Instance.Subscribe(OnToggleMiniShellMaskEvent);
            }
        }

        /// <summary>
        /// Mouse pressed inside the window
        /// </summary>
        private void MainWindowV2_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Uses the preview (tunnelling) event, so any press inside the window raises it before
            // child controls handle the press.
            this.BringToTop();
        }

        /// <summary>
        /// Window has lost focus.
        /// </summary>
        private void MainWindowV2_Deactivated(object sender, EventArgs e)
        {
            // Clears Topmost so the window does not stay above other windows after losing
            // activation, then announces the inactive state.
            Topmost = false;
            OmenPubSubEventBase<IXVEVO.Omen.Core.UI.Common.Events.WindowActiveStateChange, bool>.Instance.Publish(false);
        }

        /// <summary>
        /// Window has Activated
        /// </summary>
        private void MainWindowV2_Activated(object sender, EventArgs e)
        {
            // Raises the window and publishes true, mirroring the false sent on deactivation.
            this.BringToTop();
            OmenPubSubEventBase<IXVEVO.Omen.Core.UI.Common.Events.WindowActiveStateChange, bool>.Instance.Publish(true);
        }


        /// <summary>
        /// Handles the event when the main content is rendered.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnMainWindowContentRendered(object sender, EventArgs e)
        {
            // Post launch event here
            PostStartForRewards();
        }

        /// <summary>
        /// MainWindow Loaded. Setup our initial state.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.LogTrace("Start");
            // Removed again in MainWindow_Closing, so accessibility changes stop rescaling the
            // window once closing starts.
            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
            
            // Starts the content region on the launch view before other views are chosen.
            _viewModel.CurrentControl = "LaunchView";

            // Instance.Subscribe the handling callback for Consent Event
            OmenPubSubEventBase<ConsentChangedEvent, ConsentChangedEventPlayload>
                .Instance.Subscribe(HandleConsentEventCallback, ThreadOption.UIThread);

            if (DeviceModel.IsDrax)
            {
                // Loads the animated image for the NewDeviceComing element; this is done only on
                // Drax devices.
                XamlAnimatedGifHelper.SetAnimatedGifUrl(NewDeviceComing,
                    "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/MiniMenu/icon-back-to-main-screen.gif");
            }
        }

        private void SystemEvents_UserPreferenceChanged(object d, UserPreferenceChangedEventArgs e)
        {
            // Only accessibility preference changes trigger a rescale and a view-model layout
            // pass; other categories are ignored.
            if (e.Category == UserPreferenceCategory.Accessibility)
            {
                ScaleWindow();

                _viewModel.UpdateLayout();
            }
        }

        /// <summary>
        /// MainWindow has had it's content rendered.  Ensure visibility, remove the splashscreen.
        /// </summary>
        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            // Made visible before the splash screen closes, so there is no moment with neither
            // window shown.
            Visibility = Visibility.Visible;
            SplashScreenV2.CloseSplashScreen();
            this.BringToTop();

            // The embargo check is published only when a privacy notice has already been seen;
            // first-time users get it later through the consent flow.
            if (ConsentManager.ConsentDataStore.HasSeenAPrivacy)
            {
                OmenPubSubEventBase<PerformEmbargoCheckEvent>.Instance.Publish();
            }

            // The stopwatch is stored in application properties by the launcher. Without it, the
            // launch count, the timing log and the content-rendered signal are all skipped.
            var startupStopwatchObj = Application.Current.Properties[LaunchOCCArgs.StartupStopwatch];
            if (startupStopwatchObj is Stopwatch startupStopwatch)
            {
                startupStopwatch.Stop();
                // Counts one launch and records a timestamp, once per window, since
                // ContentRendered fires on first render.
                UpdateAppLaunchCount();

                // Log the total launch time and system performance on a background thread
                Task.Run(() =>
                {
                    // This runs off the UI thread so the WMI queries below do not delay first
                    // interaction.
                    var StartTime = Application.Current.Properties[LaunchOCCArgs.StartupLaunchDateTimeUtc] as DateTime?;
                    var EndTime = DateTime.UtcNow;
                    // Collects process start, timer start and end, and elapsed time into one line,
                    // and CPU and RAM figures are appended below.
                    var x = new StringBuilder(
                        $"Launch Time - ProcessStart: {Process.GetCurrentProcess().StartTime.ToUniversalTime()} TimerStart: {StartTime.ToString()} TimerEnd: {EndTime.ToString()} TimerElapsed: {startupStopwatch.Elapsed.ToString()}");

                    // Track some preliminary performance stats since where here...
                    try
                    {
                        // Get CPU data
                        using (var mos = new ManagementObjectSearcher("select LoadPercentage from Win32_Processor"))
                        using (var moc = mos.Get())
                        {
                            // Takes the LoadPercentage of the first processor instance that
                            // reports one and ignores the rest.
                            foreach (var mo in moc)
                            {
                                var usage = mo["LoadPercentage"];
                                if (usage != null)
                                {
                                    x.Append($" CPU: {usage}%");
                                    break; // just grab the first one?
                                }
                            }
                        }

                        // Get RAM data
                        decimal free = 0, total = 0;
                        // WMI reports both values in kilobytes. If several instances come back,
                        // the last non-null value wins.
                        using (var mos1 = new ManagementObjectSearcher(
                            "select FreePhysicalMemory, TotalVisibleMemorySize  from Win32_OperatingSystem"))
                        using (var moc1 = mos1.Get())
                        {
                            foreach (var mo in moc1)
                            {
                                var freeObj = mo["FreePhysicalMemory"];
                                var totalObj = mo["TotalVisibleMemorySize"];
                                if (freeObj != null)
                                {
                                    free = (decimal) ulong.Parse(freeObj.ToString());
                                }

                                if (totalObj != null)
                                {
                                    total = (decimal) ulong.Parse(totalObj.ToString());
                                }
                            }
                        }

                        // Skipped when either value is missing. Example: Total 16777216 and Free
                        // 4194304 give (16777216 − 4194304) / 16777216 × 100 = 75, logged as
                        // "Percent=75%".
                        if (free != 0 && total != 0)
                        {
                            var percent = (total - free) / total * 100;
                            x.Append(" RAM:")
                                .AppendFormat($" Free={free.ToString()}")
                                .AppendFormat($" Total={total.ToString()}")
                                .AppendFormat($" Percent={percent.ToString("##")}%");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures here only drop the CPU/RAM part; the timing line is still
                        // logged below.
                        this.LogException(ex, "Unable to access CPU or RAM utilization.");
                    }

                    this.LogInfo(x.ToString());

                    // Completes a TaskCompletionSource left in application properties, so code
                    // waiting for the main content can continue. TrySetResult tolerates it already
                    // being completed.
                    if (Application.Current.Properties[IXVEVO.Omen.Core.Utilities.Constants.MAIN_CONTENT_RENDERED_SIGNAL] is
                        TaskCompletionSource<bool> mainContentRenderedTask)
                    {
                        mainContentRenderedTask.TrySetResult(true);
                    }

                    // Raises the static event that OnMainWindowContentRendered subscribes to,
                    // which posts the launch event to Rewards.
                    new MainWindowContentRenderedEventHandler().RaiseEvent();
                });
            }

            // Launch analytics are published only when a privacy notice has been seen.
            if (ConsentManager.ConsentDataStore.HasSeenAPrivacy)
            {
                OmenPubSubEventBase<GaLaunchEvent>.Instance.Publish();
            }

            Activate();

            // Polls GPU data every second on a background thread until _isRunning goes false in
            // Closing or Closed.
            Task.Run(() =>
            {
                var status = new Status();
                while (_isRunning)
                {
                    Thread.Sleep(1000);

                    var gpuStatus = status.Update();
                    if (gpuStatus.Count> 0)
                    {
                        // Keeps the latest full GPU snapshot in the shared static field for other
                        // readers.
                        Status._gpuInfoDic = gpuStatus;
                        double gpuTempC = -1;
                        double gpuUsage = -1;
                        foreach (var item in gpuStatus)
                        {
                            // Each item is a set of keyed readings; an item is used only if one of
                            // its keys starts with GPU_NAME.
                            var gpuName = item.FirstOrDefault(x => x.Key.StartsWith("GPU_NAME"));
                            if (string.IsNullOrEmpty(gpuName.Key) == false)
                            {
                                var gpuTemp = item.FirstOrDefault(x => x.Key.StartsWith("GPU_TEMP_CORE"));
                                var gpuLoad = item.FirstOrDefault(x => x.Key.StartsWith("GPU_LOAD_CORE"));
                                // The test runs on the key text. The first item whose name key
                                // contains "nvidia", or lacks "(tm) graphics", supplies
                                // temperature and load. If none matches, both stay −1.
                                if (gpuName.Key.ToLower().Contains("nvidia") ||
                                    !gpuName.Key.ToLower().Contains("(tm) graphics"))
                                {
                                    gpuTempC = gpuTemp.Value;
                                    gpuUsage = gpuLoad.Value;
                                    break;
                                }
                            }
                        }

                        // Published only when Update returned at least one GPU; otherwise the
                        // previous values stay.
                        OmenHsaClient.GPUTemperature = gpuTempC;
                        OmenHsaClient.GPUUsage = gpuUsage;
                    }
                }
            });
        }

        /// <summary>
        /// Window SourceInitialized
        /// </summary>
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            // Hook for new messages, etc...
            var source = HwndSource.FromHwnd(WindowHandle);

            // Applies the current monitor DPI before the saved window state is restored, so
            // restore and scale calculations start from the right DPI.
            UpdateLayout(VisualTreeHelper.GetDpi(this));

            // OPTIONAL: hook method for new message handling
            source.AddHook(WndProc);

            // Set alignment for menu, this will HIGHLY improve display speed when showing context menus
            SetAlignment();

            // Returns true when no usable saved rect exists; UpdateShellAppearance then moves the
            // window to the default size and position.
            var hasStateOnLaunch = RestoreWindowState();
            UpdateShellAppearance(hasStateOnLaunch);

            // Also called from OnMainWindowContentRendered, and each call starts its own retry
            // loop.
            PostStartForRewards();
        }

        /// <summary>
        /// Handles the callback for Consent Event
        /// </summary>
        public void HandleConsentEventCallback(ConsentChangedEventPlayload payload)
        {
            this.LogInfo($"HandleConsentEventCallback : Entered");
            this.LogInfo($"HandleConsentEventCallback : privacySeenBefore : " + _hasSeenPrivacy.ToString());
            this.LogInfo($"HandleConsentEventCallback : FeatureToggle.IsPreventSignInModalOnFirstLaunchEnabled : " +
                         FeatureToggle.IsPreventSignInModalOnFirstLaunchEnabled.ToString());

            // Runs only on the first consent change of this window's life; later events only log.
            if (!_hasSeenPrivacy)
            {
                _hasSeenPrivacy = true;

                // The sign-in view is requested only when no unified login exists and the feature
                // toggle does not suppress the first-launch modal.
                var showLoginView = !store.IsUnifiedLoggedIn;

                this.LogInfo($"showLoginView : " + showLoginView.ToString());

                if (showLoginView)
                {
                    if (!FeatureToggle.IsPreventSignInModalOnFirstLaunchEnabled)
                    {
                        OmenPubSubEventBase<OCCLoginSelectedEvent, string>
                            .Instance.Publish("NA");
                    }
                }

                // Both stores are flagged as first-time user, so code reading either one sees the
                // same state.
                new IXVEVO.UnifiedLogin.Utilities.CommonStore().IsFirstTimeUser = true;
                store.IsFirstTimeUser = true;
            }
        }


        private async Task DoUninitializeTasks()
        {
            try
            {
                // Detaches the shared HwndSource hook before the async work.
                OmenHwndSourceHook.Instance.DeInit();

                if (store.FirstRun)
                {
                    store.FirstRun = false;
                }

                // ConfigureAwait(false) lets the rest of this method run off the UI thread, which
                // MainWindow_Closed blocks on with task.Wait.
                await Task.WhenAll(PostEndForRewards()).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                this.LogTrace("DoUninitializeTasks exception: " + ex.Message);
            }
        }

        /// <summary>
        /// MainWindow is closing.  Save our WindowState.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            this.LogTrace();
            // Window geometry is saved before the window is hidden, so the saved state is the
            // visible one.
            ScreenState.SaveWindowState(this);

            Visibility = Visibility.Hidden;
            // Stops the GPU polling loop started in MainWindow_ContentRendered.
            _isRunning = false;

              // Unregister
            SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
        }

        /// <summary>
        /// MainWindow has closed.
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            this.LogTrace("Start");

            // Set again here in case Closed is reached without Closing having run.
            _isRunning = false;
            //based on telemetry analytics
            //we observed signout activity of > 3 sec causing application not to close
            //hence making synchronous calls to async functions
            //based on telemetry analytics
            var task = DoUninitializeTasks();
            // Blocks the UI thread for at most 3000 ms. DoUninitializeTasks catches its own
            // exceptions, so Wait only returns true or false and does not throw.
            if (!task.Wait(3000))
            {
                this.LogWarn("Timeout: " + task.Exception?.Message);
            }

            this.LogTrace("End");
        }

        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Alt is read from the live keyboard state rather than from e.Key, so either Alt key
            // combined with F4 or F8 is caught.
            if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
            {
                if (Keyboard.IsKeyDown(Key.F4))
                {
                    // Marking Alt+F4 handled stops the default close; closing is left to whoever
                    // handles OmenWindowCloseEvent.
                    e.Handled = true;
                    OmenPubSubEventBase<OmenWindowCloseEvent, OmenWindowCloseArgs>
                        .Instance.Publish(new OmenWindowCloseArgs { Sender = this });
                }
                else if (Keyboard.IsKeyDown(Key.F8)) // alt+F8
                {
                    // This is a Dev Reset Window State function
                    e.Handled = true;

                    // only reset to default if left shift or right shift isn't being held
                    // this is for when the window size was capped by the features
                    if ((!Keyboard.IsKeyDown(Key.LeftShift)) && (!Keyboard.IsKeyDown(Key.RightShift)))
                    {
                        // Clearing MinWidth and MinHeight first lets the window shrink below
                        // limits a feature set; UpdateShellAppearance then restores 768 × 564.
                        MinWidth = MinHeight = 0;
                        WindowState = WindowState.Normal;
                        var dpiScale = VisualTreeHelper.GetDpi(this);
                        UpdateLayout(dpiScale);
                        // Called with the default argument true, so the window is moved to the
                        // Drax screen or to the default centred size.
                        UpdateShellAppearance();
                    }
                }
            }
        }

        #region WndProc

        /// <summary>
        /// Used for setting alignment of menu items.  This will HIGHLY improve display of menu items
        /// </summary>
        public void SetAlignment()
        {
            // Acts only when the system reports right-aligned drop menus. It then writes false
            // into the private static field that SystemParameters caches the value in, so later
            // reads return false.
            if (SystemParameters.MenuDropAlignment)
            {
                var t = typeof(SystemParameters);
                var field = t.GetField("_menuDropAlignment", BindingFlags.NonPublic | BindingFlags.Static);
                field.SetValue(null, false);
            }
        }

        /// <summary>
        /// Custom window handling for different messages, like ALT+SPACE menu is selected, close is selected, or a system DPI change
        /// </summary>
        /// <param name="hwnd">Handle to the window that is sending the message.</param>
        /// <param name="msg">The message to parse.</param>
        /// <param name="wParam">First parameter in the Window message.</param>
        /// <param name="lParam">Second parameter in the Window message.</param>
        /// <param name="handled">Whether this message has been handled externally or not.</param>
        /// <returns>IntPtr</returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                // Unknown message values simply fall through the switch and reach the zero return.
                var message = (WindowsMessage) msg;
                switch (message)
                {
                    // Non-client clicks, such as on the native frame, raise the window the same
                    // way client clicks do.
                    case WindowsMessage.WM_NCLBUTTONDOWN:
                        // Make sure the window is brought to top.
                        this.BringToTop();
                        break;

                    // Records the screen the drag starts on, so WM_MOVE can compare the original
                    // appearance with the one for the current screen.
                    case WindowsMessage.WM_ENTERSIZEMOVE:
                        _lastDisplay = Screen.FromHandle(hwnd).DeviceName;
                        _isDragging = true;
                        break;

                    // WM_MOVE fires repeatedly during a drag, while WM_EXITSIZEMOVE fires once at
                    // the end, and only the end also snaps to the Drax screen.
                    case WindowsMessage.WM_MOVE:
                    case WindowsMessage.WM_EXITSIZEMOVE:
                        if (message == WindowsMessage.WM_EXITSIZEMOVE)
                            _isDragging = false;

                        // Off Drax devices, moves only update _isDragging. On Drax, the appearance
                        // at _lastDisplay is compared with the appearance for the current screen.
                        if (DeviceModel.IsDrax)
                        {
                            // Validate current shell appearance and current location of Omen
                            var currentShellAppearance = DraxScreen != null && Equals(DraxScreen.DeviceName, _lastDisplay)
                                ? ShellAppearanceEnum.MiniShell
                                : ShellAppearanceEnum.Shell;

                            // Recomputed from the live screen, so it differs from the current
                            // appearance when the window crosses between the Drax screen and
                            // another screen.
                            var updatedShellAppearance = IsOnDrax
                                ? ShellAppearanceEnum.MiniShell
                                : ShellAppearanceEnum.Shell;

                            // Relocate Omen to proper screen if needed
                            if (IsOnDrax && message == WindowsMessage.WM_EXITSIZEMOVE)
                            {
                                // At the end of a drag onto the Drax screen, the window is snapped
                                // to fill that screen's working area.
                                MoveToDrax();
                            }

                            // Update The ShellAppearance/WindowSize if needed
                            if (!Keyboard.IsKeyDown(Key.LeftShift)
                                && !Keyboard.IsKeyDown(Key.RightShift)
                                && updatedShellAppearance != currentShellAppearance)
                            {
                                // Holding Shift suppresses the switch, so the window can be
                                // dragged across screens keeping its appearance.
                                this.LogInfo(
                                    $"Current ShellAppearance: {currentShellAppearance.ToString()} Updated ShellAppearance: {updatedShellAppearance}");
                                ScaleWindow();

                                // Resetting the baseline to the current screen stops the repeated
                                // WM_MOVE messages on that screen from publishing the same switch
                                // again.
                                _lastDisplay = Screen.FromHandle(hwnd).DeviceName;
                                IXVEVO.Omen.Core.UI.Common.Events.ShellAppearanceChangedEvent.Instance.Publish(updatedShellAppearance);
                            }
                        }

                        break;

                    // The message's point is made window-relative so WPF can hit-test it. When
                    // maximized, the working-area origin is used as the window's origin instead of
                    // Left and Top.
                    case WindowsMessage.WM_NCHITTEST:
                        // Special handling needed when window maximized or restored.  Needed to calc the correct position 
                        double globalOffsetX, globalOffsetY;

                        if (WindowState == WindowState.Maximized)
                        {
                            var s = Screen.FromHandle(WindowHandle);
                            globalOffsetX = s.WorkingArea.Left;
                            globalOffsetY = s.WorkingArea.Top;
                        }
                        else
                        {
                            globalOffsetX = Left;
                            globalOffsetY = Top;
                        }

                        // Take the wndproc supplied coordinates and convert to pixel 0,0 relative
                        var localX = WinApi.GET_X_PARAM(lParam) - globalOffsetX;
                        var localY = WinApi.GET_Y_PARAM(lParam) - globalOffsetY;

                        // Create a point that can hit test our window
                        var hitTestLocal = new Point(localX, localY);

                        // If the hit element's DataContext type name equals TITLE_CONTROL_MODEL,
                        // HTCAPTION is returned, so Windows treats the press as on a title bar and
                        // dragging moves the window.
                        var hit = VisualTreeHelper.HitTest(this, hitTestLocal);
                        if (hit?.VisualHit is FrameworkElement visual)
                        {
                            var visualModelName = visual.DataContext?.GetType().Name ?? String.Empty;
                            if (visualModelName.Equals(TITLE_CONTROL_MODEL))
                            {
                                handled = true;
                                return new IntPtr((int) WndProcHit.HTCAPTION);
                            }
                        }

                        break;

                    case WindowsMessage.WM_SIZE:
                        // Resize may be a result of maximize and restore being clicked.
                        // We need to shadow in or out for drop shadow effect resolution concerns
                        var sizeMode = (WindowSizeType) wParam.ToInt32();
                        // Only maximize and restore change the border; other size types such as
                        // minimize leave it unchanged. Maximized gets 7 on every side and restored
                        // gets 0.
                        if (sizeMode == WindowSizeType.SIZE_MAXIMIZED || sizeMode == WindowSizeType.SIZE_RESTORED)
                        {
                            // Shadow in or out.
                            var desiredThickness = sizeMode == WindowSizeType.SIZE_MAXIMIZED ? 7 : 0;
                            if (BorderThickness.Left != desiredThickness) // Only when changing, else we get flickering
                            {
                                BorderThickness = new Thickness(desiredThickness);
                            }
                        }

                        break;

                    // The low four bits of the WM_SYSCOMMAND value are masked off before comparing
                    // with 0xF060, SC_CLOSE.
                    case WindowsMessage.WM_SYSCOMMAND:
                        var wp = wParam.ToInt32();
                        var command = wp & 0xFFF0;
                        if (command == 0xF060)
                        {
                            try
                            {
                                // Brings the window forward, then publishes the same close event
                                // Alt+F4 uses.
                                this.BringToForeground();

                                OmenPubSubEventBase<OmenWindowCloseEvent, OmenWindowCloseArgs>
                                    .Instance.Publish(new OmenWindowCloseArgs { Sender = this });

                                // Fire GA near instantaneously here.. Hearbeat is generated when Close window event is handled.
                                OmenCommandCenterAnalytics
                                    .TrackHomeClicked(OmenCommandCenterAnalytics.EventActionNames.CloseClicked, "/Shell")
                                    .ConfigureAwait(false);

                                // Marks the message handled so Windows does not close the window
                                // itself. The tracking call above is not awaited, so it does not
                                // delay the return.
                                handled = true;
                            }
                            catch (Exception ex)
                            {
                                // If publishing fails, handled stays false and the default close
                                // handling proceeds.
                                handled = false;
                                this.LogException(ex);
                            }
                        }

                        break;

                    case WindowsMessage.WM_COPYDATA:
                        try
                        {
                            // lParam points to a COPYDATASTRUCT sent by another process. Its
                            // payload is read only when cbData matches the size of
                            // DesktopSwitchCommand exactly.
                            VirtualDesktopSwitcher.CopyDataStruct cds =
                                (VirtualDesktopSwitcher.CopyDataStruct) Marshal.PtrToStructure(lParam,
                                    typeof(VirtualDesktopSwitcher.CopyDataStruct));

                            VirtualDesktopSwitcher.DesktopSwitchCommand switchCommand = default;

                            if (cds.cbData == Marshal.SizeOf(switchCommand))
                            {
                                switchCommand = (VirtualDesktopSwitcher.DesktopSwitchCommand)Marshal.PtrToStructure(cds.lpData,
                                    typeof(VirtualDesktopSwitcher.DesktopSwitchCommand));

                                // Only the switch-desktop command is acted on. The switch is
                                // queued on the dispatcher so it runs after this message handler
                                // returns.
                                if (switchCommand.Name == VirtualDesktopSwitcher.COMMAND_SWITCH_DESKTOP)
                                {
                                    this.LogError("#VirtualDesktop :  MoveTo Current Desktop");

                                    // Issue with WPF not working with keyboard navigation on swiching Virtual desktop multiple times to Omen
                                    // But this pinvoke call is making focus to current desktop 
                                    Dispatcher.BeginInvoke(new Action(() => { VirtualDesktopSwitcher.SwitchToCurrentDesktop(this); }));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            this.LogException(ex, "#VirtualDesktop : WM_COPYDATA");
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                this.LogException(e);
            }

            // Returns zero; unless a case set handled, WPF and the default window procedure still
            // process the message.
            return IntPtr.Zero;
        }

        #endregion WndProc

        #region Window Resizing

        /// <summary>
        /// Computes a layout scale for the current screen and applies it only when it differs from
        /// WindowScale. It then publishes that value to TutorialScaleEvent.
        /// </summary>
        private void ScaleWindow()
        {
            var display = Screen.FromHandle(WindowHandle).DeviceName;
            // During a drag, _lastDisplay keeps the screen the drag started on so WndProc can
            // still detect a crossing.
            if (!_isDragging)
            {
                _lastDisplay = display;
            }

            double windowScale;

            if (IsOnDrax)
            {
                // On the Drax screen, the scale is the inverse of that screen's DPI factor and is
                // not clamped; for example, a factor of 1.5 gives about 0.667.
                windowScale = 1.0 / GetMiniShellScale();
            }
            else
            {
                var windowWidth = Width;
                var windowHeight = Height;
                var clientRect = new RECT();
                // Uses the client size converted to DIPs when the call succeeds; otherwise it
                // falls back to the WPF Width and Height.
                if (WinApi.GetClientRect(WindowHandle, ref clientRect))
                {
                    var dpiScale = DpiUtilities.GetScreenScale(Screen.FromHandle(WindowHandle));
                    windowWidth = (clientRect.right - clientRect.left) / dpiScale;
                    windowHeight = (clientRect.bottom - clientRect.top) / dpiScale;
                }

                // Example: a 1920×1080 pixel client at a factor of 1.5 is 1280×720 DIPs. That
                // gives 1280/1564 ≈ 0.818 and 720/940 ≈ 0.766.
                var minW = (double)windowWidth / DESIGN_WIDTH;
                var minH = (double)windowHeight / DESIGN_HEIGHT;

                // The smaller ratio wins so both dimensions fit, then it is clamped to [0.6, 1.0].
                // The example above gives 0.766, while a 800×500 DIP window gives 0.511, which
                // becomes 0.6.
                windowScale = Math.Min(MAX_WINDOW_SCALE, Math.Max(MIN_WINDOW_SCALE, Math.Min(minW, minH)));
            }

            if (windowScale != WindowScale)
            {
                UpdateLayout(windowScale);
                IXVEVO.Omen.Core.UI.Common.Events.TutorialScaleEvent.TutorialScaleValue = windowScale;
                IXVEVO.Omen.Core.UI.Common.Events.TutorialScaleEvent.Instance.Publish(IXVEVO.Omen.Core.UI.Common.Events.TutorialScaleEvent.TutorialScaleValue);
            }
        }

        #endregion Window Resizing

        /// <summary>
        /// Presumably wired from XAML, since the constructor does not attach it. It does nothing
        /// until the native handle exists.
        /// </summary>
        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (WindowHandle != IntPtr.Zero)
            {
                var display = Screen.FromHandle(WindowHandle).DeviceName;

                // Rescaling is skipped while the window sits on the Drax second display, where the
                // MiniShell keeps the scale from the DPI path.
                if (!(DeviceModel.IsDrax &&
                      display == HpseuSettingHelper.DraxSecondDisplayDeviceName))
                {
                    ScaleWindow();
                }

                // The reported width never drops below MinWidth, and WindowScale falls back to 1
                // until a positive scale has been set.
                _viewModel.ActualWidth = Math.Max(e.NewSize.Width, MinWidth);
                _viewModel.WindowScale = WindowScale > 0 ? WindowScale : 1;
                // Left offsets of the feature region, header and menu spacer are measured by
                // transforming each element's origin into window coordinates.
                _viewModel.FeatureLeft = FeatureRegionGrid
                    .TransformToAncestor(this)
                    .Transform(new Point(0, 0))
                    .X;
                _viewModel.HeaderLeft = HeaderGrid
                    .TransformToAncestor(this)
                    .Transform(new Point(0, 0))
                    .X;
                _viewModel.SpacerLeft = MenuSpacer
                    .TransformToAncestor(this)
                    .Transform(new Point(0, 0))
                    .X;


                _viewModel.UpdateLayout();
            }
        }

        /// <summary>
        /// Restores geometry saved by ScreenState. It returns true when the caller must still apply
        /// the default size and position, and false when saved geometry or maximize was applied.
        /// </summary>
        private bool RestoreWindowState()
        {
            bool hasSetDefaults = true;
            // Saved state is keyed by the window's Name.
            var screenState = new ScreenState(Name);

            if (screenState.RestoreScreen != null)
            {
                WindowStartupLocation = WindowStartupLocation.Manual;

                Rect windowRect;
                // With no saved screen nothing is done and true is returned. An empty saved rect
                // falls back to design size at the top-left of the saved screen's working area,
                // but defaults are still applied later.
                if (screenState.RestoreRect.IsEmpty)
                {
                    // Fallback when restore rectangle fails, we usually see issues around scenarios with little RAM.
                    windowRect = new Rect(screenState.RestoreScreen.WorkingArea.Left,
                        screenState.RestoreScreen.WorkingArea.Top, DESIGN_WIDTH, DESIGN_HEIGHT);
                }
                else
                {
                    // Compute rect based on display scale
                    var scale = DpiUtilities.GetScreenScale(Screen.PrimaryScreen) / screenState.RestoreScale;

                    // Width and height are rescaled by the primary screen's DPI factor over the
                    // saved one; for example, a 1000-wide rect saved at 1.0 becomes 1500 at 1.5.
                    // Left and Top are kept unchanged.
                    windowRect = screenState.RestoreRect;
                    windowRect = new Rect(windowRect.Left, windowRect.Top, windowRect.Width * scale,
                        windowRect.Height * scale);

                    // No defaults needed, we have saved settings
                    hasSetDefaults = false;
                }

                // Moves without repainting, since the window is not visible yet during
                // SourceInitialized.
                WinApi.MoveWindow(WindowHandle, (int) windowRect.Left, (int) windowRect.Top, (int) windowRect.Width,
                    (int) windowRect.Height, false);

                var scaleX = DpiUtilities.GetScreenScale(screenState.RestoreScreen);

                // Applies a layout scale derived from the saved screen's DPI factor.
                UpdateLayout(GetBestScale(new DpiScale(scaleX, scaleX)));

                // When a maximized window is restored from the fallback rect, it first gets the
                // default normal size, so un-maximizing later has a sensible size.
                if (screenState.RestoreMaximized)
                {
                    if (hasSetDefaults)
                    {
                        SetDefaultSizeAndPosition();
                    }

                    WindowState = WindowState.Maximized;
                    hasSetDefaults = false;
                }
                else if (!hasSetDefaults)
                {
                    // A saved normal rect is kept, and only the content scale is recomputed for
                    // it.
                    ScaleWindow();
                }
            }

            return hasSetDefaults;
        }

        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            // Relays each WindowState change through the event aggregator.
            EventAggregator.GetEvent<WindowStateChanged>()
                .Publish(WindowState);
        }

        /// <summary>
        /// Called when a mode change occurs.  This could mean resolution/bit depth change, etc...
        /// </summary>
        protected override void SystemEvents_DisplaySettingsChanged(object sender, EventArgs eventArgs)
        {
            // Order matters: layout follows the new DPI first. The appearance is then re-evaluated
            // without resizing to defaults, and finally the scale is recomputed for the new
            // geometry.
            var dpiScale = VisualTreeHelper.GetDpi(this);
            UpdateLayout(dpiScale);
            UpdateShellAppearance(false);
            ScaleWindow();
        }


        /// <summary>
        /// Callback for when a DPI chagne event goes through the top level window.
        /// </summary>
        /// <param name="oldDpiScale"></param>
        /// <param name="newDpiScale"></param>
        protected override void OnDpiChanged(DpiScale oldDpiScale, DpiScale newDpiScale)
        {
            // The base DPI handling runs only when the window is on the Drax screen and not being
            // dragged; in every other case the base implementation is not called.
            lock (_winLock)
            {
                if (!_isDragging && IsOnDrax)
                {
                    base.OnDpiChanged(oldDpiScale, newDpiScale);
                    UpdateShellAppearance();
                }
            }
        }

        /// <summary>
        /// Chooses MiniShell or Shell under _winLock and publishes it. When resizeToDefault is
        /// true, it first moves to the Drax screen or resets to the centred default size.
        /// </summary>
        private void UpdateShellAppearance(bool resizeToDefault = true)
        {
            this.LogInfo($"Resize to Default: {resizeToDefault}");

            lock (_winLock)
            {
                // Skipped mid-drag; WndProc handles the switch once the move settles.
                if (_isDragging) return;

                ShellAppearanceEnum shellType;
                // MiniShell needs both the Drax screen and no active mini-shell mask; otherwise
                // Shell is chosen.
                if (IsOnDrax && _isCommonModulesCompleted)
                {
                    // do this to fix the issues with resizing the main window to default position and size
                    if (resizeToDefault && DeviceModel.IsDrax)
                    {
                        // The minimums are cleared before the move, so they cannot hold the window
                        // larger than the Drax working area.
                        MinWidth = 0;
                        MinHeight = 0;

                        MoveToDrax();
                    }

                    shellType = ShellAppearanceEnum.MiniShell;
                }
                else
                {
                    if (resizeToDefault)
                    {
                        SetDefaultSizeAndPosition();
                    }

                    shellType = ShellAppearanceEnum.Shell;
                }

                // We need to ensure the shell is still in a fixed size
                MinWidth = 768;
                // After any move the minimum size is set to 768 × 564, whichever appearance was
                // picked.
                MinHeight = 564;

                this.LogInfo($"Publishing ShellAppearanceChangedEvent with {shellType}");

                // Published while still holding the lock, so appearance announcements from
                // different threads cannot interleave.
                IXVEVO.Omen.Core.UI.Common.Events.ShellAppearanceChangedEvent.Instance.Publish(shellType);
            }
        }

        /// <summary>
        /// Centres a design-sized window, scaled by the screen's DPI factor and the current
        /// WindowScale, in the working area of the screen holding the window.
        /// </summary>
        private void SetDefaultSizeAndPosition()
        {
            // this is to set main window back to default windows position
            var screen = Screen.FromHandle(WindowHandle);
            var scale = DpiUtilities.GetScreenScale(screen);

            // Example: at a factor of 1.25 and WindowScale 0.8, this gives 1564 × 1.25 × 0.8 =
            // 1564 by 940 × 1.25 × 0.8 = 940 pixels.
            var width = DESIGN_WIDTH * scale * WindowScale;
            var height = DESIGN_HEIGHT * scale * WindowScale;

            // Offsets are relative to the working area. For a 1920×1040 area and the size above,
            // left = (1920 − 1564) / 2 = 178 and top = (1040 − 940) / 2 = 50.
            var windowLeft = (screen.WorkingArea.Width - width) / 2;
            var windowTop = (screen.WorkingArea.Height - height) / 2;

            // When the window is larger than the area, an offset goes negative and is floored at
            // 0. For example, a 1366-wide area gives −99, which becomes 0.
            if (windowLeft < screen.WorkingArea.X || windowTop < screen.WorkingArea.Y)
            {
                windowLeft = Math.Max(windowLeft, 0);
                windowTop = Math.Max(windowTop, 0);
            }

            // The working-area origin is added back to get screen coordinates. Size is rounded up
            // so the window is not a pixel short, and the window is repainted.
            WinApi.MoveWindow(WindowHandle, (int) (windowLeft + screen.WorkingArea.Left),
                (int) (windowTop + screen.WorkingArea.Top),
                (int) Math.Ceiling(width), (int) Math.Ceiling(height), true);
        }

        /// <summary>
        /// DPI factor of the screen currently holding the window; ScaleWindow inverts it for the
        /// MiniShell.
        /// </summary>
        private double GetMiniShellScale()
        {
            return DpiUtilities.GetScreenScale(Screen.FromHandle(WindowHandle));
        }


        #region Private Helpers

        /// <summary>
        /// Reveals the feature region, the menu-and-content area and the banner together when
        /// ShowFeatureRegionEvent arrives.
        /// </summary>
        private void OnShowFeatureRegionEvent()
        {
            FeatureRegion.Visibility = Visibility.Visible;
            MenuBarThenContent.Visibility = Visibility.Visible;
            BannerGrid.Visibility = Visibility.Visible;
        }

        #endregion Private Helpers

        
        
        #region Private Properties

        /// <summary>
        /// True only when a Drax screen was found and the window's current screen has the same
        /// device name. It is false on any non-Drax device.
        /// </summary>
        private bool IsOnDrax
        {
            get { return DraxScreen != null && Screen.FromHandle(WindowHandle).DeviceName == DraxScreen.DeviceName; }
        }
        
        /// <summary>
        /// Fills the Drax screen's working area with the window. It returns true only if this call
        /// did the move, and false when no Drax screen exists or a move is already in progress.
        /// </summary>
        private bool MoveToDrax()
        {
            bool mutexSuccess = false;

            if (!_isMoving && DraxScreen != null)
            {
                lock (_winLock)
                {
                    // The check is repeated inside the lock, because another thread may have
                    // started or finished a move while this one waited.
                    if (!_isMoving && DraxScreen != null)
                    {
                        // Set around MoveWindow so a re-entrant call on the same thread returns
                        // false instead of moving again.
                        _isMoving = true;
                        WinApi.MoveWindow(WindowHandle, DraxScreen.WorkingArea.X, DraxScreen.WorkingArea.Y,
                            DraxScreen.WorkingArea.Width, DraxScreen.WorkingArea.Height, true);
                        _isMoving = false;
                        mutexSuccess = true;
                    }
                }
            }

            return mutexSuccess;
        }

        /// <summary>
        /// A true payload marks common modules as not completed, so the window stays Shell until
        /// the mask is hidden.
        /// </summary>
        private void OnToggleMiniShellMaskEvent(bool showMiniShellMask)
        {
            _isCommonModulesCompleted = !showMiniShellMask;

            if (!showMiniShellMask && DeviceModel.IsDrax)
            {
                if (MoveToDrax())
                {
                    // After the first successful move, the handler unsubscribes, so later toggles
                    // no longer change _isCommonModulesCompleted, which stays true.
                    OmenPubSubEventBase<ToggleMiniShellMaskEvent, bool>.Instance.Unsubscribe(OnToggleMiniShellMaskEvent);
                }
            }
        }

        /// <summary>
        /// Resolved lazily on first read: the screen whose device name matches HpseuSettingHelper's
        /// Drax second display name, ignoring case.
        /// </summary>
        private Screen DraxScreen
        {
            get
            {
                if (!_draxScreenInitialized)
                {
                    // Stays null on non-Drax devices or when IsConnectedToHpseu returns false.
                    if (DeviceModel.IsDrax && HpseuSettingHelper.IsConnectedToHpseu(2000))
                    {
                        _draxScreen = Screen.AllScreens.FirstOrDefault(s =>
                            s.DeviceName.Equals(HpseuSettingHelper.DraxSecondDisplayDeviceName,
                                StringComparison.OrdinalIgnoreCase));
                    }

                    // Marked initialized even when nothing was found, so a display attached later
                    // is not picked up by this window.
                    _draxScreenInitialized = true;
                }

                return _draxScreen;
            }
        }

        #endregion Private Properties

        #region Event Handlers

        private void FeatureRegionGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateLayoutInVM();
        }

        private void HeaderGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _viewModel.HeaderWidth = HeaderGrid.ActualWidth;
            // The header width is always recorded, but the full layout update runs only in
            // tab-menu mode.
            if (_viewModel.IsTabMenu)
            {
                UpdateLayoutInVM();
            }
        }

        /// <summary>
        /// This function updates all the encompassing layout management in VM.
        /// It automatically calls UpdateLayout from VM too to ensure final width is applied throughout
        /// </summary>
        private void UpdateLayoutInVM()
        {
            this.LogTrace();
            // Pushes window width, feature width, scale and the three left offsets into the view
            // model, then lets it recompute layout.
            _viewModel.ActualWidth = ActualWidth;
            _viewModel.FeatureWidth = FeatureRegionGrid.ActualWidth;
            _viewModel.WindowScale = WindowScale > 0 ? WindowScale : 1;
            _viewModel.FeatureLeft = FeatureRegionGrid
                .TransformToAncestor(this)
                .Transform(new System.Windows.Point(0, 0))
                .X;
            _viewModel.HeaderLeft = HeaderGrid
                .TransformToAncestor(this)
                .Transform(new System.Windows.Point(0, 0))
                .X;
            _viewModel.SpacerLeft = MenuSpacer
                .TransformToAncestor(this)
                .Transform(new System.Windows.Point(0, 0))
                .X;
            _viewModel.UpdateLayout();
        }

        #endregion Event Handlers

        #region REWARDS

        /// <summary>
        /// This utility function is called once we have completely initialized and its responsible to notify Rewards that OCC is started
        /// </summary>
        private void PostStartForRewards()
        {
            // Fire and forget
            Task.Run(async () =>
            {
                // Retries up to MAX_REPORT_TRIES times and stops at the first success. For
                // example, two failures and then a success make three sends.
                for (int launchReportedTries = 0; launchReportedTries < MAX_REPORT_TRIES; launchReportedTries++)
                {
                    if (await
                        RewardsEventPipeUtility.SendEvent(RewardsSupportedEvents.OmenCommandCenterLaunchedEvent, 1
                        ).ConfigureAwait(false))
                    {
                        // Jumping the counter to the limit ends the loop after a successful send.
                        launchReportedTries = MAX_REPORT_TRIES;
                    }
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// This utility function is called when we are closing GC and its responsible to notify Rewards that OCC is stopping
        /// </summary>
        private Task PostEndForRewards()
        {
            // Sends the window's construction time and the current time as the usage span;
            // DoUninitializeTasks waits on it with the close timeout.
            return RewardsEventPipeUtility.SendEvent(RewardsSupportedEvents.OmenCommandCenterUseTimedEvent,
                (DateTime?) _omenStartTime, (DateTime?) DateTime.UtcNow);
        }

        #endregion REWARDS



        private void Disable_EmailBannerAnimation(object sender, EventArgs e)
        {
            // Forwards to the view model, which owns the email banner's animation state.
            _viewModel.DisableEmailBannerAnimation();
        }

        /// <summary>
        /// Increments the persisted launch count and inserts a launch timestamp through the
        /// repository.
        /// </summary>
        private void UpdateAppLaunchCount()
        {
            store.AppLaunchCount++;

            OmenLaunchTimeStampRepository timestampRepository = new OmenLaunchTimeStampRepository();
            timestampRepository.InsertLaunchTimeStamp();
        }
        /// <summary>
        /// Runs the view model's lost-focus command for the friends panel.
        /// </summary>
        private void FriendsPanel_LostFocusIgnoreChildren(object sender, RoutedEventArgs e)
        {
            _viewModel.LostFocusCommand.Execute();
        }

        /// <summary>
        /// Closes the recent-search popup and clears keyboard focus when the gallery background is
        /// pressed.
        /// </summary>
        private void Gallery_ClearFocus_MouseDown(object sender, MouseButtonEventArgs e)
        {
            GallerySearchBar.RecentSearchPanel.IsOpen = false;
            Keyboard.ClearFocus();
        }
    }
    #endregion Event Handlers
}
