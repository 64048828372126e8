/*
 * Shows a small window of performance modes that a hotkey cycles through, and applies the chosen
 * mode once the window has sat idle. ShowWindow either opens the window, checking whether the
 * module works and telling the overlay plugin, or moves the hotkey highlight one step. Either way
 * it places the window near the bottom of the primary screen, fades it in and arms a countdown. A
 * background loop started by the callback constructor ticks that countdown every 100 ms and resets
 * it while the cursor or tooltip is over the window. When it runs out, the loop hides the window
 * and passes any newly highlighted mode to the callback; clicking a mode applies it at once.
 */
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Views;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IXVEVO.Omen.Background.PerformanceControl
{
    public partial class HotkeyWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Receives the mode picked in this window; SetNewFanMode invokes it on the UI thread after
        /// the hide animation has started.
        /// </summary>
        public delegate void SetModeFromHotkey(PerformanceMode mode);

        /// <summary>
        /// Physical pixels, not device-independent units: it is subtracted from the primary screen
        /// height before dividing by the DPI scale.
        /// </summary>
        private const int VERTICAL_OFFSET = 342;
        /// <summary>
        /// Auto-hide delay in milliseconds; with the loop's 100 ms tick the countdown fires at step
        /// 2000 / 100 = 20, about two seconds after the last reset.
        /// </summary>
        private const int HIDE_WINDOW_INTERVAL = 2000;
        /// <summary>
        /// Sentinel for _hidingWindowStep meaning no countdown is running; PrivateShowWindow arms
        /// it with 0 and the loop sets it back once it fires.
        /// </summary>
        private const int DONT_HIDE_WINDOW = -1;
        private const string FAN_MODE_GROUP_NAME = "IXVEVO.Omen.Background.PerformanceControl.HotkeyWindow.FanModeCollection";

        private Visibility _fanModeCollectionVisibility;
        private Visibility _hotkeyUnavailableVisibility;
        private ObservableCollection<FanModeButton<PerformanceMode>> _fanModeCollection;
        private Action<object> _modeClickCommand;
        private ICommand _rightKeyCommand;
        private ICommand _leftKeyCommand;
        private TooltipControlViewModel _tooltipPowerMode;
        /// <summary>
        /// Polling loop created only by the callback constructor, so it stays null with the
        /// parameterless one; OnClosed stops it through _isRunning.
        /// </summary>
        private readonly Task _hideWindowTask;
        private bool _isRunning = true;
        private int _hidingWindowStep = DONT_HIDE_WINDOW;
        /// <summary>
        /// Set when the hide animation starts; the loop then waits for Opacity to reach 0 before
        /// setting Visibility to Hidden.
        /// </summary>
        private bool _isPlayingHideWindowStoryboard;
        private readonly SetModeFromHotkey _callback;

        /// <summary>
        /// PrivateShowWindow sets this and HotkeyUnavailableVisibility from the same module check,
        /// one Visible and the other Collapsed.
        /// </summary>
        public Visibility FanModeCollectionVisibility
        {
            get => _fanModeCollectionVisibility;
            set
            {
                _fanModeCollectionVisibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility HotkeyUnavailableVisibility
        {
            get => _hotkeyUnavailableVisibility;
            set
            {
                _hotkeyUnavailableVisibility = value;
                OnPropertyChanged();
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Built lazily on first read from SupportModeList and kept in that list's order, which is
        /// also the order the hotkey cycles through.
        /// </summary>
        public ObservableCollection<FanModeButton<PerformanceMode>> FanModeCollection
        {
            get
            {
                if (_fanModeCollection is null)
                {
                    _fanModeCollection = new ObservableCollection<FanModeButton<PerformanceMode>>();
                    foreach (PerformanceModeOnUI mode in PerformanceControlHelper.SupportModeList)
                    {
                        switch (mode)
                        {
                            case PerformanceModeOnUI.Eco:
                                AddFanModeButton(PerformanceMode.Eco, 
                                    PerformanceControlHelper.GetModeName(mode), 
                                    "EcoModeIcon_unselected", 
                                    "EcoModeIcon_selected");
                                break;
                            case PerformanceModeOnUI.Quiet:
                                AddFanModeButton(PerformanceMode.Quiet, 
                                    PerformanceControlHelper.GetModeName(mode),
                                    "QuietModeIcon_unselected",
                                    "QuietModeIcon_selected");
                                break;
                            case PerformanceModeOnUI.Cool:
                                AddFanModeButton(PerformanceMode.Cool, 
                                    PerformanceControlHelper.GetModeName(mode),
                                    "CoolModeIcon_unselected",
                                    "CoolModeIcon_selected");
                                break;
                            // Default and Balance share PerformanceMode.Default; if both are
                            // listed, two buttons carry the same mode and UpdateFanMode checks
                            // only the first. Values outside these cases add no button.
                            case PerformanceModeOnUI.Default: 
                            case PerformanceModeOnUI.Balance:
                                AddFanModeButton(PerformanceMode.Default,
                                    PerformanceControlHelper.GetModeName(mode),
                                    "DefaultModeIcon_unselected",
                                    "DefaultModeIcon_selected");
                                break;
                            case PerformanceModeOnUI.Performance:
                                AddFanModeButton(PerformanceMode.Performance,
                                    PerformanceControlHelper.GetModeName(mode),
                                    "PerformanceModeIcon_unselected",
                                    "PerformanceModeIcon_selected");
                                break;
                            case PerformanceModeOnUI.ExtremePerformance:
                            // Extreme and Ultra likewise share ExtremePerformance and the same
                            // icons.
                            case PerformanceModeOnUI.UltraPerformance:
                                AddFanModeButton(PerformanceMode.ExtremePerformance,
                                    PerformanceControlHelper.GetModeName(mode),
                                    "ExtremeModeIcon_unselected",
                                    "ExtremeModeIcon_selected");
                                break;
                        }
                    }
                }
                return _fanModeCollection;
            }
            // Replacing the collection raises PropertyChanged; the getter then returns the new
            // value and rebuilds only if it was set to null.
            set
            {
                _fanModeCollection = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Appends straight to the backing field, so it must run only after the getter has created
        /// it. FindResource throws if a key is missing, and the image entries hold the resources'
        /// string forms. Every button gets the same group name and the same click handler.
        /// </summary>
        private void AddFanModeButton(PerformanceMode mode, string modeName, string menuImage, string menuImagePressed)
        {
            _fanModeCollection.Add(new FanModeButton<PerformanceMode>
            {
                Mode = mode,
                ModeName = new MenuItem
                {
                    MenuName = modeName
                },
                MenuImage = Application.Current.FindResource(menuImage).ToString(),
                MenuImagePressed = Application.Current.FindResource(menuImagePressed).ToString(),
                MenuGroupName = FAN_MODE_GROUP_NAME,
                ModeClick = new RelayActionCmd(ModeClickCommand)
            });
        }

        /// <summary>
        /// Created once and reused, so every button's RelayActionCmd wraps the same OnModeClick
        /// delegate.
        /// </summary>
        public Action<object> ModeClickCommand
        {
            get
            {
                if (_modeClickCommand == null)
                {
                    _modeClickCommand = OnModeClick;
                }

                return _modeClickCommand;
            }
        }

        /// <summary>
        /// Expects the clicked button as the command parameter; anything else becomes null, which
        /// only hides the window without changing the mode.
        /// </summary>
        private void OnModeClick(object param)
        {
            SetNewFanMode(param as FanModeButton<PerformanceMode>);
        }

        public ICommand RightKeyCommand
        {
            get
            {
                if (_rightKeyCommand == null)
                {
                    _rightKeyCommand = new RelayActionCmd(x => OnRightKeyEvent());
                }

                return _rightKeyCommand;
            }
        }

        /// <summary>
        /// Moves the highlight forward, but only while the window is shown and the mode list rather
        /// than the unavailable notice is visible; ShowWindow on a visible window cycles instead of
        /// reopening.
        /// </summary>
        private void OnRightKeyEvent()
        {
            if (IsReallyVisible)
            {
                if (FanModeCollectionVisibility == Visibility.Visible)
                {
                    ShowWindow();
                }
            }
        }

        public ICommand LeftKeyCommand
        {
            get
            {
                if (_leftKeyCommand == null)
                {
                    _leftKeyCommand = new RelayActionCmd(x => OnLeftKeyEvent());
                }

                return _leftKeyCommand;
            }
        }

        /// <summary>
        /// Same guards as OnRightKeyEvent; passing true steps the highlight backward.
        /// </summary>
        private void OnLeftKeyEvent()
        {
            if (IsReallyVisible)
            {
                if (FanModeCollectionVisibility == Visibility.Visible)
                {
                    ShowWindow(true);
                }
            }
        }

        /// <summary>
        /// Built once from the supported modes as "name - description" entries separated by blank
        /// lines, with no separator after the last mode. The loop also reads its popup's
        /// MenuVisibility to hold the auto-hide countdown.
        /// </summary>
        public TooltipControlViewModel TooltipPowerMode
        {
            get
            {
                if (_tooltipPowerMode is null)
                {
                    var supportedModes = PerformanceControlHelper.SupportModeList;
                    var supportedModeDescriptions = PerformanceControlHelper.SupportModeDescriptions;
                    string msg = "";
                    foreach (var mode in supportedModes)
                    {
                        msg += PerformanceControlHelper.GetModeName(mode) + " - " + supportedModeDescriptions[mode];
                        if (mode != supportedModes.Last())
                        {
                            msg += "\n\n";
                        }
                    }
                    _tooltipPowerMode = new TooltipControlViewModel(msg, PopMsgType.General);
                    _tooltipPowerMode.InfoPopup.FontSize = 12;
                }

                return _tooltipPowerMode;
            }
        }

        public HotkeyWindow()
        {
            InitializeComponent();
            // Stays disabled until the show storyboard completes, so input during the fade-in is
            // ignored.
            IsEnabled = false;
        }

        public HotkeyWindow(SetModeFromHotkey callback) : this()
        {
            _callback = callback;
            // Runs on a thread-pool thread, so the window properties it changes, and the
            // SetNewFanMode call, go through Dispatcher.Invoke.
            _hideWindowTask = Task.Run(async () =>
            {
                this.LogInfo("_hideWindowTask begin");
                while (_isRunning)
                {
                    if (_hidingWindowStep != DONT_HIDE_WINDOW)
                    {
                        // Holds the countdown at 0 while the user points at the window or reads
                        // the tooltip.
                        if (IsCursorInWindow() || TooltipPowerMode.InfoPopup.MenuVisibility)
                        {
                            _hidingWindowStep = 0;
                        }
                        else
                        {
                            _ = Interlocked.Increment(ref _hidingWindowStep);
                            // Example: after 20 ticks with the cursor outside, the step reaches
                            // 2000 / 100 = 20 and the countdown fires.
                            if (_hidingWindowStep >= HIDE_WINDOW_INTERVAL / 100)
                            {
                                _hidingWindowStep = DONT_HIDE_WINDOW;
                                if (FanModeCollectionVisibility == Visibility.Visible)
                                {
                                    // Takes a highlighted button only if it differs from the
                                    // current mode; landing back on the current mode yields null,
                                    // so SetNewFanMode just hides without calling back.
                                    var newFanButton =
                                        FanModeCollection.FirstOrDefault(x => x.IsHotkeySelected && !x.MenuChecked);
                                    Dispatcher.Invoke(() =>
                                    {
                                        SetNewFanMode(newFanButton);
                                    });
                                }
                                else
                                {
                                    // With the unavailable notice showing there is no mode to
                                    // apply, so the window only fades out.
                                    Dispatcher.Invoke(() => PlayHideWindowStoryboard());
                                }
                            }
                        }
                    }
                    else if (_isPlayingHideWindowStoryboard)
                    {
                        // Checked only while the countdown is idle; Hidden is set once the fade
                        // has reached full transparency.
                        if (Dispatcher.Invoke(() => Opacity) == 0)
                        {
                            _isPlayingHideWindowStoryboard = false;
                            _ = Dispatcher.Invoke(() => Visibility = Visibility.Hidden);
                        }
                    }

                    await Task.Delay(100).ConfigureAwait(false);
                }

                this.LogInfo("_hideWindowTask end");
            });
        }

        /// <summary>
        /// Stops the loop and waits up to one second, which covers several 100 ms ticks; on timeout
        /// it only logs and closes anyway.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            _isRunning = false;
            if (_hideWindowTask?.Wait(1000) == false)
            {
                this.LogError("_hideWindowTask wait timeout");
            }

            base.OnClosed(e);
        }

        /// <summary>
        /// Fades out, then hands the custom URI to the shell, which opens it with whatever handler
        /// is registered for that scheme.
        /// </summary>
        private void UnavailableLinkClick(object sender, RoutedEventArgs e)
        {
            PlayHideWindowStoryboard();
            _ = Process.Start(new ProcessStartInfo("omencommandcenter:performancecontrol") { UseShellExecute = true });
        }

        /// <summary>
        /// Syncs the checked mode from outside and clears any pending hotkey highlight; a mode with
        /// no button leaves everything unchanged.
        /// </summary>
        public void UpdateFanMode(PerformanceMode mode)
        {
            var selectedButton = FanModeCollection.FirstOrDefault(x => x.Mode == mode);
            if (selectedButton != null)
            {
                foreach (var item in FanModeCollection)
                {
                    item.MenuChecked = item == selectedButton;
                    item.IsHotkeySelected = false;
                }
            }
        }

        /// <summary>
        /// Treats a window that is Visible but fully transparent as hidden, which covers the first
        /// Show at Opacity 0 and the end of the hide fade.
        /// </summary>
        private bool IsReallyVisible => Visibility == Visibility.Visible && Opacity != 0;

        /// <summary>
        /// Queues the work on the dispatcher and returns at once, so PrivateShowWindow runs on the
        /// UI thread.
        /// </summary>
        public void ShowWindow(bool reverse = false)
        {
            _ = Dispatcher.BeginInvoke(new Action(async () =>
            {
                await PrivateShowWindow(reverse).ConfigureAwait(false);
            }));
        }

        private async Task PrivateShowWindow(bool reverse)
        {
            // Opening: clears stale highlights, then asks whether the module works.
            if (IsReallyVisible == false)
            {
                for (int i = 0; i < FanModeCollection.Count; i++)
                {
                    FanModeCollection[i].IsHotkeySelected = false;
                }

                // Awaited without ConfigureAwait(false), so it resumes on the UI thread that the
                // following property changes need.
                var moduleStatus = await PerformanceControlUtility.ValidateModule();
                FanModeCollectionVisibility = moduleStatus ? Visibility.Visible : Visibility.Collapsed;
                HotkeyUnavailableVisibility = moduleStatus ? Visibility.Collapsed : Visibility.Visible;

                var tempMsg = new PerseusRevMsg()
                {
                    FuncType = (int)IXVEVO.Omen.Core.Common.Enums.PerformanceControlCmd.UpdateIsAvailableToOverlay,
                    SendParameter = moduleStatus.ToString()
                };
                // The pipe name includes the session id, so the availability message targets the
                // overlay plugin of the current user session.
                SendPipeMessageToOverlay($"IXVEVO.Omen.Overlay.Plugin.PerformanceControlPlugin{Process.GetCurrentProcess().SessionId}", tempMsg);
            }
            else
            {
                // Already open: steps from the highlighted button, or from the checked one on the
                // first press.
                var selectedButton = FanModeCollection.FirstOrDefault(x => x.IsHotkeySelected) ??
                                     FanModeCollection.FirstOrDefault(x => x.MenuChecked);
                if (selectedButton != null)
                {
                    var preIndex = FanModeCollection.IndexOf(selectedButton);
                    // Stepping back by Count - 1 keeps the modulo non-negative; with 4 buttons,
                    // index 0 goes back to (0 + 3) % 4 = 3 and index 3 goes forward to (3 + 1) % 4
                    // = 0.
                    var step = reverse ? FanModeCollection.Count - 1 : 1;
                    var index = (preIndex + step) % FanModeCollection.Count;
                    for (int i = 0; i < FanModeCollection.Count; i++)
                    {
                        FanModeCollection[i].IsHotkeySelected = i == index;
                    }
                }
            }

            // Opacity 0 keeps this first, layout-only Show invisible until the storyboard fades
            // the window in.
            if ((float)ActualWidth == 0)
            {
                Opacity = 0f;
                Show(); // 第一次调整位置必须先show，不然width会是0
            }

            var dpi = GetDpi();
            WindowStartupLocation = WindowStartupLocation.Manual;
            // Screen bounds are physical pixels, so Width is scaled up, centred, then converted
            // back; e.g. 1920 px wide, Width 400, scale 1.5 gives (1920 - 600) / 2 / 1.5 = 440.
            Left = ((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size.Width - (Width * dpi)) / 2) / dpi;
            // Bottom-aligned, then raised by VERTICAL_OFFSET pixels; e.g. 1080 px tall, Height
            // 200, scale 1.5 gives (1080 - 300 - 342) / 1.5 = 292.
            Top = ((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size.Height - (Height * dpi)) - VERTICAL_OFFSET) / dpi;
            PlayShowWindowStoryboard();
            // Arms or restarts the auto-hide countdown, so each hotkey press gives another two
            // seconds.
            _hidingWindowStep = 0;
        }

        /// <summary>
        /// Checks for the server and sends on a thread-pool thread without waiting for the send; if
        /// no server exists the message is dropped.
        /// </summary>
        public void SendPipeMessageToOverlay(string pipeName, PerseusRevMsg message)
        {
            PipeClientV3 pipePerformanceControlPlugin = new PipeClientV3(pipeName);
            _ = Task.Run(() =>
            {
                if (pipePerformanceControlPlugin?.IsServerExist() == true)
                {
                    _ = pipePerformanceControlPlugin.SendMsgAsync(message, -1);
                }
            });
        }

        /// <summary>
        /// Starts hiding first, which also moves any hotkey highlight into MenuChecked, then
        /// reports the mode; a null button only hides.
        /// </summary>
        private void SetNewFanMode(FanModeButton<PerformanceMode> fanModeButton)
        {
            PlayHideWindowStoryboard();
            if (fanModeButton != null)
            {
                _callback?.Invoke(fanModeButton.Mode);
            }
        }

        private void PlayShowWindowStoryboard()
        {
            if (FindResource("ShowWindowStoryboard") is BeginStoryboard sb)
            {
                // Enabling waits for the fade-in to finish.
                sb.Storyboard.Completed += (o, s) =>
                {
                    IsEnabled = true;
                    Activate(); // 需要激活窗体才可以popup tooltip
                };
                sb.Storyboard.Begin(this);
            }
        }

        /// <summary>
        /// Disables input at once and marks the highlighted button as checked, so the list already
        /// shows the new mode; reporting it is left to SetNewFanMode.
        /// </summary>
        private void PlayHideWindowStoryboard()
        {
            IsEnabled = false;
            var newFanButton = FanModeCollection.FirstOrDefault(x => x.IsHotkeySelected);
            if (newFanButton != null)
            {
                var index = FanModeCollection.IndexOf(newFanButton);
                for (int i = 0; i < FanModeCollection.Count; i++)
                {
                    FanModeCollection[i].IsHotkeySelected = false;
                    FanModeCollection[i].MenuChecked = i == index;
                }
            }

            if (FindResource("HideWindowStoryboard") is BeginStoryboard sb)
            {
                sb.Storyboard.Begin(this);
                // Tells the polling loop to set Hidden once Opacity reaches 0.
                _isPlayingHideWindowStoryboard = true;
            }
        }

        /// <summary>
        /// Scale factor from the screen's horizontal DPI against the 96 DPI baseline, e.g. 144 DPI
        /// gives 1.5.
        /// </summary>
        private float GetDpi()
        {
            float dpi = 1;
            using (var g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                dpi = g.DpiX / 96.0f;
            }

            return dpi;
        }

        /// <summary>
        /// The WinForms cursor position is in physical pixels, so the window's bounds are scaled by
        /// the DPI factor before the test; a window that is not really visible never contains the
        /// cursor.
        /// </summary>
        private bool IsCursorInWindow()
        {
            bool isCurInWnd = false;
            var curPos = System.Windows.Forms.Cursor.Position;
            var dpi = GetDpi();
            Dispatcher.Invoke(() =>
            {
                if (IsReallyVisible)
                {
                    var rect = new System.Windows.Rect(Left * dpi, Top * dpi, Width * dpi, Height * dpi);
                    isCurInWnd = rect.Contains(curPos.X, curPos.Y);
                }
            });

            return isCurInWnd;
        }
    }
}
