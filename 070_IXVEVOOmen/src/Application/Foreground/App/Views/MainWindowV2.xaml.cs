/*
 * Hosts the application's main shell window: it builds the view model from XAML, wires window,
 * system and pub-sub events, and installs a Win32 message hook once the native handle exists. It
 * keeps a layout scale derived from the client size against a 1564×940 design size, restores and
 * saves the window's position across runs, and switches between a Regular and a Drx shell
 * appearance depending on which monitor holds the window. Window moves, DPI changes, display
 * changes and state changes all go through ScaleWindow and UpdateShellAppearance, which share the
 * static _winLock and the _isDragging flag. It also routes every close request through the close
 * event so active pages can veto it, and drives the first-run pages of the entire region.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shell;
using Microsoft.Win32;
using Prism.Events;
using Prism.Regions;
using IXVEVO.Omen.Application.Foreground.App.Internal;
using IXVEVO.Omen.Application.Foreground.App.ViewModels;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.DPI;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.GA;
using IXVEVO.Omen.Core.Common.HpseuSetting;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.VirtualDesktop;
using IXVEVO.Omen.Core.Common.WinSdk;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.AttachedProperties;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Views;
using IXVEVO.Omen.Features.Services.Homepage.Title.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Homepage.Title.Module.Views;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Events;
using IXVEVO.UnifiedLogin.Utilities;
using Microsoft.AppCenter.Crashes;
using Screen = System.Windows.Forms.Screen;

namespace IXVEVO.Omen.Application.Foreground.App.Views
{
    /// <summary>
    /// Interaction logic for MainWindowV2.xaml
    /// </summary>
    public sealed partial class MainWindowV2 : OmenDpiAwareWindow, IShell
    {
        /// <summary>
        /// Native psapi call used only by MinimizeFootprint to trim this process's working set
        /// after a forced collection.
        /// </summary>
        [DllImport("psapi.dll")]
        public static extern int EmptyWorkingSet(IntPtr hwProc);

        /// <summary>
        /// Default window size in device-independent units; the DESIGN_* values below hold the same
        /// numbers as doubles for scale arithmetic.
        /// </summary>
        internal const int DEFAULT_WINDOW_WIDTH = 1564;
        internal const int DEFAULT_WINDOW_HEIGHT = 940;
        internal const int MIN_WINDOW_WIDTH = 1280;
        private const string BORDER_CONTROL_NAME = "Border";
        private const string COMMON_STATE_NAME = "CommonStates";
        private const string MOUSEOVER_STATE_NAME = "MouseOver";
        private const string NORMAL_STATE_NAME = "Normal";
        private const string BUTTON_HOVER_COLOR_NAME = "HoverGridGray_BG";
        /// <summary>
        /// Reference layout size: ScaleWindow divides the client size by these, and
        /// SetDefaultSizeAndPosition multiplies them by the content scale.
        /// </summary>
        internal const double DESIGN_WIDTH = 1564;
        internal const double DESIGN_HEIGHT = 940;
        /// <summary>
        /// Upper and lower clamps for the computed layout scale; a window larger than the design
        /// size never scales above 1.0.
        /// </summary>
        private const double MAX_WINDOW_SCALE = 1.0;
        private const double MIN_WINDOW_SCALE = 0.6;
        /// <summary>
        /// Lower clamp used instead of MIN_WINDOW_SCALE when DeviceModel.IsEdna, chosen once in
        /// _minWindowScale.
        /// </summary>
        private const double MIN_WINDOW_SCALE_EDNA = 0.25;
        /// <summary>
        /// Aspect-ratio threshold (width divided by height of the screen bounds) used by
        /// GetOghDefaultScreenRectangle; 1920×1080 gives 1.78, which meets it.
        /// </summary>
        internal const double SCREEN_66_PCT = 1.5;
        /// <summary>
        /// Matched against the screen bounds height scaled by the content scale; on a match the
        /// default height becomes EDNA_TWO_THIRDS times that scale.
        /// </summary>
        internal const int EDNA_TWO_THIRDS_ACTUAL = 1814;
        internal const int EDNA_TWO_THIRDS = 1280;
        /// <summary>
        /// Fixed for the process lifetime at type initialization, so MinWidth, MinHeight and the
        /// scale clamp all use 0.25 or 0.6 consistently.
        /// </summary>
        private static readonly double _minWindowScale = DeviceModel.IsEdna ? MIN_WINDOW_SCALE_EDNA : MIN_WINDOW_SCALE;

        private readonly IPrivacyConfiguration _privacyConfiguration;
        /// <summary>
        /// Static, so it is shared by every instance; C# lock is reentrant on one thread, which
        /// lets UpdateShellAppearance call MoveToDrax while already holding it.
        /// </summary>
        private static readonly object _winLock = new object();

        /// <summary>
        /// True between WM_ENTERSIZEMOVE and WM_EXITSIZEMOVE; while set, UpdateShellAppearance and
        /// OnDpiChanged do nothing and ScaleWindow keeps _lastDisplay.
        /// </summary>
        private bool _isDragging;
        /// <summary>
        /// Device name of the monitor the window was last known to be on; WndProc compares it with
        /// the current monitor to detect an appearance change.
        /// </summary>
        private string _lastDisplay;
        /// <summary>
        /// Cleared while the mini shell mask is shown; UpdateShellAppearance only picks Drx when it
        /// is true.
        /// </summary>
        private bool _isCommonModulesCompleted = true;
        private readonly MainWindowV2ViewModel _viewModel;
        private readonly IOCCCommonStore _commonStore;

        /// <summary>
        /// Lazy cache for DraxScreen: the flag marks that the lookup ran, even when it found
        /// nothing.
        /// </summary>
        private bool _draxScreenInitialized = false;
        private Screen _draxScreen = null;

        /// <summary>
        /// Re-entry guard for MoveToDrax, since MoveWindow can raise WM_MOVE and size messages that
        /// lead back into MoveToDrax.
        /// </summary>
        private bool _isMoving = false;

        private ShellAppearanceEnum? _shellAppearance;

        public static double MinWindowScale => _minWindowScale;

        /// <summary>
        /// True only when a Drax screen was found and the monitor containing the window handle has
        /// the same device name; false on every other device.
        /// </summary>
        private bool IsOnDrax =>
            DraxScreen != null && Screen.FromHandle(this.WindowHandle).DeviceName == DraxScreen.DeviceName;

        /// <summary>
        /// Publishes ShellAppearanceChangedEvent on change; the first assignment always publishes
        /// because the backing field starts with no value.
        /// </summary>
        private ShellAppearanceEnum? ShellAppearance
        {
            get => _shellAppearance;
            set
            {
                // Skips only a repeat of the current value; setting the same value twice sends one
                // event.
                if (_shellAppearance.HasValue && _shellAppearance == value)
                {
                    return;
                }

                _shellAppearance = value;
                this.LogInfo("Publishing ShellAppearanceChangedEvent with " + value);
                OmenPubSubEventBase<ShellAppearanceChangedEvent, ShellAppearanceEnum>.Instance.Publish(value.Value);
            }
        }

        private Button MaximizeButton { get; set; }
        private Button RestoreButton { get; set; }

        /// <summary>
        /// The event handlers are attached here, but ScaleWindow and the shell appearance logic
        /// need the native handle, so their first run waits for SourceInitialized.
        /// </summary>
        public MainWindowV2(IOCCCommonStore commonStore, IPrivacyConfiguration privacyConfiguration)
        {
            _commonStore = commonStore;
            _privacyConfiguration = privacyConfiguration;

            // InitializeComponent must run first: it creates the XAML DataContext that is cast to
            // the view model below, and the named elements used by the handlers.
            InitializeComponent();

            ShowInTaskbar = true;
            // The cast yields null if the XAML sets another DataContext type, and every later
            // _viewModel access assumes it did not.
            _viewModel = DataContext as MainWindowV2ViewModel;

            // SourceInitialized is the first point where the window handle exists, so the message
            // hook and saved position are set up in its handler.
            SourceInitialized += MainWindow_SourceInitialized;
            Closing += MainWindow_Closing;
            Closed += MainWindow_Closed;
            ContentRendered += MainWindow_ContentRendered;
            KeyDown += MainWindow_KeyDown;
            Activated += MainWindowV2_Activated;
            Deactivated += MainWindowV2_Deactivated;
            PreviewMouseDown += MainWindowV2_PreviewMouseDown;

            // All three handlers touch UI elements, so they are marshalled to the UI thread.
            OmenPubSubEventBase<ShowFeatureRegionEvent>.Instance.Subscribe(OnShowFeatureRegionEvent, ThreadOption.UIThread);
            OmenPubSubEventBase<EntireRegionModuleDoneEvent>.Instance.Subscribe(ShowFirstEntireRegionPageNotDone, ThreadOption.UIThread);
            OmenPubSubEventBase<OmenWindowCloseEvent, OmenWindowCloseArgs>.Instance.Subscribe(OnOmenWindowCloseEvent, ThreadOption.UIThread);
            // Display changes go to the overridden SystemEvents_DisplaySettingsChanged, which
            // rescales and re-evaluates the shell appearance without resizing.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;

            // The mask toggle is only listened for on Drax devices; its handler unsubscribes
            // itself after a successful move to the Drax screen.
            if (DeviceModel.IsDrax)
            {
                this.LogInfo($"This is DRX, the connection of HPSEU is {HpseuSettingHelper.IsConnectedToHpseu(2000)}");
                OmenPubSubEventBase<ToggleMiniShellMaskEvent, bool>.Instance.Subscribe(OnToggleMiniShellMaskEvent);
            }
        }

        /// <summary>
        /// Any mouse press inside the window raises it above other windows before the click is
        /// processed.
        /// </summary>
        private void MainWindowV2_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            WindowExtensions.BringToTop(this);
        }

        /// <summary>
        /// Topmost is cleared so the window does not stay above others once focus leaves it.
        /// </summary>
        private void MainWindowV2_Deactivated(object sender, EventArgs e)
        {
            this.Topmost = false;
            OmenPubSubEventBase<WindowActiveStateChange, bool>.Instance.Publish(false);
        }

        /// <summary>
        /// Besides raising the window, this caches the maximize and restore title buttons that
        /// WndProc uses for its hit tests; until the first activation both stay null and WndProc
        /// skips them.
        /// </summary>
        private void MainWindowV2_Activated(object sender, EventArgs e)
        {
            WindowExtensions.BringToTop(this);
            OmenPubSubEventBase<WindowActiveStateChange, bool>.Instance.Publish(true);

            // Walks the visual tree: title control, then its first ItemsControl, then all buttons
            // inside it.
            var titleControlV2 = CommonUIHelpers.FindVisualChild<TitleControlV2>(this.mainGrid);
            var itemsControl = CommonUIHelpers.FindVisualChild<ItemsControl>(titleControlV2);
            var buttons = CommonUIHelpers.FindVisualChildren<Button>(itemsControl);

            // Buttons are told apart by the automation name of their MenuItem data, compared with
            // the localized Maximize and Normalize resources; other buttons are ignored.
            foreach (var button in buttons)
            {
                if (button.DataContext is Core.UI.Common.Models.MenuItem data)
                {
                    if (data.AutomationPropertyName == Core.UI.Common.Properties.Resources.Maximize)
                    {
                        this.MaximizeButton = button;
                    }
                    else if (data.AutomationPropertyName == Core.UI.Common.Properties.Resources.Normalize)
                    {
                        this.RestoreButton = button;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the button template's Border, its CommonStates visual state group and the
        /// MouseOver state's storyboard to return the first ColorAnimation in it; WndProc sets that
        /// animation's target colour before forcing the MouseOver state.
        /// </summary>
        private ColorAnimation GetColorAnimationFromTitleButton(Button button)
        {
            var borderControl = (Border)button.Template.FindName(BORDER_CONTROL_NAME, button);
            var groups = VisualStateManager.GetVisualStateGroups(borderControl).OfType<VisualStateGroup>();
            var group = groups.First(x => x.Name == COMMON_STATE_NAME);

            var states = group.States.OfType<VisualState>();
            var mouseOverState = states.First(x => x.Name == MOUSEOVER_STATE_NAME);

            var storyboardChildren = mouseOverState.Storyboard.Children;
            return storyboardChildren.OfType<ColorAnimation>().First();
        }

        /// <summary>
        /// Chooses the launch view and starts listening for preference and consent changes only
        /// once the window has loaded.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.LogTrace("Start");

            // Paired with the unsubscribe in MainWindow_Closing, because SystemEvents holds static
            // references to its handlers.
            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;

            // Show default launch view
            _viewModel.CurrentControl = "LaunchView";

            // subscribe to the consent event after the splash screen is closed and main window is initalized, so we reload the onboarding
            // modal considering any changes made in the settings view.
            OmenPubSubEventBase<ConsentChangedEvent, ConsentChangedEventArgs>.Instance.Subscribe(this.HandleConsentEventCallback, ThreadOption.UIThread);

            // Animate NewDeviceComing arrow in Drax
            if (DeviceModel.IsDrax)
            {
                // The pack URI loads the animated gif from the shared UI assembly into the
                // NewDeviceComing element.
                XamlAnimatedGifHelper.SetAnimatedGifUrl(NewDeviceComing,
                    "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/MiniMenu/icon-back-to-main-screen.gif");
            }
        }

        /// <summary>
        /// A change to user preferences can change the DPI or work area, so the window is rescaled
        /// and the appearance recomputed without moving it to its default size.
        /// </summary>
        private void SystemEvents_UserPreferenceChanged(object d, UserPreferenceChangedEventArgs e)
        {
            ScaleWindow();
            _viewModel.UpdateLayout();
            UpdateShellAppearance(false);
        }

        /// <summary>
        /// Keeps the view model's width, scale and element offsets in step with the window size.
        /// </summary>
        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.WindowHandle == IntPtr.Zero)
            {
                return;
            }

            // The Drax check here uses the display device name reported by HpseuSettingHelper
            // directly rather than the cached DraxScreen.
            var screen = Screen.FromHandle(this.WindowHandle);
            var isOnDrax = DeviceModel.IsDrax && screen.DeviceName == HpseuSettingHelper.DraxSecondDisplayDeviceName;

            // On the Drax second display the scale is left alone here; ScaleWindow elsewhere gives
            // that screen its own inverse-DPI scale.
            if (!isOnDrax)
            {
                ScaleWindow();
            }

            // The reported width never drops below MinWidth, so the view model lays out for at
            // least the minimum window width.
            _viewModel.ActualWidth = Math.Max(e.NewSize.Width, MinWidth);
            // A WindowScale of zero or below falls back to 1.0 so the view model never receives a
            // non-positive scale.
            _viewModel.WindowScale = WindowScale > 0 ? WindowScale : 1.0;

            // calculate the offset from windowm boundary to the elements -> for mega menu rendering
            _viewModel.FeatureLeft = FeatureRegionGrid.TransformToAncestor(this).Transform(new System.Windows.Point(0, 0)).X;
            _viewModel.HeaderLeft = HeaderGrid.TransformToAncestor(this).Transform(new System.Windows.Point(0, 0)).X;
            _viewModel.SpacerLeft = MenuSpacer.TransformToAncestor(this).Transform(new System.Windows.Point(0, 0)).X;
            _viewModel.UpdateLayout();
        }

        /// <summary>
        /// Runs once the first frame is drawn: shows the window, closes the splash screen, and
        /// records how long startup took.
        /// </summary>
        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            Visibility = Visibility.Visible;
            SplashScreenV2.CloseSplashScreen();
            WindowExtensions.BringToTop(this);
            // The embargo check is only requested after privacy setup is complete; before that,
            // the consent event handler drives the first-run flow.
            if (_privacyConfiguration.IsComplete)
            {
                OmenPubSubEventBase<PerformEmbargoCheckEvent>.Instance.Publish();
            }

            // record launch duration
            if (System.Windows.Application.Current.Properties[LaunchOCCArgs.StartupStopwatch] is
                Stopwatch startupStopwatch)
            {
                // The stopwatch is stored in the application properties before the window is
                // built; stopping it here measures up to the first rendered frame.
                startupStopwatch.Stop();
                UpdateAppLaunchCount();

                // Gathering CPU and memory figures through WMI can be slow, so the report and
                // startup signals run on a thread-pool task instead of the UI thread.
                Task.Run(() =>
                    {
                        var startTimerTime =
                            System.Windows.Application.Current.Properties[LaunchOCCArgs.StartupLaunchDateTimeUtc] as
                                DateTime?;
                        var timerEndTime = DateTime.UtcNow;

                        // The process start time comes from the OS, so the log shows both the real
                        // process start and the stopwatch's own start and elapsed time.
                        var currentProc = Process.GetCurrentProcess();
                        var sb = new StringBuilder(
                            $"Launch Time - ProcessStart: {currentProc.StartTime.ToUniversalTime()} TimerStart: {startTimerTime} TimerEnd: {timerEndTime} TimerElapsed: {startupStopwatch.Elapsed}");

                        try
                        {
                            decimal free = 0;
                            decimal total = 0;

                            // Only the first processor instance that reports a LoadPercentage is
                            // logged; the loop stops there.
                            using (var moq = new ManagementObjectSearcher("select LoadPercentage from Win32_Processor"))
                            using (var moc = moq.Get())
                            {
                                // WMI collections are enumerated lazily, and the using blocks
                                // release them and the searcher when done.
                                foreach (var mo in moc)
                                {
                                    var objTotalSpace = mo["LoadPercentage"];
                                    if (objTotalSpace != null)
                                    {
                                        sb.Append($" CPU: {objTotalSpace}%");
                                        break;
                                    }
                                }
                            }

                            // Win32_OperatingSystem reports both memory values in kilobytes; with
                            // several instances the last one's values win.
                            using (var moq = new ManagementObjectSearcher(
                                       "select FreePhysicalMemory, TotalVisibleMemorySize  from Win32_OperatingSystem"))
                            using (var moc = moq.Get())
                            {
                                // A missing property leaves its value at zero, which then
                                // suppresses the RAM part of the log line.
                                foreach (var mo in moc)
                                {
                                    var objFreeSpace = mo["FreePhysicalMemory"];
                                    var objTotalSpace = mo["TotalVisibleMemorySize"];
                                    if (objFreeSpace != null)
                                    {
                                        free = ulong.Parse(objFreeSpace.ToString());
                                    }

                                    if (objTotalSpace != null)
                                    {
                                        total = ulong.Parse(objTotalSpace.ToString());
                                    }
                                }
                            }

                            // Both values must be non-zero; otherwise the division below is
                            // skipped.
                            if (free != 0 && total != 0)
                            {
                                // Decimal arithmetic keeps the fraction: total 16,000,000 and free
                                // 4,000,000 give (12,000,000 / 16,000,000) × 100 = 75.
                                var used = ((total - free) / total) * 100;
                                sb.Append(" RAM:")
                                    .AppendFormat(" Free={0}", free.ToString())
                                    .AppendFormat(" Total={0}", total.ToString())
                                    .AppendFormat(" Percent={0:##}%", used.ToString());
                            }
                        }
                        catch (Exception exception)
                        {
                            this.LogException(exception, "Unable to access CPU or RAM utilization.");
                        }

                        this.LogInfo(sb.ToString());

                        // time the cold start -> content rendered of main window
                        var mainContentRenderedTcs =
                            System.Windows.Application.Current.Properties[Constants.MAIN_CONTENT_RENDERED_SIGNAL] as
                                TaskCompletionSource<bool>;
                        // TrySetResult will not throw if another path has already completed the
                        // same completion source, and the null check covers startup paths that
                        // never stored it.
                        mainContentRenderedTcs?.TrySetResult(true);

                        // save an event for startup diagnostic
                        new MainWindowContentRenderedEventHandler().RaiseEvent();
                    }
                );
            }

            // send ga/ebs launch info
            if (_privacyConfiguration.IsComplete)
            {
                OmenPubSubEventBase<GaLaunchEvent>.Instance.Publish();
            }

            // make sure window is active
            Activate();

            // reset to show "-" in ui as soon as possible
            OmenHsaClient.GPUTemperature = -1;
            OmenHsaClient.GPUUsage = -1;
        }

        /// <summary>
        /// Needs the native handle: lays out at the window's current DPI, installs the message
        /// hook, forces left-aligned menus, then restores the saved position.
        /// </summary>
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            var window = HwndSource.FromHwnd(this.WindowHandle);

            // An initial layout at the window's own DPI comes before RestoreWindowState, which may
            // relayout for the saved screen's scale.
            UpdateLayout(VisualTreeHelper.GetDpi(this));

            // From here on WndProc sees every message for this window before WPF's default
            // handling.
            window.AddHook(WndProc);
            SetAlignment();
            // RestoreWindowState returns true when no saved size was applied, and that tells
            // UpdateShellAppearance to size the window to its default.
            UpdateShellAppearance(RestoreWindowState());
        }

        /// <summary>
        /// Called on every consent change after load; while privacy setup is incomplete it offers
        /// sign-in and marks the user as a first-time user.
        /// </summary>
        public void HandleConsentEventCallback(ConsentChangedEventArgs eventArgs)
        {
            this.LogTrace("Entered");
            this.LogInfo("IsPrivacyCompleted: " + _privacyConfiguration.IsComplete);
            this.LogInfo("ShouldPreventSignInModalOnFirstLaunch : "
                         + FeatureToggle.Instance.ShouldPreventSignInModalOnFirstLaunch());

            // Once privacy setup is complete this handler does nothing.
            if (!_privacyConfiguration.IsComplete)
            {
                var showLoginView = !_commonStore.IsUnifiedLoggedIn;
                this.LogInfo("showLoginView : " + showLoginView);

                // don't show the login modal on first launch if toggleService has the flag on
                if (showLoginView && !FeatureToggle.Instance.ShouldPreventSignInModalOnFirstLaunch())
                {
                    OmenPubSubEventBase<OCCLoginSelectedEvent, string>.Instance.Publish("NA");
                }
                // The flag is written both to a fresh CommonStore and to the injected store, so
                // both instances record first-time use.
                new CommonStore().IsFirstTimeUser = true;
                _commonStore.IsFirstTimeUser = true;
            }
        }

        /// <summary>
        /// Releases the shared HwndSource hook; any exception is only traced so it cannot interrupt
        /// closing.
        /// </summary>
        private Task DoUninitializeTasks()
        {
            try
            {
                OmenHwndSourceHook.Instance.DeInit();
            }
            catch (Exception e)
            {
                // oh well, this is during the shutdown phase.
                this.LogTrace($"DoUninitializeTasks exception: {e.Message}");
            }


            // The work above runs synchronously, so the task returned here is already complete
            // when the caller waits on it.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Saves position and size while the window still has its final bounds, then hides it and
        /// detaches the preference handler.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            this.LogTrace();

            // Must run before the window is hidden or destroyed so the stored rectangle, screen
            // and maximized state are current for the next RestoreWindowState.
            ScreenState.SaveWindowState(this);

            Visibility = Visibility.Hidden;

            SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
        }

        /// <summary>
        /// Waits up to 3000 ms for the uninitialize task and only logs a warning if it has not
        /// finished by then.
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            this.LogTrace("Start");
            var t = DoUninitializeTasks();
            // A timeout only logs; the window is closed either way.
            if (!t.Wait(3000))
            {
                this.LogWarn($"Timeout: {t.Exception?.Message}");
            }

            this.LogTrace("End");
        }

        /// <summary>
        /// Intercepts Alt key combinations: Alt+F4 goes through the close event so pages can veto
        /// it, Alt+F8 resets the window to its default layout.
        /// </summary>
        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Keyboard.IsKeyDown reads live key state, so combinations are detected regardless of
            // which key raised this event.
            if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
            {
                if (Keyboard.IsKeyDown(Key.F4))
                {
                    e.Handled = true;
                    OmenPubSubEventBase<OmenWindowCloseEvent, OmenWindowCloseArgs>.Instance.Publish(
                        new OmenWindowCloseArgs()
                        {
                            Sender = this
                        });
                }
                else if (Keyboard.IsKeyDown(Key.F8))
                {
                    e.Handled = true;

                    // Holding Shift with Alt+F8 suppresses the reset; the key press is still
                    // marked handled.
                    if (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
                    {
                        MinWidth = MinHeight = 0;
                        WindowState = WindowState.Normal;
                        var dpiScale = VisualTreeHelper.GetDpi(this);
                        UpdateLayout(dpiScale);
                        UpdateShellAppearance(true);
                    }
                }
                // Every key event that arrives while Alt is held is marked handled, not only F4
                // and F8.
                e.Handled = true;
            }
        }

        /// <summary>
        /// When the system reports right-aligned menu drops, sets WPF's private static cache of
        /// that setting to false through reflection so drop-down menus open left-aligned in this
        /// process.
        /// </summary>
        public void SetAlignment()
        {
            // Make sure the WPF MenuItem was not right-aligned.
            if (SystemParameters.MenuDropAlignment)
            {
                // This changes a private static field of SystemParameters, so it affects every
                // menu in the process, not only this window.
                typeof(SystemParameters).GetField("_menuDropAlignment", BindingFlags.NonPublic | BindingFlags.Static)
                    .SetValue(null, false);
            }
        }

        /// <summary>
        /// Message hook installed in MainWindow_SourceInitialized. Unhandled messages return zero
        /// with handled left false so WPF carries on with its default processing; any exception is
        /// logged and the message passes through.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Handle the WM_SYS_BUTTON minimize and maximize/restore messages.
            // WM_SYSCOMMAND is used to handle user clicks on the close button
            // WM_ENTERSIZEMOVE is sent as a signal that one of our windows is about to be moved
            // WM_EXITSITZEMOVE is sent by our windows to indicate we are done resizing/moving
            // WM_MOVE used to detect screen change for aspect adjusting

            try
            {
                // Each case sets handled only when it fully replaces the default behaviour for
                // that message.
                switch ((WindowsMessage)msg)
                {
                    // A non-client left click inside the screen rectangle of the current maximize
                    // or restore button is turned into a click on that button through UI
                    // Automation, because WM_NCHITTEST reports that area as a non-client button.
                    case WindowsMessage.WM_NCLBUTTONDOWN:
                        WindowExtensions.BringToTop(this);
                        var lParamScreenPoint = new System.Windows.Point(WinApi.GET_X_PARAM(lParam),
                            WinApi.GET_Y_PARAM(lParam));

                        // Which button is live depends on the window state: the restore button
                        // when maximized, otherwise the maximize button.
                        var sysButton = (WindowState == WindowState.Maximized) ? this.RestoreButton : this.MaximizeButton;
                        if (sysButton != null)
                        {
                            var origin = sysButton.PointToScreen(new System.Windows.Point(0, 0));
                            var corner = sysButton.PointToScreen(new System.Windows.Point(sysButton.ActualWidth,
                                sysButton.ActualHeight));
                            var screenRect = new Rect(origin, corner);

                            // The lParam point is in screen pixels, so the button's rectangle is
                            // also converted to screen coordinates before the test.
                            if (screenRect.Contains(lParamScreenPoint))
                            {
                                handled = true;
                                // The automation peer's Invoke pattern raises the button's Click
                                // and command as if it had been clicked in the client area.
                                var peer = new ButtonAutomationPeer(sysButton);
                                if (peer.GetPattern(PatternInterface.Invoke) is IInvokeProvider invokeProv)
                                {
                                    invokeProv.Invoke();
                                }
                            }
                        }

                        break;

                    // Remembers the starting monitor so WM_EXITSIZEMOVE can tell whether the drag
                    // crossed between the Drax and a regular display.
                    case WindowsMessage.WM_ENTERSIZEMOVE:
                        _lastDisplay = Screen.FromHandle(hwnd).DeviceName;
                        _isDragging = true;
                        break;

                    // WM_MOVE arrives repeatedly during a drag; both messages re-evaluate the
                    // appearance, but only WM_EXITSIZEMOVE clears the drag flag or snaps the
                    // window onto the Drax screen.
                    case WindowsMessage.WM_MOVE:
                    case WindowsMessage.WM_EXITSIZEMOVE:
                        if (msg == (int)WindowsMessage.WM_EXITSIZEMOVE)
                        {
                            _isDragging = false;
                        }
                        if (DeviceModel.IsDrax)
                        {
                            // The appearance for the last recorded monitor versus the monitor now
                            // holding the window; moving from a regular display onto the Drax
                            // screen gives Regular then Drx.
                            var current =
                                DraxScreen?.DeviceName.Equals(_lastDisplay) == true
                                    ? ShellAppearanceEnum.Drx
                                    : ShellAppearanceEnum.Regular;
                            var expected = IsOnDrax ? ShellAppearanceEnum.Drx : ShellAppearanceEnum.Regular;

                            // Dropping the window on the Drax screen at the end of a drag fills
                            // its working area.
                            if (IsOnDrax)
                            {
                                if (msg == ((int)WindowsMessage.WM_EXITSIZEMOVE))
                                {
                                    MoveToDrax();
                                }
                            }

                            // Holding Shift lets the window cross monitors without changing
                            // appearance or scale.
                            if (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift) &&
                                expected != current)
                            {
                                this.LogInfo(
                                    $"Current ShellAppearance: {current.ToString()} Updated ShellAppearance: {expected}");
                                ScaleWindow();

                                // _lastDisplay is updated so the same crossing is not reported
                                // again; the event is published directly here, leaving the
                                // ShellAppearance backing field unchanged.
                                _lastDisplay = Screen.FromHandle(hwnd).DeviceName;
                                OmenPubSubEventBase<ShellAppearanceChangedEvent, ShellAppearanceEnum>.Instance
                                    .Publish(expected);
                            }
                        }

                        break;
                    // Runs for every mouse movement, so it drives the hover look of the maximize
                    // or restore button and tells Windows which window areas behave as a caption.
                    case WindowsMessage.WM_NCHITTEST: // check where mouse cursor located with all windows

                        var lParamScreenPoint1 = new System.Windows.Point(WinApi.GET_X_PARAM(lParam),
                            WinApi.GET_Y_PARAM(lParam));
                        var lParamWindowPoint = this.PointFromScreen(lParamScreenPoint1);

                        // Same live-button choice as in WM_NCLBUTTONDOWN, so hover and click cover
                        // the same rectangle.
                        var sysButton1 = (WindowState == WindowState.Maximized) ? this.RestoreButton : this.MaximizeButton;
                        if (sysButton1 != null)
                        {
                            // Windows answers the hit test instead of WPF, so the button never
                            // sees the mouse; its MouseOver state is set by hand here and reset to
                            // Normal when the cursor leaves.
                            var bkgdColorAnimation = this.GetColorAnimationFromTitleButton(sysButton1);
                            var origin = sysButton1.PointToScreen(new System.Windows.Point(0, 0));
                            var corner = sysButton1.PointToScreen(new System.Windows.Point(sysButton1.ActualWidth,
                                sysButton1.ActualHeight));
                            var screenRect = new Rect(origin, corner);

                            var border = sysButton1.Template.FindName(BORDER_CONTROL_NAME, sysButton1) as Border;

                            // Inside the button, the hover storyboard's target colour is taken
                            // from the HoverGridGray_BG resource when it is a solid brush, then
                            // the MouseOver state is entered.
                            if (screenRect.Contains(lParamScreenPoint1))
                            {
                                // FindResource searches this window's resources and upward through
                                // the application's.
                                var buttonHoverColor = this.FindResource(BUTTON_HOVER_COLOR_NAME) as Brush;
                                bkgdColorAnimation.To = (buttonHoverColor as SolidColorBrush)?.Color;

                                VisualStateManager.GoToElementState(border, MOUSEOVER_STATE_NAME, true);

                                handled = true;

                                // report it as the maximize button (HTMAXBUTTON)
                                return new IntPtr(9);
                            }
                            else
                            {
                                //we need to reset the background for MouseOver to "Normal"
                                VisualStateManager.GoToElementState(border, NORMAL_STATE_NAME, true);
                            }
                        }

                        // let's find if the title related area for this window that contains user cursor
                        if (VisualTreeHelper.HitTest(this, lParamWindowPoint)?.VisualHit is FrameworkElement hitControl)
                        {
                            // Any visual whose DataContext is exactly a TitleControlV2ViewModel
                            // counts as title bar; returning HTCAPTION lets Windows drag the
                            // window, snap it and maximize it on double-click.
                            if (hitControl.DataContext?.GetType() == typeof(TitleControlV2ViewModel))
                            {
                                handled = true;
                                return new IntPtr((int)WindowsMessage.HTCAPTION);
                            }
                        }

                        break;
                    // Gives the maximized window a 7-pixel border on every side and removes it
                    // when restored; other size types leave the border unchanged.
                    case WindowsMessage.WM_SIZE:
                        var sizeType = (WindowSizeType)(int)wParam;
                        if (sizeType == WindowSizeType.SIZE_MAXIMIZED || sizeType == WindowSizeType.SIZE_RESTORED)
                        {
                            // The border is only reassigned when its left edge differs, avoiding a
                            // relayout on every WM_SIZE.
                            var borderThickness = sizeType == WindowSizeType.SIZE_MAXIMIZED ? 7 : 0;
                            if (this.BorderThickness.Left != borderThickness)
                            {
                                this.BorderThickness = new System.Windows.Thickness(borderThickness);
                            }
                        }
                        break;
                    // The close command, from the system menu or the caption close button, is
                    // replaced by the close event so active pages can block closing.
                    case WindowsMessage.WM_SYSCOMMAND:
                        // The low four bits of wParam are used internally by the system, so they
                        // are masked off before comparing with SC_CLOSE.
                        int command = (wParam.ToInt32() & 0xfff0);
                        if (command == (int)WindowsMessage.SC_CLOSE)
                        {
                            try
                            {
                                WindowExtensions.BringToForeground(this);
                                // The close event's handler, OnOmenWindowCloseEvent, decides
                                // whether Close is actually called.
                                OmenPubSubEventBase<OmenWindowCloseEvent, OmenWindowCloseArgs>.Instance.Publish(
                                    new OmenWindowCloseArgs() { Sender = this });
                                OmenCommandCenterAnalytics.TrackHomeClicked(OmenCommandCenterAnalytics.EventActionNames
                                    .CloseClicked, "/Shell").ConfigureAwait(false);

                                // Marking the message handled stops the default close; if
                                // publishing throws, handled is reset to false so the default
                                // close still runs.
                                handled = true;
                            }
                            catch (Exception e)
                            {
                                handled = false;
                                this.LogException(e);
                            }
                        }

                        break;
                    // Another process can send a desktop-switch command through WM_COPYDATA to
                    // move this window onto the current virtual desktop.
                    case WindowsMessage.WM_COPYDATA:
                        var desktopSwitchCommand =
                            new VirtualDesktopSwitcher.DesktopSwitchCommand();
                        try
                        {
                            var copyDataStruct =
                                (VirtualDesktopSwitcher.CopyDataStruct)Marshal.PtrToStructure(lParam,
                                    typeof(VirtualDesktopSwitcher.CopyDataStruct));
                            // The payload is only read as a DesktopSwitchCommand when its byte
                            // count equals that structure's marshalled size; other payloads are
                            // ignored.
                            if (copyDataStruct.cbData == Marshal.SizeOf(desktopSwitchCommand))
                            {
                                desktopSwitchCommand =
                                    (VirtualDesktopSwitcher.DesktopSwitchCommand)Marshal.PtrToStructure(
                                        copyDataStruct.lpData,
                                        typeof(VirtualDesktopSwitcher.DesktopSwitchCommand));
                                if (desktopSwitchCommand.Name ==
                                    VirtualDesktopSwitcher.COMMAND_SWITCH_DESKTOP)
                                {
                                    this.LogError($"#VirtualDesktop :  MoveTo Current Desktop");
                                    // The switch is posted to the dispatcher so it runs after this
                                    // message returns rather than inside the sender's blocking
                                    // SendMessage call.
                                    Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        VirtualDesktopSwitcher.SwitchToCurrentDesktop(this);
                                    }));
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            this.LogException(e, "#VirtualDesktop : WM_COPYDATA");
                        }

                        break;

                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                this.LogException(e);
            }

            // Zero is the return value for every message that was not answered above.
            return IntPtr.Zero;
        }

        /// <summary>
        /// Derives the layout scale for the current monitor and window size, publishes it to the
        /// tutorial and announcement dialogs, and applies it through UpdateLayout; a minimized
        /// window instead only has its memory footprint trimmed.
        /// </summary>
        private void ScaleWindow()
        {
            const double defaultScale = 1.0;

            var screen = Screen.FromHandle(this.WindowHandle);
            var deviceName = screen.DeviceName;

            // During a drag _lastDisplay must keep the starting monitor for WndProc's comparison,
            // so it is only updated when not dragging.
            if (!_isDragging)
            {
                _lastDisplay = deviceName;
            }

            var scale = defaultScale;

            // On the Drax screen the scale cancels that screen's DPI scale: a 1.5 screen scale
            // gives 1 / 1.5 ≈ 0.667.
            if (IsOnDrax)
            {
                scale = defaultScale / GetMiniShellScale();
            }
            else
            {
                var winWidth = this.Width;
                var winHeight = this.Height;

                var winRect = new Core.Common.WinSdk.RECT();
                // When GetClientRect fails, the WPF Width and Height are used as they are, without
                // dividing by the screen scale.
                if (WinApi.GetClientRect(this.WindowHandle, ref winRect))
                {
                    switch (this.WindowState)
                    {
                        // A maximized window is measured by the monitor's working area instead of
                        // its client rectangle.
                        case WindowState.Maximized:
                            winRect.right = screen.WorkingArea.Width;
                            winRect.bottom = screen.WorkingArea.Height;
                            break;
                        // A minimized window gets no new scale: no events are published and no
                        // layout is applied.
                        case WindowState.Minimized:
                            MinimizeFootprint();
                            return;
                        case WindowState.Normal:
                        default:
                            break;
                    }

                    // Client pixels are divided by the monitor scale to get relative units:
                    // 2346×1410 pixels at 1.5 give 1564×940.
                    scale = DpiUtilities.GetScreenScale(screen);
                    // Get window size in relative units.
                    winWidth = (winRect.right - winRect.left) / scale;
                    winHeight = (winRect.bottom - winRect.top) / scale;
                }

                // Each axis is compared with the design size separately, and the smaller ratio
                // wins so the whole design fits.
                var newWindowScaleW = winWidth / DESIGN_WIDTH;
                var newWindowScaleH = winHeight / DESIGN_HEIGHT;

                // Worked example: a 1280×720 client gives 0.818 and 0.766, so the scale is 0.766;
                // 800×500 gives 0.511 and 0.532, so 0.511 is raised to the 0.6 minimum, or stays
                // 0.511 where the 0.25 minimum applies.
                scale = Math.Min(MAX_WINDOW_SCALE, Math.Max(_minWindowScale, Math.Min(newWindowScaleW, newWindowScaleH)));

                this.LogInfo($"{deviceName}({screen.WorkingArea.Width},{screen.WorkingArea.Height})");
                this.LogInfo(
                    $"Window({this.WindowState}):  Client({winWidth},{winHeight}), rc({winRect.right},{winRect.bottom})");
                this.LogInfo(
                    $"Scale: Old({this.WindowScale}), New({scale}), {newWindowScaleW}, {newWindowScaleH}");
            }

            // The value is kept in a static field before publishing so subscribers created later
            // can read the last scale.
            TutorialScaleEvent.TutorialScaleValue = scale;
            OmenPubSubEventBase<TutorialScaleEvent, double>.Instance.Publish(TutorialScaleEvent.TutorialScaleValue);

            Mediator.EventAggregator.GetEvent<AnnouncementDialogScaleEvent>().Publish(scale);

            this.UpdateLayout(scale);
        }

        /// <summary>
        /// Forces a full blocking collection, waits for finalizers, then asks Windows to trim this
        /// process's working set; a failure of the trim is only logged.
        /// </summary>
        public static void MinimizeFootprint()
        {
            // Collecting and finalizing first frees managed memory, so the trim afterwards
            // releases more pages.
            GC.Collect(GC.MaxGeneration);
            GC.WaitForPendingFinalizers();

            try
            {
                // Trimming only moves pages out of the working set; they are paged back in when
                // touched again.
                EmptyWorkingSet(Process.GetCurrentProcess().Handle);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log
                    .Error($"{nameof(MinimizeFootprint)}: {ex}");
            }
        }

        /// <summary>
        /// Applies the saved screen, size and maximized state. Returns true when the caller should
        /// size the window to its default: when nothing was saved, or only the screen was and the
        /// window was not maximized.
        /// </summary>
        private bool RestoreWindowState()
        {
            var showDefaultSize = true;
            // The saved state is looked up by the window's Name, which is also used by
            // SaveWindowState when closing.
            var wss = new ScreenState(this.Name);
            if (wss.RestoreScreen != null)
            {
                this.WindowStartupLocation = WindowStartupLocation.Manual;
                Rect bounds;
                // With a saved screen but no rectangle, the window goes to that screen's
                // working-area corner at design size.
                if (wss.RestoreRect.IsEmpty)
                {
                    bounds = new Rect(wss.RestoreScreen.WorkingArea.Left, wss.RestoreScreen.WorkingArea.Top,
                        DESIGN_WIDTH, DESIGN_HEIGHT);
                }
                else
                {
                    // adjust scale based on change of DPIs (ShellAppearance)
                    var scale = DpiUtilities.GetScreenScale(Screen.PrimaryScreen) / wss.RestoreScale;

                    // The saved rectangle is resized by the ratio of today's primary-screen scale
                    // to the scale saved with it: saved at 1.25, now 1.5, so a 1000×600 rectangle
                    // becomes 1200×720.
                    bounds = wss.RestoreRect;
                    bounds = new Rect(bounds.Left, bounds.Top, bounds.Width * scale, bounds.Height * scale);

                    showDefaultSize = false;
                }

                WinApi.MoveWindow(this.WindowHandle, (int)bounds.Left, (int)bounds.Top, (int)bounds.Width,
                    (int)bounds.Height, false);

                // The layout uses the saved screen's scale, so content matches the monitor the
                // window is being placed on.
                var restoreScale = DpiUtilities.GetScreenScale(wss.RestoreScreen);

                // GetBestScale comes from the base window; it receives the saved screen's scale on
                // both axes.
                UpdateLayout(GetBestScale(new DpiScale(restoreScale, restoreScale)));

                // maximize after setting to target dimension otherwise will screw dimension up between resolutions
                if (wss.RestoreMaximized)
                {
                    if (showDefaultSize)
                    {
                        SetDefaultSizeAndPosition();
                    }

                    this.WindowState = WindowState.Maximized;
                    showDefaultSize = false;
                }
                else if (!showDefaultSize)
                {
                    // A restored, non-maximized saved size is scaled immediately; the maximized
                    // path is rescaled by the StateChanged handler.
                    ScaleWindow();
                }
            }

            // This value becomes resizeToDefault for UpdateShellAppearance in
            // MainWindow_SourceInitialized.
            return showDefaultSize;
        }

        /// <summary>
        /// After any maximize, minimize or restore, rescales first so the WindowStateChangedEvent
        /// subscribers see the new layout.
        /// </summary>
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            ScaleWindow();
            UpdateShellAppearance(false);
            Mediator.EventAggregator.GetEvent<WindowStateChangedEvent>().Publish(WindowState);
        }

        /// <summary>
        /// Keeps the current size and position on display changes; only the scale and appearance
        /// are re-evaluated.
        /// </summary>
        protected override void SystemEvents_DisplaySettingsChanged(object sender, EventArgs eventArgs)
        {
            ScaleWindow();
            UpdateShellAppearance(false);
        }

        /// <summary>
        /// Handles DPI changes only when the window sits on the Drax screen and is not being
        /// dragged; otherwise the base DPI handling is not called at all.
        /// </summary>
        protected override void OnDpiChanged(DpiScale oldDpiScale, DpiScale newDpiScale)
        {
            lock (_winLock)
            {
                // Drag-time DPI changes are skipped; WM_EXITSIZEMOVE re-evaluates the appearance
                // when the drag ends.
                if (!_isDragging && IsOnDrax)
                {
                    ScaleWindow();
                    base.OnDpiChanged(oldDpiScale, newDpiScale);
                    UpdateShellAppearance(true);
                }
            }
        }

        /// <summary>
        /// Update the type of shell to use based on the currently used display
        /// </summary>
        /// <param name="resizeToDefault"></param>
        private void UpdateShellAppearance(bool resizeToDefault = true)
        {
            // Works under _winLock and does nothing while a drag is in progress.
            this.LogInfo("Resize to Default: " + resizeToDefault);
            lock (_winLock)
            {
                // While dragging, WndProc's WM_MOVE and WM_EXITSIZEMOVE cases handle the
                // appearance instead.
                if (!_isDragging)
                {
                    ShellAppearanceEnum expected;
                    // Drx requires both the Drax screen and no mini shell mask shown; otherwise
                    // the window falls back to Regular, even on the Drax screen.
                    if (IsOnDrax && _isCommonModulesCompleted)
                    {
                        // we don't need to reset every time the display changes
                        if (resizeToDefault && DeviceModel.IsDrax)
                        {
                            this.MinWidth = 0;
                            this.MinHeight = 0;
                            MoveToDrax();
                        }

                        expected = ShellAppearanceEnum.Drx;
                    }
                    else
                    {
                        // reset the window size, because sometimes left over from maximize, and need to enforce full screen size
                        if (resizeToDefault)
                        {
                            SetDefaultSizeAndPosition();
                        }
                        expected = ShellAppearanceEnum.Regular;
                    }

                    // Minimums are restored last, so zeroing them before MoveToDrax only lasts for
                    // the move: 1280 × 0.6 = 768 by 940 × 0.6 = 564, or 320 by 235 with the 0.25
                    // minimum.
                    this.MinWidth = MIN_WINDOW_WIDTH * _minWindowScale;
                    this.MinHeight = DESIGN_HEIGHT * _minWindowScale;
                    // The property setter publishes the change event only if the value differs
                    // from the stored one.
                    this.ShellAppearance = expected;
                }
            }
        }

        /// <summary>
        /// Move window on to Drax screen if needed
        /// </summary>
        /// <returns>True if it needs to and successfully moved to drax display, otherwise false</returns>
        private bool MoveToDrax()
        {
            // Fills the Drax screen's working area; returns true whenever the MoveWindow call was
            // made and false when no Drax screen exists or a move is already in progress.
            var moved = false;

            // Checked once outside the lock to avoid locking in the common case, and again inside
            // because another thread may have started a move in between.
            if (!_isMoving && (DraxScreen != null))
            {
                lock (_winLock)
                {
                    // The lock is reentrant, so this works even when the caller, such as
                    // UpdateShellAppearance, already holds _winLock.
                    if (!_isMoving && (DraxScreen != null))
                    {
                        _isMoving = true;
                        WinApi.MoveWindow(this.WindowHandle,
                            DraxScreen.WorkingArea.X, DraxScreen.WorkingArea.Y,
                            DraxScreen.WorkingArea.Width, DraxScreen.WorkingArea.Height, true);
                        _isMoving = false;
                        moved = true;
                    }
                }
            }

            return moved;
        }

        /// <summary>
        /// Looks up the Drax screen once and caches the result, including a null result, for the
        /// lifetime of the window.
        /// </summary>
        private Screen DraxScreen
        {
            get
            {
                if (!_draxScreenInitialized)
                {
                    // If the connection check fails on first access, the screen stays null
                    // permanently and IsOnDrax is false from then on.
                    if (DeviceModel.IsDrax && HpseuSettingHelper.IsConnectedToHpseu(2000))
                    {
                        _draxScreen = Screen.AllScreens
                            .FirstOrDefault(s => s.DeviceName.Equals(HpseuSettingHelper.DraxSecondDisplayDeviceName,
                                StringComparison.OrdinalIgnoreCase));
                    }

                    // Set after the lookup regardless of outcome, so the connection check runs at
                    // most once.
                    _draxScreenInitialized = true;
                }

                return _draxScreen;
            }
        }

        /// <summary>
        /// Sizes the window to the design size times the monitor scale times the window scale, and
        /// centres it inside the monitor rectangle returned by GetOghDefaultScreenRectangle.
        /// </summary>
        private void SetDefaultSizeAndPosition()
        {
            var screen = Screen.FromHandle(this.WindowHandle);

            var originScale = DpiUtilities.GetScreenScale(screen);
            // Combined content scale: a monitor scale of 1.5 and a WindowScale of 1.0 give 1.5, so
            // the window becomes 2346×1410 pixels.
            var contetnScale = originScale * this.WindowScale;

            var monitorRectangle = GetOghDefaultScreenRectangle(screen, contetnScale);

            var width = DESIGN_WIDTH * contetnScale;
            var height = DESIGN_HEIGHT * contetnScale;

            // Offsets are relative to the monitor rectangle: a 2560×1400 working area gives left =
            // 107 and top = (1400 − 1410) / 2 = −5.
            var left = (monitorRectangle.Width - width) / 2;
            var top = (monitorRectangle.Height - height) / 2;

            // A negative offset is raised to zero when either offset falls below the working-area
            // origin, so the window starts at the working-area edge, not above it.
            if ((left < screen.WorkingArea.X) || (top < screen.WorkingArea.Y))
            {
                left = Math.Max(left, 0);
                top = Math.Max(top, 0);
            }

            // The offsets are added to the working-area origin for absolute coordinates, and the
            // size is rounded up so it is never a pixel short.
            WinApi.MoveWindow(this.WindowHandle,
                (int)(left + screen.WorkingArea.Left),
                (int)(top + screen.WorkingArea.Top),
                (int)Math.Ceiling(width), (int)Math.Ceiling(height),
                true);
        }

        /// <summary>
        /// Returns the monitor's working area, except on Edna devices in portrait mode, where the
        /// height is reduced to a default the window is centred in.
        /// </summary>
        public static System.Drawing.Rectangle GetOghDefaultScreenRectangle(Screen screen, double scale)
        {
            var monitorRectangle = screen.WorkingArea;
            // InPortraitMode queries the display settings each call; on other devices or
            // orientations the working area is returned unchanged.
            if (DeviceModel.IsEdna && InPortraitMode(screen.DeviceName))
            {
                //it's default to 2/3, but if screen staio is still in portrait to width>height, default to half of height.
                int height;
                // Branches in order: a working area no wider than it is tall gives half its
                // height; bounds aspect of at least 1.5 gives two thirds; a bounds height matching
                // the scaled constant gives 1280 times the scale; anything else keeps the full
                // height.
                if (monitorRectangle.Width <= monitorRectangle.Height)
                {
                    height = monitorRectangle.Height / 2;
                }
                else if ((double)screen.Bounds.Width / screen.Bounds.Height >= SCREEN_66_PCT)
                {
                    // Integer arithmetic: a 1040-pixel working-area height gives 2080 / 3 = 693.
                    height = (2 * monitorRectangle.Height / 3);
                }
                //there's another use case landsacpe (1920, 1200) siplay settings (Not OS caling) 70% and windows scaling setting to 175, 2/3 is too small we need towards 3/4~ish
                else if (screen.Bounds.Height == (int)(EDNA_TWO_THIRDS_ACTUAL * scale))
                {
                    // At a scale of 1.0 the match is a bounds height of 1814, and the height
                    // becomes 1280.
                    height = (int)((double)EDNA_TWO_THIRDS * scale);
                }
                else
                {
                    // Only the height changes; X, Y and width stay those of the working area.
                    height = monitorRectangle.Height;
                }

                monitorRectangle = new System.Drawing.Rectangle(monitorRectangle.X, monitorRectangle.Y,
                    monitorRectangle.Width, height);
            }

            return monitorRectangle;
        }

        /// <summary>
        /// Returns true only when the current display settings can be read, they include the
        /// orientation field, and the orientation value has its low bit clear.
        /// </summary>
        public static bool InPortraitMode(string deviceName)
        {
            var devMode = new Core.Common.WinSdk.WinApi.DEVMODE();
            // With ENUM_CURRENT_SETTINGS, EnumDisplaySettings fills the DEVMODE with the monitor's
            // active mode, and a failed call makes the result false.
            return Core.Common.WinSdk.WinApi.EnumDisplaySettings(deviceName,
                Core.Common.WinSdk.WinApi.ENUM_CURRENT_SETTINGS,
                ref devMode) && (devMode.dmFields & Core.Common.WinSdk.WinApi.DM_DISPLAYORIENTATION) ==
                Core.Common.WinSdk.WinApi.DM_DISPLAYORIENTATION && (devMode.dmDisplayOrientation & 0x01) == 0;
        }

        /// <summary>
        /// The scale of the monitor that holds the window, used by ScaleWindow to cancel out DPI on
        /// the Drax screen.
        /// </summary>
        private double GetMiniShellScale()
        {
            var screen = Screen.FromHandle(this.WindowHandle);
            return DpiUtilities.GetScreenScale(screen);
        }

        /// <summary>
        /// Shows the feature area and banner, then proceeds to any first-run page that is still
        /// open.
        /// </summary>
        private void OnShowFeatureRegionEvent()
        {
            FeatureRegion.Visibility = Visibility.Visible;
            MenuBarThenContent.Visibility = Visibility.Visible;
            BannerGrid.Visibility = Visibility.Visible;
            ShowFirstEntireRegionPageNotDone();
        }

        /// <summary>
        /// EntireRegion gets the first-run pages (embargo, welcome, privacy, installer, validation) by
        /// view discovery. Once the modules are in and whenever a page says it is done, the first page
        /// whose IsEntireRegionDone.IsDone is false is shown by navigation, so its OnNavigatedTo runs;
        /// when none is left, the done page leaves the region and all are done.
        /// </summary>
        private void ShowFirstEntireRegionPageNotDone()
        {
            // The region manager is taken from this window, and the entire region must already be
            // registered or the indexer throws.
            var regionManager = RegionManager.GetRegionManager(this);
            var region = regionManager.Regions[CommonRegionConsts.EntireRegion];
            // The first view in the region's view order whose done flag is false; views whose flag
            // is true are skipped.
            var page = region.Views.OfType<UIElement>().FirstOrDefault(view => IsEntireRegionDone.GetIsDone(view) == false);
            if (page == null)
            {
                // The done views are copied to a list first, because Deactivate changes
                // ActiveViews while it is being iterated.
                foreach (var donePage in region.ActiveViews.OfType<UIElement>().Where(view => IsEntireRegionDone.GetIsDone(view) == true).ToList())
                {
                    region.Deactivate(donePage);
                }
                OmenPubSubEventBase<AllEntireRegionModuleDoneEvent>.Instance.Publish();
            }
            else if (!region.ActiveViews.Contains(page))
            {
                // Navigation uses the view's type name as the target, so each page must be
                // reachable by that name, and a page that is already active is not navigated to
                // again.
                regionManager.RequestNavigate(CommonRegionConsts.EntireRegion, page.GetType().Name);
            }
        }

        /// <summary>
        /// Alt+F4, the system close and the title bar's close button end here: the window closes
        /// unless the view model of a shown page keeps it open (it then asks about its changes).
        /// </summary>
        private void OnOmenWindowCloseEvent(OmenWindowCloseArgs args)
        {
            // Every region's active views are checked, and each distinct view model implementing
            // IOmenWindowEventAware is asked in turn.
            var regions = RegionManager.GetRegionManager(this)?.Regions;
            // Any stops at the first view model that blocks, so later ones are not asked and the
            // window stays open.
            if (regions != null && regions.SelectMany(region => region.ActiveViews)
                    .Select(view => (view as FrameworkElement)?.DataContext).OfType<IOmenWindowEventAware>().Distinct()
                    .Any(page => page.IsBlockWindowClose(args)))
            {
                return;
            }

            // Only reached when no view model blocked; Close then raises Closing and Closed, which
            // save the window state and unhook.
            Close();
        }

        /// <summary>
        /// Tracks the mini shell mask; once the mask is hidden, tries to move to the Drax screen
        /// and stops listening after a successful move.
        /// </summary>
        private void OnToggleMiniShellMaskEvent(bool showMiniShellMask)
        {
            // The inverted flag controls whether UpdateShellAppearance may choose the Drx
            // appearance.
            _isCommonModulesCompleted = !showMiniShellMask;
            if (!showMiniShellMask && DeviceModel.IsDrax)
            {
                // If the move does not happen, for example with no Drax screen, the subscription
                // stays and the next toggle tries again.
                if (MoveToDrax())
                {
                    // no need to listen for this anymore
                    OmenPubSubEventBase<ToggleMiniShellMaskEvent, bool>.Instance.Unsubscribe(
                        OnToggleMiniShellMaskEvent);
                }
            }
        }

        /// <summary>
        /// A change of the feature area's size refreshes the view model's widths and element
        /// offsets for rendering the menu.
        /// </summary>
        private void FeatureRegionGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateLayoutInviewModel();
        }

        /// <summary>
        /// The header width is always passed on, but the full layout refresh runs only in tab-menu
        /// mode.
        /// </summary>
        private void HeaderGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _viewModel.HeaderWidth = HeaderGrid.ActualWidth;
            if (_viewModel.IsTabMenu)
            {
                UpdateLayoutInviewModel();
            }
        }

        /// <summary>
        /// Copies the window and feature widths, the scale and the left offsets of the feature
        /// grid, header and spacer relative to the window into the view model, then has it
        /// recompute its layout.
        /// </summary>
        private void UpdateLayoutInviewModel()
        {
            this.LogTrace();
            _viewModel.ActualWidth = ActualWidth;
            _viewModel.FeatureWidth = FeatureRegionGrid.ActualWidth;
            // As in MainWindow_SizeChanged, a non-positive WindowScale falls back to 1.0.
            _viewModel.WindowScale = WindowScale > 0 ? WindowScale : 1.0;

            // calculate the offset from windowm boundary to the elements -> for mega menu rendering
            _viewModel.FeatureLeft = FeatureRegionGrid.TransformToAncestor(this).Transform(new System.Windows.Point(0, 0)).X;
            _viewModel.HeaderLeft = HeaderGrid.TransformToAncestor(this).Transform(new System.Windows.Point(0, 0)).X;
            _viewModel.SpacerLeft = MenuSpacer.TransformToAncestor(this).Transform(new System.Windows.Point(0, 0)).X;

            _viewModel.UpdateLayout();
        }

        /// <summary>
        /// Forwards to the view model to stop the email banner animation.
        /// </summary>
        private void Disable_EmailBannerAnimation(object sender, EventArgs e)
        {
            _viewModel.DisableEmailBannerAnimation();
        }

        /// <summary>
        /// Counts one more launch in the store and records a launch timestamp; called once per
        /// startup from MainWindow_ContentRendered.
        /// </summary>
        private void UpdateAppLaunchCount()
        {
            _commonStore.AppLaunchCount = _commonStore.AppLaunchCount + 1;
            new OmenLaunchTimeStampRepository().InsertLaunchTimeStamp();
        }
    }
}
